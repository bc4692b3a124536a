using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// エンティティのデータ件数を表します。
    /// </summary>
    [Serializable]
    public class EntityDataCount
    {
        /// <summary>
        /// データ件数を取得または設定します。
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// ヘッダー (伝票など、明細を持つデータの見出し) の件数を取得または設定します。
        /// </summary>
        public int HeaderCount { get; set; }
    }
}
