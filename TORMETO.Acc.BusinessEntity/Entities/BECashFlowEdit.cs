/*
 * Describes one edit entry: an item of CfEditItemType named ItemName, positioned by
 * InsertPositionCode and OrderNumber, and tied by CashFlowLayoutId and CashFlowHeaderId to a
 * layout and a header.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowEdit です。</summary>
    [Serializable]
    public class BECashFlowEdit : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BECashFlowEdit()
        {
        }

        #endregion

        #region プロパティ

        public int CashFlowHeaderId { get; set; }
        public int CashFlowLayoutId { get; set; }
        public CfEditItemType EditItemType { get; set; }
        public int Id { get; set; }
        public string InsertPositionCode { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }

        #endregion
    }
}
