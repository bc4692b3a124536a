/*
 * Serializable condition with a financing header id, the operator for that id, and a sort choice.
 * The header constructor fills all three in one call, while the parameterless one leaves them at
 * their defaults.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingLayoutAndEditCondition です。</summary>
    [Serializable]
    public class BEFinancingLayoutAndEditCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            LayoutIdAndOrder = 0,
        }

        #endregion

        #region コンストラクタ

        public BEFinancingLayoutAndEditCondition()
        {
        }

        /// <summary>資金繰パターンを指定して、その配置と編集をレイアウト順に読む条件を作成します。</summary>
        public BEFinancingLayoutAndEditCondition(BEFinancingHeader financingHeader)
        {
            // Dereferences financingHeader, so a null argument throws NullReferenceException. The
            // int is copied, so later changes to the header's Id do not reach this condition.
            FinancingHeaderId = financingHeader.Id;
            FinancingHeaderIdOperator = WhereQueryOperator.Equal;
            // LayoutIdAndOrder already has the default value 0, so this line only makes the choice
            // explicit.
            OrderBy = OrderByType.LayoutIdAndOrder;
        }

        #endregion

        #region プロパティ

        public int FinancingHeaderId { get; set; }
        public WhereQueryOperator FinancingHeaderIdOperator { get; set; }
        public BEFinancingLayoutAndEditCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
