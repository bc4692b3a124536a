/*
 * Serializable condition that pairs a header id, an id list, a paper type list and a report type
 * each with a WhereQueryOperator. It also holds a sort choice and a direction.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsLayoutAndEditCondition です。</summary>
    [Serializable]
    public class BEFinancialStatementsLayoutAndEditCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// Id has the value 0, so it is what OrderBy holds by default; the other members need
            /// explicit assignment.
            /// </summary>
            Id = 0,
            Index = 1,
            Line = 2,
            OldLayoutIdAsc = 3,
        }

        #endregion

        #region コンストラクタ

        public BEFinancialStatementsLayoutAndEditCondition()
        {
        }

        #endregion

        #region プロパティ

        public int FinancialStatementsHeaderId { get; set; }
        public WhereQueryOperator FinancialStatementsHeaderIdOperator { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public BEFinancialStatementsLayoutAndEditCondition.OrderByType OrderBy { get; set; }
        public bool OrderByDirection { get; set; }
        /// <summary>
        /// Empty at construction, as is IdCollection.
        /// </summary>
        public List<PaperType> PaperTypeCollection { get; set; } = new List<PaperType>();
        public WhereQueryOperator PaperTypeOperator { get; set; }
        /// <summary>
        /// Uses the BookType enum, the same type as BEFinancialStatementsCondition.BookType.
        /// </summary>
        public BookType ReportType { get; set; }
        public WhereQueryOperator ReportTypeOperator { get; set; }

        #endregion
    }
}
