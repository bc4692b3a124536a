/*
 * Maintains CashFlowItem rows: single and batch inserts and updates through the shared Columns
 * list, direct SQL for changing Code or OrgId, and deletes. GetFundTradeKmk lists the Kmk, and
 * under Hojo-priority Kmk their Hojo, whose direct-method items have the CashPackET or
 * DemandDepositPackET type, or all of them when allKmk is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CashFlowItem のデータアクセスです。
    /// </summary>
    public class DACashFlowItem : DAAccBase
    {
        /// <summary>
        /// CashFlowItem のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Name", "?OrgId", "AttributeType", "UniqueItemType", "Deletable" };

        /// <summary>BatchInsert</summary>
        public List<BECashFlowItem> BatchInsert(List<BECashFlowItem> cashFlowItemList)
        {
            // Items are inserted one at a time in list order, and the same list is returned.
            cashFlowItemList.ForEach(item => this.InsertEntity("CashFlowItem", item, Columns));
            return cashFlowItemList;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BECashFlowItem> BatchUpdateOrgId(List<BECashFlowItem> cashFlowItemList)
        {
            foreach (var item in cashFlowItemList)
            {
                // One statement per item, matched by Id; only OrgId changes.
                this.ExecuteNonQuery("UPDATE \"CashFlowItem\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return cashFlowItemList;
        }

        /// <summary>ChangeCode</summary>
        public BECashFlowItem ChangeCode(BECashFlowItem cashFlowItem, ref int affectedCount)
        {
            // Only Code changes; affectedCount is 0 when no row has the Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"CashFlowItem\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", cashFlowItem.Code, cashFlowItem.Id);
            return cashFlowItem;
        }

        /// <summary>Delete</summary>
        public void Delete(BECashFlowItem cashFlowItem)
        {
            this.ExecuteNonQuery("DELETE FROM \"CashFlowItem\" WHERE \"Id\" = @p0", cashFlowItem.Id);
        }

        /// <summary>DeleteAllDeletable</summary>
        public void DeleteAllDeletable()
        {
            // COALESCE makes a NULL Deletable count as true, so only rows with Deletable set to
            // false are kept.
            this.ExecuteNonQuery("DELETE FROM \"CashFlowItem\" WHERE COALESCE(\"Deletable\", true)");
        }

        /// <summary>
        /// 資金科目（直接法の項目が現金等・要求払預金の科目、補助優先の科目ではその補助科目）を取得します。allKmk のときは全科目です。
        /// </summary>
        public List<BEFundTradeKmk> GetFundTradeKmk(bool allKmk)
        {
            // A row qualifies when its Dr or its Cr direct item has one of the two types bound to
            // @p1 and @p2; x is the Kmk or the Hojo of whichever branch embeds this text.
            const string fund = "EXISTS (SELECT 1 FROM \"CashFlowItem\" c WHERE c.\"Id\" IN (x.\"DrCfDirectId\", x.\"CrCfDirectId\") AND c.\"UniqueItemType\" IN (@p1, @p2))";
            // A true @p0 makes every row qualify. Kmk rows come with HojoId 0 whatever their
            // CfPriorityMode, while Hojo rows appear only under a Kmk in Hojo mode, so such a Kmk
            // can show up both alone and with its Hojo; sorting is by KmkId, then HojoId.
            return this.Query<BEFundTradeKmk>(
                "SELECT x.\"Id\" AS \"KmkId\", 0 AS \"HojoId\", x.\"CfPriorityMode\" FROM \"Kmk\" x WHERE (@p0 OR " + fund + ") " +
                "UNION ALL SELECT x.\"KmkId\", x.\"Id\", k.\"CfPriorityMode\" FROM \"Hojo\" x JOIN \"Kmk\" k ON k.\"Id\" = x.\"KmkId\" " +
                "WHERE k.\"CfPriorityMode\" = @p3 AND (@p0 OR " + fund + ") ORDER BY 1, 2",
                allKmk, (int)CfUniqueItemType.CashPackET, (int)CfUniqueItemType.DemandDepositPackET, (int)CfPriorityMode.Hojo);
        }

        /// <summary>Insert</summary>
        public BECashFlowItem Insert(BECashFlowItem cashFlowItem)
        {
            return this.InsertEntity("CashFlowItem", cashFlowItem, Columns);
        }

        /// <summary>Select</summary>
        public List<BECashFlowItem> Select(BECashFlowItemCondition cashFlowItemCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (cashFlowItemCondition != null)
            {
                // A null condition adds no filter, so every item is read, ordered by Code then Id.
                AddIdFilter(where, values, "Id", cashFlowItemCondition.IdOperator, cashFlowItemCondition.Id, cashFlowItemCondition.IdCollection);
            }
            return this.Query<BECashFlowItem>("SELECT * FROM \"CashFlowItem\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BECashFlowItem Update(BECashFlowItem cashFlowItem, ref int affectedCount)
        {
            // Writes the columns in Columns; affectedCount returns the row count from
            // UpdateEntity.
            affectedCount = this.UpdateEntity("CashFlowItem", cashFlowItem, Columns);
            return cashFlowItem;
        }
    }
}
