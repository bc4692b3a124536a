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

        public BEFinancingLayoutAndEditCondition(BEFinancingHeader financingHeader)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int FinancingHeaderId { get; set; }
        public WhereQueryOperator FinancingHeaderIdOperator { get; set; }
        public BEFinancingLayoutAndEditCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
