/*
 * Serializable pair that links a KmkId to a TaxClassId.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxClassKmkSet です。</summary>
    [Serializable]
    public class TaxClassKmkSet : BusinessEntityBase
    {
        #region プロパティ

        public int KmkId { get; set; }
        public int TaxClassId { get; set; }

        #endregion
    }
}
