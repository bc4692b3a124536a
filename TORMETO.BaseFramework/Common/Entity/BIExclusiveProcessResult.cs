using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他処理のロック結果を表します。
    /// </summary>
    [Serializable]
    public class BIExclusiveProcessResult : BusinessResult
    {
        /// <summary>ロックの ID を取得または設定します。</summary>
        public int Id { get; set; }
    }
}
