/*
 * Holds one note attached to a financial statements header: a name, text, order number, paper
 * type, and a flag saying whether it is shown.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsNotes です。</summary>
    [Serializable]
    public class BEFinancialStatementsNotes : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancialStatementsNotes()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Here DisplayMode is a plain bool, which defaults to false. On the layout and item
        /// classes it is a DisplayMode enum instead.
        /// </summary>
        public bool DisplayMode { get; set; }
        public int FinancialStatementsHeaderId { get; set; }
        public int Id { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public string Text { get; set; }

        #endregion
    }
}
