using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域の状態を表します。
    /// </summary>
    public enum DataAreaStatus
    {
        #region 値

        /// <summary>使用可能</summary>
        Normal = 0,

        /// <summary>使用不可 (ロック中、試用期間満了など)</summary>
        Invalid = 1,

        /// <summary>非アクティブ (前期領域)</summary>
        InActice = 2,

        /// <summary>メンテナンス中</summary>
        MaintenanceMode = 3,

        /// <summary>会社によるロック中</summary>
        LockedByCompany = 4,

        /// <summary>オンライン化中</summary>
        Onlining = 6,

        /// <summary>コンバート中</summary>
        Convert = 8,

        /// <summary>エラー</summary>
        Error = 9,

        /// <summary>すべて (検索条件用)</summary>
        All = -1,

        #endregion
    }
}
