/*
 * Builds the financial deliverable sheets for an accounting condition by running a fixed chain of
 * steps on a per-call method context, and returns early at the first step that reports false. Both
 * the result object and the method code are handed to the context, and the same result object is
 * returned whether or not the chain completes. The axis lookup is reachable only through the
 * internal interface and simply wraps its condition in a new axis object.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCMcaFinancialDeliverables : System.ContextBoundObject, IBCMcaFinancialDeliverables, IBCMcaFinancialDeliverablesInternal
    {
        internal const string Name = "決算届";
        internal const string Code = "BCMFD";
        internal const string ExpErrCode = "900";
        /// <summary>
        /// The method codes join the class code with a suffix, for example "BCMFD" + "080" gives
        /// "BCMFD080", and the MethodException error code then appends ExpErrCode to make
        /// "BCMFD080900".
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";
        internal const string MethodCode_GetAxis = Code + "912";

        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<BEMcaFinancialDeliverableSheets> CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags outputSheetTypeFlags)
        {
            var result = new BusinessEntityResult<BEMcaFinancialDeliverableSheets>();
            var methodContext = new McaFinancialDeliverables.CalculateOutputMethodContext(result, beCondition, outputSheetTypeFlags, MethodCode_CalculateOutput);

            // The order matters: masters are synced and constraints checked before masters are
            // loaded, the axis is read and balances are calculated, and a false from any step
            // returns result without a Target.
            if (!methodContext.SyncCacheMasters()) { return result; }
            if (!methodContext.SatisfiesConstraints()) { return result; }
            if (!methodContext.LoadMasters()) { return result; }
            if (!methodContext.GetAxisResult()) { return result; }
            if (!methodContext.CalculateZan()) { return result; }

            // Target is set only after all five steps succeed, and it is built from the
            // ResultMaterial the context holds after CalculateZan.
            result.Target = new BEMcaFinancialDeliverableSheets(beCondition, outputSheetTypeFlags, methodContext.ResultMaterial);
            return result;
        }

        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_GetAxis + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BIMcaFinancialDeliverablesAxis IBCMcaFinancialDeliverablesInternal.GetAxis_Internal(BEMcaFinancialDeliverablesAxisCondition beCondition)
        {
            return new BIMcaFinancialDeliverablesAxis(beCondition);
        }
    }
}
