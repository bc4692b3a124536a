/*
 * Carries the core of one journal line: the header it belongs to, its line number, its debit or
 * credit side, account and sub-account IDs, the counterpart account ID and the amount.
 * BEJournalData builds on it by adding tax and matching fields.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalDataSimple です。</summary>
    [Serializable]
    public class BEJournalDataSimple : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalDataSimple()
        {
        }

        #endregion

        #region プロパティ

        public DrCrMode DrCrMode { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int JournalHeaderId { get; set; }
        public int KmkId { get; set; }
        public int LineNumber { get; set; }
        public int MatchKmkId { get; set; }
        public decimal Money { get; set; }

        #endregion
    }
}
