/*
 * Groups a cash flow header with its base items and its edit entries.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowPattern です。</summary>
    [Serializable]
    public class BECashFlowPattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashFlowPattern()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Base and Edit start as empty lists, so callers can add to them without a null check
        /// unless they are set to null. Header starts null.
        /// </summary>
        public List<BECashFlowItem> Base { get; set; } = new List<BECashFlowItem>();
        public List<BECashFlowEdit> Edit { get; set; } = new List<BECashFlowEdit>();
        public BECashFlowHeader Header { get; set; }

        #endregion
    }
}
