/*
 * Carries the same edit fields as BEFinancialStatementsEdit, except the header id, the LayoutId
 * and the report type, and it has no Clone method. BEFinancialStatementsPattern keeps a list of
 * these as its Edit entries.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsEditItem です。</summary>
    [Serializable]
    public class BEFinancialStatementsEditItem : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancialStatementsEditItem()
        {
        }

        #endregion

        #region プロパティ

        public string CalcEndKmkCode { get; set; }
        public string CalcStartKmkCode { get; set; }
        public FsEditItemType EditItemType { get; set; }
        /// <summary>
        /// On a new instance every id and OrderNumber is 0 and every string is null, so a caller
        /// must set all of them before the item points at a layout row.
        /// </summary>
        public int FinancialStatementsLayoutId { get; set; }
        public int Id { get; set; }
        public string InsertPositionKmkCode { get; set; }
        public string ItemName { get; set; }
        public string ItemName2 { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public string Text { get; set; }

        #endregion
    }
}
