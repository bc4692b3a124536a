/*
 * Declares the cash book output contract: CalculateOutput builds the report rows for a shared
 * accounting condition, and FindOutputCandidate totals the items that can be offered for output
 * under that condition plus a department condition.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 現金出納帳の出力用 IBCClass
    /// </summary>
    public interface IBCCashDepositReport
    {
        /// <summary>
        /// Returns the report rows inside a result wrapper; the implementing class decides what the
        /// isOmitHojo flag changes.
        /// </summary>
        BusinessEntityResult<List<BECashDepositReport>> CalculateOutput(
            BEAccCondition beCondition,
            bool isOmitHojo);
        /// <summary>
        /// 出力候補対象を集計し取得する
        /// </summary>
        /// <param name="beCondition">会計共通出力条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <returns>出力候補項目リスト</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(
            BEAccCondition beCondition,
            BuOutputCondition buOutputCondition);
    }
}
