/*
 * Serializable pair that records a tax class id before and after a change.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxClassModifyInfo です。</summary>
    [Serializable]
    public class TaxClassModifyInfo : BusinessEntityBase
    {
        #region プロパティ

        public int AfterTaxClassId { get; set; }
        public int BeforeTaxClassId { get; set; }

        #endregion
    }
}
