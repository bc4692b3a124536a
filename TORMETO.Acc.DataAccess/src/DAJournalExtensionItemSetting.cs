/*
 * Keeps the JournalExtensionItemSetting table as one whole set. BatchInsert writes each given item
 * with the five listed columns, Delete empties the table with no filter, and Select reads every
 * row back, locking them when asked. Replacing the set therefore takes Delete followed by
 * BatchInsert, with a locking Select before them when other sessions must wait.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalExtensionItemSetting のデータアクセスです。
    /// </summary>
    public class DAJournalExtensionItemSetting : DAAccBase
    {
        /// <summary>
        /// JournalExtensionItemSetting のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "OrderNumber", "StandardOrderNumber", "Customizable", "Name", "Visible" };

        /// <summary>BatchInsert</summary>
        public List<BEJournalExtensionItemSetting> BatchInsert(List<BEJournalExtensionItemSetting> journalExtensionItemSettingList)
        {
            // Items are inserted one at a time in list order, and the same list object is returned
            // to the caller.
            journalExtensionItemSettingList.ForEach(item => this.InsertEntity("JournalExtensionItemSetting", item, Columns));
            return journalExtensionItemSettingList;
        }

        /// <summary>Delete</summary>
        public void Delete()
        {
            // There is no WHERE clause, so every row is removed.
            this.ExecuteNonQuery("DELETE FROM \"JournalExtensionItemSetting\"");
        }

        /// <summary>Select</summary>
        public List<BEJournalExtensionItemSetting> Select(bool flag)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            // The filter list stays empty and there is no ORDER BY, so all rows come back in
            // whatever order the database gives. A true flag appends FOR UPDATE, which locks the
            // rows until the transaction ends.
            return this.Query<BEJournalExtensionItemSetting>("SELECT * FROM \"JournalExtensionItemSetting\"" + Where(where) + "" + (flag ? " FOR UPDATE" : string.Empty), values.ToArray());
        }
    }
}
