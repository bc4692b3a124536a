using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ノードのパス (ルートからそのノード自身まで) の各要素。
    /// </summary>
    [DebuggerDisplay("node_id = {node_id}, name = {name}")]
    public class ResponseNodePathItem
    {
        /// <summary>ノードのID</summary>
        public string node_id { get; set; }
        /// <summary>名前</summary>
        public string name { get; set; }
    }
}
