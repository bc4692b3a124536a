/*
 * Reads and writes FinancingItem rows, and finds accounts linked to a financing item. Inserts and
 * full updates share the Columns list through InsertEntity and UpdateEntity, while OrgId and Code
 * changes use direct UPDATE statements on a single column.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancingItem のデータアクセスです。
    /// </summary>
    public class DAFinancingItem : DAAccBase
    {
        /// <summary>
        /// FinancingItem のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Name", "?OrgId", "AttributeType", "UniqueItemType", "Deletable" };

        /// <summary>BatchInsert</summary>
        public List<BEFinancingItem> BatchInsert(List<BEFinancingItem> financingItemList)
        {
            // Items are inserted one at a time in list order, and the caller's list is returned.
            financingItemList.ForEach(item => this.InsertEntity("FinancingItem", item, Columns));
            return financingItemList;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEFinancingItem> BatchUpdateOrgId(List<BEFinancingItem> financingItemList)
        {
            foreach (var item in financingItemList)
            {
                // Only OrgId is rewritten, matched by Id, and the statement's row count is not
                // collected.
                this.ExecuteNonQuery("UPDATE \"FinancingItem\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return financingItemList;
        }

        /// <summary>ChangeCode</summary>
        public BEFinancingItem ChangeCode(BEFinancingItem financingItem, ref int affectedCount)
        {
            // The ref count is overwritten with this one statement's row count, which is 0 when no
            // item has that Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"FinancingItem\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", financingItem.Code, financingItem.Id);
            return financingItem;
        }

        /// <summary>Delete</summary>
        public void Delete(BEFinancingItem financingItem)
        {
            this.ExecuteNonQuery("DELETE FROM \"FinancingItem\" WHERE \"Id\" = @p0", financingItem.Id);
        }

        /// <summary>DeleteAllDeletable</summary>
        public void DeleteAllDeletable()
        {
            // COALESCE treats a NULL Deletable as true, so only rows explicitly marked false
            // survive.
            this.ExecuteNonQuery("DELETE FROM \"FinancingItem\" WHERE COALESCE(\"Deletable\", true)");
        }

        /// <summary>
        /// 資金繰科目（借方か貸方に資金繰項目が設定された科目）の ID を取得します。
        /// </summary>
        public List<int> GetFundTradeKmk()
        {
            // A NULL financing Id counts as 0, meaning unset; the Id is aliased to KmkId so it
            // fills BEFundTradeKmk, then reduced to plain ints in Id order.
            return this.Query<BEFundTradeKmk>("SELECT \"Id\" AS \"KmkId\" FROM \"Kmk\" WHERE COALESCE(\"DrFinancingId\", 0) <> 0 OR COALESCE(\"CrFinancingId\", 0) <> 0 ORDER BY \"Id\"")
                .ConvertAll(kmk => kmk.KmkId);
        }

        /// <summary>Insert</summary>
        public BEFinancingItem Insert(BEFinancingItem financingItem)
        {
            return this.InsertEntity("FinancingItem", financingItem, Columns);
        }

        /// <summary>Select</summary>
        public List<BEFinancingItem> Select(BEFinancingItemCondition financingItemCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (financingItemCondition != null)
            {
                // The Id filter is built only for a non-null condition, and a null condition
                // returns every item.
                AddIdFilter(where, values, "Id", financingItemCondition.IdOperator, financingItemCondition.Id, financingItemCondition.IdCollection);
            }
            // Results are sorted by Code, with Id as the tiebreak, and FOR UPDATE locks the rows
            // when forUpdate is set.
            return this.Query<BEFinancingItem>("SELECT * FROM \"FinancingItem\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BEFinancingItem Update(BEFinancingItem financingItem, ref int affectedCount)
        {
            affectedCount = this.UpdateEntity("FinancingItem", financingItem, Columns);
            return financingItem;
        }
    }
}
