using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 領域ユーザーのコピーの条件を表します。
    /// </summary>
    [Serializable]
    public class BEAppAreaUserCopyCondition : BusinessEntityBase
    {
        /// <summary>コピー元のデータ領域を取得または設定します。</summary>
        public string SourceDataArea { get; set; }

        /// <summary>コピー元の領域ユーザーを取得または設定します。</summary>
        public List<BECommonAreaUser> SourceCopyUsers { get; set; }

        /// <summary>コピー先で作成する領域ユーザーを取得または設定します。</summary>
        public List<BECommonAreaUser> CreateCopyUsers { get; set; }

        /// <summary>コピー先で修正する領域ユーザーを取得または設定します。</summary>
        public List<BECommonAreaUser> ModifyCopyUsers { get; set; }

        /// <summary>同じ会社の中でのコピーかどうかを取得または設定します。</summary>
        public bool WithinCompany { get; set; }
    }
}
