/*
 * A component that describes one command through its enabled, checked and visible flags plus an
 * optional id, name, tag and type. A change to any of the three flags is pushed to the owning
 * manager through ReflectItemState, unless no manager is set or a capture is in progress.
 * StartCapture snapshots the flags and suppresses those pushes, IsDirty compares the current flags
 * with the snapshot, and StopCapture discards the snapshot so that pushes resume. Execute hands
 * the item to its manager.
 */
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>コマンド項目を管理するクラス。使用時はPcaCommandManagerにAddする必要があります。</summary>
    [ListBindable(false)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class TormetoCommandItem : Component
    {
        /// <summary>
        /// Assigned when the item is added through CommandItemCollection; while it is null, the
        /// setters and Execute do nothing toward a manager.
        /// </summary>
        private TormetoCommandManager m_CommandManager;

        private bool m_Enabled = true;
        private bool m_Checked = false;
        private bool m_Visible = true;
        private string m_CommandName = string.Empty;
        private int m_CommandId = 0;
        private object m_Tag;
        private CommandItemType m_ItemType;

        /// <summary>TormetoCommandItem を作成します。</summary>
        public TormetoCommandItem()
            : base()
        { }

        #region 内部プロパティ

        /// <summary>TormetoCommandItemを所有しているPcaCommandManagerを返します。</summary>
        internal TormetoCommandManager CommandManager
        {
            get { return m_CommandManager; }
            set { m_CommandManager = value; }
        }

        #endregion

        #region プロパティ

        /// <summary>このコマンドが有効がどうかを示す値を取得、設定します。(規定値：true)</summary>
        /// <value>ユーザーがコマンドを選択できる場合は true、できない場合は false。</value>
        [Category("PCA動作"), DefaultValue(true), Description("このコマンドが有効かどうかを示します。")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // Assigning the current value does nothing, so the manager hears only real
                // changes.
                if(m_Enabled != value)
                {
                    m_Enabled = value;
                    // While capturing, the new value is still stored but is not reflected, and
                    // StopCapture does not send it afterwards.
                    if(CommandManager != null && IsCapturing == false)
                        CommandManager.ReflectItemState(this);
                }
            }
        }

        /// <summary>このコマンドがチェック状態かどうかを示す値を取得、設定します。(規定値：false)</summary>
        /// <value>チェックされている場合は true。それ以外の場合は false。</value>
        [Category("PCA表示"), DefaultValue(false), Description("このコマンドがチェック状態かどうかを示します。")]
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                if(m_Checked != value)
                {
                    m_Checked = value;
                    // Same rule as Enabled: the value is stored, and reflected only when there is
                    // a manager and no capture.
                    if(CommandManager != null && IsCapturing == false)
                        CommandManager.ReflectItemState(this);
                }
            }
        }

        /// <summary>このコマンドの表示/非表示を決定する値を取得、設定します。(規定値：true)</summary>
        /// <returns>表示されているなら true。それ以外の場合は false。</returns>
        [Category("PCA動作"), DefaultValue(true), Description("このコマンドの表示/非表示を決定します。")]
        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                if(m_Visible != value)
                {
                    m_Visible = value;
                    // Same rule as Enabled and Checked for pushing the change to the manager.
                    if(CommandManager != null && IsCapturing == false)
                        CommandManager.ReflectItemState(this);
                }
            }
        }

        /// <summary>このコマンド名を識別するint値を取得または設定する値（オプション）</summary>
        /// <value> 値。規定値は 0。</value>
        [Category("PCAデザイン"), DefaultValue(0), Description("このコマンド名を識別するint値を取得または設定します。\nこの値の設定はオプションです。")]
        public int CommandId
        {
            get { return m_CommandId; }
            set { m_CommandId = value; }
        }

        /// <summary>このコマンド名を識別する文字列を取得または設定します。（オプション）</summary>
        /// <value> 値。規定値は string.Empty</value>
        [Category("PCAデザイン"), DefaultValue(""), Description("コマンド名を識別する文字列を取得または設定します。\nこの値の設定はオプションです。")]
        public string CommandName
        {
            get { return m_CommandName; }
            set { m_CommandName = value; }
        }

        /// <summary>オプションによって定義されるオブジェクトを取得または設定します。（オプション）</summary>
        /// <value> 値。規定値はnull。</value>
        [Category("PCAデータ"), DefaultValue(null), Description("このコマンド項目と関連づける任意のオブジェクトを取得または設定します。\nこの値の設定はオプションです。")]
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>コマンドの種類（規定値：None）</summary>
        [Category("PCAデザイン"), DefaultValue(CommandItemType.None), Description("コマンドの種類を設定します。")]
        public CommandItemType CommandItemType
        {
            get { return m_ItemType; }
            set { m_ItemType = value; }
        }

        #endregion
        
        #region コマンド処理

        /// <summary>コマンドを実行し、Executeイベントを呼ばせる</summary>
        public void Execute()
        {
            // Without a manager, Execute is a silent no-op.
            if(CommandManager != null)
            {
                CommandManager.Execute(this);
            }
        }

        #endregion

        #region ToString

        /// <summary>コマンド名 および コマンド名の文字列表記を返す。</summary>
        public override string ToString()
        {
            // For a new item this gives "CommandName='', CommandID=0, Enabled=True, Checked=False,
            // Visible=True".
            return string.Format("CommandName='{0}', CommandID={1}, Enabled={2}, Checked={3}, Visible={4}", CommandName, CommandId, Enabled, Checked, Visible);
        }

        #endregion

        #region 一時変更の機能

        /// <summary>
        /// Holds the three state flags as they stood at StartCapture.
        /// </summary>
        private class ItemSnapshot
        {
            public bool Enable;
            public bool Checked;
            public bool Visible;
        }

        private ItemSnapshot Snapshot
        {
            get;
            set;
        }

        /// <summary>
        /// True from StartCapture until StopCapture, and the setters check it to hold back
        /// ReflectItemState.
        /// </summary>
        private bool IsCapturing
        {
            get { return Snapshot != null; }
        }

        internal void StartCapture()
        {
            // A second StartCapture replaces the snapshot with the current values, so changes made
            // since the first call no longer count as dirty.
            Snapshot = new ItemSnapshot();
            Snapshot.Enable = Enabled;
            Snapshot.Checked = Checked;
            Snapshot.Visible = Visible;
        }

        /// <summary>
        /// Compares against the snapshot, not the history. For example, if Enabled is true at
        /// capture, setting it to false makes this true, and setting it back to true makes it false
        /// again.
        /// </summary>
        internal bool IsDirty()
        {
            if(Snapshot != null)
            {
                if(Snapshot.Enable != Enabled)
                    return true;
                if(Snapshot.Checked != Checked)
                    return true;
                if(Snapshot.Visible != Visible)
                    return true;
            }
            // Without a capture, the item is never dirty.
            return false;
        }

        internal void StopCapture()
        {
            // Dropping the snapshot re-enables pushes only for later changes; the caller must
            // reflect any state changed during the capture itself.
            Snapshot = null;
        }

        #endregion
    }
}
