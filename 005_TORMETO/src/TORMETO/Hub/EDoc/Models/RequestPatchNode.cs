using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ノードの名前・ユーザー定義プロパティの変更要求。null の項目は変更しません。
    /// </summary>
    [DebuggerDisplay("name = {name}")]
    public class RequestPatchNode
    {
        /// <summary>新しい名前</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string name { get; set; }
        /// <summary>セットするユーザー定義プロパティ (プロパティ名 → 値)</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> properties { get; set; }
    }
}
