using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 表示要素の種類
    /// </summary>
    public enum ViewElementType
    {
        /// <summary>
        /// 設定されていない
        /// </summary>
        None,
        /// <summary>
        /// 列見出し
        /// </summary>
        Head,
        /// <summary>
        /// 明細行(表示内容)
        /// </summary>
        Body,
        /// <summary>
        /// フッター
        /// </summary>
        Foot,
        /// <summary>
        /// 空白領域
        /// </summary>
        EmptyBody
    }
}
