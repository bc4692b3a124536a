/*
 * Holds the remark part of one journal line: header ID, line number, two free-text number fields,
 * the summary text and a label ID. Its strings stay null rather than empty until they are set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalRem です。</summary>
    [Serializable]
    public class BEJournalRem : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalRem()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public int JournalHeaderId { get; set; }
        /// <summary>フセン ID（0 はフセンなし）</summary>
        public int LabelId { get; set; }
        public int LineNumber { get; set; }
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
