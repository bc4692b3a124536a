using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// プログラムの権限の検索条件を表します。
    /// </summary>
    [Serializable]
    public class BECommonProgramLevelCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>データ領域 (null ならログオン中のデータ領域)を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>プログラム ID (null ならすべて)を取得または設定します。</summary>
        public string ProgramId { get; set; }

        #endregion
    }
}
