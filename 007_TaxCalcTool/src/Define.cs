/*
 * Holds shared constants; here only the end-of-file marker text.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// 各種定数や静的な値を保持する静的クラスです。
    /// </summary>
    internal static class Define
    {
        public const string EndOfFile  = "[EOF]";
    }
}
