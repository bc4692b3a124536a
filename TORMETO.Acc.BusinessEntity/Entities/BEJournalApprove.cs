/*
 * Serializable approval record for one journal header, holding a rank, the approving user and
 * time, and an update time; its single method returns a typed copy through CloneBySerializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalApprove です。</summary>
    [Serializable]
    public class BEJournalApprove : BusinessEntityBase, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEJournalApprove()
        {
        }

        #endregion

        #region プロパティ

        public int ApprovalAreaUserId { get; set; }
        public DateTime ApprovalDateTime { get; set; }
        public ApprovalRank ApprovalRank { get; set; }
        public int JournalHeaderId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        public BEJournalApprove Clone()
        {
            // Casts the base class's serializer-based clone back to BEJournalApprove.
            return (BEJournalApprove)CloneBySerializer();
        }

        #endregion
    }
}
