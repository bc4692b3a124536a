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

        #region 別名

        /// <summary>Normal の別名。</summary>
        Ready = Normal,

        /// <summary>Normal の別名。</summary>
        配本中 = Normal,

        /// <summary>Normal の別名。</summary>
        当日 = Normal,

        /// <summary>Normal の別名。</summary>
        使用中 = Normal,

        /// <summary>Normal の別名。</summary>
        Valid = Normal,

        /// <summary>Normal の別名。</summary>
        Using = Normal,

        /// <summary>InActice の別名。</summary>
        UnPublished = InActice,

        /// <summary>期末更新中。期末更新は領域をロック (Lock) するので、Invalid の別名。</summary>
        BeingUpdated = Invalid,

        /// <summary>Normal の別名。</summary>
        Running = Normal,

        /// <summary>Normal の別名。</summary>
        Online = Normal,

        /// <summary>Normal の別名。</summary>
        InUse = Normal,

        /// <summary>Invalid の別名 (ロック中。BCAccDataArea.Modify が「ロック中」として受け付けます)。</summary>
        Offlining = Invalid,

        #endregion
    }
}
