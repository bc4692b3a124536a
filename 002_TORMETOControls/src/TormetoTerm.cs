/*
 * Edits a period as a year box and a month box with labels, and stores it as one int: Term = years
 * * 100 + months. Setting Term carries months of 12 or more into years, rewrites the boxes through
 * DisplayTerm and raises TermChanged, but only on a real change. Typed text becomes Term only
 * through Complete. Complete runs when a box is left, when the table reads CellValue, or when box
 * text changes while focus is outside this control. UpdateLayout sizes the boxes from
 * ControlSizeUnit, hides the month pair in year-only style, and lines the items up from the left
 * or the right.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 期間（年数と月数）を入力するコントロールです。値 Term は 年数 * 100 + 月数 です（例: 3年6ヶ月 = 306）。
    /// </summary>
    [ToolboxBitmap(typeof(NumericUpDown))]
    [DefaultProperty("Term"), DefaultEvent("TermChanged")]
    public class TormetoTerm : UserControl, ITableControl, ITableValueCompletion
    {
        #region フィールド

        private TormetoNumberBox m_YearBox;
        private TormetoNumberBox m_MonthBox;
        private Label m_YearLabel;
        private Label m_MonthLabel;

        /// <summary>
        /// Written only by the Term setter. For non-negative values the last two digits therefore
        /// stay between 0 and 11.
        /// </summary>
        private int m_Term = 0;
        private short m_YearLimitLength = 2;
        private TermAlignment m_Alignment = TermAlignment.Left;
        private TermDisplayStyle m_DisplayStyle = TermDisplayStyle.YearMonth;
        private bool m_AllowEmpty = false;
        private bool m_AutoTextSize = true;
        private bool m_DirectInput = true;
        /// <summary>
        /// Set while DisplayTerm writes the boxes, so NumberBox_TextChanged ignores those writes.
        /// </summary>
        private bool m_Updating = false;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoTerm クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoTerm()
        {
            // The year box starts with a limit of 99 and the month box with 11. YearLimitLength
            // can widen the year box later.
            m_YearBox = CreateNumberBox(99);
            m_MonthBox = CreateNumberBox(11);
            m_YearLabel = new Label { AutoSize = true, Text = "年", TextAlign = ContentAlignment.MiddleLeft };
            m_MonthLabel = new Label { AutoSize = true, Text = "ヶ月", TextAlign = ContentAlignment.MiddleLeft };
            m_YearBox.TabIndex = 0;
            m_MonthBox.TabIndex = 1;
            this.Controls.AddRange(new Control[] { m_YearBox, m_YearLabel, m_MonthBox, m_MonthLabel });
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Margin = new Padding(0);
            // With Term 0 and AllowEmpty off, the boxes start as "0" and "0".
            this.DisplayTerm();
            this.UpdateLayout();
        }

        #endregion

        #region イベント

        /// <summary>
        /// 期間が変わったときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("期間が変更されたときに発生するイベントです。")]
        public event EventHandler TermChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// 期間（年数 * 100 + 月数）を取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("期間（年数 * 100 + 月数）")]
        [DefaultValue(0)]
        public int Term
        {
            get { return m_Term; }
            set
            {
                // 月数は 12 以上を年へ繰り上げる
                int term = (value / 100 + value % 100 / 12) * 100 + value % 100 % 12;
                // For example, 115 becomes (1 + 15 / 12) * 100 + 15 % 12 = 203, that is 2 years 3
                // months. A value that normalizes to the current Term raises nothing.
                if (m_Term != term)
                {
                    m_Term = term;
                    // The boxes are refreshed before TermChanged, so handlers that look at the
                    // displayed text see the new value.
                    this.DisplayTerm();
                    this.OnTermChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 年数の後に表示する文字列。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue("年")]
        public string YearLabel
        {
            get { return m_YearLabel.Text; }
            // The labels size themselves, so different text changes the layout widths.
            set { m_YearLabel.Text = value; this.UpdateLayout(); }
        }

        /// <summary>
        /// 月数の後に表示する文字列。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue("ヶ月")]
        public string MonthLabel
        {
            get { return m_MonthLabel.Text; }
            set { m_MonthLabel.Text = value; this.UpdateLayout(); }
        }

        /// <summary>
        /// 年数の最大桁数（0 は 2 桁）。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(typeof(short), "2")]
        public short YearLimitLength
        {
            get { return m_YearLimitLength; }
            set
            {
                // Zero or negative falls back to 2 digits. MaxLimit becomes 10^n - 1: for example,
                // 3 gives 999.
                m_YearLimitLength = (value <= 0) ? (short)2 : value;
                m_YearBox.IntegerDigit = m_YearLimitLength;
                m_YearBox.MaxTextLength = m_YearLimitLength;
                m_YearBox.MaxLimit = (decimal)Math.Pow(10, m_YearLimitLength) - 1;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 表示位置（左寄せ・右寄せ）。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(TermAlignment.Left)]
        public TermAlignment Alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; this.UpdateLayout(); }
        }

        /// <summary>
        /// 表示スタイル（年月・年のみ）。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(TermDisplayStyle.YearMonth)]
        public TermDisplayStyle DisplayStyle
        {
            get { return m_DisplayStyle; }
            set { m_DisplayStyle = value; this.UpdateLayout(); }
        }

        /// <summary>
        /// 未入力（0 を空欄で表示）を許可するかどうか。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(false)]
        public bool AllowEmpty
        {
            get { return m_AllowEmpty; }
            set { m_AllowEmpty = value; this.DisplayTerm(); }
        }

        /// <summary>
        /// フォントに合わせて大きさを自動調整するかどうか。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(true)]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set { m_AutoTextSize = value; this.UpdateLayout(); }
        }

        /// <summary>
        /// 年数・月数の直接入力を許可するかどうか。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(true)]
        public bool DirectInput
        {
            get { return m_DirectInput; }
            set
            {
                m_DirectInput = value;
                m_YearBox.ReadOnly = !value;
                m_MonthBox.ReadOnly = !value;
                // Read-only boxes take the Control colour. Re-enabling them restores this
                // control's BackColor, which is Window unless changed.
                Color back = value ? this.BackColor : SystemColors.Control;
                m_YearBox.BackColor = back;
                m_MonthBox.BackColor = back;
            }
        }

        #endregion

        #region ITableControl メンバ

        object ITableControl.CellValue
        {
            get
            {
                // Reading the cell first commits typed text, so a read can raise TermChanged.
                this.Complete();
                return m_Term;
            }
            set
            {
                int term;
                // Any non-null value is parsed from its string, for example "306", and then
                // normalized by Term. Null or unparseable values give 0.
                this.Term = (value != null && int.TryParse(value.ToString(), out term)) ? term : 0;
            }
        }

        object ITableControl.UncompletedCellValue
        {
            // Reports the typed value without committing or normalizing it. For example, year "3"
            // and month "6" give 306 while Term stays as it was.
            get { return this.GetInputTerm(); }
        }

        /// <summary>
        /// 入力中の年数・月数を期間に確定します。
        /// </summary>
        public void Complete()
        {
            // Going through the setter normalizes the value and raises TermChanged only if it
            // differs.
            this.Term = this.GetInputTerm();
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// TermChanged イベントを発生させます。
        /// </summary>
        protected virtual void OnTermChanged(EventArgs e)
        {
            if (this.TermChanged != null)
            {
                this.TermChanged(this, e);
            }
        }

        /// <summary>
        /// フォントが変わったら大きさを調整します。
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// 大きさが変わったら配置を調整します。
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.UpdateLayout();
        }

        private TormetoNumberBox CreateNumberBox(int max)
        {
            TormetoNumberBox box = new TormetoNumberBox();
            box.AutoTextSize = false;
            box.BorderStyle = BorderStyle.None;
            box.ImeMode = ImeMode.Disable;
            // Digits come from the decimal length of max: both 99 and 11 give 2.
            box.IntegerDigit = (short)max.ToString().Length;
            box.MaxTextLength = max.ToString().Length;
            box.MaxLimit = max;
            box.TableType = typeof(string);
            box.ShowCalculator = false;
            box.TextAlign = HorizontalAlignment.Right;
            box.TextChanged += this.NumberBox_TextChanged;
            // Leaving either box commits what was typed.
            box.Leave += (sender, e) => this.Complete();
            return box;
        }

        private int GetInputTerm()
        {
            int year, month;
            // TryParse yields 0 for empty or invalid text, so a blank box counts as 0.
            int.TryParse(m_YearBox.Text, out year);
            int.TryParse(m_MonthBox.Text, out month);
            if (m_DisplayStyle == TermDisplayStyle.Year)
            {
                // In year-only style, anything in the hidden month box is ignored.
                month = 0;
            }
            return year * 100 + month;
        }

        private void NumberBox_TextChanged(object sender, EventArgs e)
        {
            // Writes from DisplayTerm are skipped. Otherwise, after the year box changed, Complete
            // would read the new year with the old month and overwrite Term. While focus is inside
            // the control, typing waits for Leave. Text set from outside commits at once.
            if (!m_Updating && this.ContainsFocus == false)
            {
                this.Complete();
            }
        }

        private void DisplayTerm()
        {
            m_Updating = true;
            // Blank boxes appear only when AllowEmpty is on and Term is 0. Otherwise, for example,
            // 306 shows "3" and "6".
            bool empty = m_AllowEmpty && m_Term == 0;
            m_YearBox.Text = empty ? string.Empty : (m_Term / 100).ToString();
            m_MonthBox.Text = empty ? string.Empty : (m_Term % 100).ToString();
            m_Updating = false;
        }

        private void UpdateLayout()
        {
            // The overrides that call this can run before the constructor has created the boxes,
            // so nothing is arranged until they exist.
            if (m_YearBox == null)
            {
                return;
            }
            ControlSizeUnit unit = new ControlSizeUnit(this);
            bool showMonth = m_DisplayStyle == TermDisplayStyle.YearMonth;
            m_MonthBox.Visible = showMonth;
            m_MonthLabel.Visible = showMonth;
            if (m_AutoTextSize)
            {
                // Changing Height raises OnSizeChanged, which runs UpdateLayout again with the new
                // height before this call continues.
                this.Height = unit.ControlHeight;
            }
            // The boxes are one base height plus 2 tall, capped by the client height, and centred
            // vertically by top.
            int boxHeight = Math.Min(unit.BaseHeight + 2, this.ClientSize.Height);
            int top = Math.Max(0, (this.ClientSize.Height - boxHeight) / 2);
            m_YearBox.Size = new Size(unit.GetTextBoxWidth(m_YearLimitLength), boxHeight);
            m_MonthBox.Size = new Size(unit.GetTextBoxWidth(2), boxHeight);

            Control[] items = showMonth
                ? new Control[] { m_YearBox, m_YearLabel, m_MonthBox, m_MonthLabel }
                : new Control[] { m_YearBox, m_YearLabel };
            int width = 0;
            foreach (Control item in items)
            {
                width += item.Width;
            }
            if (m_AutoTextSize)
            {
                // The width adds the border thickness (Width minus ClientSize.Width) and 2 more
                // for a 1-pixel gap on each side.
                this.Width = width + (this.Width - this.ClientSize.Width) + 2;
            }
            // Right alignment places the items so they end 1 pixel from the right edge. Math.Max
            // pins them to 0 when the control is too narrow.
            int x = (m_Alignment == TermAlignment.Right) ? Math.Max(0, this.ClientSize.Width - width - 1) : 1;
            foreach (Control item in items)
            {
                // Each label is centred on its own height. The boxes share the common top computed
                // above.
                item.Location = new Point(x, (item is Label) ? Math.Max(0, (this.ClientSize.Height - item.Height) / 2) : top);
                x += item.Width;
            }
        }

        #endregion
    }
}
