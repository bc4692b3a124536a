using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalancePastComparison] 勘定科目前年比較表の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTrialBalancePastComparison
    {
        /// <summary>
        /// [TrialBalancePastComparison] 指定された条件で勘定科目前年比較表を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="sheetTypeFlags">出力対象（試算表・貸借対照表・損益計算書）</param>
        /// <returns>編集した勘定科目前年比較表ビジネスエンティティのリストを返します</returns>
        BITrialBalancePastComparisonResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// [TrialBalancePastComparison] 指定された条件で部門別勘定科目前年比較表を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="sheetTypeFlags">出力対象（試算表・貸借対照表・損益計算書）</param>
        /// <returns>編集した部門別勘定科目前年比較表ビジネスエンティティのリストを返します</returns>
        BITrialBalancePastComparisonResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// [TrialBalancePastComparison] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力対象の条件</param>
        /// <param name="isBuTrialBalancePastComparison">false:部門別でない</param>
        /// <returns>[TrialBalance] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, bool isBuTrialBalancePastComparison);
    }
}
