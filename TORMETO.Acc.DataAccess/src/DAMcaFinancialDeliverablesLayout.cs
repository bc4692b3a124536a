/*
 * Stores the row layout of financial deliverables, with HeaderId naming the pattern each row
 * belongs to. Rows are bulk inserted or all deleted. Select returns one pattern's rows, or all
 * rows grouped by HeaderId in OrderNumber order.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesLayout のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesLayout : DAAccBase
    {
        /// <summary>
        /// McaFinancialDeliverablesLayout のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "HeaderId", "OrderNumber", "PaperType", "DisplayItemType", "DisplayMode", "Indent", "MoneyDisplayMode", "Layer",
            "CustomLayout", "GroupCategory", "GroupType", "Operation", "DrCrMode", "ItemName", "ItemName2", "GridNode", "Pattern", "Version" };

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesLayout> mcaFinancialDeliverablesLayoutList)
        {
            // Every column in Columns is written as given, HeaderId included, so each row must
            // already carry its pattern's HeaderId.
            mcaFinancialDeliverablesLayoutList.ForEach(item => this.InsertEntity("McaFinancialDeliverablesLayout", item, Columns));
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            // Deletes the layout rows of every pattern, not only those of one header.
            this.ExecuteNonQuery("DELETE FROM \"McaFinancialDeliverablesLayout\"");
        }

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesLayout> Select(BEMcaFinancialDeliverablesLayoutCondition mcaFinancialDeliverablesLayoutCondition)
        {
            // 条件のパターン（HeaderId が 0 ならすべて）の行を並び順に返す
            List<object> values = new List<object>();
            // A null condition or a HeaderId of 0 selects every pattern; Id breaks ties between
            // rows with the same OrderNumber, and unlike the other readers there is no lock
            // option.
            string where = mcaFinancialDeliverablesLayoutCondition == null || mcaFinancialDeliverablesLayoutCondition.HeaderId == 0 ? string.Empty
                : " WHERE \"HeaderId\" = " + Param(values, mcaFinancialDeliverablesLayoutCondition.HeaderId);
            return this.Query<BEMcaFinancialDeliverablesLayout>("SELECT * FROM \"McaFinancialDeliverablesLayout\"" + where + " ORDER BY \"HeaderId\", \"OrderNumber\", \"Id\"", values.ToArray());
        }
    }
}
