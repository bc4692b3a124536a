/*
 * A serializable layout row for cash flow output. It names the header and Version it belongs to
 * and its Pattern, places the row by OrderNumber and Indent, and gives the ItemName and display
 * kind shown there.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowLayout です。</summary>
    [Serializable]
    public class BECashFlowLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BECashFlowLayout()
        {
        }

        #endregion

        #region プロパティ

        public CfAttributeType AttributeType { get; set; }
        public int CashFlowHeaderId { get; set; }
        public FundsDisplayItemType DisplayItemType { get; set; }
        public int Id { get; set; }
        public IndentCount Indent { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// OrderNumber is the row's position within its layout; nothing here sorts rows or checks
        /// that the numbers are unique.
        /// </summary>
        public int OrderNumber { get; set; }
        public int Pattern { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
