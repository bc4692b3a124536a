/*
 * Internal extension of IBCTrialBalance that adds an output calculation over supplied balances and
 * an axis lookup.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalance] 勘定科目試算表の更新・照会を行うビジネスロジックです。
    /// </summary>
    internal interface IBCTrialBalanceInternal : IBCTrialBalance
    {
        /// <summary>
        /// Takes the same inputs as the public CalculateOutput, plus a BEZanCalc list that the
        /// caller supplies.
        /// </summary>
        BITrialBalanceResult CalculateOutput_Internal(TrialBalanceType type, BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, List<BEZanCalc> kmkZanCalcList);

        BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis_Internal(BETrialBalanceAxisCondition beCondition);
    }
}
