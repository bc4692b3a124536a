/*
 * Keeps link rows that tie an Hs row to a journal header and to the partner's journal header. All
 * three references go through the "?" columns, so a 0 id is stored as NULL. Rows are inserted one
 * at a time and deleted by Id and HsId filters. SelectAllDenpId collects every linked journal
 * header id.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// HsJournalHeaderLinkInfo のデータアクセスです。
    /// </summary>
    public class DAHsJournalHeaderLinkInfo : DAAccBase
    {
        /// <summary>
        /// HsJournalHeaderLinkInfo のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?HsId", "?JournalHeaderId", "?PartnerJournalHeaderId" };

        /// <summary>BatchInsert</summary>
        public List<BEHsJournalHeaderLinkInfo> BatchInsert(List<BEHsJournalHeaderLinkInfo> hsJournalHeaderLinkInfoList, out int affectedCount)
        {
            // Each link row is inserted separately. affectedCount reports the list length and the
            // same list is returned.
            hsJournalHeaderLinkInfoList.ForEach(item => this.InsertEntity("HsJournalHeaderLinkInfo", item, Columns));
            affectedCount = hsJournalHeaderLinkInfoList.Count;
            return hsJournalHeaderLinkInfoList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEHsJournalHeaderLinkInfoCondition hsJournalHeaderLinkInfoCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            // Both the Id filter and the HsId filter come from the condition and are combined into
            // one WHERE clause. The condition is dereferenced without a null check, unlike Select.
            AddIdFilter(where, values, "Id", WhereQueryOperator.None, hsJournalHeaderLinkInfoCondition.Id, null);
            AddIdFilter(where, values, "HsId", WhereQueryOperator.None, hsJournalHeaderLinkInfoCondition.HsId, null);
            // All rows matching the combined filter are removed in one statement.
            this.ExecuteNonQuery("DELETE FROM \"HsJournalHeaderLinkInfo\"" + Where(where), values.ToArray());
        }

        /// <summary>Insert</summary>
        public BEHsJournalHeaderLinkInfo Insert(BEHsJournalHeaderLinkInfo hsJournalHeaderLinkInfo)
        {
            return this.InsertEntity("HsJournalHeaderLinkInfo", hsJournalHeaderLinkInfo, Columns);
        }

        /// <summary>Select</summary>
        public List<BEHsJournalHeaderLinkInfo> Select(BEHsJournalHeaderLinkInfoCondition hsJournalHeaderLinkInfoCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (hsJournalHeaderLinkInfoCondition != null)
            {
                // Only Id is used as a filter here, even though Delete also filters by HsId. A
                // null condition reads the whole table.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, hsJournalHeaderLinkInfoCondition.Id, null);
            }
            return this.Query<BEHsJournalHeaderLinkInfo>("SELECT * FROM \"HsJournalHeaderLinkInfo\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectAllDenpId</summary>
        public List<int> SelectAllDenpId()
        {
            List<int> ids = new List<int>();
            // Only the JournalHeaderId column is selected. Each row is mapped into a link entity,
            // and just that property is copied out. DISTINCT and IS NOT NULL make the result a
            // sorted list of unique ids with no empty links.
            this.Query<BEHsJournalHeaderLinkInfo>("SELECT DISTINCT \"JournalHeaderId\" FROM \"HsJournalHeaderLinkInfo\" WHERE \"JournalHeaderId\" IS NOT NULL ORDER BY \"JournalHeaderId\"")
                .ForEach(info => ids.Add(info.JournalHeaderId));
            return ids;
        }
    }
}
