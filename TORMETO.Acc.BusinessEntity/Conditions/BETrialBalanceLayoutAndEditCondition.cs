/*
 * Describes a query for trial balance layouts and edits: a header id, a single PaperType plus a
 * PaperType list with their operator, and an ordering choice.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceLayoutAndEditCondition です。</summary>
    [Serializable]
    public class BETrialBalanceLayoutAndEditCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// The only member and also the zero value, so OrderBy defaults to OrderNumber.
            /// </summary>
            OrderNumber = 0,
        }

        #endregion

        #region コンストラクタ

        public BETrialBalanceLayoutAndEditCondition()
        {
        }

        #endregion

        #region プロパティ

        public BETrialBalanceLayoutAndEditCondition.OrderByType OrderBy { get; set; }
        public PaperType PaperType { get; set; }
        /// <summary>
        /// Starts empty on each instance; PaperType holds a single value beside it and
        /// PaperTypeOperator goes with both.
        /// </summary>
        public List<PaperType> PaperTypeCollection { get; set; } = new List<PaperType>();
        public WhereQueryOperator PaperTypeOperator { get; set; }
        public int TrialBalanceHeaderId { get; set; }

        #endregion
    }
}
