using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// テンプレート定義の各プロパティを表すオブジェクト
    /// </summary>
    [DebuggerDisplay("order_no = {order_no}, name = {name}, initial_value = {initial_value}")]
    public class ResponsePropertyTemplateItem
    {
        /// <summary>
        /// 表示順序
        /// </summary>
        public int order_no { get; set; }
        /// <summary>
        /// プロパティ名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 種別。single_line_text, multi_line_text, numeric, date, checkbox, select
        /// </summary>
        public PropertyType type { get; set; }
        /// <summary>
        /// 初期値
        /// </summary>
        public string initial_value { get; set; }
        /// <summary>
        /// 接頭辞。テキストボックス上に表示され入力可能
        /// </summary>
        public string prefix { get; set; }
        /// <summary>
        /// 接尾辞。テキストボックス上に表示され入力可能
        /// </summary>
        public string suffix { get; set; }
    }
}
