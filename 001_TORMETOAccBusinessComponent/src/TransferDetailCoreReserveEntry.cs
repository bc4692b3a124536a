/*
 * Converts the reserve entry rows held in each reserve's ReserveEntryList to and from text rows of
 * the "ReserveEntry" table. Writing flattens the entry lists of every reserve in the shared list
 * into one list and reads columns from each entry. Reading parses each text item into an entry
 * field, then regroups the entries under their reserves by matching ReserveId to the reserve Id.
 * The shared IList must hold a List<BEReserve> in both directions, and regrouping can reach only
 * reserves that are already in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailCoreReserveEntry : XTransferDetailCoreBase<BEReserveEntry>
	{
		protected override string TargetTableName
		{
			get { return "ReserveEntry"; }
		}

		protected override void SetTextFileSchema()
		{
			//SchemaList
			this.SchemaList.Add(new TextItemSchema("ReserveId", TextItemType.Integer) { Symbol = "ReserveId" });
			this.SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });
			this.SchemaList.Add(new TextItemSchema("DrBuId", TextItemType.Integer) { Symbol = "DrBuId" });
			this.SchemaList.Add(new TextItemSchema("DrKmkId", TextItemType.Integer) { Symbol = "DrKmkId" });
			this.SchemaList.Add(new TextItemSchema("DrHojoId", TextItemType.Integer) { Symbol = "DrHojoId" });
			this.SchemaList.Add(new TextItemSchema("DrTaxClassId", TextItemType.Integer) { Symbol = "DrTaxClassId" });
			// DrMoney and CrMoney are the only Decimal columns in this schema. They are parsed
			// with decimal.Parse, which follows the current culture's number format.
			this.SchemaList.Add(new TextItemSchema("DrMoney", TextItemType.Decimal) { Symbol = "DrMoney" });
			this.SchemaList.Add(new TextItemSchema("CrBuId", TextItemType.Integer) { Symbol = "CrBuId" });
			this.SchemaList.Add(new TextItemSchema("CrKmkId", TextItemType.Integer) { Symbol = "CrKmkId" });
			this.SchemaList.Add(new TextItemSchema("CrHojoId", TextItemType.Integer) { Symbol = "CrHojoId" });
			this.SchemaList.Add(new TextItemSchema("CrTaxClassId", TextItemType.Integer) { Symbol = "CrTaxClassId" });
			this.SchemaList.Add(new TextItemSchema("CrMoney", TextItemType.Decimal) { Symbol = "CrMoney" });
			this.SchemaList.Add(new TextItemSchema("Summary", TextItemType.String) { Symbol = "Summary", TrimStartSpace = false });
			this.SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
			this.SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
			this.SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
			this.SchemaList.Add(new TextItemSchema("DrTaxCalcMode", TextItemType.Integer) { Symbol = "DrTaxCalcMode" });
			this.SchemaList.Add(new TextItemSchema("CrTaxCalcMode", TextItemType.Integer) { Symbol = "CrTaxCalcMode" });
			// Number1 and Number2 are String columns, but unlike Summary they do not set
			// TrimStartSpace to false.
			this.SchemaList.Add(new TextItemSchema("Number1", TextItemType.String) { Symbol = "Number1" });
			this.SchemaList.Add(new TextItemSchema("Number2", TextItemType.String) { Symbol = "Number2" });
		}

		/// <summary>
		/// Returns one column value from an entry. Only the two tax calc modes are cast to int; the
		/// other values keep their property types, and an unknown name yields null.
		/// </summary>
		protected override object GetTargetItemValue(TextItemSchema schema, BEReserveEntry targetData)
		{
			switch(schema.ItemName)
			{
				case "ReserveId": return targetData.ReserveId;
				case "LineNumber": return targetData.LineNumber;
				case "DrBuId": return targetData.DrBuId;
				case "DrKmkId": return targetData.DrKmkId;
				case "DrHojoId": return targetData.DrHojoId;
				case "DrTaxClassId": return targetData.DrTaxClassId;
				case "DrMoney": return targetData.DrMoney;
				case "CrBuId": return targetData.CrBuId;
				case "CrKmkId": return targetData.CrKmkId;
				case "CrHojoId": return targetData.CrHojoId;
				case "CrTaxClassId": return targetData.CrTaxClassId;
				case "CrMoney": return targetData.CrMoney;
				case "Summary": return targetData.Summary;
				case "Reserve1": return targetData.Reserve1;
				case "Reserve2": return targetData.Reserve2;
				case "Reserve3": return targetData.Reserve3;
				case "DrTaxCalcMode": return (int)targetData.DrTaxCalcMode;
				case "CrTaxCalcMode": return (int)targetData.CrTaxCalcMode;
				case "Number1": return targetData.Number1;
				case "Number2": return targetData.Number2;
				default: return null;
			}
		}

		/// <summary>
		/// Flattens in reserve order. Reserves with Id 1 holding two entries and Id 2 holding one
		/// give a list of three, with the two from reserve 1 first. A reserve whose
		/// ReserveEntryList is null makes AddRange throw ArgumentNullException.
		/// </summary>
		protected override List<BEReserveEntry> ComvertList(IList collection)
		{
			var beReserveList = (List<BEReserve>)collection;
			var entryList = new List<BEReserveEntry>();

			beReserveList.ForEach(target => entryList.AddRange(target.ReserveEntryList));

			return entryList;
		}

		/// <summary>
		/// Trailing whitespace is trimmed before parsing. Empty or non-numeric text in a numeric
		/// column throws FormatException, and names not in the switch are ignored.
		/// </summary>
		protected override void SetValueToEntity(TextItem textItem, BEReserveEntry targetEntity)
		{
			var textValue = textItem.Text.TrimEnd();
			var itemName = textItem.Schema.ItemName;

			switch (itemName)
			{
				case "ReserveId":
					targetEntity.ReserveId = int.Parse(textValue);
					break;
				case "LineNumber":
					targetEntity.LineNumber = int.Parse(textValue);
					break;
				case "DrBuId":
					targetEntity.DrBuId = int.Parse(textValue);
					break;
				case "DrKmkId":
					targetEntity.DrKmkId = int.Parse(textValue);
					break;
				case "DrHojoId":
					targetEntity.DrHojoId = int.Parse(textValue);
					break;
				case "DrTaxClassId":
					targetEntity.DrTaxClassId = int.Parse(textValue);
					break;
				case "DrMoney":
					targetEntity.DrMoney = decimal.Parse(textValue);
					break;
				case "CrBuId":
					targetEntity.CrBuId = int.Parse(textValue);
					break;
				case "CrKmkId":
					targetEntity.CrKmkId = int.Parse(textValue);
					break;
				case "CrHojoId":
					targetEntity.CrHojoId = int.Parse(textValue);
					break;
				case "CrTaxClassId":
					targetEntity.CrTaxClassId = int.Parse(textValue);
					break;
				case "CrMoney":
					targetEntity.CrMoney = decimal.Parse(textValue);
					break;
				case "Summary":
					targetEntity.Summary = textValue;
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
				case "DrTaxCalcMode":
					targetEntity.DrTaxCalcMode = (TaxCalcMode)int.Parse(textValue);
					break;
				case "CrTaxCalcMode":
					targetEntity.CrTaxCalcMode = (TaxCalcMode)int.Parse(textValue);
					break;
				case "Number1":
					targetEntity.Number1 = textValue;
					break;
				case "Number2":
					targetEntity.Number2 = textValue;
					break;
			}
		}

		/// <summary>
		/// Replaces each reserve's ReserveEntryList with a new list of the entries whose ReserveId
		/// equals its Id. For entries with ReserveIds 1, 1, 2, 3 and reserves 1 and 2, reserve 1
		/// gets two entries, reserve 2 gets one, and the entry for 3 is attached to none. A reserve
		/// with no match gets an empty list, not null. Two reserves with the same Id would both
		/// receive the same entry objects.
		/// </summary>
		protected override void MergeXEntity(List<BEReserveEntry> targetEntityList, IList beXEntityList)
		{
			((List<BEReserve>)beXEntityList).ForEach(beReserve =>
			{
				beReserve.ReserveEntryList = targetEntityList.FindAll(target => target.ReserveId == beReserve.Id);
			});
		}
	}
}
