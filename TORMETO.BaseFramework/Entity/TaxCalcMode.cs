namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 消費税の計算方法を表します。
    /// </summary>
    public enum TaxCalcMode
    {
        #region 値

        /// <summary>計算しない</summary>
        NoCalc = 0,

        /// <summary>外税</summary>
        OutTax = 1,

        /// <summary>内税</summary>
        InTax = 2,

        /// <summary>自動</summary>
        Auto = 3,

        /// <summary>未入力</summary>
        Unentered = 4,

        #endregion

        #region 別名

        /// <summary>NoCalc の別名。</summary>
        None = NoCalc,

        /// <summary>NoCalc の別名。</summary>
        NoTax = NoCalc,

        /// <summary>OutTax の別名。</summary>
        EXCLUDED = OutTax,

        #endregion
    }
}
