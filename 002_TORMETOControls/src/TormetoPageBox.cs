/*
 * A page-number box: an editable number field for the current page next to a label that shows " /
 * " and the maximum page. CurrentPage reads the field's text live, while m_CurrentPageCache holds
 * the last committed page. CompleteValue runs when the field loses focus. It compares the two
 * values, raises the cancelable PageChanging, and restores the cached value when the entry is
 * empty or the change is canceled. Layout sizes both parts from a size-unit helper built when the
 * handle is created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 転給用ページボックスです。
    /// </summary>
    internal partial class TormetoPageBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// UIの大きさ単位を取得します。
        /// </summary>
        private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// 現在のページ数
        /// </summary>
        private int m_CurrentPageCache = 0;

        /// <summary>
        /// 最大ページ数です。
        /// </summary>
        private int m_MaxPage = 0;

        /// <summary>
        /// 現在のページを取得または設定します。
        /// </summary>
        public int CurrentPage
        {
            get
            {
                // Empty text reads as -1 so callers can tell "no entry" apart from a page. Any
                // other text is parsed as an integer.
                if (string.IsNullOrEmpty(this.NumberPage.Text))
                {
                    return -1;
                }

                return Convert.ToInt32(this.NumberPage.Text);
            }
            set
            {
                // Setting the page in code updates both the text and the cache, so a later
                // CompleteValue sees no change and raises no PageChanging.
                this.NumberPage.Text = value.ToString();
                this.m_CurrentPageCache = value;
            }
        }

        /// <summary>
        /// 最大ページを取得または設定します。
        /// </summary>
        public int MaxPage
        {
            get { return m_MaxPage; }
            set
            {
                if (m_MaxPage != value)
                {
                    m_MaxPage = value;
                    // MaxTextLength drives the label width in UpdateLayout. For example, 120 gives
                    // the text " / 120" and a MaxTextLength of 3+5=8.
                    var maxPageText = value.ToString();
                    this.LabelMaxPage.Text = " / " + maxPageText;
                    this.LabelMaxPage.MaxTextLength = maxPageText.Length + 5;

                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 整数部の桁数を取得または設定します。
        /// </summary>
        public Int16 IntegerDigit
        {
            // Passes straight through to the number field.
            get { return NumberPage.IntegerDigit; }
            set { NumberPage.IntegerDigit = value; }
        }

        /// <summary>
        /// コントロールの背景色を取得、設定します。既定値は TransParent です。
        /// </summary>
        [DefaultValue(typeof(Color), "TransParent")]
        public new Color BackColor
        {
            // The new property only adds the Transparent designer default; the value itself is
            // stored by the base control.
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// ページが変更されたときに発行されるイベントです。
        /// </summary>
        [Category("TORMETO"),
        Description("ページが変更されたときに発行されるイベントです。")]
        public event EventHandler<CancelEventArgs> PageChanging;

        /// <summary>
        /// 転給用ページボックスを初期化します。
        /// </summary>
        public TormetoPageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ハンドルの作成時に発生します。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // This helper measures the page box itself, and layout runs right away, so font
            // changes made earlier are picked up here.
            m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this);

            this.UpdateLayout();
        }

        /// <summary>
        /// フォントが変更されたときに呼び出されます。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Before the handle exists, UpdateLayout returns early, so this call is harmless then.
            this.UpdateLayout();
        }

        /// <summary>
        /// Tab キーによるフォーカス移動を処理します。
        /// </summary>
        /// <param name="forward">前方へ移動する場合は true、後方へ移動する場合は false。</param>
        /// <returns>キーが処理されたら true、それ以外の場合は false。</returns>
        protected override bool ProcessTabKey(bool forward)
        {
            //ToolStripの場合親フォームにフォーカスを持っていく
            if (this.Parent is ToolStrip)
            {
                // Inside a ToolStrip, Tab asks the parent form to select the next control after
                // the strip.
                ToolStrip beParent = (ToolStrip)this.Parent;
                return this.ParentForm.SelectNextControl(beParent, forward, true, true, true);
            }

            //通常
            return base.ProcessTabKey(forward);
        }

        /// <summary>
        /// ページ値を確定します。
        /// </summary>
        public void CompleteValue()
        {
            //項目値を確定する
            this.NumberPage.CompleteValue();

            //未入力の場合はページ数に戻す
            if (string.IsNullOrEmpty(this.NumberPage.Text))
            {
                // An empty entry is read as "no change" and the last committed page is put back.
                this.NumberPage.Text = this.m_CurrentPageCache.ToString();
            }

            //検証
            if (this.CurrentPage == this.m_CurrentPageCache)
            {
                //同じであればスルー
                return;
            }

            //ページが変更されるとき
            if (this.PageChanging != null)
            {
                //イベント実行
                var ev = new CancelEventArgs();
                // Handlers can read the new page through CurrentPage and reject it by setting
                // Cancel.
                this.PageChanging(this, ev);

                // After a cancel the text goes back to the cache, so the final line leaves the
                // cache unchanged. Otherwise, including when there is no handler, the cache takes
                // the new page.
                if (ev.Cancel)
                {
                    //処理が拒否された場合は、元に戻す。
                    this.NumberPage.Text = this.m_CurrentPageCache.ToString();
                }
            }

            //現在ページを更新
            this.m_CurrentPageCache = this.CurrentPage;
        }


        #region Private Method

        /// <summary>
        /// レイアウトを更新します。
        /// </summary>
        private void UpdateLayout()
        {
            //ハンドルの生成前、サイズが取れていない場合は更新しない。
            if (m_SizeUnit == null)
            {
                return;
            }

            // Zero base width and height mean nothing has been measured yet, so sizing would
            // collapse both parts.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0 )
            {
                return;
            }

            //レイアウトを一時停止して、更新中のレイアウト処理を止める
            this.SuspendLayout();

            //サイズ自動調整 
            Size numberSize = new Size(m_SizeUnit.BaseWidth * NumberPage.MaxTextLength, m_SizeUnit.ControlHeight);
            // Widths scale with each part's MaxTextLength. For example, with BaseWidth 7, the
            // field (length 6) is 42 wide and a label of length 8 is 56 wide. The label is one
            // pixel shorter than the field. The total width also adds both left margins.
            Size labelSize = new Size(m_SizeUnit.BaseWidth * LabelMaxPage.MaxTextLength, m_SizeUnit.ControlHeight - 1);
            this.Width = numberSize.Width + NumberPage.Margin.Left + labelSize.Width + LabelMaxPage.Margin.Left;

            //現在ページ
            NumberPage.Size = numberSize;

            //ページ
            LabelMaxPage.Size = labelSize;
            // Keeps the label's top level with the number field.
            LabelMaxPage.Top = NumberPage.Top;

            this.ResumeLayout();
        }
        #endregion

        #region イベント ハンドラ

        /// <summary>
        /// 転給用ページ数変更時に発生します。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        private void NumberPage_Validated(object sender, EventArgs e)
        {
        }
        private void NumberPage_Leave(object sender, EventArgs e)
        {
            // The page is committed when focus leaves the field. The Validated handler does
            // nothing.
            CompleteValue();
        }
        #endregion

    }
}
