namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 評価区分ビジネスコンポーネント 内部用
    /// </summary>
    internal interface IBCTaxClassInternal : IBCTaxClass
    {
        #region メソッド
        /// <summary>
        /// 初期設定
        /// </summary>
        /// <returns>処理結果</returns>
        AccBusinessResult Initialize_Internal();
        #endregion
    }
}
