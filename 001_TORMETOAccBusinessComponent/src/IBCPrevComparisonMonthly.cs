namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 部門別月別比較ビジネスコンポーネント
    /// </summary>
    public interface IBCPrevComparisonMonthly
    {
        #region メソッド
        /// <summary>
        /// 出力用の情報を算出
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="sheetTypeFlags">模様パターン</param>
        /// <returns>計算結果</returns>
        BIPrevComparisonMonthlyResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// 部門軸について出力を行うための情報を算出する。
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="sheetTypeFlags">模様パターン</param>
        /// <returns>処理結果</returns>
        BIPrevComparisonMonthlyResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags);

        /// <summary>
        /// [PrevComparisonMonthly] 指定された科目の補助科目別の前年比月次推移表を計算します。
        /// </summary>
        /// <param name="beCondition">計算条件（科目、期間、計算区分）</param>
        /// <returns>補助科目ごとの当年・前年の金額と合計・差額の行</returns>
        BIPrevComparisonMonthlyHojoResult CalculateOutput_Hojo(BEAccCondition beCondition);

        /// <summary>
        /// 出力候補の科目を検索
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="buOutputCondition">部門の出力条件</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);

        /// <summary>
        /// 出力候補の科目/補助/部門を検索
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="buOutputCondition">部門の出力条件</param>
        /// <param name="kmkOutputCondition">科目の出力条件</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Hojo(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
        #endregion
    }
}
