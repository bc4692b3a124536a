/*
 * Flat, serializable description of one row in a financial deliverables layout. It records the
 * header it belongs to through HeaderId, its pattern, version and order number, and its item
 * names, indent and layer. It also holds display and money display modes, DrCrMode, group category
 * and type, paper type, allowed operations and custom layout flags. It has no behavior, and all
 * values are set through properties.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesLayout です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesLayout()
        {
        }

        #endregion

        #region プロパティ

        public McaFinancialDeliverablesLayoutCustomFlags CustomLayout { get; set; }
        public McaFinancialDeliverablesDisplayItemType DisplayItemType { get; set; }
        public DisplayMode DisplayMode { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public GridNode GridNode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public long GroupType { get; set; }
        public int HeaderId { get; set; }
        public int Id { get; set; }
        public IndentCount Indent { get; set; }
        public string ItemName { get; set; }
        public string ItemName2 { get; set; }
        public int Layer { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public OperationScopeFlags Operation { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public int Pattern { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
