/*
 * Keeps the connection until Commit or Rollback posts the matching action, then clears it, so a
 * transaction ends only once. A second Commit or Rollback throws InvalidOperationException.
 * Disposing rolls back only while the connection reference is still held and open.
 */
namespace TORMETO.SaasClient2
{
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// サーブレットのセッション上のトランザクションです。セッションのコマンドはすべてこのトランザクションの中で実行されます。
    /// </summary>
    public class Saas2Transaction : DbTransaction
    {
        private Saas2Connection m_Connection;

        internal Saas2Transaction(Saas2Connection connection, IsolationLevel isolationLevel)
        {
            this.m_Connection = connection;
            this.IsolationLevel = isolationLevel;
        }

        public override IsolationLevel IsolationLevel { get; }

        protected override DbConnection DbConnection => this.m_Connection;

        public override void Commit()
        {
            // After a successful Commit, DbConnection returns null.
            this.End("Commit");
        }

        public override void Rollback()
        {
            this.End("Rollback");
        }

        protected override void Dispose(bool disposing)
        {
            // 確定も取り消しもしないまま破棄されたトランザクションは取り消します。
            if (disposing && this.m_Connection?.State == ConnectionState.Open) {
                this.Rollback();
            }
            base.Dispose(disposing);
        }

        private void End(string action)
        {
            if (this.m_Connection == null) {
                throw new System.InvalidOperationException("トランザクションは既に終了しています。");
            }
            this.m_Connection.PostSessionAction(action, null);
            // Cleared only after the post succeeds; if the servlet reports an error, the
            // connection is kept, so Rollback or Dispose can still end the transaction.
            this.m_Connection = null;
        }
    }
}
