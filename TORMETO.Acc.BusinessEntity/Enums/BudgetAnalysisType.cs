using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetAnalysisType の区分です。予算分析表の分析対象は 2 つで、前年実績を含まないもの（金額）と含むもの（範囲）を呼び出し元によって別の名前で呼ぶので同じ値の別名にしています。</summary>
    public enum BudgetAnalysisType
    {
        /// <summary>予算と当年実績</summary>
        BudgetAndThisYearResult = 0,
        /// <summary>予算と当年実績と前年実績</summary>
        BudgetAndThisYearResultAndPrevResult = 1,
        /// <summary>予算と当年実績（前年実績の集計をしない）の別名</summary>
        Amount = BudgetAndThisYearResult,
        /// <summary>予算と当年実績と前年実績（前年の残高で比較する）の別名</summary>
        Scope = BudgetAndThisYearResultAndPrevResult,
    }
}
