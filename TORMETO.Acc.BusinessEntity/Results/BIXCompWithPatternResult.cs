using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIXCompWithPatternResult です。</summary>
    [Serializable]
    public class BIXCompWithPatternResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIXCompWithPatternResult()
        {
        }

        #endregion

        #region メソッド

        public void UpdateData(BEXComp xComp, BETrialBalanceHeader trialBalanceHeader, BEFinancialStatementsHeader financialStatementsHeader)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
