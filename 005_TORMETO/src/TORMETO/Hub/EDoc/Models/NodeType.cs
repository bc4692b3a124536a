using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ノードの種別。検索条件では both でファイル・フォルダの両方を表します。
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NodeType
    {
        /// <summary>ファイル</summary>
        file,
        /// <summary>フォルダ</summary>
        folder,
        /// <summary>ファイルとフォルダの両方 (検索条件のみ)</summary>
        both,
    }
}
