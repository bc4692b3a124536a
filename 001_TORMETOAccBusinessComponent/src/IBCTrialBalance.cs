using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalance] 勘定科目試算表の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTrialBalance
    {
        /// <summary>
        /// [TrialBalance] 指定された条件で勘定科目試算表を出力します。
        /// </summary>
        /// <param name="type">出力区分</param>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="sheetTypeFlags">出力対象（試算表・貸借対照表・損益計算書）</param>
        /// <returns>作成した勘定科目試算表ビジネスエンティティのリストを返します</returns>
        BITrialBalanceResult CalculateOutput(TrialBalanceType type, BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// [TrialBalance] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力対象の条件</param>
        /// <returns>[TrialBalance] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
    }
}
