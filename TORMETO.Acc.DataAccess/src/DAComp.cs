/*
 * Reads and writes the company basic-information rows in the Comp table. Insert writes Id plus
 * every column in Columns, Update writes those columns for an existing Id, and UpdateDataVersion
 * touches only DataVersion. The selects return all rows ordered by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Comp のデータアクセスです。
    /// </summary>
    public class DAComp : DAAccBase
    {
        /// <summary>
        /// 会社基本情報 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Kana", "Name", "StartDate", "EndDate", "KoyomiMode", "BuManageMode", "Number", "CustomState", "DefaultKmkAttributePattern", "DataVersion", "Guid", "PreviousAreaName", "CombinationMode", "CarryingOverMode", "DataAreaDescription", "JournalLockDate", "JournalLockJournalClass", "TaxAccountMode", "SDODataVersion", "ForeignCurrencyCodeLength", "ExchangeRateCodeLength", "ExchangeRoundMode", "BuCodeLength", "ProductionCostKmkMode", "DomesticFCTransaction", "KmkCodeLength", "KmkCodeFillZero", "HojoCodeLength", "HojoCodeFillZero", "BuGroupCodeLength", "EBookSaveMode", "JournalNumberMode", "ApprovalUserMode", "JournalApprovalMode", "JournalApprovalRank", "NotDeleteHistoryDays", "TaxRoundMode", "TaxMode", "?UserId", "SlipState", "MainDrCrMode", "TaxCalcMode" };

        /// <summary>
        /// 会社基本情報の登録の列（ID は業務コンポーネントが決める）
        /// </summary>
        private static readonly string[] InsertColumns = new[] { "Id" }.Concat(Columns).ToArray();

        /// <summary>Insert</summary>
        public BEComp Insert(BEComp comp)
        {
            // InsertColumns puts Id first, so the caller's Id is stored as given.
            return this.InsertEntity("Comp", comp, InsertColumns);
        }

        /// <summary>Select</summary>
        public List<BEComp> Select(bool flag, bool forUpdate)
        {
            // The FOR UPDATE lock is added when flag is true.
            return this.Query<BEComp>("SELECT * FROM \"Comp\" ORDER BY \"Id\"" + (flag ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>SelectOriginal</summary>
        public List<BEComp> SelectOriginal()
        {
            // The same query as Select, but it never locks.
            return this.Query<BEComp>("SELECT * FROM \"Comp\" ORDER BY \"Id\"");
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the number of Comp rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Comp\""));
        }

        /// <summary>Update</summary>
        public BEComp Update(BEComp comp, out int affectedCount)
        {
            // Id is not in Columns, so it is used only to find the row and is never changed.
            affectedCount = this.UpdateEntity("Comp", comp, Columns);
            return comp;
        }

        /// <summary>UpdateDataVersion</summary>
        public BEComp UpdateDataVersion(BEComp comp, out int affectedCount)
        {
            // Sets only DataVersion for the matching Id and returns the rows affected, which is 0
            // when no row has that Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Comp\" SET \"DataVersion\" = @p0 WHERE \"Id\" = @p1", comp.DataVersion, comp.Id);
            return comp;
        }
    }
}
