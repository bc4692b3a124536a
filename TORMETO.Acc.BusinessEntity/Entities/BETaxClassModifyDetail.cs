/*
 * Pairs a journal book header and data line with a text field, UnmodifiableCause, for a tax class
 * change on that line.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClassModifyDetail です。</summary>
    [Serializable]
    public class BETaxClassModifyDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxClassModifyDetail()
        {
        }

        #endregion

        #region プロパティ

        public BEJournalBookData Data { get; set; }
        public BEJournalBookHeader Header { get; set; }
        public string UnmodifiableCause { get; set; }

        #endregion
    }
}
