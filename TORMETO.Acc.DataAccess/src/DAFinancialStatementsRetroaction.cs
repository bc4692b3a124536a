/*
 * Keeps one row of debit and credit amounts per account Id in FinancialStatementsRetroaction,
 * written by upsert and read back in account order.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancialStatementsRetroaction のデータアクセスです。
    /// </summary>
    public class DAFinancialStatementsRetroaction : DAAccBase
    {
        /// <summary>BatchUpdate</summary>
        public List<BEFinancialStatementsRetroaction> BatchUpdate(List<BEFinancialStatementsRetroaction> financialStatementsRetroactionList)
        {
            // 科目ごとに 1 行（あれば書き換え、なければ追加）
            foreach (BEFinancialStatementsRetroaction retroaction in financialStatementsRetroactionList)
            {
                // ON CONFLICT on KmkId makes each item replace both amounts of an existing row or
                // insert a new row; when a list repeats a KmkId, the later item wins.
                this.ExecuteNonQuery("INSERT INTO \"FinancialStatementsRetroaction\" (\"KmkId\", \"DrMoney\", \"CrMoney\") VALUES (@p0, @p1, @p2) " +
                    "ON CONFLICT (\"KmkId\") DO UPDATE SET \"DrMoney\" = EXCLUDED.\"DrMoney\", \"CrMoney\" = EXCLUDED.\"CrMoney\"",
                    retroaction.KmkId, retroaction.DrMoney, retroaction.CrMoney);
            }
            return financialStatementsRetroactionList;
        }

        /// <summary>Delete</summary>
        public void Delete(int kmkId)
        {
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsRetroaction\" WHERE \"KmkId\" = @p0", kmkId);
        }

        /// <summary>Select</summary>
        public List<BEFinancialStatementsRetroaction> Select(BEFinancialStatementsRetroactionCondition financialStatementsRetroactionCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            List<string> where = new List<string>();
            // A KmkId of 0 means no filter, so every row is returned.
            if (financialStatementsRetroactionCondition != null && financialStatementsRetroactionCondition.KmkId != 0)
            {
                where.Add(Compare("KmkId", WhereQueryOperator.Equal, values, financialStatementsRetroactionCondition.KmkId));
            }
            // Rows come back in KmkId order, and FOR UPDATE locks them when forUpdate is set.
            return this.Query<BEFinancialStatementsRetroaction>("SELECT * FROM \"FinancialStatementsRetroaction\"" + Where(where) + " ORDER BY \"KmkId\"" +
                (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }
    }
}
