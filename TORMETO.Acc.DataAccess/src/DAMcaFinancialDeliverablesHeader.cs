/*
 * Manages financial-deliverable header patterns through the base class helpers and the Columns
 * list. BatchInsert and DeleteAll fill or empty the table. Select reads one pattern, or all of
 * them ordered by paper pattern. Update saves a single row and adds its count to a running total.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesHeader のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesHeader : DAAccBase
    {
        /// <summary>
        /// McaFinancialDeliverablesHeader のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "PaperPattern", "Name", "Version", "KmkAttributePattern", "DeductsKmk" };

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesHeader> mcaFinancialDeliverablesHeaderList)
        {
            // Each header is inserted separately and rows are only added; removing existing
            // headers is left to DeleteAll.
            mcaFinancialDeliverablesHeaderList.ForEach(item => this.InsertEntity("McaFinancialDeliverablesHeader", item, Columns));
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            // Deletes every header row; no condition is applied.
            this.ExecuteNonQuery("DELETE FROM \"McaFinancialDeliverablesHeader\"");
        }

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesHeader> Select(BEMcaFinancialDeliverablesHeaderCondition mcaFinancialDeliverablesHeaderCondition, bool forUpdate = false)
        {
            // 条件の Id が 0 ならすべてのパターンを帳票パターンの順に返す
            List<object> values = new List<object>();
            // A null condition or an Id of 0 selects all headers; an Id of 5 gives a WHERE on Id
            // with one parameter holding 5.
            string where = mcaFinancialDeliverablesHeaderCondition == null || mcaFinancialDeliverablesHeaderCondition.Id == 0 ? string.Empty
                : " WHERE \"Id\" = " + Param(values, mcaFinancialDeliverablesHeaderCondition.Id);
            return this.Query<BEMcaFinancialDeliverablesHeader>("SELECT * FROM \"McaFinancialDeliverablesHeader\"" + where + " ORDER BY \"PaperPattern\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BEMcaFinancialDeliverablesHeader Update(BEMcaFinancialDeliverablesHeader mcaFinancialDeliverablesHeader, ref int affectedCount)
        {
            // The count returned by UpdateEntity is added to the caller's running total, not
            // assigned.
            affectedCount += this.UpdateEntity("McaFinancialDeliverablesHeader", mcaFinancialDeliverablesHeader, Columns);
            return mcaFinancialDeliverablesHeader;
        }
    }
}
