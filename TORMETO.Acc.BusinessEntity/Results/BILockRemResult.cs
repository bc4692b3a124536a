/*
 * Returns a list of BERem entries together with a list of BELock entries, both created empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILockRemResult です。</summary>
    [Serializable]
    public class BILockRemResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILockRemResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The lock list and the BERem list are not linked by index or key here.
        /// </summary>
        public List<BELock> BELockList { get; set; } = new List<BELock>();
        public List<BERem> BERemList { get; set; } = new List<BERem>();

        #endregion
    }
}
