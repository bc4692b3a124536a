/*
 * Shared base for the area-user transfer details. It supplies the progress text and registers
 * three cores in a fixed order: common area user, accounting area user, then master lock. It reads
 * every area-user row through Find(null). Subclasses supply the target table name and UpdateCore.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class TransferDetailAreaUserBase
        : XTransferDetailBase<BEAreaUser>
    {
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(領域ユーザー)を登録中...";
            }
        }

        protected override void InitializeCoreList()
        {
            //コアを登録
            //領域ユーザテーブル
            CoreList.Add(new TransferDetailCoreCommonAreaUser());
            // The master-lock core comes after both area-user cores in the list.
            CoreList.Add(new TransferDetailCoreAccAreaUser());
            //部門ロックテーブル
            CoreList.Add(new TransferDetailCoreMasterLock());
        }

        protected override BusinessEntityResult<List<BEAreaUser>> ReadTargetDataForDatabase()
        {
            //領域ユーザーマスターを全件取得
            return BCFactory.Instance.CreateBCAreaUser().Find(null);
        }
    }
}
