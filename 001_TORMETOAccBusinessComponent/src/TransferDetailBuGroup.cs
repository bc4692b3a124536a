/*
 * Transfers the department-group master. Two cores are registered: one for the group table and one
 * for the group-entry table. All groups are read through Find(null). UpdateCore passes the groups
 * to the internal annual update together with three values from the method context: the negated
 * NewDataArea flag, UpdateDataAreaComp, and the department list updated earlier. It then stores
 * the updated groups back into the context as UpdateAreaBuGroupList.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailBuGroup
        : XTransferDetailBase<BEBuGroup>
    {
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(部門グループ)を登録中...";
            }
        }

        public override string TargetTableName
        {
            get { return "BuGroup"; }
        }

        /// <summary>
        /// The group core is registered before the entry core. The entry core's merge attaches
        /// entries to groups already present in the shared list.
        /// </summary>
        protected override void InitializeCoreList()
        {
            //コアを登録
            //部門グループテーブル
            CoreList.Add(new TransferDetailCoreBuGroup());
            //部門グループ内部門テーブル
            CoreList.Add(new TransferDetailCoreBuGroupEntry());
        }

        protected override BusinessEntityResult<List<BEBuGroup>> ReadTargetDataForDatabase()
        {
            return BCFactory.Instance.CreateBCBuGroup().Find(null);
        }

        protected override BusinessResult UpdateCore(List<BEBuGroup> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // UpdateAreaBuList comes from the context, so it reflects whatever an earlier detail
            // wrote there during the same transfer.
            var result = BCFactory.Instance.CreateBCBuGroupInternal()
                .UpdateAnnual_Internal(
                    targetEntityList,   //決算更新を行う部門マスタ一覧
                    !(methodContext.NewDataArea),    //決算更新時は新規領域以外の場合は、領域IDを同一であるものとみなす
                    (methodContext.UpdateDataAreaComp), //決算更新時は新規領域で無く、領域IDが同一の場合は領域Idやレコード種別を必要に応じて更新し、それ以外は帳簿連携は実施しない
                    methodContext.UpdateAreaBuList //決算更新で更新された部門一覧
                    );

            // result.Target is stored even if the result reports a problem. Later details read
            // this list from the context.
            methodContext.UpdateAreaBuGroupList = result.Target;

            return result;
        }
    }
}
