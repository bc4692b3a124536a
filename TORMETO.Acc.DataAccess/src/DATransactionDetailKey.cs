/*
 * Stores TransactionDetailKey values, each holding a creator type, an account activity type, a
 * source type and three keys, one per row of the TransactionDetailKey table. The SQL is written by
 * hand from the Columns string rather than through the base class's entity helpers. Insert takes a
 * new id and puts it on both the wrapper and the inner key. Select reads the same columns back and
 * wraps each key, and Update and Delete match on the wrapper's Id.
 */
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
        /// <summary>
        /// TransactionDetailKey のテーブルの列（キーの値 TransactionDetailKey の項目）
        /// </summary>
        private const string Columns = "\"CreatorType\", \"AccountActivityType\", \"SourceType\", \"Key1\", \"Key2\", \"Key3\"";

        /// <summary>Delete</summary>
        public void Delete(BETransactionDetailKey transactionDetailKey)
        {
            // Only the wrapper's Id is used to find the row.
            this.ExecuteNonQuery("DELETE FROM \"TransactionDetailKey\" WHERE \"Id\" = @p0", transactionDetailKey.Id);
        }

        /// <summary>Insert</summary>
        public BETransactionDetailKey Insert(BETransactionDetailKey transactionDetailKey)
        {
            TransactionDetailKey key = transactionDetailKey.TransactionDetailKey;
            // The new id is set on both the wrapper and the inner key before the insert. This
            // keeps the two equal, matching what Select returns when it wraps a key read back.
            transactionDetailKey.Id = key.Id = this.NewId("TransactionDetailKey");
            // @p1 to @p6 line up with the order of names in Columns, so changing Columns means
            // changing the placeholders and the argument list too.
            this.ExecuteNonQuery("INSERT INTO \"TransactionDetailKey\" (\"Id\", " + Columns + ", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, now())",
                key.Id, key.CreatorType, key.AccountActivityType, key.SourceType, key.Key1, key.Key2, key.Key3);
            return transactionDetailKey;
        }

        /// <summary>Select</summary>
        public List<BETransactionDetailKey> Select(BETransactionDetailKeyCondition transactionDetailKeyCondition, bool forUpdate)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (transactionDetailKeyCondition != null)
            {
                // The Id filter uses only IdCollection with the given operator; no single Id is
                // read.
                if (transactionDetailKeyCondition.IdOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("Id", transactionDetailKeyCondition.IdOperator, values, transactionDetailKeyCondition.IdCollection));
                }
                // SourceDetailType from the condition is compared against the SourceType column.
                if (transactionDetailKeyCondition.SourceDetailTypeOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("SourceType", transactionDetailKeyCondition.SourceDetailTypeOperator, values, transactionDetailKeyCondition.SourceDetailType));
                }
            }
            // Only Id and the Columns fields are selected, ordered by Id, and each key is wrapped
            // in a new BETransactionDetailKey.
            return this.Query<TransactionDetailKey>("SELECT \"Id\", " + Columns + " FROM \"TransactionDetailKey\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray())
                .ConvertAll(key => new BETransactionDetailKey(key));
        }

        /// <summary>Update</summary>
        public BETransactionDetailKey Update(BETransactionDetailKey transactionDetailKey, out int affectedCount)
        {
            TransactionDetailKey key = transactionDetailKey.TransactionDetailKey;
            // All six fields are rewritten even if unchanged. The row is found by the wrapper's
            // Id, which Insert keeps equal to key.Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"TransactionDetailKey\" SET \"CreatorType\" = @p1, \"AccountActivityType\" = @p2, \"SourceType\" = @p3, \"Key1\" = @p4, \"Key2\" = @p5, \"Key3\" = @p6, \"UpdateTime\" = now() WHERE \"Id\" = @p0",
                transactionDetailKey.Id, key.CreatorType, key.AccountActivityType, key.SourceType, key.Key1, key.Key2, key.Key3);
            return transactionDetailKey;
        }
    }
}
