/*
 * Links one Hn entry, identified by id, name and number, to debit and credit Kmk, Hojo and tax
 * class ids, together with a Kmk lock type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHnReceiveMatching です。</summary>
    [Serializable]
    public class BEHnReceiveMatching : BusinessEntityBase, IKmkMasterLock
    {
        #region コンストラクタ

        public BEHnReceiveMatching()
        {
        }

        #endregion

        #region プロパティ

        public int CrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public int CrTaxClassId { get; set; }
        public int DrHojoId { get; set; }
        public int DrKmkId { get; set; }
        public int DrTaxClassId { get; set; }
        public int HnId { get; set; }
        public string HnName { get; set; }
        public int HnNumber { get; set; }
        public MasterLockType KmkLockType { get; set; }

        #endregion
    }
}
