namespace TORMETO.BaseFramework
{
    /// <summary>
    /// パターン設定のコピーで、同じ名前のパターンがあるときの扱いを表します。
    /// </summary>
    public enum PatternSettingsCopyOptions
    {
        /// <summary>同じ名前のパターンが無いものだけを登録します。</summary>
        なしパターンを登録 = 0,

        /// <summary>同じ名前のパターンがあれば置き換えます。</summary>
        ありパターンを置換 = 1,
    }
}
