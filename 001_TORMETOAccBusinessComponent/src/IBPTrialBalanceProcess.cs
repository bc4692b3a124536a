using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [BPTrialBalanceProcess]  試算表ビジネスプロセスです。
    /// </summary>
    public interface IBPTrialBalanceProcess
    {
        /// <summary>
        /// [BPTrialBalanceProcess] 勘定科目試算表の更新
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="sheetTypeFlags">出力対象</param>
        /// <returns>作成した勘定科目試算表ビジネスエンティティのリストを返します</returns>
        BITrialBalanceResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);
    }
}
