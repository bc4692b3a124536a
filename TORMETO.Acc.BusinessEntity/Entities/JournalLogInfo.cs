/*
 * Serializable bundle of a BEReserve and its list of BEInputSlipOpLogDetail rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalLogInfo です。</summary>
    [Serializable]
    public class JournalLogInfo : BusinessEntityBase
    {
        #region プロパティ

        public List<BEInputSlipOpLogDetail> InputSlipOpLogDetailList { get; set; } = new List<BEInputSlipOpLogDetail>();
        public BEReserve Reserve { get; set; }

        #endregion
    }
}
