/*
 * Holds the display label for list output pattern contents.
 */
namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 一覧表出力パターン内容の定数です。
    /// </summary>
    internal static class BCListConditionEntry
    {
        internal const string Info = "一覧表出力パターン内容";
    }
}
