namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 決算書（法人）ビジネスコンポーネント
    /// </summary>
    public interface IBCMcaFinancialDeliverables
    {
        #region メソッド
        /// <summary>
        /// 出力用の情報を取得
        /// </summary>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="outputSheetTypeFlags">出力内容の種類を表すフラグ</param>
        /// <returns>決算書（法人）エンティティ構造体 リスト</returns>
        BusinessEntityResult<BEMcaFinancialDeliverableSheets> CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags outputSheetTypeFlags);
        #endregion
    }
}
