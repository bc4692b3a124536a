/*
 * Maps MasterLock rows, the lock records owned by area users. It works on the area-user list.
 * ComvertList gathers the locks of all area users for output. MergeXEntity gives each area user
 * the loaded locks whose AreaUserId equals that user's Id. The lock type is stored as an integer
 * and cast back to MasterLockType on read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreMasterLock
        : XTransferDetailCoreBase<BEMasterLock>
    {
        protected override string TargetTableName
        {
            get { return "MasterLock"; }
        }

        protected override void SetTextFileSchema()
        {
            //読込スキーマの定義
            //ID
            SchemaList.Add(new TextItemSchema("AreaUserId", TextItemType.Integer) { Symbol = "AreaUserId" });
            //科目ID
            SchemaList.Add(new TextItemSchema("LockKmkId", TextItemType.Integer) { Symbol = "LockKmkId" });
            //部門ID
            SchemaList.Add(new TextItemSchema("LockBuId", TextItemType.Integer) { Symbol = "LockBuId" });
            //マスター種別
            SchemaList.Add(new TextItemSchema("LockType", TextItemType.Integer) { Symbol = "LockType" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BEMasterLock targetData)
        {
            switch (schema.ItemName)
            {
                //ID
                case "AreaUserId":
                return targetData.AreaUserId;
                //科目ID
                case "LockKmkId":
                return targetData.LockKmkId;
                //部門ID
                case "LockBuId":
                return targetData.LockBuId;
                //マスター種別
                case "LockType":
                // The MasterLockType enum is written as its integer value.
                return (int)targetData.LockType;
            }

            return null;
        }

        /// <summary>
        /// The collection is expected to hold area users. For example, users with 1 and 2 locks
        /// give 3 locks in user order.
        /// </summary>
        protected override List<BEMasterLock> ComvertList(IList collection)
        {
            var areaUserList = collection as List<BEAreaUser>;
            var masterLockList = new List<BEMasterLock>();
            areaUserList.ForEach(target =>
            {
                masterLockList.AddRange(target.MasterLocks);
            });
            return masterLockList;
        }

        protected override void SetValueToEntity(TextItem textItem, BEMasterLock targetEntity)
        {
            var itemValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                //ID
                case "AreaUserId":
                targetEntity.AreaUserId = Int32.Parse(itemValue);
                break;
                //科目ID
                case "LockKmkId":
                targetEntity.LockKmkId = Int32.Parse(itemValue);
                break;
                //部門ID
                case "LockBuId":
                targetEntity.LockBuId = Int32.Parse(itemValue);
                break;
                //マスター種別
                case "LockType":
                // The integer is cast to the enum without a range check, so any number is
                // accepted.
                targetEntity.LockType = (MasterLockType)Int32.Parse(itemValue);
                break;
            }
        }

        /// <summary>
        /// Each user's MasterLocks is replaced, not extended. A user with no matching locks gets an
        /// empty list from FindAll, and locks whose AreaUserId matches no user are dropped.
        /// </summary>
        protected override void MergeXEntity(List<BEMasterLock> targetEntityList, System.Collections.IList beXEntityList)
        {
            var areaUserList = beXEntityList as List<BEAreaUser>;
            areaUserList.ForEach(beAreaUser =>
            {
                beAreaUser.MasterLocks = 
                    targetEntityList.FindAll(target => target.AreaUserId == beAreaUser.Id);
            });
        }
    }
}
