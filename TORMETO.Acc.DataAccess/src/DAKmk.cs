/*
 * Reads and maintains account (Kmk) rows. All reads build on SelectSql, KmkWhere and KmkOrderBy.
 * The SQL adds a Hojo row count and a GroupType looked up in KmkAttribute, KmkWhere adds the
 * conditions and fills the parameter list, and KmkOrderBy picks the sort, defaulting to Code.
 * Inserts and updates go through InsertEntity and UpdateEntity with Columns. Bulk changes use
 * direct UPDATE statements for code padding, tax class replacement and copying cash-flow or
 * financing items from one attribute pattern. SelectCountJoinKmk wraps the same filtered query in
 * count(*), so its count matches the rows SelectJoinKmk returns for the same condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Kmk のデータアクセスです。
    /// </summary>
    public class DAKmk : DAAccBase
    {
        /// <summary>
        /// 勘定科目 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?ConnectionKmkId", "?CrCfDirectId", "?CrCfIndirectId", "?CrFinancingId", "?CrTaxClassId", "?DrCfDirectId", "?DrCfIndirectId", "?DrFinancingId", "?DrTaxClassId", "?HsId", "?PlCfIndirectId", "Code", "IncomeType", "ExtendedCode", "DrCrMode", "Name", "KmkLockType", "?OrgId", "HojoCount", "KmkAttributeLinkNumber", "ConstantVariableCostMode", "FixedCostRatio", "UseMode", "GroupType", "CfPriorityMode", "Pattern", "FormalName", "Kana", "Deletable", "TaxRoundMode", "DisplayMode", "TaxCalcMode", "TaxCategory", "VanishMode", "Reserve1", "Reserve2", "Reserve3" };

        /// <summary>
        /// 勘定科目の検索（補助科目数は補助科目の行から数え、グループ種別は科目属性にあればそれを読む。
        /// 科目体系のない行（期末更新で移した勘定科目。移す項目に科目体系はない）は会社の科目体系の科目属性を読む）
        /// </summary>
        private const string SelectSql = "SELECT k.*, (SELECT count(*) FROM \"Hojo\" h WHERE h.\"KmkId\" = k.\"Id\")::integer AS \"HojoCount\", " +
            "(SELECT a.\"GroupType\" FROM \"KmkAttribute\" a WHERE a.\"LinkNumber\" = k.\"KmkAttributeLinkNumber\" " +
            "AND a.\"Pattern\" = COALESCE(NULLIF(k.\"Pattern\", 0), (SELECT c.\"DefaultKmkAttributePattern\" FROM \"Comp\" c ORDER BY c.\"Id\" LIMIT 1)) LIMIT 1) AS \"GroupType\" FROM \"Kmk\" k";

        /// <summary>
        /// 勘定科目の検索条件を WHERE 句にする。
        /// </summary>
        private static string KmkWhere(BEKmkCondition condition, List<object> values)
        {
            // A null condition adds nothing. Otherwise each condition that is set adds one entry,
            // and its parameters go into values in the order the entries are added.
            List<string> where = new List<string>();
            if (condition != null)
            {
                // The Id test takes an operator, a single value and a collection, and AddIdFilter
                // works out the clause from them.
                AddIdFilter(where, values, "Id", condition.IdOperator, condition.Id, condition.IdCollection);
                if (condition.KmkAttributeLinkNumberOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("KmkAttributeLinkNumber", condition.KmkAttributeLinkNumberOperator, values, condition.KmkAttributeLinkNumberCollection));
                }
                // ExistHojoOperator only turns the test on. ExistHojo then picks accounts that
                // have at least one Hojo row, or accounts that have none. The subquery refers to
                // alias k, so this clause works only with SelectSql's FROM "Kmk" k.
                if (condition.ExistHojoOperator != WhereQueryOperator.None)
                {
                    where.Add((condition.ExistHojo ? string.Empty : "NOT ") + "EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"KmkId\" = k.\"Id\")");
                }
            }
            return Where(where);
        }

        /// <summary>
        /// 勘定科目の並び順を ORDER BY 句にする。
        /// </summary>
        private static string KmkOrderBy(BEKmkCondition condition)
        {
            // A null condition sorts by Code. So does any OrderBy value not listed below.
            switch (condition == null ? BEKmkCondition.OrderByType.Code : condition.OrderBy)
            {
                case BEKmkCondition.OrderByType.Id:
                    return " ORDER BY k.\"Id\"";
                case BEKmkCondition.OrderByType.KmkAttributeLinkNumber:
                    // Accounts are grouped by KmkAttributeLinkNumber and sorted by Code within
                    // each group.
                    return " ORDER BY k.\"KmkAttributeLinkNumber\", k.\"Code\"";
                default:
                    // Id follows Code so that rows with equal codes still come out in a fixed
                    // order.
                    return " ORDER BY k.\"Code\", k.\"Id\"";
            }
        }

        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength, int underDigits, bool forUpdate)
        {
            // lpad pads Code and ExtendedCode on the left with zeros up to codeLength, but only in
            // rows whose Code is all digits and shorter than codeLength. For example, with
            // codeLength 4, Code 12 becomes 0012, while Code A1 or 12345 is left as it is. The
            // forUpdate flag is bound as @p1 and used directly as a WHERE condition, so false
            // updates no rows.
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"Code\" = lpad(\"Code\", @p0, '0'), \"ExtendedCode\" = lpad(\"ExtendedCode\", @p0, '0') " +
                "WHERE @p1 AND length(\"Code\") < @p0 AND \"Code\" ~ '^[0-9]+$'", codeLength, forUpdate);
        }

        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Every account that points to hsID gets NULL, and accounts that point elsewhere are
            // left unchanged.
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsert</summary>
        public List<BEKmk> BatchInsert(List<BEKmk> kmkList, out int affectedCount)
        {
            // Each account goes through Insert, so the same Columns apply. affectedCount is just
            // the list size, not a count reported by the database.
            kmkList.ForEach(kmk => this.Insert(kmk));
            affectedCount = kmkList.Count;
            return kmkList;
        }

        /// <summary>BatchModifyTaxClass</summary>
        public bool BatchModifyTaxClass(BEKmkBatchModifyTaxClassCondition kmkBatchModifyTaxClassCondition)
        {
            // 変更前の税区分（0 はどの税区分からも）の借方・貸方の税区分を変更後の税区分にする。WithHojo なら科目の補助科目も
            BEKmkBatchModifyTaxClassCondition c = kmkBatchModifyTaxClassCondition;
            // The ids go in as one array parameter, matched with = ANY(@p0). A before id of 0
            // means any tax class. For example, with before 0 and after 7, both the Dr and Cr
            // sides become 7. With before 3 and after 7, only the sides that are currently 3
            // change, and UpdateTime is set on every listed account either way.
            int[] ids = c.IdList.ToArray();
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"DrTaxClassId\" = CASE WHEN @p1 = 0 OR \"DrTaxClassId\" = @p1 THEN @p2 ELSE \"DrTaxClassId\" END, " +
                "\"CrTaxClassId\" = CASE WHEN @p1 = 0 OR \"CrTaxClassId\" = @p1 THEN @p2 ELSE \"CrTaxClassId\" END, \"UpdateTime\" = now() WHERE \"Id\" = ANY(@p0)", ids, c.ModifyInfo.BeforeTaxClassId, c.ModifyInfo.AfterTaxClassId);
            // When WithHojo is set, the same replacement runs on the Hojo rows whose KmkId is in
            // the list, with the same three parameters.
            if (c.WithHojo)
            {
                this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"DrTaxClassId\" = CASE WHEN @p1 = 0 OR \"DrTaxClassId\" = @p1 THEN @p2 ELSE \"DrTaxClassId\" END, " +
                "\"CrTaxClassId\" = CASE WHEN @p1 = 0 OR \"CrTaxClassId\" = @p1 THEN @p2 ELSE \"CrTaxClassId\" END, \"UpdateTime\" = now() WHERE \"KmkId\" = ANY(@p0)", ids, c.ModifyInfo.BeforeTaxClassId, c.ModifyInfo.AfterTaxClassId);
            }
            // The result is true once both statements complete, whatever the row counts are.
            return true;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEKmk> BatchUpdateOrgId(List<BEKmk> kmkList)
        {
            // This runs one UPDATE per account and changes OrgId only.
            foreach (var item in kmkList)
            {
                this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return kmkList;
        }

        /// <summary>BatchUpdateTaxCategory</summary>
        public List<BEKmk> BatchUpdateTaxCategory(List<BEKmk> kmkList, ref int affectedCount)
        {
            foreach (var item in kmkList)
            {
                // affectedCount is added to and never reset here, so the total keeps growing from
                // the value the caller passes in.
                affectedCount += this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"TaxCategory\" = @p0 WHERE \"Id\" = @p1", item.TaxCategory, item.Id);
            }
            return kmkList;
        }

        /// <summary>BatchUpdateUseMode</summary>
        public List<BEKmk> BatchUpdateUseMode(List<BEKmk> kmkList, out int affectedCount)
        {
            // Unlike BatchUpdateTaxCategory, this count starts at 0 on each call.
            affectedCount = 0;
            foreach (var item in kmkList)
            {
                affectedCount += this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"UseMode\" = @p0 WHERE \"Id\" = @p1", item.UseMode, item.Id);
            }
            return kmkList;
        }

        /// <summary>ChangeCode</summary>
        public BEKmk ChangeCode(BEKmk kmk, out int affectedCount)
        {
            // Only Code changes, and affectedCount is the result ExecuteNonQuery returns for that
            // one-row update.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", kmk.Code, kmk.Id);
            return kmk;
        }

        /// <summary>ChangeExtendedCode</summary>
        public BEKmk ChangeExtendedCode(BEKmk arg, out int affectedCount)
        {
            affectedCount = this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"ExtendedCode\" = @p0 WHERE \"Id\" = @p1", arg.ExtendedCode, arg.Id);
            return arg;
        }

        /// <summary>Delete</summary>
        public void Delete(BEKmk kmk)
        {
            // Only the entity's Id is used to pick the row.
            this.ExecuteNonQuery("DELETE FROM \"Kmk\" WHERE \"Id\" = @p0", kmk.Id);
        }

        /// <summary>Insert</summary>
        public BEKmk Insert(BEKmk kmk)
        {
            return this.InsertEntity("Kmk", kmk, Columns);
        }

        /// <summary>Select</summary>
        public List<BEKmk> Select(BEKmkCondition kmkCondition)
        {
            // This is SelectJoinKmk without a lock.
            return this.SelectJoinKmk(kmkCondition);
        }

        /// <summary>SelectCountJoinKmk</summary>
        public int SelectCountJoinKmk(BEKmkCondition kmkCondition)
        {
            List<object> values = new List<object>();
            // The filtered query runs as a subquery and only its rows are counted, so no ORDER BY
            // is needed.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM (" + SelectSql + KmkWhere(kmkCondition, values) + ") c", values.ToArray()));
        }

        /// <summary>SelectJoinKmk</summary>
        public List<BEKmk> SelectJoinKmk(BEKmkCondition kmkCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // FOR UPDATE OF k locks only the Kmk rows, not the Hojo, KmkAttribute or Comp rows the
            // subqueries read. For GroupType, an account with Pattern 0 falls back through NULLIF
            // and COALESCE to the DefaultKmkAttributePattern of the Comp row with the lowest Id.
            // For example, Pattern 0 with a default of 2 reads the attribute row for pattern 2.
            return this.Query<BEKmk>(SelectSql + KmkWhere(kmkCondition, values) + KmkOrderBy(kmkCondition) + (forUpdate ? " FOR UPDATE OF k" : string.Empty), values.ToArray());
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Kmk\""));
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            // 5% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える
            this.ExecuteNonQuery("UPDATE \"Kmk\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 5m);
        }

        /// <summary>UpdateCfSetting</summary>
        public void UpdateCfSetting(int defaultKmkAttributePattern)
        {
            // 勘定科目属性のキャッシュフロー項目を勘定科目に写す
            this.ExecuteNonQuery("UPDATE \"Kmk\" k SET \"DrCfDirectId\" = a.\"DrCfDirectId\", \"CrCfDirectId\" = a.\"CrCfDirectId\", \"DrCfIndirectId\" = a.\"DrCfIndirectId\", \"CrCfIndirectId\" = a.\"CrCfIndirectId\", \"PlCfIndirectId\" = a.\"PlCfIndirectId\" FROM \"KmkAttribute\" a WHERE a.\"LinkNumber\" = k.\"KmkAttributeLinkNumber\" AND a.\"Pattern\" = @p0", defaultKmkAttributePattern);
        }

        /// <summary>UpdateFinancingId</summary>
        public void UpdateFinancingId(int defaultKmkAttributePattern)
        {
            // 勘定科目属性の資金繰り項目を勘定科目に写す
            this.ExecuteNonQuery("UPDATE \"Kmk\" k SET \"DrFinancingId\" = a.\"DrFinancingId\", \"CrFinancingId\" = a.\"CrFinancingId\" FROM \"KmkAttribute\" a WHERE a.\"LinkNumber\" = k.\"KmkAttributeLinkNumber\" AND a.\"Pattern\" = @p0", defaultKmkAttributePattern);
        }

        /// <summary>UpdateWrapper</summary>
        public BEKmk UpdateWrapper(BEKmk kmk, int defaultKmkAttributePattern, ref int affectedCount)
        {
            // affectedCount is overwritten with UpdateEntity's result, not added to, even though
            // it is passed by ref.
            affectedCount = this.UpdateEntity("Kmk", kmk, Columns);
            return kmk;
        }

        /// <summary>WriteSynclog_AllRecordUpdate</summary>
        public void WriteSynclog_AllRecordUpdate()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // 8% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える
            this.ExecuteNonQuery("UPDATE \"Kmk\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 8m);
        }
    }
}
