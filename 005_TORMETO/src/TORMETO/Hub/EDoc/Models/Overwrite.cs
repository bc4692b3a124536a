using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// アップロード先に同名のファイルがあるときの動作。
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Overwrite
    {
        /// <summary>新しい版として上書きする</summary>
        overwrite,
        /// <summary>別名 (「名前 (1).拡張子」) で保存する</summary>
        rename,
        /// <summary>保存しない (競合エラー)</summary>
        skip,
    }
}
