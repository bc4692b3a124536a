/*
 * Maps BuGroupEntry rows, the departments or groups listed inside a department group. It works on
 * the group list rather than on a list of its own. ComvertList flattens the entries of all groups
 * for output. MergeXEntity attaches loaded entries to their parent groups by BuGroupId. It depends
 * on the groups already being in the shared list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreBuGroupEntry
        : XTransferDetailCoreBase<BEBuGroupEntry>
    {
        protected override string TargetTableName
        {
            get { return "BuGroupEntry"; }
        }

        protected override void SetTextFileSchema()
        {
            //読込スキーマの定義
            //部門グループID
            SchemaList.Add(new TextItemSchema("BuGroupId", TextItemType.Integer) { Symbol = "BuGroupId" });
            //部門・部門グループID
            SchemaList.Add(new TextItemSchema("EntryBuId", TextItemType.Integer) { Symbol = "EntryBuId" });
            //登録部門グループID
            SchemaList.Add(new TextItemSchema("EntryBuGroupId", TextItemType.Integer) { Symbol = "EntryBuGroupId" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BEBuGroupEntry targetData)
        {
            switch (schema.ItemName)
            {
                //部門グループID
                case "BuGroupId":
                return targetData.BuGroupId;
                //部門・部門グループID
                case "EntryBuId":
                return targetData.EntryBuId;
                //登録部門グループID
                case "EntryBuGroupId":
                return targetData.EntryBuGroupId;
            }

            return null;
        }

        /// <summary>
        /// The collection is expected to hold groups, not entries. For example, groups with 2 and 3
        /// entries give one list of 5, in group order.
        /// </summary>
        protected override List<BEBuGroupEntry> ComvertList(IList collection)
        {
            var groupList = collection as List<BEBuGroup>;
            var entryList = new List<BEBuGroupEntry>();
            groupList.ForEach(target =>
            {
                entryList.AddRange(target.BuGroupEntryList);
            });
            return entryList;
        }

        protected override void SetValueToEntity(TextItem textItem, BEBuGroupEntry targetEntity)
        {
            // Trailing spaces are removed before parsing. All three fields are integers, so empty
            // text throws.
            var itemValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                //部門グループID
                case "BuGroupId":
                targetEntity.BuGroupId = Int32.Parse(itemValue);
                break;
                //部門・部門グループID
                case "EntryBuId":
                targetEntity.EntryBuId = Int32.Parse(itemValue);
                break;
                //登録部門グループID
                case "EntryBuGroupId":
                targetEntity.EntryBuGroupId = Int32.Parse(itemValue);
                break;
            }
        }

        /// <summary>
        /// Entries are appended after any the group already holds. An entry whose BuGroupId matches
        /// no group in the list is dropped.
        /// </summary>
        protected override void MergeXEntity(List<BEBuGroupEntry> targetEntityList, System.Collections.IList beXEntityList)
        {
            var groupList = beXEntityList as List<BEBuGroup>;
            groupList.ForEach(targetGroup =>
            {
                targetGroup.BuGroupEntryList.AddRange(
                    targetEntityList.FindAll(targetEntry => targetEntry.BuGroupId == targetGroup.Id)
                    );
            });
        }

    }
}
