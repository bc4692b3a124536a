using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他処理 (プログラム単位のロック) を表します。
    /// </summary>
    [Serializable]
    public class BEExclusiveProcess : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>IDを取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>プログラム IDを取得または設定します。</summary>
        public string ProgramId { get; set; }

        /// <summary>ロックしたユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        #endregion
    }
}
