/*
 * Holds one PostgreSQL connection whose opening and transaction start wait until the Connection
 * property is first read, so a session that never uses the database never connects. Nested
 * transactions are only a counter: BeginTransaction increments it, and only the outermost
 * CommitTransaction or RollbackTransaction ends the real transaction. That end rolls back if any
 * level asked for rollback. The current database is a schema name applied through search_path.
 * ChangeDatabase and ChangeBackDatabase push and pop earlier names, while Enter and Leave record
 * the stack depth so that switches left over by a nested caller are undone on exit.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Npgsql;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// BPContext の 1 つのセッション (PostgreSQL への接続とトランザクション) です。
    /// 接続は最初に使われたときに開き、トランザクションもそのときに開始します。
    /// データベースの切り替えは PostgreSQL のスキーマ (search_path) の切り替えで行います。
    /// </summary>
    internal sealed class DbSession : IDisposable
    {
        #region 定数

        /// <summary>接続文字列の設定名 (アプリケーション構成ファイルの connectionStrings) です。</summary>
        internal const string ConnectionStringName = "TORMETO";

        /// <summary>設定が無いときの接続文字列です。</summary>
        internal const string DefaultConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres";

        #endregion

        #region フィールド

        private NpgsqlConnection m_Connection;
        /// <summary>
        /// Stays null until Connection is read while m_TransactionCount is above zero, and is
        /// cleared when the outermost level ends or the session is disposed.
        /// </summary>
        private NpgsqlTransaction m_Transaction;
        /// <summary>
        /// Nesting depth of BeginTransaction calls that no commit or rollback has matched yet.
        /// </summary>
        private int m_TransactionCount;
        /// <summary>
        /// Sticky flag: once any level rolls back, the outermost end rolls back even if it is a
        /// commit; it is reset after that end.
        /// </summary>
        private bool m_RollbackOnly;
        /// <summary>
        /// Null or empty means the master, which ApplyDatabase maps to search_path public alone.
        /// </summary>
        private string m_DatabaseName;
        private readonly Stack<string> m_DatabaseStack = new Stack<string>();
        /// <summary>
        /// For each Enter, the database stack depth and the current name to restore at the matching
        /// Leave.
        /// </summary>
        private readonly Stack<KeyValuePair<int, string>> m_EnterStack = new Stack<KeyValuePair<int, string>>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// データベース名を指定してセッションを作成します。
        /// </summary>
        /// <param name="databaseName">データベース名 (null はマスター)</param>
        internal DbSession(string databaseName)
        {
            m_DatabaseName = databaseName;
        }

        #endregion

        #region プロパティ

        /// <summary>開いた回数 (入れ子の OpenSession の数) を取得または設定します。</summary>
        internal int OpenCount { get; set; }

        /// <summary>トランザクション中かどうかを取得します。</summary>
        internal bool IsInTransaction
        {
            get { return m_TransactionCount > 0; }
        }

        /// <summary>現在のデータベース名を取得します。</summary>
        internal string DatabaseName
        {
            get { return m_DatabaseName; }
        }

        /// <summary>
        /// 接続を取得します。開いていなければ開き、トランザクション中ならトランザクションを開始します。
        /// </summary>
        internal NpgsqlConnection Connection
        {
            get
            {
                // ApplyDatabase runs right after opening because it does nothing while
                // m_Connection is null, so a database chosen earlier takes effect only here.
                if (m_Connection == null)
                {
                    m_Connection = new NpgsqlConnection(GetConnectionString());
                    m_Connection.Open();
                    ApplyDatabase();
                }
                // BeginTransaction only counts, so the real transaction begins on the first
                // connection use inside it.
                if (m_TransactionCount > 0 && m_Transaction == null)
                {
                    m_Transaction = m_Connection.BeginTransaction();
                }
                return m_Connection;
            }
        }

        /// <summary>
        /// 現在のトランザクションを取得します。
        /// </summary>
        internal NpgsqlTransaction Transaction
        {
            get
            {
                // Reading Connection starts a pending transaction, so m_Transaction is set here
                // whenever IsInTransaction is true.
                NpgsqlConnection connection = Connection;
                return m_Transaction;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 構成ファイルの接続文字列を取得します。
        /// </summary>
        /// <returns>接続文字列</returns>
        internal static string GetConnectionString()
        {
            // A missing entry and an empty connection string both fall back to
            // DefaultConnectionString.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionStringName];
            return settings != null && !string.IsNullOrEmpty(settings.ConnectionString) ? settings.ConnectionString : DefaultConnectionString;
        }

        /// <summary>
        /// トランザクションを開始します。すでにトランザクション中なら参加します。
        /// </summary>
        internal void BeginTransaction()
        {
            m_TransactionCount++;
        }

        /// <summary>
        /// トランザクションを終了します。最も外側ならコミットします (ロールバックが決まっていればロールバックします)。
        /// </summary>
        internal void CommitTransaction()
        {
            EndTransaction(false);
        }

        /// <summary>
        /// トランザクションのロールバックを決め、最も外側ならロールバックします。
        /// </summary>
        internal void RollbackTransaction()
        {
            EndTransaction(true);
        }

        /// <summary>
        /// データベースを切り替えます。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        internal void ChangeDatabase(string databaseName)
        {
            // The previous name is saved first so that ChangeBackDatabase or Leave can restore it;
            // switching to the same name still pushes an entry.
            m_DatabaseStack.Push(m_DatabaseName);
            m_DatabaseName = databaseName;
            ApplyDatabase();
        }

        /// <summary>
        /// 直前の ChangeDatabase の前のデータベースに戻します。
        /// </summary>
        internal void ChangeBackDatabase()
        {
            if (m_DatabaseStack.Count == 0)
            {
                return;
            }
            m_DatabaseName = m_DatabaseStack.Pop();
            ApplyDatabase();
        }

        /// <summary>
        /// 入れ子のセッションとして参加します。閉じたときに今のデータベースへ戻します。
        /// </summary>
        /// <param name="master">マスターに切り替える場合 true</param>
        internal void Enter(bool master)
        {
            OpenCount++;
            // Depth and name are recorded before any switch to master, so Leave returns to the
            // caller's database.
            m_EnterStack.Push(new KeyValuePair<int, string>(m_DatabaseStack.Count, m_DatabaseName));
            // If the session is already at master (null), nothing is switched or pushed.
            if (master && m_DatabaseName != null)
            {
                ChangeDatabase(null);
            }
        }

        /// <summary>
        /// 入れ子のセッションを抜け、参加したときのデータベースに戻します。
        /// </summary>
        internal void Leave()
        {
            OpenCount--;
            KeyValuePair<int, string> mark = m_EnterStack.Pop();
            // Drops names pushed since Enter, including ChangeDatabase calls that were never
            // undone. Example: Enter at depth 1 with name A and master true pushes A (depth 2),
            // and an inner ChangeDatabase(B) makes depth 3; Leave pops back to depth 1 and
            // restores A.
            while (m_DatabaseStack.Count > mark.Key)
            {
                m_DatabaseStack.Pop();
            }
            if (m_DatabaseName != mark.Value)
            {
                m_DatabaseName = mark.Value;
                ApplyDatabase();
            }
        }

        /// <summary>
        /// 接続を閉じます。終わっていないトランザクションはロールバックします。
        /// </summary>
        public void Dispose()
        {
            // An unfinished transaction is rolled back, never committed, whatever the counter
            // says.
            if (m_Transaction != null)
            {
                m_Transaction.Rollback();
                m_Transaction = null;
            }
            m_TransactionCount = 0;
            if (m_Connection != null)
            {
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        private void EndTransaction(bool rollback)
        {
            // A commit or rollback with no matching BeginTransaction throws TormetoException.
            if (m_TransactionCount == 0)
            {
                throw new TormetoException("トランザクションが開始されていません。");
            }
            // Example: Begin, Begin, Rollback leaves the count at 1 with the flag set; the final
            // Commit brings the count to 0 and rolls back.
            m_RollbackOnly |= rollback;
            if (--m_TransactionCount > 0)
            {
                return;
            }
            // With no m_Transaction the connection was never used inside the transaction, so
            // nothing is ended on the server and only the flag is reset.
            if (m_Transaction != null)
            {
                if (m_RollbackOnly)
                {
                    m_Transaction.Rollback();
                }
                else
                {
                    m_Transaction.Commit();
                }
                m_Transaction.Dispose();
                m_Transaction = null;
                // ロールバックで戻った search_path を現在のデータベースに合わせ直します。
                ApplyDatabase();
            }
            m_RollbackOnly = false;
        }

        private void ApplyDatabase()
        {
            if (m_Connection == null)
            {
                return;
            }
            // Double quotes in the name are doubled so it stays a single quoted identifier, and
            // public always stays on the path after it.
            string path = string.IsNullOrEmpty(m_DatabaseName) ? "public" : "\"" + m_DatabaseName.Replace("\"", "\"\"") + "\", public";
            // Passing m_Transaction runs the SET inside any open transaction, where a rollback
            // undoes it.
            using (NpgsqlCommand command = new NpgsqlCommand("SET search_path TO " + path, m_Connection, m_Transaction))
            {
                command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
