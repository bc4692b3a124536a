/*
 * Maps AccAreaUser rows between text-file fields and BEAreaUser entities. The schema names eight
 * fields. Each schema item name must match a case in GetTargetItemValue when writing and in
 * SetValueToEntity when reading. Integer text is parsed back into enums, a bool and IntDate
 * values. MergeXEntity copies the loaded values onto entities that are already in the shared list,
 * matched by Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreAccAreaUser
        : XTransferDetailCoreBase<BEAreaUser>
    {
        protected override string TargetTableName
        {
            get { return "AccAreaUser"; }
        }

        /// <summary>
        /// The Symbol values equal the item names, and both switch statements key on those names.
        /// Renaming one without the others leaves that field unmapped with no error.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            //読込スキーマの定義
            //ID
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            //部門ID
            SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });
            //変更権限
            SchemaList.Add(new TextItemSchema("AlterRight", TextItemType.Integer) { Symbol = "AlterRight" });
            //承認レベル
            SchemaList.Add(new TextItemSchema("ApprovalRight", TextItemType.Integer) { Symbol = "ApprovalRight" });
            //仕訳ロック利用可否      
            SchemaList.Add(new TextItemSchema("JournalLockRight", TextItemType.Integer) { Symbol = "JournalLockRight" });
            //予算利用可否
            SchemaList.Add(new TextItemSchema("ReserveAnnounce", TextItemType.Short) { Symbol = "ReserveAnnounce" });
            //仕訳作成可能開始日
            SchemaList.Add(new TextItemSchema("JournalRestrictionStartDate", TextItemType.Integer) { Symbol = "JournalRestrictionStartDate" });
            //仕訳作成可能終了日
            SchemaList.Add(new TextItemSchema("JournalRestrictionEndDate", TextItemType.Integer) { Symbol = "JournalRestrictionEndDate" });
        }

        /// <summary>
        /// Enums, IntDate and the bool are turned into plain integers for output. Any item name not
        /// handled here gives null.
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEAreaUser targetData)
        {
            switch (schema.ItemName)
            {
                //ID
                case "Id":
                return targetData.Id;
                //部門ID
                case "BuId":
                return targetData.BuId;
                //変更権限
                case "AlterRight":
                // The enum is written as its underlying integer. SetValueToEntity casts that
                // integer back, so the two directions stay symmetric.
                return (int)targetData.AlterRight;
                //承認レベル
                case "ApprovalRight":
                return (int)targetData.ApprovalRight;
                //仕訳ロック利用可否      
                case "JournalLockRight":
                // True is written as 1 and false as 0.
                return targetData.JournalLockRight ? 1 : 0;
                //予算利用可否
                case "ReserveAnnounce":
                return targetData.ReserveAnnounce;
                //仕訳作成可能開始日
                case "JournalRestrictionStartDate":
                // The IntDate is cast to int for output, and SetValueToEntity casts it back on
                // read.
                return (int)targetData.JournalRestrictionStartDate;
                //仕訳作成可能終了日
                case "JournalRestrictionEndDate":
                return (int)targetData.JournalRestrictionEndDate;
            }

            return null;
        }

        /// <summary>
        /// The as cast gives null when the collection is not a List&lt;BEAreaUser&gt;.
        /// </summary>
        protected override List<BEAreaUser> ComvertList(IList collection)
        {
            return collection as List<BEAreaUser>;
        }

        protected override void SetValueToEntity(TextItem textItem, BEAreaUser targetEntity)
        {
            // Trailing padding is removed before parsing. Int32.Parse still throws on empty or
            // non-numeric text, for example a field of only spaces.
            var itemValue = textItem.Text.TrimEnd();
            switch(textItem.Schema.ItemName)
            {
                //ID
                case "Id":
                targetEntity.Id = Int32.Parse(itemValue);
                break;
                //部門ID
                case "BuId":
                targetEntity.BuId = Int32.Parse(itemValue);
                break;
                //変更権限
                case "AlterRight":
                targetEntity.AlterRight = (AlterRight)Int32.Parse(itemValue);
                break;
                //承認レベル
                case "ApprovalRight":
                targetEntity.ApprovalRight = (ApprovalLevel)Int32.Parse(itemValue);
                break;
                //仕訳ロック利用可否      
                case "JournalLockRight":
                // Any nonzero value counts as true. For example "2" and "1" both give true, and
                // only "0" gives false.
                targetEntity.JournalLockRight = Int32.Parse(itemValue) == 0 ?  false :  true;
                break;
                //予算利用可否
                case "ReserveAnnounce":
                // The value is parsed as a short, so text above 32767 overflows and throws.
                targetEntity.ReserveAnnounce = Int16.Parse(itemValue);
                break;
                //仕訳作成可能開始日
                case "JournalRestrictionStartDate":
                targetEntity.JournalRestrictionStartDate = (IntDate)Int32.Parse(itemValue);
                break;
                //仕訳作成可能終了日
                case "JournalRestrictionEndDate":
                targetEntity.JournalRestrictionEndDate = (IntDate)Int32.Parse(itemValue);
                break;
            }
        }

        /// <summary>
        /// Updates existing entities in the shared list in place rather than adding new ones. Each
        /// loaded row is matched by Id. Rows with no match are skipped, and Id itself is never
        /// overwritten.
        /// </summary>
        protected override void MergeXEntity(List<BEAreaUser> targetEntityList, System.Collections.IList beXEntityList)
        {
            var xAreaUserList = beXEntityList as List<BEAreaUser>;
            targetEntityList.ForEach(beAreaUser =>
            {
                // Find returns the first match only. If Ids repeat in the shared list, only the
                // first entity is updated.
                var xAreaUser = xAreaUserList.Find(target => target.Id == beAreaUser.Id);
                if (xAreaUser == null)
                {
                    return;
                }
                //変更権限
                xAreaUser.AlterRight = beAreaUser.AlterRight;
                //承認レベル
                xAreaUser.ApprovalRight = beAreaUser.ApprovalRight;
                //部門ID
                xAreaUser.BuId = beAreaUser.BuId;
                //仕訳ロック利用可否
                xAreaUser.JournalLockRight = beAreaUser.JournalLockRight;
                //予算利用可否
                xAreaUser.ReserveAnnounce = beAreaUser.ReserveAnnounce;
                //仕訳作成可能開始日
                xAreaUser.JournalRestrictionStartDate = beAreaUser.JournalRestrictionStartDate;
                //仕訳作成可能終了日
                xAreaUser.JournalRestrictionEndDate = beAreaUser.JournalRestrictionEndDate;
                //部門ロック
                xAreaUser.MasterLocks = beAreaUser.MasterLocks;
            });
        }

    }
}
