/*
 * Holds per-call state for business components: a stack of database sessions, a stack of
 * operation-log frames, a cache and caller information. The Open methods push a new session or
 * join the top one, and CloseSession undoes one open, so opens and closes must pair. Transaction,
 * database and command members act on the top session and throw TormetoException when none is
 * open. ExecuteStatement wraps one SQL statement in a savepoint so that a caught failure leaves
 * the transaction usable, and BusinessComponentSink drives the session, transaction and log-frame
 * calls around each method.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Npgsql;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 論理呼び出しごとの実行コンテキストです。
    /// セッション (データベース接続)、入れ子のトランザクション、データベースの切り替え、
    /// ログオン情報と操作ログの概要を持ちます。データアクセス層は Connection と Transaction を使います。
    /// </summary>
    public class BPContext
    {
        #region 定数

        /// <summary>1 つの SQL 文のためのセーブポイントの名前です。</summary>
        private const string StatementSavepoint = "tormeto_statement";

        #endregion

        #region フィールド

        /// <summary>
        /// The top of the stack is the current session; OpenIndependentSession pushes a second one
        /// over it, and the caller's connection and transaction come back once that one is popped.
        /// </summary>
        private readonly Stack<DbSession> m_Sessions = new Stack<DbSession>();
        /// <summary>
        /// One frame per running operation-log method, nested in call order; the top frame supplies
        /// CurrentOpLog.
        /// </summary>
        private readonly Stack<OperationLogFrame> m_OpLogFrames = new Stack<OperationLogFrame>();
        /// <summary>
        /// BusinessComponentSink clears this before and after each outermost business call, so
        /// entries live for that one call only.
        /// </summary>
        private readonly Dictionary<string, object> m_Cache = new Dictionary<string, object>();
        private readonly BPSession m_Session = new BPSession();

        #endregion

        #region プロパティ

        /// <summary>ログオンしているユーザー ID を取得または設定します。</summary>
        public string LogOnUserId { get; set; }

        /// <summary>ログオンしているデータ領域の名前を取得または設定します。</summary>
        public string LogOnDataArea { get; set; }

        /// <summary>アプリケーション ID を取得または設定します。</summary>
        public string AppId { get; set; } = "TORMETO";

        /// <summary>呼び出し元の情報を取得します。</summary>
        public BPSession Session
        {
            get { return m_Session; }
        }

        /// <summary>呼び出しの間だけ使うキャッシュを取得します。</summary>
        public Dictionary<string, object> Cache
        {
            get { return m_Cache; }
        }

        /// <summary>旧形式のセッションで開くかどうかを取得または設定します。</summary>
        public bool LegacySessionMode { get; set; }

        /// <summary>セッションを開いているかどうかを取得します。</summary>
        public bool IsInConnection
        {
            get { return m_Sessions.Count > 0; }
        }

        /// <summary>トランザクション中かどうかを取得します。</summary>
        public bool IsInTransaction
        {
            // Only the top session is asked, so a session pushed by OpenIndependentSession hides
            // the transaction state of the sessions below it.
            get { return m_Sessions.Count > 0 && m_Sessions.Peek().IsInTransaction; }
        }

        /// <summary>
        /// 現在のデータベース名を取得します。セッションが無ければログオン中のデータ領域名です。
        /// </summary>
        public string DatabaseName
        {
            // OpenIndependentSession reads this value, so an independent session targets the
            // database currently in use by the top session.
            get { return m_Sessions.Count > 0 ? m_Sessions.Peek().DatabaseName : LogOnDataArea; }
        }

        /// <summary>
        /// 現在のセッションの接続を取得します (データアクセス層用)。
        /// </summary>
        public NpgsqlConnection Connection
        {
            get { return CurrentSession.Connection; }
        }

        /// <summary>
        /// 現在のセッションのトランザクションを取得します。トランザクション外なら null です (データアクセス層用)。
        /// </summary>
        public NpgsqlTransaction Transaction
        {
            get { return CurrentSession.Transaction; }
        }

        /// <summary>
        /// 現在の操作ログを取得します。操作ログ対象のメソッドの外 (Mono で new X().M() と書いた呼び出しなど) では、
        /// 書き込まれない操作ログです。
        /// </summary>
        public BEOperationLog CurrentOpLog
        {
            // Outside any frame a new log object is returned on each read, so values set on it are
            // not kept.
            get { return m_OpLogFrames.Count > 0 ? m_OpLogFrames.Peek().Current : new BEOperationLog(); }
        }

        private DbSession CurrentSession
        {
            get
            {
                // Guards every member that needs a session, so calling one before OpenSession
                // fails with this message rather than an empty-stack error.
                if (m_Sessions.Count == 0)
                {
                    throw new TormetoException("セッションが開かれていません。");
                }
                return m_Sessions.Peek();
            }
        }

        #endregion

        #region セッション

        /// <summary>
        /// ログオン中のデータ領域のセッションを開きます。すでに開いていれば、そのセッションに参加します。
        /// </summary>
        public void OpenSession()
        {
            // false gives a new session the logged-on data area as its database.
            Open(false);
        }

        /// <summary>
        /// システム (共通データ) のセッションを開きます。
        /// </summary>
        public void OpenSystemSession()
        {
            // A new session created here gets a null database name; an open session is joined with
            // master set to true.
            Open(true);
        }

        /// <summary>
        /// マスターのセッションを開きます。
        /// </summary>
        public void OpenMasterSession()
        {
            // Same call as OpenSystemSession: a null database name for a new session, master set
            // to true when joining.
            Open(true);
        }

        /// <summary>
        /// セッションを閉じます。最も外側なら接続を閉じ、終わっていないトランザクションはロールバックします。
        /// </summary>
        public void CloseSession()
        {
            // Throws when no session is open, so an unmatched close does not pass silently.
            DbSession session = CurrentSession;
            // A joined session only leaves one level; the connection stays open for the outer
            // opener.
            if (session.OpenCount > 1)
            {
                session.Leave();
                return;
            }
            // Popped before Dispose, so the stack no longer exposes the session even if Dispose
            // throws.
            m_Sessions.Pop();
            session.Dispose();
        }

        /// <summary>
        /// 開いているセッションをすべて閉じます。終わっていないトランザクションはロールバックします。
        /// </summary>
        internal void CloseAllSessions()
        {
            // Ignores OpenCount and disposes each session, top first.
            while (m_Sessions.Count > 0)
            {
                m_Sessions.Pop().Dispose();
            }
        }

        /// <summary>
        /// 現在のセッションと独立した新しいセッションを開きます (RequiresNew、NotSupported 用)。
        /// </summary>
        internal void OpenIndependentSession()
        {
            // Always a fresh session on the current database, never a joined one, so its
            // transaction is separate from the caller's until CloseSession pops it.
            DbSession session = new DbSession(DatabaseName);
            // With a count of 1, the first CloseSession disposes this session instead of leaving
            // it.
            session.OpenCount = 1;
            m_Sessions.Push(session);
        }

        private void Open(bool master)
        {
            // An open session is joined rather than replaced, so nested components share one
            // connection and its transaction.
            if (m_Sessions.Count > 0)
            {
                // 開いているセッションに参加します。データベースは閉じたときに元へ戻します。
                m_Sessions.Peek().Enter(master);
                return;
            }
            // master selects a null database name; otherwise the logged-on data area is used.
            DbSession session = new DbSession(master ? null : LogOnDataArea);
            session.OpenCount = 1;
            m_Sessions.Push(session);
        }

        #endregion

        #region トランザクション

        /// <summary>
        /// トランザクションを開始します。すでにトランザクション中なら参加します。
        /// </summary>
        public void BeginTransaction()
        {
            // Joining an existing transaction is up to the session; this call itself only fails
            // when no session is open.
            CurrentSession.BeginTransaction();
        }

        /// <summary>
        /// トランザクションを終了します。最も外側ならコミットします。
        /// </summary>
        public void CommitTransaction()
        {
            CurrentSession.CommitTransaction();
        }

        /// <summary>
        /// トランザクションをロールバックします。参加中のトランザクションなら外側もロールバックになります。
        /// </summary>
        public void RollbackTransaction()
        {
            CurrentSession.RollbackTransaction();
        }

        #endregion

        #region データベース

        /// <summary>
        /// 現在のセッションのデータベースを切り替えます。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        public void ChangeDatabase(string databaseName)
        {
            // Affects the top session only; after an independent session closes, the caller's
            // session keeps its own database.
            CurrentSession.ChangeDatabase(databaseName);
        }

        /// <summary>
        /// 直前の ChangeDatabase の前のデータベースに戻します。
        /// </summary>
        public void ChangeBackDatabase()
        {
            CurrentSession.ChangeBackDatabase();
        }

        /// <summary>
        /// 現在のセッションの接続とトランザクションを設定したコマンドを作成します (データアクセス層用)。
        /// </summary>
        /// <param name="commandText">SQL</param>
        /// <returns>コマンド</returns>
        public NpgsqlCommand CreateCommand(string commandText)
        {
            // Transaction is null outside a transaction, and the command then runs without one.
            DbSession session = CurrentSession;
            NpgsqlConnection connection = session.Connection;
            return new NpgsqlCommand(commandText, connection, session.Transaction);
        }

        /// <summary>
        /// 1 つの SQL 文を実行します。トランザクション中ならセーブポイントの下で実行し、失敗したときはセーブポイントまで戻すので、
        /// 呼び出し元が例外 (制約違反など) を受け止めたあともトランザクションを使い続けられます (データアクセス層用)。
        /// </summary>
        /// <typeparam name="T">結果の型</typeparam>
        /// <param name="statement">SQL 文を実行する処理</param>
        /// <returns>結果</returns>
        public T ExecuteStatement<T>(Func<T> statement)
        {
            // Outside a transaction there is nothing to protect, so the statement runs directly.
            NpgsqlTransaction transaction = Transaction;
            if (transaction == null)
            {
                return statement();
            }
            // PostgreSQL rejects every further command in a transaction after one fails, so the
            // statement runs under this savepoint; one name can be reused because each call
            // releases it before returning.
            transaction.Save(StatementSavepoint);
            T result;
            try
            {
                result = statement();
            }
            catch
            {
                // Rolling back to the savepoint clears the failed state, Release removes it so the
                // next call can set it again, and the original exception is rethrown.
                transaction.Rollback(StatementSavepoint);
                transaction.Release(StatementSavepoint);
                throw;
            }
            transaction.Release(StatementSavepoint);
            return result;
        }

        #endregion

        #region 操作ログ

        /// <summary>
        /// 操作ログの概要の @名前 に入れる値を設定します。
        /// </summary>
        /// <param name="key">@名前</param>
        /// <param name="value">値</param>
        public void SetOpLogSummary(string key, object value)
        {
            BEOperationLog opLog = CurrentOpLog;
            if (opLog != null)
            {
                // null becomes an empty string, and a repeated key overwrites the earlier value.
                opLog.SummaryValues[key] = value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// 次の操作ログの行を始めます (一括処理で 1 件ごとに操作ログを書くとき)。
        /// </summary>
        public void NextOpLogSummary()
        {
            // Without a frame the call does nothing.
            if (m_OpLogFrames.Count > 0)
            {
                m_OpLogFrames.Peek().Next();
            }
        }

        /// <summary>
        /// 操作ログ対象のメソッドの開始を記録します。
        /// </summary>
        /// <param name="entry">メソッドの操作ログ属性</param>
        /// <param name="targetEntityName">対象の名前</param>
        internal void PushOpLogFrame(OperationLogEntryAttribute entry, string targetEntityName)
        {
            // IgnoreRootTarget の最も外側のメソッドの中では、呼ばれたメソッドが最も外側として扱われます。
            bool isRoot = m_OpLogFrames.Count == 0 || (m_OpLogFrames.Peek().IsRoot && m_OpLogFrames.Peek().IgnoresRoot);
            // Example: if outer method A is root and its frame ignores root, B called from A is
            // also root; C called from B is root only if B's frame ignores root too.
            m_OpLogFrames.Push(new OperationLogFrame(entry, targetEntityName, isRoot));
        }

        /// <summary>
        /// 操作ログ対象のメソッドの終了を記録し、その操作ログを返します。
        /// </summary>
        /// <returns>メソッドの操作ログ</returns>
        internal OperationLogFrame PopOpLogFrame()
        {
            // Must pair with PushOpLogFrame; the sink pops in its finally block when the method
            // threw.
            return m_OpLogFrames.Pop();
        }

        #endregion
    }
}
