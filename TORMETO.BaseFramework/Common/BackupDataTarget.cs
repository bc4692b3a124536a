using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// バックアップの対象データを表します。
    /// </summary>
    [Flags]
    public enum BackupDataTarget
    {
        #region 値

        /// <summary>データ領域</summary>
        AreaId = 1,

        /// <summary>共有データ</summary>
        Share = 2,

        /// <summary>経営分析データ</summary>
        BusinessAnalysis = 4,

        /// <summary>追加設定</summary>
        ExtraSetting = 8,

        /// <summary>データ領域と共有データ</summary>
        BOTH = 3,

        #endregion
    }
}
