/*
 * Reads every business-analysis layout row in Id order, optionally locking the rows. Saves edited
 * rows through UpdateEntity, limited to the columns in Columns.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisLayout のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisLayout : DAAccBase
    {
        /// <summary>
        /// McaBusinessAnalysisLayout のテーブルの列（Id はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "Value", "Type", "Name", "Unit", "Expression" };

        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisLayout> Select(bool flag)
        {
            // レイアウトの行を Id の順に返す
            return this.Query<BEMcaBusinessAnalysisLayout>("SELECT * FROM \"McaBusinessAnalysisLayout\" ORDER BY \"Id\"" + (flag ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>Update</summary>
        public List<BEMcaBusinessAnalysisLayout> Update(List<BEMcaBusinessAnalysisLayout> mcaBusinessAnalysisLayoutList)
        {
            // Per-row update counts are discarded, so a row that matched nothing is not reported;
            // the same list is returned.
            mcaBusinessAnalysisLayoutList.ForEach(item => this.UpdateEntity("McaBusinessAnalysisLayout", item, Columns));
            return mcaBusinessAnalysisLayoutList;
        }
    }
}
