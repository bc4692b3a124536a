/*
 * Reads all business-analysis input items in code order, optionally locking them. It writes edited
 * items back one row at a time through the base class's UpdateEntity, limited to the columns in
 * Columns.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisInputItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisInputItem : DAAccBase
    {
        /// <summary>
        /// McaBusinessAnalysisInputItem のテーブルの列（Id はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Value", "Unit", "Name" };

        /// <summary>BatchUpdate</summary>
        public List<BEMcaBusinessAnalysisInputItem> BatchUpdate(List<BEMcaBusinessAnalysisInputItem> mcaBusinessAnalysisInputItemList, ref int affectedCount)
        {
            // affectedCount is added to, not reset, so the caller's starting value carries over;
            // an empty list leaves it unchanged.
            foreach (var item in mcaBusinessAnalysisInputItemList)
            {
                affectedCount += this.UpdateEntity("McaBusinessAnalysisInputItem", item, Columns);
            }
            return mcaBusinessAnalysisInputItemList;
        }

        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisInputItem> Select(bool flag)
        {
            // 入力項目をコード、Id の順に返す
            return this.Query<BEMcaBusinessAnalysisInputItem>("SELECT * FROM \"McaBusinessAnalysisInputItem\" ORDER BY \"Code\", \"Id\"" + (flag ? " FOR UPDATE" : string.Empty));
        }
    }
}
