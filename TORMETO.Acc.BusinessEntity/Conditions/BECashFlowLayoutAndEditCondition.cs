/*
 * Serializable condition with a header id, the WhereQueryOperator for that id, and a sort choice.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowLayoutAndEditCondition です。</summary>
    [Serializable]
    public class BECashFlowLayoutAndEditCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// The enum's only value is 0, so OrderBy already equals Order on a new instance.
            /// </summary>
            Order = 0,
        }

        #endregion

        #region コンストラクタ

        public BECashFlowLayoutAndEditCondition()
        {
        }

        #endregion

        #region プロパティ

        public int CashFlowHeaderId { get; set; }
        /// <summary>
        /// Until set, this holds WhereQueryOperator's zero value.
        /// </summary>
        public WhereQueryOperator CashFlowHeaderIdOperator { get; set; }
        public BECashFlowLayoutAndEditCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
