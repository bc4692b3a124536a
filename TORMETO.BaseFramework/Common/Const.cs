namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 共通の定数です。
    /// </summary>
    public static class Const
    {
        /// <summary>整数の 0 (未設定の ID など)</summary>
        public const int INT_ZERO = 0;
    }
}
