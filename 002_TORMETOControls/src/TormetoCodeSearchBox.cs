/*
 * A search text box with an advanced-search button to its right. The box width comes from a
 * character-based width setting rather than pixels, and the control then resizes itself to fit
 * both parts. Layout needs a size-unit helper that is created only in OnHandleCreated, so
 * UpdateLayout does nothing before that. OnLoad runs the first real layout, and later changes to
 * the font, size, text width or button visibility run it again. Clicking the button raises
 * ClickAdvancedSearch with a cancelable argument, and a cancel sends focus back to the search box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// コード検索ボックスです。
    /// </summary>
    public partial class TormetoCodeSearchBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// 検索ボックスの文字列の表示部分の幅の既定値を表します。このフィールドは定数です。
        /// </summary>
        public const int DefaultSearchBoxTextWidth = 26;

        /// <summary>
        /// 文字列の表示部分の幅の初期値を表します。
        /// </summary>
        private int m_SearchBoxTextWidth = DefaultSearchBoxTextWidth;

        /// <summary>
        /// 詳細検索ボタンを表示するかどうかを表します。
        /// </summary>
        private bool m_AdvancedButtonVisible = true;


        /// <summary>
        /// UIの大きさ単位を取得します。
        /// </summary>
        private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;


        /// <summary>
        /// <see cref="TormetoCodeSearchBox"/> クラスのインスタンスを既定の値で初期化します。
        /// </summary>
        public TormetoCodeSearchBox()
            : base()
        {
            InitializeComponent();

            // Only the face of the search box font is replaced. Size, style and unit are copied
            // from this control's font as it stands after InitializeComponent.
            Font precFont = this.Font;
            this.SearchBox.Font = new Font("MS UI Gothic", precFont.Size, precFont.Style, precFont.Unit);

            Font normalFont = this.ButtonAdvanced.Font;
            // The button keeps its font family but grows by one size unit. Style and unit are not
            // carried over, so the Font(FontFamily, float) constructor falls back to regular style
            // in points.
            this.ButtonAdvanced.Font = new Font(normalFont.FontFamily, normalFont.Size + 1);
        }


        #region Public Property

        /// <summary>
        /// 検索ボックスを表します。
        /// </summary>
        [Browsable(false)]
        public TormetoSearchBox SearchBox
        {
            // Gives callers the inner box directly. Browsable(false) keeps it out of the property
            // grid.
            get { return SearchCodeBox; }
        }

        /// <summary>
        /// 検索ボックスの文字列の表示部分の幅を取得または設定します。
        /// </summary>
        [DefaultValue(DefaultSearchBoxTextWidth)]
        public int SearchBoxTextWidth
        {
            get
            {
                return m_SearchBoxTextWidth;
            }
            set
            {
                // The value is a count handed to m_SizeUnit.GetControlWidth, not a pixel width.
                // Layout is redone only when the value really changes.
                if (m_SearchBoxTextWidth != value)
                {
                    m_SearchBoxTextWidth = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 詳細検索ボタンを表示するかどうかを示す値
        /// </summary>
        [DefaultValue(true)]
        public bool AdvancedButtonVisible
        {
            get
            {
                return this.m_AdvancedButtonVisible;
            }
            set
            {
                if (this.m_AdvancedButtonVisible != value)
                {
                    this.m_AdvancedButtonVisible = value;

                    // Hiding the button by itself would leave its width inside the control.
                    // UpdateLayout then leaves that width out of the total.
                    this.ButtonAdvanced.Visible = this.m_AdvancedButtonVisible;
                    this.UpdateLayout();
                }
            }
        }
        #endregion


        #region Public Event

        /// <summary>
        /// 詳細検索ボタンをクリックするときに発生します。
        /// </summary>
        public event EventHandler<CancelEventArgs> ClickAdvancedSearch;

        #endregion


        #region Protected Method

        /// <summary>
        /// ハンドルの作成時に発生します。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The helper measures the inner search box, not this control. Until this line runs,
            // m_SizeUnit is null and every UpdateLayout call returns early.
            m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this.SearchBox);
        }

        /// <summary>
        /// <see cref="UserControl.Load"/> イベントを発生させます。
        /// </summary>
        /// <param name="e">イベントデータを格納している<see cref="EventArgs"/>。</param>
        protected override void OnLoad(EventArgs e)
        {
            // By the time Load is raised the handle exists, so this is the first layout pass that
            // actually does anything.
            base.OnLoad(e);

            //レイアウトの更新
            this.UpdateLayout();
        }

        /// <summary>
        /// フォントが変更されたときに呼び出されます。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged( e );

            if (this.IsHandleCreated)
            {
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// <see cref="System.Windows.Forms.Control.Size"/> が変更されるときに発生します。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // UpdateLayout sets this.Size, which raises SizeChanged again. The second pass
            // computes the same size, and assigning an equal Size raises no further event, so the
            // loop stops there.
            base.OnSizeChanged(e);

            //ハンドルが作られているかどうかを判定します。
            if (this.IsHandleCreated)
            {
                //レイアウトの更新
                this.UpdateLayout();
            }
        }

        #endregion


        #region Private Method

        /// <summary>
        /// レイアウトを更新します。
        /// </summary>
        private void UpdateLayout()
        {
            //コントロールが作られていない時は処理しません。
            if (m_SizeUnit == null)
            {
                // Before OnHandleCreated there are no measurements yet, so the call is a no-op.
                return;
            }

            //大きさを取得
            var searchButtomWidth = 0;
            // Both of these widths stay zero in this method, so they add nothing to the width sums
            // below.
            var detailButtomWidth = 0;
            var searchBoxWidth = m_SizeUnit.GetControlWidth(this.SearchBoxTextWidth);
            var searchBoxHeight = this.SearchCodeBox.Height;
            // The box sits at x=0 and the button starts at the box's right edge. Each part is
            // centered vertically against the taller one, and the taller one stays at y=0. For
            // example, a box 20 high and a button 24 high put the box at (24-20)/2=2 and the
            // button at 0. Integer division rounds an odd gap down.
            var buttonAdvancedHeight = this.ButtonAdvanced.Height;

            //検索バー
            var searchBoxBounds = new Rectangle(
                new Point(0, Math.Max(buttonAdvancedHeight - searchBoxHeight, 0) / 2),
                new Size(searchBoxWidth, searchBoxHeight));
            //詳細検索ボタン
            var buttonAdvancedlocaltion = new Point(
                searchBoxBounds.Right,
                Math.Max(searchBoxHeight - buttonAdvancedHeight, 0) / 2);

            //検索バー
            this.SearchCodeBox.Bounds = searchBoxBounds;

            //詳細検索ボタン
            this.ButtonAdvanced.Location = buttonAdvancedlocaltion;

            // The control's own size is always derived here, overriding any size set by the
            // designer or a caller. For example, a 130-wide box and an 18-wide button give a width
            // of 148, or 130 when the button is hidden. The height is the larger of the two
            // heights.
            Size newSize = new Size();

            // 幅
            if (this.AdvancedButtonVisible)
            {
                newSize.Width = this.SearchCodeBox.Width + searchButtomWidth + this.ButtonAdvanced.Width + detailButtomWidth;
            }
            else
            {
                // 詳細検索ボタン非表示時、詳細検索ボタンの幅は加算しない
                newSize.Width = this.SearchCodeBox.Width + detailButtomWidth;
            }


            // 高さ
            newSize.Height = Math.Max(searchBoxHeight, buttonAdvancedHeight);

            // サイズをセットします。
            this.Size = newSize;
        }
        #endregion


        #region イベント ハンドラ

        /// <summary>
        /// 詳細検索ボタンをクリックするときに発生します。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e"><see cref="System.EventArgs"/> を格納しているイベント データ</param>
        private void ButtonAdvanced_Click(object sender, EventArgs e)
        {
            // With no subscribers, a click does nothing.
            if (this.ClickAdvancedSearch != null)
            {
                var ev = new CancelEventArgs();

                this.ClickAdvancedSearch(this, ev);

                // Cancel undoes nothing here. It only returns focus to the search box, through
                // Select and then Focus.
                if (ev.Cancel)
                {
                    this.SearchCodeBox.Select();
                    this.SearchCodeBox.Focus();
                }
            }
        }
        #endregion

    }
}
