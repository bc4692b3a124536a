using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetAnalysisType の区分です。予算分析表の分析対象は 2 つで、前年実績を含まないものと含むものです。</summary>
    public enum BudgetAnalysisType
    {
        /// <summary>予算と当年実績</summary>
        BudgetAndThisYearResult = 0,
        /// <summary>予算と当年実績と前年実績</summary>
        BudgetAndThisYearResultAndPrevResult = 1,

        #region 別名

        /// <summary>BudgetAndThisYearResult の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Amount = BudgetAndThisYearResult,

        #endregion
    }
}
