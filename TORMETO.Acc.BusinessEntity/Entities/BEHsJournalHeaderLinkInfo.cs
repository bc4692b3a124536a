/*
 * Serializable record of three integer ids that ties an HsId to a journal header id and a partner
 * journal header id; it has no behaviour beyond its properties.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHsJournalHeaderLinkInfo です。</summary>
    [Serializable]
    public class BEHsJournalHeaderLinkInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHsJournalHeaderLinkInfo()
        {
        }

        #endregion

        #region プロパティ

        public int HsId { get; set; }
        public int JournalHeaderId { get; set; }
        public int PartnerJournalHeaderId { get; set; }

        #endregion
    }
}
