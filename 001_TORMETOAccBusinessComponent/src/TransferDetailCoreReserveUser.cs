/*
 * Converts the ReserveId and AreaUserId pairs held in each reserve's ReserveUserList for the
 * "ReserveUser" table. Writing flattens every reserve's ReserveUserList from the shared
 * List<BEReserve>. Reading parses both columns and regroups the rows under reserves by matching
 * ReserveId to the reserve Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailCoreReserveUser : XTransferDetailCoreBase<BEReserveUser>
	{
		protected override string TargetTableName
		{
			get { return "ReserveUser"; }
		}

		protected override void SetTextFileSchema()
		{
			//SchemaList
			this.SchemaList.Add(new TextItemSchema("ReserveId", TextItemType.Integer) { Symbol = "ReserveId" });
			this.SchemaList.Add(new TextItemSchema("AreaUserId", TextItemType.Integer) { Symbol = "AreaUserId" });
		}

		protected override object GetTargetItemValue(TextItemSchema schema, BEReserveUser targetData)
		{
			switch (schema.ItemName)
			{
				case "ReserveId": return targetData.ReserveId;
				case "AreaUserId": return targetData.AreaUserId;
				default: return null;
			}
		}

		/// <summary>
		/// Order follows the reserve list. A null ReserveUserList on any reserve makes AddRange
		/// throw ArgumentNullException.
		/// </summary>
		protected override List<BEReserveUser> ComvertList(IList collection)
		{
			var beReserveList = (List<BEReserve>)collection;
			var userList = new List<BEReserveUser>();

			beReserveList.ForEach(target => userList.AddRange(target.ReserveUserList));

			return userList;
		}

		/// <summary>
		/// Both columns go through int.Parse after trailing whitespace is trimmed, so a blank value
		/// throws FormatException.
		/// </summary>
		protected override void SetValueToEntity(TextItem textItem, BEReserveUser targetEntity)
		{
			var textValue = textItem.Text.TrimEnd();
			var itemName = textItem.Schema.ItemName;

			switch (itemName)
			{
				case "ReserveId":
					targetEntity.ReserveId = int.Parse(textValue);
					break;
				case "AreaUserId":
					targetEntity.AreaUserId = int.Parse(textValue);
					break;
			}
		}

		/// <summary>
		/// Each reserve gets a fresh list, which is empty when nothing matches. Rows whose
		/// ReserveId matches no reserve are attached to none.
		/// </summary>
		protected override void MergeXEntity(List<BEReserveUser> targetEntityList, IList beXEntityList)
		{
			((List<BEReserve>)beXEntityList).ForEach(beReserve =>
			{
				beReserve.ReserveUserList = targetEntityList.FindAll(target => target.ReserveId == beReserve.Id);
			});
		}
	}
}
