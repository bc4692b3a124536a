namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 印紙集計表出力ビジネスコンポーネント
    /// </summary>
    public interface IBCStampReport
    {
        #region メソッド
        /// <summary>
        /// 印紙集計表が出力の為の情報を取得
        /// </summary>
        /// <param name="beCondition">出力条件</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEStampReport>> CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// 出力候補の科目/補助/部門を検索
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="buOutputCondition">部門の出力条件</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
        #endregion
    }
}
