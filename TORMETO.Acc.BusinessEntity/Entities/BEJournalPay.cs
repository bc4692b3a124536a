/*
 * Holds one numbered line with debit and credit account, sub-account and tax class IDs, plus an
 * account lock type exposed for IKmkMasterLock. It has no logic, so consistency between the two
 * sides is left to callers.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalPay です。</summary>
    [Serializable]
    public class BEJournalPay : BusinessEntityBase, IKmkMasterLock
    {
        #region コンストラクタ

        public BEJournalPay()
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
        public MasterLockType KmkLockType { get; set; }
        public int LineNumber { get; set; }

        #endregion
    }
}
