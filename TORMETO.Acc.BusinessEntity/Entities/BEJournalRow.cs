/*
 * Groups the debit and credit journal data of one row with the master references they use. Both
 * lists start empty, so callers can add without null checks, and nothing here keeps the two lists
 * the same length.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalRow です。</summary>
    [Serializable]
    public class BEJournalRow : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalRow()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>行（貸借一致番号が同じ）の借方・貸方の仕訳データ</summary>
        public List<BEJournalData> JournalDataList { get; set; } = new List<BEJournalData>();
        public List<BEJournalRefMaster> JournalRefMasterList { get; set; } = new List<BEJournalRefMaster>();

        #endregion
    }
}
