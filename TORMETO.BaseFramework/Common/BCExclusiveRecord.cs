/*
 * Records named business locks as rows of Common_ExclusiveRecord, one row per name and target key,
 * owned by the caller key from GetCallerKey and scoped to the logged-on data area. Every locking
 * entry point sends its keys to BatchLockCore. On its own connection and transaction,
 * BatchLockCore serializes callers of one name with an advisory lock, then checks existing rows
 * for other owners. It either returns those owners or inserts the missing rows. Unlock and
 * BatchUnlock delete rows by Id or by name, key and caller, and the IsLocking methods only count
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 排他レコード (業務ロック) のビジネスコンポーネントです。
    /// ロックは public."Common_ExclusiveRecord" に、ログオン中のデータ領域ごとに、呼び出しのトランザクションと独立して記録します。
    /// 同じ名前の "*" のロック (すべての対象のロック) は、その名前のどの対象のロックとも競合します。
    /// </summary>
    public class BCExclusiveRecord : IBCExclusiveRecord
    {
        #region 定数

        /// <summary>すべての対象を表すキーです。</summary>
        public static readonly MultipleKey AllKey = new MultipleKey("*");

        /// <summary>
        /// The order matters, because Select reads these columns by position 0 to 6.
        /// </summary>
        private const string Columns = "\"Id\", \"Name\", \"TargetKey\", \"UserId\", \"CallerId\", \"ProgramDetails\", \"LockTime\"";

        #endregion

        #region ロック

        /// <summary>
        /// 対象をロックします。呼び出し元がすでに持っていれば繰り返しロックになります。
        /// ほかの利用者が持っていれば IsLocked が false で、ExclusiveRecords に持っているロックを返します。
        /// </summary>
        /// <param name="record">ロックする対象</param>
        /// <returns>ロックの結果</returns>
        public BIExclusiveRecordResult Lock(BEExclusiveRecord record)
        {
            // A single lock is a batch of one key, so repeated locks and conflicts follow
            // BatchLockCore's rules.
            return BatchLockCore(record.Name, new[] { record.TargetKey }, record.ProgramDetails);
        }

        /// <summary>
        /// ロックを解除します。ID があれば ID で、無ければ名前と対象で解除します。
        /// </summary>
        /// <param name="record">解除する対象</param>
        /// <returns>処理結果</returns>
        public BusinessResult Unlock(BEExclusiveRecord record)
        {
            // Records returned by a lock carry the inserted Id. Without an Id, only a row with
            // this caller key is deleted, so another caller's lock on the same target stays.
            if (record.Id != 0)
            {
                CommonDb.Execute(true, "DELETE FROM public.\"Common_ExclusiveRecord\" WHERE \"Id\" = @p0", record.Id);
            }
            else
            {
                CommonDb.Execute(true, "DELETE FROM public.\"Common_ExclusiveRecord\" WHERE \"Name\" = @p0 AND \"TargetKey\" = @p1 AND \"CallerId\" = @p2",
                    record.Name, record.TargetKey, GetCallerKey());
            }
            return new BusinessResult();
        }

        /// <summary>
        /// だれかが対象 (またはその名前のすべての対象) のロックを持っているかどうかを返します。
        /// </summary>
        /// <param name="record">対象</param>
        /// <returns>持っている場合 BusinessValue が true</returns>
        public BusinessBoolResult IsLocking(BEExclusiveRecord record)
        {
            // Counts rows of any caller, the current one included, for the exact key or the name's
            // "*" key within the current data area.
            object count = CommonDb.Scalar(true, "SELECT count(*) FROM public.\"Common_ExclusiveRecord\" WHERE \"Name\" = @p0 AND \"TargetKey\" = ANY(@p1) AND \"DataArea\" = @p2",
                record.Name, new[] { record.TargetKey, AllKey.ToString() }, GetDataArea());
            return new BusinessBoolResult { BusinessValue = Convert.ToInt64(count) > 0 };
        }

        /// <summary>
        /// 呼び出し元が対象のロックを持っているかどうかを返します。
        /// </summary>
        /// <param name="record">対象</param>
        /// <param name="includeAllLock">すべての対象のロックを持っている場合も true とする場合 true</param>
        /// <returns>持っている場合 BusinessValue が true</returns>
        public BusinessBoolResult IsCallerLocking(BEExclusiveRecord record, bool includeAllLock)
        {
            List<string> keys = new List<string> { record.TargetKey };
            // Without includeAllLock, holding only the name's "*" lock does not count. The
            // CallerId filter already limits the data area, because the caller key ends with it.
            if (includeAllLock)
            {
                keys.Add(AllKey.ToString());
            }
            object count = CommonDb.Scalar(true, "SELECT count(*) FROM public.\"Common_ExclusiveRecord\" WHERE \"Name\" = @p0 AND \"TargetKey\" = ANY(@p1) AND \"CallerId\" = @p2",
                record.Name, keys.ToArray(), GetCallerKey());
            return new BusinessBoolResult { BusinessValue = Convert.ToInt64(count) > 0 };
        }

        /// <summary>
        /// 同じ名前の複数の対象をまとめてロックします。1 つでもほかの利用者が持っていれば何もロックしません。
        /// </summary>
        /// <param name="record">ロック名とロック時の詳細</param>
        /// <param name="keys">対象のキー</param>
        /// <returns>ロックの結果</returns>
        public BIExclusiveRecordResult BatchLock(BEExclusiveRecord record, List<MultipleKey> keys)
        {
            // Each key is turned into its string form, which is the value stored in TargetKey.
            return BatchLockCore(record.Name, keys.Select(key => key.ToString()), record.ProgramDetails);
        }

        /// <summary>
        /// 同じ名前の複数の対象をまとめてロックします。
        /// SkipAndException では、呼び出し元がすでに持っているロックは繰り返しロックとして飛ばし、
        /// 新しく取ったロックを ExpandLockedRecords に返します。
        /// </summary>
        /// <param name="record">ロック名とロック時の詳細</param>
        /// <param name="keys">対象のキー</param>
        /// <param name="targetIds">対象 ID (キーに加えます)</param>
        /// <param name="behavior">すでに持っているロックの扱い</param>
        /// <returns>ロックの結果</returns>
        public BIExclusiveRecordResult BatchLock3(BEExclusiveRecord record, IEnumerable<MultipleKey> keys, IEnumerable<int> targetIds, BatchLockBehavior behavior)
        {
            // Null keys or targetIds count as empty. Target ids follow the keys as decimal
            // strings, e.g. a key giving "A" and ids [5] give ["A", "5"]. BatchLockCore removes
            // duplicates.
            IEnumerable<string> all = (keys ?? Enumerable.Empty<MultipleKey>()).Select(key => key.ToString())
                .Concat((targetIds ?? Enumerable.Empty<int>()).Select(id => id.ToString()));
            return BatchLockCore(record.Name, all, record.ProgramDetails);
        }

        /// <summary>
        /// まとめてロックを解除します。
        /// </summary>
        /// <param name="records">解除する対象</param>
        /// <returns>処理結果</returns>
        public BusinessResult BatchUnlock(List<BEExclusiveRecord> records)
        {
            // Each record goes through Unlock, which deletes by Id when the record has one.
            foreach (BEExclusiveRecord record in records)
            {
                Unlock(record);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 指定した名前のすべての対象をまとめてロックします。1 つでもロックできなければ何もロックしません。
        /// </summary>
        /// <param name="names">ロック名</param>
        /// <returns>ロックの結果</returns>
        public BIExclusiveRecordResult BatchAllLocks_Internal(List<string> names)
        {
            // Starts as locked, so an empty names list returns success with nothing locked.
            BIExclusiveRecordResult total = new BIExclusiveRecordResult { IsLocked = true, ExpandLockedRecords = new List<BEExclusiveRecord>() };
            foreach (string name in names)
            {
                // Each name is locked as a whole with the "*" key, which conflicts with any row of
                // that name held by another caller.
                BIExclusiveRecordResult result = BatchLockCore(name, new[] { AllKey.ToString() }, null);
                if (!result.IsLocked)
                {
                    // 途中で取れなければ、この呼び出しで新しく取ったロックだけを戻します。
                    BatchUnlock(total.ExpandLockedRecords);
                    return result;
                }
                // Locks this caller already held appear in LockedRecords and set IsRepeatedLock
                // but are not in ExpandLockedRecords, so the rollback above leaves them in place.
                total.LockedRecords.AddRange(result.LockedRecords);
                total.ExpandLockedRecords.AddRange(result.ExpandLockedRecords);
                total.IsRepeatedLock |= result.IsRepeatedLock;
            }
            // FirstOrDefault gives null when nothing was locked.
            total.LockedRecord = total.LockedRecords.FirstOrDefault();
            return total;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// 呼び出し元を表すキー (ログオンユーザーと呼び出し元 ID) を取得します。
        /// </summary>
        /// <returns>呼び出し元のキー</returns>
        internal static string GetCallerKey()
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // Example: user u1, a null CallerId and data area A give "u1||A". The same user from
            // another session CallerId or data area is a different owner, so BatchLockCore treats
            // those locks as conflicts.
            return (context.LogOnUserId ?? string.Empty) + "|" + (context.Session.CallerId ?? string.Empty) + "|" + (context.LogOnDataArea ?? string.Empty);
        }

        /// <summary>
        /// ロックの範囲であるログオン中のデータ領域 (無ければ空) を取得します。
        /// </summary>
        /// <returns>データ領域名</returns>
        private static string GetDataArea()
        {
            // Null becomes the empty string, so logons without a data area share one scope.
            return CallContextAccessor.GetBPContext().LogOnDataArea ?? string.Empty;
        }

        /// <summary>
        /// On success it returns IsLocked true, with every requested key in LockedRecords and the
        /// new ones also in ExpandLockedRecords. If another caller holds a conflicting row, it
        /// rolls back and returns those rows in ExclusiveRecords with nothing inserted. The inserts
        /// commit on this method's own connection, so they stay even if the caller's transaction
        /// rolls back.
        /// </summary>
        private BIExclusiveRecordResult BatchLockCore(string name, IEnumerable<string> targetKeys, string programDetails)
        {
            string caller = GetCallerKey();
            // Duplicate keys collapse, e.g. ["5", "5"] inserts one row.
            List<string> keys = targetKeys.Distinct().ToList();
            BIExclusiveRecordResult result = new BIExclusiveRecordResult();
            List<BEExclusiveRecord> expanded = new List<BEExclusiveRecord>();
            using (NpgsqlConnection connection = new NpgsqlConnection(DbSession.GetConnectionString()))
            {
                connection.Open();
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    // 同じ名前のロックを並べて取るため、名前ごとのトランザクションロックで直列化します。
                    Execute(connection, transaction, "SELECT pg_advisory_xact_lock(hashtext(@p0))", name);
                    // When "*" is requested, every row of the name conflicts, so the key filter is
                    // dropped. Otherwise the name's "*" row is added to the checked keys, e.g.
                    // ["12", "13"] checks ["12", "13", "*"]. With no keys, only the "*" row is
                    // checked and nothing is inserted.
                    string[] conflictKeys = keys.Contains(AllKey.ToString()) ? null : keys.Concat(new[] { AllKey.ToString() }).ToArray();
                    List<BEExclusiveRecord> existing = Select(connection, transaction,
                        conflictKeys == null ? "\"Name\" = @p0" : "\"Name\" = @p0 AND \"TargetKey\" = ANY(@p1)", name, conflictKeys);
                    // Rows of this caller never block; they become repeated locks below.
                    List<BEExclusiveRecord> others = existing.Where(r => r.CallerId != caller).ToList();
                    if (others.Count > 0)
                    {
                        transaction.Rollback();
                        // 先に持っているロックの表示用の詳細は、アプリケーションのプラグインが補います。
                        foreach (IBCAppExclusiveRecordPlugin plugin in AppPlugins.Create<IBCAppExclusiveRecordPlugin>())
                        {
                            plugin.OnRetrieveExclusiveRecords(others);
                        }
                        result.ExclusiveRecords = others;
                        return result;
                    }
                    // A caller holding the name's "*" row still gets a new row for a specific key,
                    // since only an exact TargetKey match counts as already held.
                    foreach (string key in keys)
                    {
                        BEExclusiveRecord own = existing.FirstOrDefault(r => r.TargetKey == key);
                        if (own != null)
                        {
                            result.IsRepeatedLock = true;
                            result.LockedRecords.Add(own);
                            continue;
                        }
                        // RETURNING gives the table's Id. LockTime comes from the database's
                        // now(), and the entity built below does not set it.
                        object id = Scalar(connection, transaction,
                            "INSERT INTO public.\"Common_ExclusiveRecord\" (\"Name\", \"TargetKey\", \"UserId\", \"CallerId\", \"ProgramDetails\", \"LockTime\", \"DataArea\") VALUES (@p0, @p1, @p2, @p3, @p4, now(), @p5) RETURNING \"Id\"",
                            name, key, CallContextAccessor.GetBPContext().LogOnUserId, caller, programDetails, GetDataArea());
                        BEExclusiveRecord created = new BEExclusiveRecord
                        {
                            Id = Convert.ToInt32(id),
                            Name = name,
                            TargetId = ToTargetId(key),
                            TargetMultipleKey = new MultipleKey(key),
                            UserId = CallContextAccessor.GetBPContext().LogOnUserId,
                            CallerId = caller,
                            ProgramDetails = programDetails
                        };
                        result.LockedRecords.Add(created);
                        expanded.Add(created);
                    }
                    // Ending the transaction releases the advisory lock taken at its start, so the
                    // next caller of the same name can proceed. A rollback releases it too.
                    transaction.Commit();
                }
            }
            result.IsLocked = true;
            result.LockedRecord = result.LockedRecords.FirstOrDefault();
            result.ExpandLockedRecords = expanded;
            return result;
        }

        private static List<BEExclusiveRecord> Select(NpgsqlConnection connection, NpgsqlTransaction transaction, string where, string name, string[] keys)
        {
            List<BEExclusiveRecord> list = new List<BEExclusiveRecord>();
            // The data area filter is always applied as @p2. p1 is bound even when the where
            // clause has no @p1, and holds null in that case.
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT " + Columns + " FROM public.\"Common_ExclusiveRecord\" WHERE \"DataArea\" = @p2 AND " + where + " ORDER BY \"Id\"", connection, transaction))
            {
                command.Parameters.AddWithValue("p2", GetDataArea());
                command.Parameters.AddWithValue("p0", (object)name ?? DBNull.Value);
                command.Parameters.AddWithValue("p1", (object)keys ?? DBNull.Value);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new BEExclusiveRecord
                        {
                            Id = reader.GetInt32(0),
                            Name = reader.GetString(1),
                            TargetId = ToTargetId(reader.GetString(2)),
                            TargetMultipleKey = new MultipleKey(reader.GetString(2)),
                            UserId = CommonDb.GetString(reader, 3),
                            CallerId = CommonDb.GetString(reader, 4),
                            ProgramDetails = CommonDb.GetString(reader, 5),
                            LockTime = reader.GetDateTime(6)
                        });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Numeric keys give their value and other keys give 0, e.g. "12" gives 12 and "*" gives 0.
        /// </summary>
        private static int ToTargetId(string key)
        {
            int id;
            return int.TryParse(key, out id) ? id : 0;
        }

        private static void Execute(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, params object[] values)
        {
            Scalar(connection, transaction, sql, values);
        }

        private static object Scalar(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, params object[] values)
        {
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection, transaction))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                return command.ExecuteScalar();
            }
        }

        #endregion
    }
}
