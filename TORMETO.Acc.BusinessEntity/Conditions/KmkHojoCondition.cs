/*
 * Identifies a Kmk and Hojo pair by id, with a HasSetHojo flag alongside them.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkHojoCondition です。</summary>
    [Serializable]
    public class KmkHojoCondition : BusinessEntityBase
    {
        #region プロパティ

        public bool HasSetHojo { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
