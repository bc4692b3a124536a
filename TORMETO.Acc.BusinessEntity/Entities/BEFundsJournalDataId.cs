/*
 * Pairs a journal header id with the id of one journal data row, the same two values that
 * BEGeneralLedgerId holds.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsJournalDataId です。</summary>
    [Serializable]
    public class BEFundsJournalDataId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsJournalDataId()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>仕訳ヘッダー ID</summary>
        public int JournalHeaderId { get; set; }
        /// <summary>対象の仕訳データ（借方または貸方の行）の ID</summary>
        public int JournalDataId { get; set; }

        #endregion
    }
}
