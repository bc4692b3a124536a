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

        /// <summary>NoCalc の別名。値 0 の名前 (ToString、Enum.GetName) は None で、勘定科目と会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) と、TaxCalcModeEx.ToStringEx を通して制約エラーのメッセージと受入仕訳設定の操作ログに出ます。</summary>
        None = NoCalc,

        /// <summary>NoCalc の別名。名前を引く二分探索が値 0 に None を返すのはこの名前もあるときなので、残しています。</summary>
        NoTax = NoCalc,

        #endregion
    }
}
