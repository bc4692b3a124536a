using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetailKeyCondition です。</summary>
    [Serializable]
    public class BETransactionDetailKeyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETransactionDetailKeyCondition()
        {
        }

        /// <summary>明細の元区分を指定して作成します。</summary>
        public BETransactionDetailKeyCondition(SourceDetailType sourceDetailType)
        {
            SourceDetailType = sourceDetailType;
            // Only the SourceDetailType filter is set. IdCollection stays empty and IdOperator
            // keeps its default value.
            SourceDetailTypeOperator = WhereQueryOperator.Equal;
        }

        /// <summary>ID の一覧を指定して作成します。</summary>
        public BETransactionDetailKeyCondition(IEnumerable<int> ids)
        {
            // Copies ids into a new list. A null sequence throws ArgumentNullException, and an
            // empty one gives an empty In list.
            IdCollection = new List<int>(ids);
            IdOperator = WhereQueryOperator.In;
        }

        #endregion

        #region プロパティ

        /// <summary>ID の一覧</summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        /// <summary>
        /// Each operator pairs with its own value, and SourceDetailTypeOperator stays at its
        /// default unless set.
        /// </summary>
        public WhereQueryOperator IdOperator { get; set; }
        /// <summary>明細の元区分</summary>
        public SourceDetailType SourceDetailType { get; set; }
        public WhereQueryOperator SourceDetailTypeOperator { get; set; }

        #endregion
    }
}
