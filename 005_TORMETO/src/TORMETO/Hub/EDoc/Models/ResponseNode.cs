using System.Collections.Generic;
using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ノード (ファイル・フォルダ) を表すクラス。ファイルは <see cref="ResponseFile"/> として返されます。
    /// </summary>
    [DebuggerDisplay("node_id = {node_id}, fullpath = {fullpath}, node_type = {node_type}")]
    public class ResponseNode
    {
        /// <summary>ノードのID</summary>
        public string node_id { get; set; }
        /// <summary>親ノードのID (ルートは null)</summary>
        public string parent_node_id { get; set; }
        /// <summary>名前</summary>
        public string name { get; set; }
        /// <summary>ルートからのフルパス (例: /Shared/2024/請求書.pdf)</summary>
        public string fullpath { get; set; }
        /// <summary>ルートからこのノード自身までのパス要素</summary>
        public List<ResponseNodePathItem> path { get; set; } = new List<ResponseNodePathItem>();
        /// <summary>名前空間。my は個人フォルダ、shared は共有フォルダ</summary>
        public string @namespace { get; set; }
        /// <summary>ノードの種別</summary>
        public NodeType node_type { get; set; }
        /// <summary>ユーザー定義プロパティ (プロパティ名 → 値)</summary>
        public Dictionary<string, string> properties { get; set; } = new Dictionary<string, string>();
    }
}
