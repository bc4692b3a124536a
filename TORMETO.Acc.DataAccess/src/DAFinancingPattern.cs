/*
 * Reads and writes financing-pattern headers, layouts and edits. The header query uses
 * HeaderWhere, which filters only by a non-zero Id. The layout and edit queries share LayoutWhere,
 * which filters by header through AddIdFilter. Each builder appends its parameters to the list the
 * caller passes on as the argument array.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancingPattern のデータアクセスです。
    /// </summary>
    public class DAFinancingPattern : DAAccBase
    {
        #region constants

        /// <summary>資金繰編集の列</summary>
        private static readonly string[] s_EditColumns = { "FinancingHeaderId", "FinancingLayoutId", "EditItemType", "InsertPositionCode", "OrderNumber", "ItemName" };

        #endregion

        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BEFinancingEdit financingEdit)
        {
            // Returns the number of rows deleted, which is 0 if the Id is not found.
            return this.ExecuteNonQuery("DELETE FROM \"FinancingEdit\" WHERE \"Id\" = @p0", financingEdit.Id);
        }

        /// <summary>InsertEdit</summary>
        public BEFinancingEdit InsertEdit(BEFinancingEdit financingEdit)
        {
            // Writes the six edit columns, and the call returns the entity that InsertEntity
            // returns.
            return this.InsertEntity("FinancingEdit", financingEdit, s_EditColumns);
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEFinancingPatternCondition financingPatternCondition)
        {
            List<object> values = new List<object>();
            // HeaderWhere runs before values.ToArray() as the arguments are evaluated, so the
            // count query gets the Id parameter it adds.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"FinancingHeader\"" + HeaderWhere(financingPatternCondition, values), values.ToArray()));
        }

        /// <summary>SelectEdit</summary>
        public List<BEFinancingEdit> SelectEdit(BEFinancingLayoutAndEditCondition financingLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Edits are grouped by layout and kept in display order within each layout.
            return this.Query<BEFinancingEdit>("SELECT * FROM \"FinancingEdit\"" + LayoutWhere(financingLayoutAndEditCondition, values) +
                " ORDER BY \"FinancingLayoutId\", \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>SelectHeader</summary>
        public List<BEFinancingHeader> SelectHeader(BEFinancingPatternCondition financingPatternCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            return this.Query<BEFinancingHeader>("SELECT * FROM \"FinancingHeader\"" + HeaderWhere(financingPatternCondition, values) + " ORDER BY \"Id\"" +
                (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectLayout</summary>
        public List<BEFinancingLayout> SelectLayout(BEFinancingLayoutAndEditCondition financingLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Layouts take the same header filter as edits but come back in Id order.
            return this.Query<BEFinancingLayout>("SELECT * FROM \"FinancingLayout\"" + LayoutWhere(financingLayoutAndEditCondition, values) + " ORDER BY \"Id\"", values.ToArray());
        }

        /// <summary>UpdateEdit</summary>
        public BEFinancingEdit UpdateEdit(BEFinancingEdit financingEdit, ref int affectedCount)
        {
            // The count is added to, so a caller can total a loop of edit updates in one variable.
            affectedCount += this.UpdateEntity("FinancingEdit", financingEdit, s_EditColumns);
            return financingEdit;
        }

        /// <summary>UpdateHeader</summary>
        public BEFinancingHeader UpdateHeader(BEFinancingHeader financingHeader, out int affectedCount)
        {
            // Only Name is written, and unlike UpdateEdit the out count is set rather than added
            // to.
            affectedCount = this.UpdateEntity("FinancingHeader", financingHeader, "Name");
            return financingHeader;
        }

        #region private methods

        /// <summary>
        /// ヘッダーの検索条件（Id。0 は指定なし）
        /// </summary>
        private static string HeaderWhere(BEFinancingPatternCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // An Id of 0, or a null condition, adds no filter.
            if (condition != null && condition.Id != 0)
            {
                where.Add(Compare("Id", WhereQueryOperator.Equal, values, condition.Id));
            }
            return Where(where);
        }

        /// <summary>
        /// レイアウト・編集の検索条件（ヘッダー。演算子の指定がなければ 0 以外のヘッダー Id と等しい行）
        /// </summary>
        private static string LayoutWhere(BEFinancingLayoutAndEditCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            if (condition != null)
            {
                // Only the header filter exists here, with no Id list passed, and a null condition
                // leaves the query unfiltered.
                AddIdFilter(where, values, "FinancingHeaderId", condition.FinancingHeaderIdOperator, condition.FinancingHeaderId, null);
            }
            return Where(where);
        }

        #endregion
    }
}
