/*
 * Returns a list of BEBu entries together with a list of BELock entries, side by side.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILockBuResult です。</summary>
    [Serializable]
    public class BILockBuResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILockBuResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The class does not tie a lock to a BEBu entry by index or key.
        /// </summary>
        public List<BEBu> BEBuList { get; set; } = new List<BEBu>();
        public List<BELock> BELockList { get; set; } = new List<BELock>();

        #endregion
    }
}
