/*
 * Holds the display label for department group contents.
 */
namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門グループ内容（部門グループの構成要素）の定数です。
    /// </summary>
    internal static class BCBuGroupEntry
    {
        internal const string Info = "部門グループ内容";
    }
}
