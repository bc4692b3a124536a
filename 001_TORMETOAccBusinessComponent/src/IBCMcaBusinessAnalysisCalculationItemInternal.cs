namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 事業活動計算書表示項目ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCMcaBusinessAnalysisCalculationItemInternal : IBCMcaBusinessAnalysisCalculationItem
    {
        #region メソッド
        /// <summary>
        /// 出力設定のエンティティ更新
        /// </summary>
        /// <param name="id">エンティティID</param>
        /// <returns>処理結果</returns>
        BusinessResult ModifyEntry_Internal(int id);

        #endregion
    }
}
