/*
 * Carries a journal header ID together with the IDs of the debit and credit data rows under it.
 * The ID list starts empty rather than null, so callers can add to it without a check.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookId です。</summary>
    [Serializable]
    public class BEJournalBookId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalBookId()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>仕訳ヘッダー ID</summary>
        public int JournalHeaderId { get; set; }
        /// <summary>対象の仕訳データ（借方・貸方の行）の ID</summary>
        public List<int> DrCrIdList { get; set; } = new List<int>();

        #endregion
    }
}
