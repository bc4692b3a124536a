/*
 * Serializable pair joining one book-view header with one book-view line; neither property has an
 * initializer, so both start null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookDetail です。</summary>
    [Serializable]
    public class BEJournalBookDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalBookDetail()
        {
        }

        #endregion

        #region プロパティ

        public BEJournalBookData Data { get; set; }
        public BEJournalBookHeader Header { get; set; }

        #endregion
    }
}
