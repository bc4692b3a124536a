namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 資金収支内訳表出力条件エンティティリストビジネスコンポーネント
    /// </summary>
    public interface IBCMcaAnnexedDetailedStatement
    {
        #region メソッド
        /// <summary>
        /// 出力用の情報を算出
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="sheetTypeFlags">出力内容の種類を表すフラグ</param>
        /// <returns>処理結果</returns>
        BIMcaAnnexedDetailedStatementHospitalAccounting CalculateOutput_HospitalAccounting(BEAccCondition beCondition, MASHaOutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// 出力用の情報を算出
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="sheetTypeFlags">出力内容の種類を表すフラグ</param>
        /// <returns>処理結果</returns>
        BIMcaAnnexedDetailedStatementFinancialDeliverables CalculateOutput_FinancialDeliverables(BEAccCondition beCondition, MASFdOutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// 出力候補の科目/補助/部門を検索
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="buOutputCondition">部門の出力条件</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_HospitalAccounting(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
        #endregion
    }
}
