/*
 * Serializable condition with BuId plus a BuId list and operator, a budget type, hojo and kmk ids,
 * a summary string and a sort order.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetCondition です。</summary>
    [Serializable]
    public class BEBudgetCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// This is the only member and its value is 0, so it is what OrderBy holds on every new
            /// instance.
            /// </summary>
            BuCode = 0,
        }

        #endregion

        #region コンストラクタ

        public BEBudgetCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        /// <summary>
        /// Created empty; BuIdOperator is the operator stored beside it.
        /// </summary>
        public List<int> BuIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator BuIdOperator { get; set; }
        public BudgetType BudgetType { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }
        public BEBudgetCondition.OrderByType OrderBy { get; set; }
        /// <summary>
        /// Null until set.
        /// </summary>
        public string Summary { get; set; }

        #endregion
    }
}
