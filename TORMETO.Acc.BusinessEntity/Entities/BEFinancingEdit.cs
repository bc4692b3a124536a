/*
 * Holds one edit to a financing layout: the kind of edit item, an insert position code, an item
 * name and an order number. It is tied to a financing header and a financing layout row by id.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingEdit です。</summary>
    [Serializable]
    public class BEFinancingEdit : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancingEdit()
        {
        }

        #endregion

        #region プロパティ

        public CfEditItemType EditItemType { get; set; }
        public int FinancingHeaderId { get; set; }
        public int FinancingLayoutId { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// This is a single code string named InsertPositionCode. The financial statements edit
        /// classes name their equivalent field InsertPositionKmkCode.
        /// </summary>
        public string InsertPositionCode { get; set; }
        public string ItemName { get; set; }
        public int OrderNumber { get; set; }

        #endregion
    }
}
