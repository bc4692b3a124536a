/*
 * Returns input slips together with a list of BELock entries. Both lists start empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BILockInputSlipResult です。</summary>
    [Serializable]
    public class BILockInputSlipResult : AccBusinessResult
    {
        #region コンストラクタ

        public BILockInputSlipResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The two lists are independent. Matching a lock to a slip has to be done by the consumer.
        /// </summary>
        public List<BEInputSlip> BEInputSlipList { get; set; } = new List<BEInputSlip>();
        public List<BELock> BELockList { get; set; } = new List<BELock>();

        #endregion
    }
}
