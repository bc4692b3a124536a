/*
 * Runs the area-combination variant of the area-user transfer. Like the annual update, it first
 * stores clones of the incoming entities as the pre-update list. It then calls
 * CreateCombinationArea_Internal with only the first entry of UpdateAreaBuList, so that list must
 * hold at least one item or indexing throws. Finally it stores result.Target as the post-update
 * list.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailAreaUserCombinationArea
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
            // The copies are made before the combination call, so the context keeps the state
            // before the update.
            targetEntityList.ForEach(target => originList.Add(target.Clone()));
            methodContext.OriginAreaUserList = originList;

            //領域ユーザーマスタ更新
            var result = BCFactory.Instance.CreateBCAreaUserInternal()
                .CreateCombinationArea_Internal(
                    targetEntityList,
                    methodContext.UpdateAreaBuList[0], //領域結合は１件しか登録しない
                    methodContext.UpdateAreaKmkList
                    );

            //更新後データを保持
            methodContext.UpdateAreaUserList = result.Target;

            // The caller gets the internal component's result directly.
            return result;
        }
    }
}
