using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalLogCondition です。</summary>
    [Serializable]
    public class BEReceivedJournalLogCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournalLogCondition()
        {
        }

        /// <summary>取引明細 ID の一覧（IEnumerable&lt;MLTransactionDetailId&gt;）を指定して作成します。</summary>
        public BEReceivedJournalLogCondition(object value)
        {
            // Any other argument type, or null, leaves IdCollection null, which means no filter.
            IEnumerable<MLTransactionDetailId> ids = value as IEnumerable<MLTransactionDetailId>;
            if (ids != null)
            {
                // The ids are copied, so later changes to the passed sequence do not affect the
                // condition.
                IdCollection = new List<MLTransactionDetailId>(ids);
            }
        }

        #endregion

        #region プロパティ

        public int AccountInfoCollection { get; set; }
        /// <summary>取引明細 ID の一覧です（null なら絞り込みません）。</summary>
        public List<MLTransactionDetailId> IdCollection { get; set; }

        #endregion
    }
}
