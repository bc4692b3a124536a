/*
 * Saves a copy of the area-user master rows and then runs the annual update on them. Clones of the
 * incoming entities are stored in the method context as the pre-update list. The internal
 * area-user component then performs the annual update, and its result target is stored as the
 * post-update list. Later steps can read both lists from the context.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailAreaUserAnnualUpdate
        : TransferDetailAreaUserBase
    {
        public override string TargetTableName
        {
            get { return "AccAreaUser"; }
        }

        protected override BusinessResult UpdateCore(List<BEAreaUser> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            //更新前データを退避
            var originList = new List<BEAreaUser>();
            // The clones are taken before the update call, so the saved list holds the state
            // before the update runs.
            targetEntityList.ForEach(target => originList.Add(target.Clone()));
            methodContext.OriginAreaUserList = originList;

            //領域ユーザーマスタ更新
            var result = BCFactory.Instance.CreateBCAreaUserInternal()
                .UpdateAnnual_Internal(
                    targetEntityList,
                    !(methodContext.NewDataArea), //決算更新時は新規領域以外の場合は、領域IDを元に部門・部門グループを結び付ける
                    methodContext.UpdateAreaBuList,
                    methodContext.UpdateAreaKmkList
                    );

            //更新後データを保持
            methodContext.UpdateAreaUserList = result.Target;

            // The update's result is returned as it is. The context already holds result.Target at
            // this point, whatever the result reports.
            return result;
        }
    }
}
