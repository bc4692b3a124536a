/*
 * Hands out ids per table from one IdGenerator row keyed by TableName. PostgreSQL's INSERT ... ON
 * CONFLICT DO UPDATE ... RETURNING creates or advances the counter and reads it in a single
 * statement. New and NewInCurrentSession both reserve count ids and differ only in which end of
 * the block they return. Peek reads the counter without changing it, and both reset methods delete
 * the row so the next reservation starts again from 1.
 */
using System;
using TORMETO.Acc.DataAccess;

namespace TORMETO.BaseFramework.DataAccess
{
    /// <summary>
    /// テーブルごとの ID を払い出すデータアクセスです。
    /// </summary>
    public class DAIdGenerator : DAAccBase
    {
        /// <summary>指定件数の ID を払い出し、その最初の ID を返す（BCTrialBalancePattern.Create: 最初の ID は Peek の値 + 1）</summary>
        public int New(string tableName, int count)
        {
            // With no row yet, CurrentId becomes count and the result is count - count + 1 = 1.
            // With CurrentId 10 and count 3, it becomes 13 and the result is 11, so ids 11 to 13
            // are reserved.
            return Convert.ToInt32(this.ExecuteScalar("INSERT INTO \"IdGenerator\" (\"TableName\", \"CurrentId\") VALUES (@p0, @p1) " +
                "ON CONFLICT (\"TableName\") DO UPDATE SET \"CurrentId\" = \"IdGenerator\".\"CurrentId\" + @p1 RETURNING \"CurrentId\" - @p1 + 1", tableName, count));
        }

        /// <summary>現在のセッションで指定件数の ID を払い出す</summary>
        public int NewInCurrentSession(string tableName, int count)
        {
            // Returns the counter after the increment, which is the last id of the block: 13 in
            // the example of 10 plus 3.
            return Convert.ToInt32(this.ExecuteScalar("INSERT INTO \"IdGenerator\" (\"TableName\", \"CurrentId\") VALUES (@p0, @p1) " +
                "ON CONFLICT (\"TableName\") DO UPDATE SET \"CurrentId\" = \"IdGenerator\".\"CurrentId\" + @p1 RETURNING \"CurrentId\"", tableName, count));
        }

        /// <summary>最後に払い出した ID を返す</summary>
        public int Peek(string tableName)
        {
            // A table with no counter row gives 0, so the first id New hands out is 1.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COALESCE(MAX(\"CurrentId\"), 0) FROM \"IdGenerator\" WHERE \"TableName\" = @p0", tableName));
        }

        /// <summary>ID をリセットする</summary>
        public void Reset(string tableName)
        {
            this.ExecuteNonQuery("DELETE FROM \"IdGenerator\" WHERE \"TableName\" = @p0", tableName);
        }

        /// <summary>現在のセッションで ID をリセットする</summary>
        public void ResetInCurrentSession(string tableName)
        {
            this.ExecuteNonQuery("DELETE FROM \"IdGenerator\" WHERE \"TableName\" = @p0", tableName);
        }
    }
}
