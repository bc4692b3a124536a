/*
 * Keeps the status of received journal details in ReceivedJournalStatus, keyed by detail type (the
 * account's industry type) and detail id, with the system id stored alongside. Insert and update
 * run one statement per entry and return the entries as a list. The select builds its WHERE clause
 * through DAReceivedJournalLog.WhereDetailIds and turns each row, read into the private StatusRow
 * shape, back into a status object.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TransactionDetail のデータアクセスです。
    /// </summary>
    public class DATransactionDetail : DAAccBase
    {
        /// <summary>InsertReceivedJournalStatus</summary>
        public List<BEReceivedJournalStatus> InsertReceivedJournalStatus(IEnumerable<BEReceivedJournalStatus> receivedJournalStatusList)
        {
            // The input is copied into a list so it is enumerated once and the same entries can be
            // returned.
            List<BEReceivedJournalStatus> list = new List<BEReceivedJournalStatus>(receivedJournalStatusList);
            foreach (BEReceivedJournalStatus status in list)
            {
                // A null AccountId is replaced by a new MLAccountId, whose IndustryType and
                // SystemId are then written.
                MLAccountId account = status.TransactionDetailId.AccountId ?? new MLAccountId();
                // UpdateTime comes from the database clock through now(), not from the
                // application.
                this.ExecuteNonQuery("INSERT INTO \"ReceivedJournalStatus\" (\"DetailType\", \"DetailId\", \"SystemId\", \"Status\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, now())",
                    account.IndustryType, status.TransactionDetailId.DetailId, account.SystemId, status.Status);
            }
            return list;
        }

        /// <summary>SelectMLTransactionDetail</summary>
        public List<BETransactionDetail> SelectMLTransactionDetail(IExternalApiAccessor iExternalApiAccessor, BETransactionDetailCondition transactionDetailCondition) => throw NotFilled(nameof(SelectMLTransactionDetail));

        /// <summary>SelectReceivedJournalState</summary>
        public IEnumerable<BEReceivedJournalStatus> SelectReceivedJournalState(IEnumerable<MLTransactionDetailId> mLTransactionDetailIdList, bool forUpdate)
        {
            List<object> values = new List<object>();
            // The WHERE text and its parameters come from DAReceivedJournalLog, so the matching of
            // detail ids is shared with that class; values is filled as a side effect.
            string where = DAReceivedJournalLog.WhereDetailIds(new List<MLTransactionDetailId>(mLTransactionDetailIdList), values);
            // Each row is rebuilt as an MLTransactionDetailId with an MLAccountId made from
            // DetailType and SystemId.
            return this.Query<StatusRow>("SELECT * FROM \"ReceivedJournalStatus\" WHERE " + where + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray())
                .ConvertAll(row => new BEReceivedJournalStatus { TransactionDetailId = new MLTransactionDetailId(row.DetailId, new MLAccountId(row.DetailType, row.SystemId)), Status = row.Status });
        }

        /// <summary>UpdateReceivedJournalStatus</summary>
        public List<BEReceivedJournalStatus> UpdateReceivedJournalStatus(IEnumerable<BEReceivedJournalStatus> receivedJournalStatusList)
        {
            List<BEReceivedJournalStatus> list = new List<BEReceivedJournalStatus>(receivedJournalStatusList);
            foreach (BEReceivedJournalStatus status in list)
            {
                MLAccountId account = status.TransactionDetailId.AccountId ?? new MLAccountId();
                // Rows are matched on DetailType and DetailId only, not SystemId. The parameters
                // bind in argument order, so @p2 in SET is the status. An entry with no matching
                // row updates nothing but is still returned.
                this.ExecuteNonQuery("UPDATE \"ReceivedJournalStatus\" SET \"Status\" = @p2, \"UpdateTime\" = now() WHERE \"DetailType\" = @p0 AND \"DetailId\" = @p1",
                    account.IndustryType, status.TransactionDetailId.DetailId, status.Status);
            }
            return list;
        }

        /// <summary>
        /// 受入仕訳状態の行。
        /// </summary>
        private class StatusRow
        {
            /// <summary>
            /// The property names equal the table's column names, which is how the SELECT * result
            /// lines up with them.
            /// </summary>
            public MLIndustryType DetailType { get; set; }
            public int DetailId { get; set; }
            public int SystemId { get; set; }
            public BEReceivedJournalStatus.ReceivedJournalStatusType Status { get; set; }
        }
    }
}
