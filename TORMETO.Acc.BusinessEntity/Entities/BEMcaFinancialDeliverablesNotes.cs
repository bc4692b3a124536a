/*
 * One note line of a financial deliverables pattern, tied to its header by HeaderId and ordered by
 * OrderNumber. It carries an item name, its text and a boolean DisplayMode flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesNotes です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesNotes : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesNotes()
        {
        }

        #endregion

        #region プロパティ

        public bool DisplayMode { get; set; }
        public int HeaderId { get; set; }
        public int Id { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }
        public string Text { get; set; }

        #endregion
    }
}
