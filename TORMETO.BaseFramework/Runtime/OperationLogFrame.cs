/*
 * Collects BEOperationLog rows for one logged method call, and each row starts with the entry
 * attribute's type and summary format and the target name. The constructor starts the first row,
 * Next adds another, and Current is always the newest. IsTarget decides from IsRoot and the
 * attribute's flags whether the frame is written, and CreateLogs formats the rows and drops empty
 * ones.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 操作ログ対象の 1 回のメソッド呼び出しで集めた操作ログです。
    /// </summary>
    internal sealed class OperationLogFrame
    {
        #region フィールド

        private readonly OperationLogEntryAttribute m_Entry;
        private readonly string m_TargetEntityName;
        private readonly List<BEOperationLog> m_Logs = new List<BEOperationLog>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// メソッドの操作ログ属性から作成します。
        /// </summary>
        /// <param name="entry">操作ログ属性</param>
        /// <param name="targetEntityName">対象の名前</param>
        /// <param name="isRoot">最も外側の操作ログ対象のメソッドかどうか</param>
        internal OperationLogFrame(OperationLogEntryAttribute entry, string targetEntityName, bool isRoot)
        {
            m_Entry = entry;
            m_TargetEntityName = targetEntityName;
            IsRoot = isRoot;
            // Starting a row here keeps m_Logs from ever being empty, so Current never indexes at
            // -1.
            Next();
        }

        #endregion

        #region プロパティ

        /// <summary>最も外側の操作ログ対象のメソッドかどうかを取得します。</summary>
        internal bool IsRoot { get; private set; }

        /// <summary>最も外側のときに書かないメソッド (IgnoreRootTarget) かどうかを取得します。</summary>
        internal bool IgnoresRoot
        {
            get { return m_Entry.IgnoreRootTarget; }
        }

        /// <summary>現在の操作ログの行を取得します。</summary>
        internal BEOperationLog Current
        {
            get { return m_Logs[m_Logs.Count - 1]; }
        }

        /// <summary>
        /// 書き込む対象かどうかを取得します。最も外側のメソッドは IgnoreRootTarget でなければ、
        /// 内側のメソッドは ForceTarget のときだけ書きます。
        /// </summary>
        internal bool IsTarget
        {
            // Example: a root frame whose attribute has IgnoreRootTarget false is written; a
            // nested frame is written only when ForceTarget is true.
            get { return IsRoot ? !m_Entry.IgnoreRootTarget : m_Entry.ForceTarget; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 次の行を始めます。
        /// </summary>
        internal void Next()
        {
            m_Logs.Add(new BEOperationLog
            {
                Type = m_Entry.Type,
                SummaryFormat = m_Entry.Info,
                TargetEntityName = m_TargetEntityName
            });
        }

        /// <summary>
        /// 書き込む操作ログを作成します。値が何も設定されていない最後の行 (一括処理の末尾の NextOpLogSummary) は除きます。
        /// </summary>
        /// <returns>操作ログ</returns>
        internal List<BEOperationLog> CreateLogs()
        {
            List<BEOperationLog> logs = new List<BEOperationLog>();
            for (int i = 0; i < m_Logs.Count; i++)
            {
                BEOperationLog log = m_Logs[i];
                // Only the final row of several can be skipped when it is untouched; a lone first
                // row is always formatted. Example: three rows where the third got no values,
                // details or summary yield at most two logs.
                if (i > 0 && i == m_Logs.Count - 1 && log.SummaryValues.Count == 0 && log.Details.Count == 0 && string.IsNullOrEmpty(log.Summary))
                {
                    continue;
                }
                // The formatted text replaces Summary on the same object, and rows whose result is
                // empty are left out.
                log.Summary = log.FormatSummary();
                if (!string.IsNullOrEmpty(log.Summary))
                {
                    logs.Add(log);
                }
            }
            return logs;
        }

        #endregion
    }
}
