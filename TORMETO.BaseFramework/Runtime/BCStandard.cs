namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネントの標準的な定義です。
    /// </summary>
    public static class BCStandard
    {
        /// <summary>
        /// メソッドの分類を表します。
        /// </summary>
        public enum MethodCategory
        {
            /// <summary>検索</summary>
            Find = 0,

            /// <summary>計算</summary>
            Calculate = 1,
        }
    }
}
