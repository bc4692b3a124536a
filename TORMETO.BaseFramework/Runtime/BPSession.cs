using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 呼び出し元の情報 (呼び出し元 ID、アプリケーションの別名) を表します。
    /// </summary>
    [Serializable]
    public class BPSession
    {
        /// <summary>呼び出し元 ID ("ProgramId=…;…" の形式) を取得または設定します。</summary>
        public string CallerId { get; set; }

        /// <summary>アプリケーションの別名を取得または設定します。</summary>
        public string AppAlias { get; set; }
    }
}
