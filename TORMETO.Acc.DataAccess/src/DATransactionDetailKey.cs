using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TransactionDetailKey のデータアクセスです。
    /// </summary>
    public class DATransactionDetailKey : DAAccBase
    {
        /// <summary>Delete</summary>
        public void Delete(BETransactionDetailKey transactionDetailKey) => throw NotFilled(nameof(Delete));

        /// <summary>Insert</summary>
        public BETransactionDetailKey Insert(BETransactionDetailKey transactionDetailKey) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BETransactionDetailKey> Select(BETransactionDetailKeyCondition transactionDetailKeyCondition, bool forUpdate) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BETransactionDetailKey Update(BETransactionDetailKey transactionDetailKey, out int affectedCount) => throw NotFilled(nameof(Update));
    }
}
