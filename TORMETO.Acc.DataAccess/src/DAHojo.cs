/*
 * Reads and writes sub-accounts (Hojo) and the union records (HojoUnion) they point to through
 * HojoUnionId. Sub-accounts sharing a union share its code, name and extended code, so the code
 * changes write both tables. Insert and the section changes create a union when needed, and Delete
 * and the section changes remove a union once no sub-account points to it. Select, SelectSimple
 * and SelectCount share the filter from HojoWhere, and the list queries share the order from
 * HojoOrderBy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Hojo のデータアクセスです。
    /// </summary>
    public class DAHojo : DAAccBase
    {
        /// <summary>
        /// 補助科目 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?CrCfDirectId", "?CrCfIndirectId", "?CrTaxClassId", "?DrCfDirectId", "?DrCfIndirectId", "?DrTaxClassId", "?HojoUnionId", "?HsId", "?KmkId", "?PlCfIndirectId", "Code", "Name", "?OrgId", "KmkLockType", "FormalName", "FormalKana", "BankTransferMode", "CloseDay", "PayDay", "ExtendedCode", "Kana", "ZipCode", "Address1", "Address2", "Tel", "Fax", "CorporateMyNumber", "TaxCalcMode", "TaxRoundMode", "Reserve1", "Reserve2", "Reserve3" };

        /// <summary>
        /// 補助科目の検索条件を WHERE 句にする。
        /// </summary>
        private static string HojoWhere(BEHojoCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition adds no filters, so every sub-account matches.
            if (condition != null)
            {
                AddIdFilter(where, values, "Id", condition.IdOperator, condition.Id, condition.IdCollection);
                AddIdFilter(where, values, "KmkId", condition.KmkIdOperator, condition.KmkId, condition.KmkIdCollection);
                // The union filter uses only the operator and the collection; 0 is passed as the
                // single ID.
                AddIdFilter(where, values, "HojoUnionId", condition.HojoUnionIdOperator, 0, condition.HojoUnionIdCollection);
                // A code filter is added when an operator is chosen or a code is given. The name
                // filter follows the same rule.
                if (condition.CodeOperator != WhereQueryOperator.None || !string.IsNullOrEmpty(condition.Code))
                {
                    where.Add(Compare("Code", condition.CodeOperator, values, condition.Code));
                }
                if (condition.NameOperator != WhereQueryOperator.None || !string.IsNullOrEmpty(condition.Name))
                {
                    where.Add(Compare("Name", condition.NameOperator, values, condition.Name));
                }
                // The extended code is matched only exactly, and only when it is non-empty.
                if (!string.IsNullOrEmpty(condition.ExtendedCode))
                {
                    where.Add(Compare("ExtendedCode", WhereQueryOperator.Equal, values, condition.ExtendedCode));
                }
            }
            return Where(where);
        }

        /// <summary>
        /// 補助科目の並び順を ORDER BY 句にする。
        /// </summary>
        private static string HojoOrderBy(BEHojoCondition condition)
        {
            // A null condition orders as List, by account and then code.
            BEHojoCondition.OrderByType orderBy = condition == null ? BEHojoCondition.OrderByType.List : condition.OrderBy;
            // Both Id and ID order by the primary key.
            if (orderBy == BEHojoCondition.OrderByType.Id || orderBy == BEHojoCondition.OrderByType.ID)
            {
                return " ORDER BY \"Id\"";
            }
            // Code order uses KmkId as the tie-breaker. Every other value falls back to account,
            // then code.
            return orderBy == BEHojoCondition.OrderByType.Code ? " ORDER BY \"Code\", \"KmkId\"" : " ORDER BY \"KmkId\", \"Code\"";
        }

        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength)
        {
            // Only all-digit codes shorter than codeLength are padded with leading zeros, and the
            // extended code of the same row is padded to the same length. For example, codeLength
            // 5 turns "42" into "00042" and leaves "A1" as it is.
            this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"Code\" = lpad(\"Code\", @p0, '0'), \"ExtendedCode\" = lpad(\"ExtendedCode\", @p0, '0') " +
                "WHERE @p1 AND length(\"Code\") < @p0 AND \"Code\" ~ '^[0-9]+$'", codeLength, true);
            // Unions get the same padding, so their codes stay equal to those of their
            // sub-accounts.
            this.ExecuteNonQuery("UPDATE \"HojoUnion\" SET \"Code\" = lpad(\"Code\", @p0, '0'), \"ExtendedCode\" = lpad(\"ExtendedCode\", @p0, '0') " +
                "WHERE @p1 AND length(\"Code\") < @p0 AND \"Code\" ~ '^[0-9]+$'", codeLength, true);
        }

        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Detaches every sub-account from the given HsId by setting it to NULL.
            this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsertHojo</summary>
        public List<BEHojo> BatchInsertHojo(List<BEHojo> hojoList)
        {
            // A sub-account that already has a union is inserted into it. One with 0 gets a new
            // union in Insert.
            hojoList.ForEach(hojo => this.Insert(hojo, hojo.HojoUnionId != 0));
            return hojoList;
        }

        /// <summary>BatchInsertHojoUnion</summary>
        public List<BEHojo> BatchInsertHojoUnion(List<BEHojo> hojoList)
        {
            // Each sub-account keeps its union ID if non-zero, otherwise gets a new one written
            // back into the entity.
            foreach (BEHojo hojo in hojoList)
            {
                // ID の決まっている結合（年度更新で移す補助科目の結合）はその ID のまま登録する
                hojo.HojoUnionId = hojo.HojoUnionId != 0 ? hojo.HojoUnionId : this.NewId("HojoUnion");
                // UpdateTime comes from the database clock.
                this.ExecuteNonQuery("INSERT INTO \"HojoUnion\" (\"Id\", \"Code\", \"Name\", \"ExtendedCode\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, now())",
                    hojo.HojoUnionId, hojo.Code, hojo.Name, hojo.ExtendedCode);
            }
            return hojoList;
        }

        /// <summary>BatchModifyTaxClass</summary>
        public bool BatchModifyTaxClass(BEHojoBatchModifyTaxClassCondition hojoBatchModifyTaxClassCondition)
        {
            // 変更前の税区分（0 はどの税区分からも）の借方・貸方の税区分を変更後の税区分にする
            BEHojoBatchModifyTaxClassCondition c = hojoBatchModifyTaxClassCondition;
            // A before-ID of 0 replaces any tax class. For example, before 3 and after 7 turns a
            // debit 3 into 7 and leaves a credit 5 alone, while before 0 sets both to 7.
            this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"DrTaxClassId\" = CASE WHEN @p1 = 0 OR \"DrTaxClassId\" = @p1 THEN @p2 ELSE \"DrTaxClassId\" END, " +
                "\"CrTaxClassId\" = CASE WHEN @p1 = 0 OR \"CrTaxClassId\" = @p1 THEN @p2 ELSE \"CrTaxClassId\" END, \"UpdateTime\" = now() WHERE \"Id\" = ANY(@p0)", c.IdList.ToArray(), c.ModifyInfo.BeforeTaxClassId, c.ModifyInfo.AfterTaxClassId);
            // The result is true whatever the update did.
            return true;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEHojo> BatchUpdateOrgId(List<BEHojo> hojoList)
        {
            foreach (var item in hojoList)
            {
                // One update per item, setting only OrgId.
                this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return hojoList;
        }

        /// <summary>ChangeCode</summary>
        public BEHojo ChangeCode(BEHojo hojo, out int affectedCount)
        {
            // The code is stored on every sub-account of the union and on the union itself.
            // affectedCount counts only the sub-account rows.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"Code\" = @p0 WHERE \"HojoUnionId\" = @p1", hojo.Code, hojo.HojoUnionId);
            this.ExecuteNonQuery("UPDATE \"HojoUnion\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", hojo.Code, hojo.HojoUnionId);
            return hojo;
        }

        /// <summary>ChangeExtendedCode</summary>
        public BEHojo ChangeExtendedCode(BEHojo hojo, out int affectedCount)
        {
            // Same two-table update as ChangeCode, for the extended code.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"ExtendedCode\" = @p0 WHERE \"HojoUnionId\" = @p1", hojo.ExtendedCode, hojo.HojoUnionId);
            this.ExecuteNonQuery("UPDATE \"HojoUnion\" SET \"ExtendedCode\" = @p0 WHERE \"Id\" = @p1", hojo.ExtendedCode, hojo.HojoUnionId);
            return hojo;
        }

        /// <summary>Delete</summary>
        public void Delete(BEHojo hojo, bool forUpdate)
        {
            // The sub-account is deleted first, so the next statement's NOT EXISTS sees it gone. A
            // union still used by another sub-account stays.
            this.ExecuteNonQuery("DELETE FROM \"Hojo\" WHERE \"Id\" = @p0", hojo.Id);
            this.ExecuteNonQuery("DELETE FROM \"HojoUnion\" u WHERE u.\"Id\" = @p0 AND NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = u.\"Id\")", hojo.HojoUnionId);
        }

        /// <summary>貸方残の勘定科目の補助科目があるかどうかを返します。</summary>
        public bool ExistsCRKmkHojo()
        {
            // True if any sub-account belongs to an account whose DrCrMode is Cr.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"Hojo\" h JOIN \"Kmk\" k ON k.\"Id\" = h.\"KmkId\" WHERE k.\"DrCrMode\" = @p0)", DrCrMode.Cr));
        }

        /// <summary>Insert</summary>
        public BEHojo Insert(BEHojo hojo, bool forUpdate)
        {
            // Without forUpdate, or without a union, a new union with the sub-account's code, name
            // and extended code is created and its ID written back. With forUpdate and a non-zero
            // union, the existing union is reused.
            if (!forUpdate || hojo.HojoUnionId == 0)
            {
                // 共通の補助科目がなければ、補助科目結合を新しく作る
                hojo.HojoUnionId = this.NewId("HojoUnion");
                this.ExecuteNonQuery("INSERT INTO \"HojoUnion\" (\"Id\", \"Code\", \"Name\", \"ExtendedCode\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, now())",
                    hojo.HojoUnionId, hojo.Code, hojo.Name, hojo.ExtendedCode);
            }
            // The union ID is set before this insert, so the HojoUnionId column refers to an
            // existing union.
            return this.InsertEntity("Hojo", hojo, Columns);
        }

        /// <summary>ModifySectionForCommon</summary>
        public BEHojo ModifySectionForCommon(BEHojo hojo, int hojoUnionId)
        {
            // 共通の補助科目の結合に加える
            int oldUnionId = hojo.HojoUnionId;
            // The entity is updated in memory too, so the returned object matches the row.
            hojo.HojoUnionId = hojoUnionId;
            this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"HojoUnionId\" = @p0 WHERE \"Id\" = @p1", hojoUnionId, hojo.Id);
            // The old union is removed only when no sub-account still points to it. For example,
            // union 10 used only by this sub-account is deleted.
            this.ExecuteNonQuery("DELETE FROM \"HojoUnion\" u WHERE u.\"Id\" = @p0 AND NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = u.\"Id\")", oldUnionId);
            return hojo;
        }

        /// <summary>ModifySectionForKmk</summary>
        public BEHojo ModifySectionForKmk(BEHojo hojo)
        {
            // 共通の補助科目から外し、この勘定科目だけの補助科目結合にする
            int oldUnionId = hojo.HojoUnionId;
            // Zero makes BatchInsertHojoUnion allocate a new union ID and write it back before the
            // update below uses it.
            hojo.HojoUnionId = 0;
            this.BatchInsertHojoUnion(new List<BEHojo> { hojo });
            this.ExecuteNonQuery("UPDATE \"Hojo\" SET \"HojoUnionId\" = @p0 WHERE \"Id\" = @p1", hojo.HojoUnionId, hojo.Id);
            // Same cleanup of the old union as in ModifySectionForCommon.
            this.ExecuteNonQuery("DELETE FROM \"HojoUnion\" u WHERE u.\"Id\" = @p0 AND NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = u.\"Id\")", oldUnionId);
            return hojo;
        }

        /// <summary>Select</summary>
        public List<BEHojo> Select(BEHojoCondition hojoCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // FOR UPDATE locks the returned rows when forUpdate is set.
            return this.Query<BEHojo>("SELECT * FROM \"Hojo\"" + HojoWhere(hojoCondition, values) + HojoOrderBy(hojoCondition) + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectBankTransferHojo</summary>
        public List<BEHojo> SelectBankTransferHojo(int hojoUnionId)
        {
            // A NULL BankTransferMode counts as 0, so such sub-accounts are left out.
            return this.Query<BEHojo>("SELECT * FROM \"Hojo\" WHERE \"HojoUnionId\" = @p0 AND COALESCE(\"BankTransferMode\", 0) <> 0 ORDER BY \"KmkId\"", hojoUnionId);
        }

        /// <summary>SelectCommonHojo</summary>
        public List<BEHojo> SelectCommonHojo(int hojoUnionId, bool forUpdate)
        {
            // Returns every sub-account sharing the union, ordered by account.
            return this.Query<BEHojo>("SELECT * FROM \"Hojo\" WHERE \"HojoUnionId\" = @p0 ORDER BY \"KmkId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), hojoUnionId);
        }

        /// <summary>SelectCommonHojoCount</summary>
        public int SelectCommonHojoCount()
        {
            // Counts union records, not sub-accounts.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"HojoUnion\""));
        }

        /// <summary>SelectCommonHojoSimple</summary>
        public List<BEHojoSimple> SelectCommonHojoSimple(int hojoUnionId, bool forUpdate)
        {
            return this.Query<BEHojoSimple>("SELECT * FROM \"Hojo\" WHERE \"HojoUnionId\" = @p0 ORDER BY \"KmkId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), hojoUnionId);
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEHojoCondition hojoCondition)
        {
            List<object> values = new List<object>();
            // Uses the same filter as Select without any ordering.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Hojo\"" + HojoWhere(hojoCondition, values), values.ToArray()));
        }

        /// <summary>SelectSimple</summary>
        public List<BEHojoSimple> SelectSimple(BEHojoCondition hojoCondition)
        {
            List<object> values = new List<object>();
            // Same filter and order as Select, read into the lighter BEHojoSimple rows.
            return this.Query<BEHojoSimple>("SELECT * FROM \"Hojo\"" + HojoWhere(hojoCondition, values) + HojoOrderBy(hojoCondition), values.ToArray());
        }

        /// <summary>Synchronize</summary>
        public int Synchronize()
        {
            // Returns the total number of sub-accounts.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Hojo\""));
        }

        /// <summary>Update</summary>
        public BEHojo Update(BEHojo hojo, ref int affectedCount)
        {
            // affectedCount is whatever UpdateEntity returns for the row.
            affectedCount = this.UpdateEntity("Hojo", hojo, Columns);
            return hojo;
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            // 5% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える
            this.ExecuteNonQuery("UPDATE \"Hojo\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 5m);
        }

        /// <summary>UpdateCfId</summary>
        public void UpdateCfId(int defaultKmkAttributePattern)
        {
            // 補助科目のキャッシュフロー項目を勘定科目に合わせる
            this.ExecuteNonQuery("UPDATE \"Hojo\" h SET \"DrCfDirectId\" = a.\"DrCfDirectId\", \"CrCfDirectId\" = a.\"CrCfDirectId\", \"DrCfIndirectId\" = a.\"DrCfIndirectId\", \"CrCfIndirectId\" = a.\"CrCfIndirectId\", \"PlCfIndirectId\" = a.\"PlCfIndirectId\" FROM \"Kmk\" a WHERE a.\"Id\" = h.\"KmkId\" AND a.\"Pattern\" = @p0", defaultKmkAttributePattern);
        }

        /// <summary>UpdateHojoUnion</summary>
        public void UpdateHojoUnion(BEHojo hojo)
        {
            // Writes the union's code, name and extended code. The sub-account rows are not
            // changed here.
            this.ExecuteNonQuery("UPDATE \"HojoUnion\" SET \"Code\" = @p0, \"Name\" = @p1, \"ExtendedCode\" = @p2, \"UpdateTime\" = now() WHERE \"Id\" = @p3", hojo.Code, hojo.Name, hojo.ExtendedCode, hojo.HojoUnionId);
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
            this.ExecuteNonQuery("UPDATE \"Hojo\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 8m);
        }
    }
}
