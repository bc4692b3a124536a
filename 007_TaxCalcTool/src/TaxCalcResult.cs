namespace TaxCalcTool
{
    /// <summary>
    /// 集計計算処理の詳細データを保持するクラスです。
    /// </summary>
    internal sealed class TaxCalcResult
    {
        /// <summary>
        /// 計算結果群
        /// （申告書系、別表系、それぞれParent系、Child系）
        /// </summary>
        public InnerResultBase InnerResult { get; set; }

        /// <summary>
        /// 旧税率の有無（簡易課税の付表４・５で使用）
        /// </summary>
        public 旧税率の有無 ContainsOldTax { get; set; }

        /// <summary>
        /// 別表の有無 （計算処理の適用判定を統一するための識別子です。）
        /// </summary>
        public 別表の有無 RequiredCalcAttachedList { get; set; }
    }
}
