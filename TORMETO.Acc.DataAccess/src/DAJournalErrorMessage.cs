/*
 * Stores journal error messages. Each message is a JournalErrorMessage row with
 * JournalErrorMessageEntry lines that name debit and credit subjects. Writes go through
 * InsertEntity or UpdateEntity for the message; ReplaceEntries then deletes its lines and inserts
 * them again under the message ID. Reads load the messages first and then the lines of each one,
 * and deletes remove lines before messages. UpdateRefKmkJournalErrorMessage removes lines that
 * name given subjects, which can leave messages without lines for
 * DeleteNotRefKmkJournalErrorMessage to remove.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalErrorMessage のデータアクセスです。
    /// </summary>
    public class DAJournalErrorMessage : DAAccBase
    {
        /// <summary>
        /// JournalErrorMessage のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Name", "Kana", "UseMode", "Message" };

        /// <summary>BatchInsertWrapper</summary>
        public List<BEJournalErrorMessage> BatchInsertWrapper(List<BEJournalErrorMessage> journalErrorMessageList, out int affectedCount)
        {
            // Messages are inserted one at a time, each with its lines. affectedCount is the list
            // length, not a count reported by the database.
            journalErrorMessageList.ForEach(journalErrorMessage => this.InsertWrapper(journalErrorMessage));
            affectedCount = journalErrorMessageList.Count;
            return journalErrorMessageList;
        }

        /// <summary>ChangeCode</summary>
        public BEJournalErrorMessage ChangeCode(BEJournalErrorMessage journalErrorMessage, out int affectedCount)
        {
            // Only Code changes. affectedCount is 0 when no message has that Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"JournalErrorMessage\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", journalErrorMessage.Code, journalErrorMessage.Id);
            return journalErrorMessage;
        }

        /// <summary>DeleteAllWrapper</summary>
        public void DeleteAllWrapper()
        {
            // Lines go first, so no line is left naming a removed message.
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessageEntry\"");
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessage\"");
        }

        /// <summary>DeleteNotRefKmkJournalErrorMessage</summary>
        public void DeleteNotRefKmkJournalErrorMessage()
        {
            // A message matches when no line carries its ID, for example after
            // UpdateRefKmkJournalErrorMessage removed all of its lines.
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessage\" m WHERE NOT EXISTS (SELECT 1 FROM \"JournalErrorMessageEntry\" e WHERE e.\"JournalErrorMessageId\" = m.\"Id\")");
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEJournalErrorMessage journalErrorMessage)
        {
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessageEntry\" WHERE \"JournalErrorMessageId\" = @p0", journalErrorMessage.Id);
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessage\" WHERE \"Id\" = @p0", journalErrorMessage.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEJournalErrorMessage InsertWrapper(BEJournalErrorMessage journalErrorMessage)
        {
            // ReplaceEntries runs after the insert and tags the lines with journalErrorMessage.Id.
            this.InsertEntity("JournalErrorMessage", journalErrorMessage, Columns);
            this.ReplaceEntries(journalErrorMessage);
            return journalErrorMessage;
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(int kmkId)
        {
            // @p0 serves both sides, and the count is distinct by message. A message counts once,
            // even when several lines, or both sides of one line, name the subject.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(DISTINCT \"JournalErrorMessageId\") FROM \"JournalErrorMessageEntry\" WHERE \"EntryDrKmkId\" = @p0 OR \"EntryCrKmkId\" = @p0", kmkId));
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEJournalErrorMessageCondition journalErrorMessageCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            // A null condition adds no filter, so every message is counted.
            if (journalErrorMessageCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, journalErrorMessageCondition.Id, null);
            }
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"JournalErrorMessage\"" + Where(where), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEJournalErrorMessage> SelectWrapper(BEJournalErrorMessageCondition journalErrorMessageCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (journalErrorMessageCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, journalErrorMessageCondition.Id, null);
            }
            // forUpdate appends FOR UPDATE, which locks the selected message rows until the
            // transaction ends. The lines are then read with one extra query per message.
            List<BEJournalErrorMessage> list = this.Query<BEJournalErrorMessage>("SELECT * FROM \"JournalErrorMessage\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the number of messages currently in the table.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"JournalErrorMessage\""));
        }

        /// <summary>UpdateRefKmkJournalErrorMessage</summary>
        public void UpdateRefKmkJournalErrorMessage(List<int> intList)
        {
            // Lines that name any listed subject on either side are deleted. Their messages
            // remain, possibly with no lines left.
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessageEntry\" WHERE \"EntryDrKmkId\" = ANY(@p0) OR \"EntryCrKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateWrapper</summary>
        public BEJournalErrorMessage UpdateWrapper(BEJournalErrorMessage journalErrorMessage, out int affectedCount)
        {
            // affectedCount covers only the message row. The lines are then replaced as in
            // InsertWrapper.
            affectedCount = this.UpdateEntity("JournalErrorMessage", journalErrorMessage, Columns);
            this.ReplaceEntries(journalErrorMessage);
            return journalErrorMessage;
        }

        /// <summary>WriteSyncLog_ModifyEntry</summary>
        public void WriteSyncLog_ModifyEntry()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>
        /// JournalErrorMessageEntry の列
        /// </summary>
        private static readonly string[] EntryColumns = { "JournalErrorMessageId", "LineNumber", "?EntryDrKmkId", "?EntryCrKmkId" };

        /// <summary>
        /// 明細を親の ID で登録し直す。
        /// </summary>
        private void ReplaceEntries(BEJournalErrorMessage item)
        {
            // All existing lines are deleted first, so the stored lines become exactly the given
            // list. A null list counts as empty and leaves the message with no lines.
            this.ExecuteNonQuery("DELETE FROM \"JournalErrorMessageEntry\" WHERE \"JournalErrorMessageId\" = @p0", item.Id);
            foreach (BEJournalErrorMessageEntry entry in item.JournalErrorMessageEntryList ?? new List<BEJournalErrorMessageEntry>())
            {
                // Each entry gets the parent ID before it is written, so the caller's entry
                // objects carry that ID afterwards.
                entry.JournalErrorMessageId = item.Id;
                this.InsertEntity("JournalErrorMessageEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// 明細を読む。
        /// </summary>
        private void SelectEntries(BEJournalErrorMessage item)
        {
            // Lines come back in LineNumber order and replace whatever list the object held.
            item.JournalErrorMessageEntryList = this.Query<BEJournalErrorMessageEntry>("SELECT * FROM \"JournalErrorMessageEntry\" WHERE \"JournalErrorMessageId\" = @p0 ORDER BY \"LineNumber\"", item.Id);
        }
    }
}
