using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ユーザー定義プロパティの種別。
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PropertyType
    {
        /// <summary>1 行テキスト</summary>
        single_line_text,
        /// <summary>複数行テキスト</summary>
        multi_line_text,
        /// <summary>数値</summary>
        numeric,
        /// <summary>日付</summary>
        date,
        /// <summary>チェックボックス</summary>
        checkbox,
        /// <summary>選択肢</summary>
        select,
    }
}
