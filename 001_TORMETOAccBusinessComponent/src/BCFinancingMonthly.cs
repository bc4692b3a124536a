/*
 * Runs the monthly financing report calculation. It first syncs the local master caches, then
 * validates the request through constraints on a method context. It then loads the company record,
 * the Kmk list, the financing layout, edits and items, and the journal and ZanCalc rows. All of
 * these go to FinancingCalculator.ExecuteFnMonthly, which fills the returned result. Each failing
 * step copies its error code and message onto the result and returns at once, so later steps run
 * only once every earlier lookup has succeeded.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessComponent.Constraints;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BusinessEntity;
    using System;
    using System.Collections.Generic;

    [LoggingContext, SessionContext(SessionMode.UserId), ExceptionContext("資金繰実績推移表", "BCFNM", ServerLayerType.BusinessComponent)]
    public class BCFinancingMonthly : ContextBoundObject, IBCFinancingMonthly
    {
        /// <summary>
        /// Code, MethodCode_CalculateOutput and ExpErrCode together give the ErrCode on
        /// CalculateOutput's attribute: "BCFNM080" followed by "900" is "BCFNM080900".
        /// </summary>
        internal const string Code = "BCFNM";
        internal const string ExpErrCode = "900";
        internal const string MethodCode_CalculateOutput = "BCFNM080";
        internal const string Name = "資金繰実績推移表";

        [MethodException(ExceptionVerbType.Other, ErrCode="BCFNM080900")]
        public BIFinancingMonthlyResult CalculateOutput(BEAccCondition accCondition)
        {
            BIFinancingMonthlyResult target = new BIFinancingMonthlyResult();
            // The local master sync runs before any validation or lookup, with a Kmk cacher as its
            // only registered cacher; if it fails, nothing else is queried.
            BCReportLocalMastersSyncCacher cacher = new BCReportLocalMastersSyncCacher();
            cacher.SyncCachers.Add(new KmkSyncCacher());
            if (!cacher.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first eight characters of the cacher's error code, so
                // that code must be at least eight characters long; InnerResult keeps the cacher's
                // full result for the caller.
                target.SetErrorInfo(cacher.Result.ErrorCode.Substring(8), cacher.Result.ErrorMessage);
                target.InnerResult = cacher.Result;
                return target;
            }
            // The context wraps target, and the not-null constraint is added before the lambda
            // that dereferences accCondition to call Validate_FinancingMonthly.
            BCFinancingMonthlysMethodContext context = new BCFinancingMonthlysMethodContext(target);
            context.Condition = accCondition;
            context.MethodCode = "BCFNM080";
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintCondition(() => accCondition.Validate_FinancingMonthly(false)));
            context.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.Financing));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
            // target is replaced by the object CheckConstraints returns, and that object is the
            // result every later error is written to.
            target = context.CheckConstraints() as BIFinancingMonthlyResult;
            if (target.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(target.ErrorCode, target.ErrorMessage);
                return target;
            }
            // On failure target is returned as it stands, with no error copied here.
            if (!context.RetrieveComp())
            {
                return target;
            }
            // The Kmk list is read from cache under the company's default Kmk attribute pattern,
            // which is why Comp must be retrieved first; both the journals and the calc rows are
            // joined to it.
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = context.Comp.DefaultKmkAttributePattern, ByCache = true });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                return target;
            }
            BEFinancingLayoutAndEditCondition layoutAndEditCondition = new BEFinancingLayoutAndEditCondition(context.FinancingHeader);
            // All three lookups are issued before any status is checked, so each runs even if an
            // earlier one failed; the errors are then reported in layout, edit, item order.
            BusinessEntityResult<List<BEFinancingLayout>> layoutResult = BCFactory.Instance.CreateBCFinancingPattern().FindLayout(layoutAndEditCondition);
            BusinessEntityResult<List<BEFinancingEdit>> editResult = BCFactory.Instance.CreateBCFinancingPatternInternal().FindEdit_Internal(layoutAndEditCondition);
            BusinessEntityResult<List<BEFinancingItem>> itemResult = BCFactory.Instance.CreateBCFinancingItem().Find(null);
            if (layoutResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(layoutResult.ErrorCode, layoutResult.ErrorMessage);
                return target;
            }
            if (editResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(editResult.ErrorCode, editResult.ErrorMessage);
                return target;
            }
            if (itemResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(itemResult.ErrorCode, itemResult.ErrorMessage);
                return target;
            }
            // Journals are selected from the company's StartDate and joined with the Kmk list
            // before the calculation.
            List<BEFundsCalcJournal> journalList = TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAFunds().SelectFinancingMonthly(accCondition, context.Comp.StartDate);
            journalList.Join(kmkResult.Target);
            List<BEZanCalc> calcList = new List<BEZanCalc>();
            BEZanCalcCondition calcCondition = FundsZanCalcConditionFactory.FinancingMonthly(accCondition, context.Comp);
            // The ZanCalc rows are copied into calcList and joined with the same Kmk list as the
            // journals.
            BusinessEntityResult<List<BEZanCalc>> zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(calcCondition, context.Comp);
            calcList.AddRange(zanCalcResult.Target);
            calcList.Join(kmkResult.Target);
            BEFinancingCalcCondition financingCondition = new BEFinancingCalcCondition {
                AccCondition = accCondition,
                Header = context.FinancingHeader,
                LayoutList = layoutResult.Target,
                EditList = editResult.Target,
                ItemList = itemResult.Target,
                JounalList = journalList,
                ZanCalc = calcList,
                IntervalCount = accCondition.IntervalList.Count,
                KoyomiMode = context.Comp.KoyomiMode
            };
            // The calculator writes its output onto target, which is returned unchanged
            // afterwards.
            FinancingCalculator.ExecuteFnMonthly(target, financingCondition);
            return target;
        }
    }
}
