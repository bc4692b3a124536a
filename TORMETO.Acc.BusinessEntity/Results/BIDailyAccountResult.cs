/*
 * Returns daily account rows in Target together with a separate journal count.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIDailyAccountResult です。</summary>
    [Serializable]
    public class BIDailyAccountResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIDailyAccountResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// JournalCount is stored, not derived from Target.Count. It stays 0 until the producer
        /// sets it.
        /// </summary>
        public int JournalCount { get; set; }
        public List<BEDailyAccount> Target { get; set; } = new List<BEDailyAccount>();

        #endregion
    }
}
