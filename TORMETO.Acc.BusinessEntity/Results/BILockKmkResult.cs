/*
 * Returns a list of BEKmk entries together with a list of BELock entries, both created empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILockKmkResult です。</summary>
    [Serializable]
    public class BILockKmkResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILockKmkResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// No field ties a lock to a particular BEKmk entry.
        /// </summary>
        public List<BEKmk> BEKmkList { get; set; } = new List<BEKmk>();
        public List<BELock> BELockList { get; set; } = new List<BELock>();

        #endregion
    }
}
