/*
 * Converts reserve entities to and from rows of a text file for the "Reserve" table.
 * SetTextFileSchema declares the columns, GetTargetItemValue reads one column value from an entity
 * for writing, and SetValueToEntity parses one text item back into an entity field. ComvertList
 * and MergeXEntity move reserves between the shared IList and a typed list. That same reserve list
 * is where the entry and user cores read their child rows from and attach them to. Each column
 * name must be spelled the same in the schema and in both switch statements, or that column is
 * silently skipped when writing or reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailCoreReserve : XTransferDetailCoreBase<BEReserve>
	{
		protected override string TargetTableName
		{
			get { return "Reserve"; }
		}

		protected override void SetTextFileSchema()
		{
			//SchemaList
			this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
			// Code, Name and Kana are the string columns, and each sets TrimStartSpace to false.
			// SetValueToEntity trims only trailing whitespace, so leading spaces in these values
			// are kept when they are read.
			this.SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
			this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
			this.SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
			this.SchemaList.Add(new TextItemSchema("Type", TextItemType.Integer) { Symbol = "Type" });
			this.SchemaList.Add(new TextItemSchema("Month", TextItemType.Integer) { Symbol = "Month" });
			this.SchemaList.Add(new TextItemSchema("WeekIndex", TextItemType.Integer) { Symbol = "WeekIndex" });
			this.SchemaList.Add(new TextItemSchema("Day", TextItemType.Integer) { Symbol = "Day" });
			this.SchemaList.Add(new TextItemSchema("DayOfWeek", TextItemType.Integer) { Symbol = "DayOfWeek" });
			this.SchemaList.Add(new TextItemSchema("ReserveDate", TextItemType.Integer) { Symbol = "ReserveDate" });
			// TotalCount and RemainCount are declared as Integer but are parsed with short.Parse
			// on read, so only values from -32768 to 32767 survive a round trip. A value such as
			// 40000 throws OverflowException.
			this.SchemaList.Add(new TextItemSchema("TotalCount", TextItemType.Integer) { Symbol = "TotalCount" });
			this.SchemaList.Add(new TextItemSchema("RemainCount", TextItemType.Integer) { Symbol = "RemainCount" });
			this.SchemaList.Add(new TextItemSchema("LastRegistDate", TextItemType.Integer) { Symbol = "LastRegistDate" });
			this.SchemaList.Add(new TextItemSchema("ScheduledDate", TextItemType.Integer) { Symbol = "ScheduledDate" });
			this.SchemaList.Add(new TextItemSchema("HolidaySetting", TextItemType.Integer) { Symbol = "HolidaySetting" });
			this.SchemaList.Add(new TextItemSchema("JournalClass", TextItemType.Integer) { Symbol = "JournalClass" });
			this.SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
			this.SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
			this.SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
		}

		/// <summary>
		/// Returns the entity value to write for one column. Enum and IntDate fields are cast to
		/// int to match their Integer schema type, and a name not in the switch yields null.
		/// </summary>
		protected override object GetTargetItemValue(TextItemSchema schema, BEReserve targetData)
		{
			switch(schema.ItemName)
			{
				case "Id": return targetData.Id;
				case "Code": return targetData.Code;
				case "Name": return targetData.Name;
				case "Kana": return targetData.Kana;
				case "Type": return (int)targetData.Type;
				case "Month": return (int)targetData.Month;
				case "WeekIndex": return (int)targetData.WeekIndex;
				case "Day": return (int)targetData.Day;
				case "DayOfWeek": return (int)targetData.DayOfWeek;
				case "ReserveDate": return (int)targetData.ReserveDate;
				case "TotalCount": return targetData.TotalCount;
				case "RemainCount": return targetData.RemainCount;
				case "LastRegistDate": return (int)targetData.LastRegistDate;
				case "ScheduledDate": return (int)targetData.ScheduledDate;
				case "HolidaySetting": return (int)targetData.HolidaySetting;
				case "JournalClass": return (int)targetData.JournalClass;
				case "Reserve1": return targetData.Reserve1;
				case "Reserve2": return targetData.Reserve2;
				case "Reserve3": return targetData.Reserve3;
				default: return null;
			}
		}

		/// <summary>
		/// The cast returns the same list instance rather than a copy. It throws
		/// InvalidCastException if the collection is not a List&lt;BEReserve&gt;.
		/// </summary>
		protected override List<BEReserve> ComvertList(IList collection)
		{
			return (List<BEReserve>)collection;
		}

		/// <summary>
		/// Trailing whitespace is trimmed first. int.Parse and short.Parse throw FormatException on
		/// empty or non-numeric text, so a blank numeric field stops the read. Item names not
		/// listed here are ignored and leave that entity field unchanged.
		/// </summary>
		protected override void SetValueToEntity(TextItem textItem, BEReserve targetEntity)
		{
			var textValue = textItem.Text.TrimEnd();
			var itemName = textItem.Schema.ItemName;

			switch(itemName)
			{
				case "Id":
					targetEntity.Id = int.Parse(textValue);
					break;
				case "Code":
					targetEntity.Code = textValue;
					break;
				case "Name":
					targetEntity.Name = textValue;
					break;
				case "Kana":
					targetEntity.Kana = textValue;
					break;
				case "Type":
					// Casting an int to an enum does not check that the value is defined, so an
					// unknown code such as 99 is stored as it is rather than rejected.
					targetEntity.Type = (ReserveJournalType)int.Parse(textValue);
					break;
				case "Month":
					targetEntity.Month = (MonthFlags)int.Parse(textValue);
					break;
				case "WeekIndex":
					targetEntity.WeekIndex = (WeekIndexFlags)int.Parse(textValue);
					break;
				case "Day":
					targetEntity.Day = (Days)int.Parse(textValue);
					break;
				case "DayOfWeek":
					targetEntity.DayOfWeek = (DayOfWeekFlags)int.Parse(textValue);
					break;
				case "ReserveDate":
					targetEntity.ReserveDate = (IntDate)int.Parse(textValue);
					break;
				case "TotalCount":
					targetEntity.TotalCount = short.Parse(textValue);
					break;
				case "RemainCount":
					targetEntity.RemainCount = short.Parse(textValue);
					break;
				case "LastRegistDate":
					targetEntity.LastRegistDate = (IntDate)int.Parse(textValue);
					break;
				case "ScheduledDate":
					targetEntity.ScheduledDate = (IntDate)int.Parse(textValue);
					break;
				case "HolidaySetting":
					targetEntity.HolidaySetting = (HolidaySetting)int.Parse(textValue);
					break;
				case "JournalClass":
					targetEntity.JournalClass = (JournalClass)int.Parse(textValue);
					break;
				case "Reserve1":
					targetEntity.Reserve1 = int.Parse(textValue);
					break;
				case "Reserve2":
					targetEntity.Reserve2 = int.Parse(textValue);
					break;
				case "Reserve3":
					targetEntity.Reserve3 = int.Parse(textValue);
					break;
			}
		}

		/// <summary>
		/// Appends the parsed reserves to the shared list. The entry and user cores' MergeXEntity
		/// attach children only to reserves that are already in that list.
		/// </summary>
		protected override void MergeXEntity(List<BEReserve> targetEntityList, IList beXEntityList)
		{
			((List<BEReserve>)beXEntityList).AddRange(targetEntityList);
		}
	}
}
