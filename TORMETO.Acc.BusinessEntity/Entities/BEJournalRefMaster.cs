/*
 * Bundles the account, sub-account, department and tax class IDs that a journal line refers to.
 * BEJournalRow keeps a list of these next to its journal data, and each value stays 0 when unset.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalRefMaster です。</summary>
    [Serializable]
    public class BEJournalRefMaster : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalRefMaster()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>勘定科目 ID</summary>
        public int KmkId { get; set; }
        /// <summary>補助科目 ID</summary>
        public int HojoId { get; set; }
        /// <summary>部門 ID</summary>
        public int BuId { get; set; }
        /// <summary>税区分 ID</summary>
        public int TaxClassId { get; set; }

        #endregion
    }
}
