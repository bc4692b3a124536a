using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalPatternCondition です。</summary>
    [Serializable]
    public class BEReceivedJournalPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournalPatternCondition()
        {
        }

        /// <summary>明細キー ID の一覧を指定して作成します。</summary>
        public BEReceivedJournalPatternCondition(IEnumerable<int> keyIds)
        {
            // Copies the ids into a new list, so later changes to the caller's sequence do not
            // reach the condition. A null keyIds throws ArgumentNullException.
            KeyIdCollection = new List<int>(keyIds);
            KeyIdOperator = WhereQueryOperator.In;
        }

        #endregion

        #region プロパティ

        /// <summary>明細キー ID の一覧</summary>
        public List<int> KeyIdCollection { get; set; } = new List<int>();
        /// <summary>
        /// With the parameterless constructor this keeps the enum's default value while
        /// KeyIdCollection is empty.
        /// </summary>
        public WhereQueryOperator KeyIdOperator { get; set; }

        #endregion
    }
}
