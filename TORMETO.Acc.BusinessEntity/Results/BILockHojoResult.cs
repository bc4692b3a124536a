/*
 * Returns a list of BEHojo entries together with a list of BELock entries, both created empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILockHojoResult です。</summary>
    [Serializable]
    public class BILockHojoResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILockHojoResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Nothing here pairs a BELock with a BEHojo entry by position or key.
        /// </summary>
        public List<BEHojo> BEHojoList { get; set; } = new List<BEHojo>();
        public List<BELock> BELockList { get; set; } = new List<BELock>();

        #endregion
    }
}
