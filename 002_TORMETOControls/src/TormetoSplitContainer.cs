/*
 * Gives keyboard focus back after the splitter is dragged. OnMouseDown records the innermost
 * focused control, found by following ActiveControl down from the form, and the SplitterMoved
 * handler focuses it again and clears the record. The constructor also turns off the tab stop,
 * sets a Fixed3D border and gives both panels the size-unit padding, and shadow properties declare
 * matching designer defaults.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>
    /// SplitContainerを扱いやすくします。
    /// </summary>
    [ToolboxBitmap(typeof(SplitContainer))]
    public class TormetoSplitContainer : SplitContainer
    {
        /// <summary>
        /// Holds the control to refocus between a mouse down and SplitterMoved; it is null
        /// otherwise.
        /// </summary>
        private Control m_ActiveControl;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoSplitContainer()
        {
            //イベント登録
            this.SplitterMoving += new SplitterCancelEventHandler(OnSplitterMoving);
            // SplitterMoving has an empty handler; only SplitterMoved acts.
            this.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);

            //フォーカスストップをロックします。
            this.TabStop = false;
            
            //境界線を表示
            this.BorderStyle = BorderStyle.Fixed3D;

            //パネルのパディングを独自で設定する。
            Panel1.Padding = new Padding(TORMETO.BaseFramework.ControlSizeUnit.PaddingLength);
            Panel2.Padding = new Padding(TORMETO.BaseFramework.ControlSizeUnit.PaddingLength);
            
        }

        #region コントロールプロパティ定義

        /// <summary>
        /// TabStopはフォーカスするかどうかを表しますがパネルは基本的にフォーカスは不要です。
        /// </summary>
        [DefaultValue(typeof(Boolean), "False")]
        public new Boolean TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        /// <summary>
        /// 基底クラスのデフォルト値を上書きします。
        /// </summary>
        [DefaultValue(typeof(BorderStyle), "Fixed3D")]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        #endregion


        /// <summary>
        /// スプリットバーでドラッグが開始されたとき、呼び出されます。
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //見栄えを良くするために一回分のアクティブだけを記憶しておきます。
            if (null == m_ActiveControl)
            {
                // A control is recorded only when none is pending, so after a click with no drag
                // the first record stays until a drag completes.
                m_ActiveControl = FindActiveControl();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// スプリットバーを移動している時の処理です。
        /// </summary>
        protected void OnSplitterMoving(object sender, SplitterCancelEventArgs e)
        {
        }
        /// <summary>
        /// スプリットバーの移動が終わった時の処理です。
        /// </summary>
        protected void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            //フォーカスを戻す。
            if (null != m_ActiveControl)
            {
                // Cleared after focusing so the next drag records afresh.
                m_ActiveControl.Focus();
                m_ActiveControl = null;
            }
        }

        /// <summary>
        /// フォーカスをもつネストしたコントロールを保持しているコントロールを検索します。
        /// </summary>
        /// <remarks>
        /// 見栄えを良くするために使用している。
        /// </remarks>
        private Control FindActiveControl()
        {
            //さかのぼってコントロールを検索する
            IContainerControl icontainer = this.FindForm();
            // When the control is not on a form there is nothing to record.
            if (null == icontainer) { return null; }

            Control active = icontainer.ActiveControl;
            // Descends while the active control is itself a container; for example, form →
            // UserControl → TextBox returns the TextBox. If a nested container has no active
            // control, the result is null.
            while (null != active)
            {
                icontainer = active as IContainerControl;
                if (null == icontainer) { break; }
                active = icontainer.ActiveControl;
            }
            return active;
        }

    }
}
