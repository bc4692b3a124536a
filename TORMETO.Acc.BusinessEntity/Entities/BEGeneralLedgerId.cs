/*
 * Pairs a slip header id with the id of one journal detail row, so a single ledger line can be
 * addressed without the full data.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerId です。</summary>
    [Serializable]
    public class BEGeneralLedgerId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerId()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>伝票ヘッダー ID</summary>
        public int JournalHeaderId { get; set; }

        /// <summary>仕訳明細（貸借の片側の行）の ID</summary>
        public int JournalDataId { get; set; }

        #endregion
    }
}
