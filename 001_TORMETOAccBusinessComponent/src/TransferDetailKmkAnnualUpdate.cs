/*
 * Sends a list of BEKmk entities through UpdateAnnual_Internal and records both sides on the
 * shared method context. Before the call it stores clones of the incoming entities as
 * OriginAreaKmkList. Afterwards it stores the returned Target as UpdateAreaKmkList and returns the
 * same result.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目のデータ移行クラス 年度更新用
    /// </summary>
    class TransferDetailKmkAnnualUpdate
        : TransferDetailKmkBase
    {
        public TransferDetailKmkAnnualUpdate(int pattern)
            : base(pattern)
        {
        }

        protected override BusinessResult UpdateCore(List<BEKmk> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            var originAreaKmk = new List<BEKmk>();
            // The clones are taken before the internal update runs, so OriginAreaKmkList keeps the
            // values as they arrived even if that call changes the original entities.
            targetEntityList.ForEach(target => originAreaKmk.Add(target.Clone()));

            methodContext.OriginAreaKmkList = originAreaKmk;

            // The second argument is true whenever NewDataArea is anything other than true.
            var Result = BCFactory.Instance.CreateBCKmkInternal().UpdateAnnual_Internal(
                targetEntityList,
                methodContext.NewDataArea != true,
                methodContext.UpdateDataAreaComp,
                methodContext.UpdateAreaCashFlowItemList,
                methodContext.UpdateAreaFinancingItemList,
                methodContext.GetUpdateMasterTaxClass(),
                methodContext.UpdateTaxClassDictionary,
                methodContext.UpdateAreaHsList);
            // The context and the caller end up with the same result.
            methodContext.UpdateAreaKmkList = Result.Target;

            return Result;
        }
    }
}
