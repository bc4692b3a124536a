namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 法人税事業活動内訳表出力ビジネスロジック
    /// </summary>
    public interface IBCMcaBusinessAnalysisReport
    {
        #region メソッド
        /// <summary>
        /// 結果の算出
        /// </summary>
        /// <param name="beCondition">出力条件エンティティ</param>
        /// <returns>結果エンティティ構造体</returns>
        BIMcaBusinessAnalysisReportResult CalculateOutput(BEAccCondition beCondition);
        #endregion
    }
}
