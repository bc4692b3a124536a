/*
 * Serves as a tab control that turns Return and Shift+Return into Tab and Shift+Tab when
 * AutoMoveFocus is on and focus is outside the selected page. It keeps focus indicators shown by
 * sending WM_UPDATEUISTATE when it gains focus and when UI cues change. At run-time creation it
 * resets page visibility so only the selected page stays visible. TabPageVisible replaces the page
 * set from a list, and every resize triggers a repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TORMETO.Controls
{
    /// <summary>
    /// タブコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(TabControl))]
    public class TormetoTabControl : TabControl
    {
        /// <summary>
        /// Win32 constants and a SendMessage import, used to clear the hide-focus UI state.
        /// </summary>
        private static class Win32Message
        {
            /// <summary>
            /// ユーザーインターフェイス(UI) 状態を変更する要求をするメッセージです。
            /// </summary>
            public const Int32 WM_UPDATEUISTATE = 0x0128;
            public const Int32 UIS_SET   = 1;
            public const Int32 UIS_CLEAR = 2;
            public const Int32 UISF_HIDEFOCUS = 0x1;
            public const Int32 UISF_ACTIVE = 0x4;

            [DllImport("user32.dll", EntryPoint = "SendMessage")]
            public static extern Int32 SendMessage(IntPtr hWnd, UInt32 msg, Int32 wParam, Int32 lParam);

            public static Int32 MakeParam(Int32 loWord, Int32 hiWord)
            {
                // Packs two 16-bit values into one int, with loWord as the low half and hiWord as
                // the high half; MakeParam(2, 1) gives 0x10002.
                return (hiWord << 16) | (loWord & 0xffff);
            }
        }

        private IContainer components;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoTabControl()
        {
            this.InitializeComponent();
            // A zero margin matches the DefaultValue on the Margin shadow.
            this.Margin = new Padding();
        }

        #region プロパティ

        /// <summary>
        /// リターンキーの入力により自動的にフォーカスを移動するかどうかを取得または設定します。
        /// </summary>
        /// <remarks>
        /// 標準コントロールにある挙動を参考にしてPCAへの対応版を作成しています。
        /// </remarks>
        [Category("PCA動作")]
        [Description("リターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean AutoMoveFocus
        {
            get { return m_AutoMoveFocus; }
            set { m_AutoMoveFocus = value; }
        }
        private Boolean m_AutoMoveFocus = true;

        /// <summary>
        /// デフォルトマージン値を0にします。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 指定したキーを処理し、ダイアログ ボックスのキー動作をシミュレートするかどうかを示す値を返します。
        /// </summary>
        protected override Boolean ProcessDialogKey(Keys keyData)
        {
            if (AutoMoveFocus)
            {
                // Converts keys only when a page is selected and focus is not inside it; keys
                // pressed inside the page pass through unchanged.
                if (null != SelectedTab && !SelectedTab.ContainsFocus)
                {
                    //押されたエンターキーをタブキーに変更するのはこのコントロールだけに
                    //してダイアログボックスのエンターキーを動作を蜂起しないようにする。
                    if (Keys.Return == keyData ||
                        (Keys.Return | Keys.Shift) == keyData)
                    {
                        // Return shares bits with Tab, so Return's bits are cleared before Tab's
                        // are set; Shift survives, turning Shift+Return into Shift+Tab for the
                        // base navigation.
                        keyData &= ~Keys.Return;
                        keyData |= Keys.Tab;
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// 親にTabページを貼り付けた時のTabページのVisibleプロパティが不正になるので対応。
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // The designer is left to manage page visibility on its own.
            if (DesignMode) { return; }


            //以下理由による。
            // 1)TabPageコントロールは貼り付けすると
            //   最後にデザイナが触ったやつの
            //   TabPage.Visibleがfalseになる
            // 2)TabPage.Visibleがtrueでも意味がない
            // 3)デザイナの都合で
            //   非選択のTabPageのVisibleは常
            //   にfalseを強制される
            //VisibleをTrueにして再度falseな
            //ものを未Selectedとして非表示。
            for (Int32 index = 0; index < this.TabPages.Count; index++)
            {
                TabPage page = this.TabPages[index];
                // Each page is shown once, then hidden unless it is selected; with 3 pages and
                // SelectedIndex 1, pages 0 and 2 end up hidden.
                page.Visible = true;
                if (index != SelectedIndex)
                {
                    page.Visible = false;
                }
            }
        }

        /// <summary>
        /// フォーカスを受け取ったときの処理
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // UIS_CLEAR with UISF_HIDEFOCUS clears the window's hide-focus state so focus
            // indicators are drawn.
            Win32Message.SendMessage(this.Handle, 
                                     Win32Message.WM_UPDATEUISTATE,
                                     Win32Message.MakeParam(Win32Message.UIS_CLEAR, Win32Message.UISF_HIDEFOCUS), 
                                     0);
            base.OnGotFocus(e);
        }

        /// <summary>
        /// ショートキー状態が変わった時
        /// </summary>
        protected override void OnChangeUICues(UICuesEventArgs e)
        {
            // Sent after the base handling, so a cue change that would hide focus is reversed
            // again.
            base.OnChangeUICues(e);

            Win32Message.SendMessage(this.Handle, 
                                     Win32Message.WM_UPDATEUISTATE,
                                     Win32Message.MakeParam(Win32Message.UIS_CLEAR, Win32Message.UISF_HIDEFOCUS), 
                                     0);
        }

        /// <summary>
        /// コントロールサイズが変更された時
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A repaint is requested after every size change.
            base.OnSizeChanged(e);
            //Invalidate()されないので見えない線が残ってしまうので削除
            Invalidate();
        }

        /// <summary>
        /// コントロールが再度表示されるように、ハンドルを起こすことします。
        /// </summary>
        private void WakeupControlHandle(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                // Reading Handle creates each control's window if it has none; GetType() only
                // consumes the value. The method then recurses into the children.
                c.Handle.GetType();
                WakeupControlHandle(c.Controls);
            }
        }

        /// <summary>
        /// 引数で与えられたコンテナ管理されたタブページをタブコントロールに格納します。
        /// </summary>
        /// <remarks>
        /// デザイン時に使用しないで下さい！
        /// 引数で与えられたコンテナ管理されたタブページをタブコントロールに格納して
        /// それを画面に見えるようにします。
        /// </remarks>
        /// <param name="tabPageList">表示したいタブページの一覧</param>
        public void TabPageVisible(System.Collections.Generic.List<TabPage> tabPageList)
        {
            this.SuspendLayout();
            
            //削除
            foreach (TabPage tabPage in this.TabPages)
            {
                // Pages missing from the list are removed from the control, and pages that are in
                // it stay where they are.
                if (!tabPageList.Contains(tabPage))
                {
                    this.TabPages.Remove(tabPage);
                }
            }

            //追加
            Int32 count = 0;
            foreach (TabPage tabPage in tabPageList)
            {
                if (!this.TabPages.Contains(tabPage))
                {
                    // A missing page is inserted at its index in the list; for example, current
                    // [A,C] with list [A,B,C] inserts B at 1, giving [A,B,C].
                    this.TabPages.Insert(count, tabPage);
                }
                count++;
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, not on the finalizer path.
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントを初期化します。
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
       
        #endregion              
    }
}
