/*
 * Resets CfPriorityMode and OrgId to 0 on every BEKmk in the list. It then batch-creates the list
 * through BatchCreate_Internal under the context's UpdateDataAreaComp. The returned list is stored
 * on the context as UpdateAreaKmkList.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目のデータ移行クラス 統合エリア用
    /// </summary>
    class TransferDetailKmkCombinationArea
        : TransferDetailKmkBase
    {
        public TransferDetailKmkCombinationArea(int pattern)
            : base(pattern)
        {
        }

        protected override BusinessResult UpdateCore(List<BEKmk> targetEntityList, BCTransferMethodContextBase methodContext)
        {

            // Both fields are 0 when BatchCreate_Internal sees them, whatever values the entities
            // held before.
            targetEntityList.ForEach(target =>
            {
                target.CfPriorityMode = 0;
                target.OrgId = 0;
            });



            // The returned Target replaces UpdateAreaKmkList on the shared context.
            var Result = BCFactory.Instance.CreateBCKmkInternal().BatchCreate_Internal(methodContext.UpdateDataAreaComp, targetEntityList);
            methodContext.UpdateAreaKmkList = Result.Target;

            return Result;
        }
    }
}
