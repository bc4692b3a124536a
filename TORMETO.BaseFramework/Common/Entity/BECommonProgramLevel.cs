using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// プログラムの権限を表します。
    /// </summary>
    [Serializable]
    public class BECommonProgramLevel : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>IDを取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>データ領域を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>プログラム IDを取得または設定します。</summary>
        public string ProgramId { get; set; }

        /// <summary>権限を取得または設定します。</summary>
        public short Level { get; set; }

        #endregion
    }
}
