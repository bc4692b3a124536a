/*
 * Provides the internal pieces of a date-entry control: a panel that paints era, year, month and
 * day label text into stored rectangles, a two-digit year box that paints its own century prefix,
 * and a drop-down button face. DatePanel paints labels only after Redraw(true) has been called,
 * and only while it has child controls and is visible. Each DateLabelInfo is drawn only once it
 * has both text and non-empty bounds. DoubleDigitYear wraps a two-digit TormetoNumberBox and works
 * out the century from the typed digits, so its Text is a four-digit year. DropDownButtonLabel
 * tracks the mouse to pick a pressed, hot, normal or disabled look.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>
    /// 元号、 年、 月、 日のラベル
    /// </summary>
    internal class DateLabelInfo
    {
        public DateLabelInfo()
        {
        }

        public DateLabelInfo(string label)
        {
            this.Label = label;
        }

        public DateLabelInfo(string label, Rectangle bounds)
        {
            this.Label = label;
            this.Bounds = bounds;
        }

        public string Label = string.Empty;
        public Rectangle Bounds = Rectangle.Empty;

        /// <summary>
        /// ラベルと、 大きさが適正に設定されているかを調べます
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Both parts must be set before a label is drawn. For example, the era label starts
            // with the text 元号 but empty bounds, so it returns false until a caller assigns
            // Bounds.
            return (!string.IsNullOrEmpty(this.Label) && this.Bounds != Rectangle.Empty);
        }

        public void Clear()
        {
            this.Label = string.Empty;
            this.Bounds = Rectangle.Empty;
        }
    }

    /// <summary>
    /// TormetoDateControl のベースパネルです。
    /// </summary>
    internal class DatePanel : Panel
    {
        private bool m_GengeVisible = false;
        /// <summary>
        /// Changed only through Redraw; because it starts false, OnPaint draws no labels until
        /// Redraw(true) has been called.
        /// </summary>
        private bool m_LabelVisible = false;
        //ラベルの表示、非表示の設定

        private DateLabelInfo m_Genge = new DateLabelInfo("元号");

        /// <summary>
        /// 元号のラベルと表示位置
        /// </summary>
        public DateLabelInfo Gengo
        {
            get
            {
                return this.m_Genge;
            }

            set
            {
                // The setters only store the reference and do not invalidate, so a new label
                // appears on the next paint, for example after Redraw.
                this.m_Genge = value;
            }
        }

        /// <summary>
        /// Year, month and day start with empty text, so they stay hidden until a caller gives them
        /// both a label and bounds.
        /// </summary>
        private DateLabelInfo m_Year = new DateLabelInfo();

        /// <summary>
        /// 年のラベルと表示位置
        /// </summary>
        public DateLabelInfo Year
        {
            get
            {
                return this.m_Year;
            }

            set
            {
                this.m_Year = value;
            }
        }

        private DateLabelInfo m_Month = new DateLabelInfo();

        /// <summary>
        /// 月のラベルと表示位置
        /// </summary>
        public DateLabelInfo Month
        {
            get
            {
                return this.m_Month;
            }

            set
            {
                this.m_Month = value;
            }
        }

        private DateLabelInfo m_Day = new DateLabelInfo();

        /// <summary>
        /// 日のラベルと表示位置
        /// </summary>
        public DateLabelInfo Day
        {
            get
            {
                return this.m_Day;
            }

            set
            {
                this.m_Day = value;
            }
        }


        /// <summary>
        /// 元号の表示、 非表示を取得/設定する
        /// </summary>
        public bool GengoVisible
        {
            get
            {
                return this.m_GengeVisible;
            }
            set
            {
                this.m_GengeVisible = value;
            }
        }


        private bool m_YearEnabled = true;

        /// <summary>
        /// 年が操作可能かを取得/設定する
        /// </summary>
        /// <remarks>年が操作不可の場合、 元号のラベルをグレーにします</remarks>
        public bool YearEnabled
        {
            get
            {
                return this.m_YearEnabled;
            }
            set
            {
                // Only the colour of the era label depends on this flag; setting it does not
                // repaint by itself.
                this.m_YearEnabled = value;
            }
        }


        /// <summary>
        /// ラベルの表示、 非表示を設定して再描画する
        /// </summary>
        /// <param name="visible"></param>
        public void Redraw(bool visible)
        {
            this.m_LabelVisible = visible;
            this.Invalidate();
        }

        /// <summary>
        /// ラベルの情報をクリアする
        /// </summary>
        public void Clear()
        {
            // The era label keeps its text and loses only its bounds, while year, month and day
            // lose both. After Clear the era label is drawn again as soon as new bounds are
            // assigned.
            this.m_Genge.Bounds = Rectangle.Empty;
            foreach (var label in new DateLabelInfo[] { this.m_Year, this.m_Month, this.m_Day })
            {
                label.Clear();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DatePanel()
        {
            // Double buffering keeps the label text from flickering when Redraw or a resize
            // invalidates the panel.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// コントロールを描画する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A panel with no child controls draws nothing, even if labels are valid and
            // Redraw(true) was called.
            if (this.Controls.Count <= 0 || this.Visible == false || this.m_LabelVisible == false)
            {
                return;
            }


            //ラベル描画
            TextFormatFlags text_flags
                = TextFormatFlags.TextBoxControl
                | TextFormatFlags.NoPadding;

            var control_foreColor
                = (Enabled)
                ? this.ForeColor
                : SystemColors.GrayText;

            // The era label is greyed when either the panel or the year is disabled, while the
            // year, month and day labels follow only the panel's Enabled state.
            var year_foreColor
                = (Enabled && this.YearEnabled)
                ? this.ForeColor
                : SystemColors.GrayText;

            if (this.GengoVisible && m_Genge.Validate())
            {
                TextRenderer.DrawText(
                    e.Graphics,
                    m_Genge.Label,
                    this.Font,
                    m_Genge.Bounds,
                    year_foreColor,
                    text_flags);
            }

            foreach (var label in new DateLabelInfo[] { m_Year, m_Month, m_Day })
            {
                if (label.Validate())
                {
                    TextRenderer.DrawText(
                        e.Graphics,
                        label.Label,
                        this.Font,
                        label.Bounds,
                        control_foreColor,
                        text_flags);
                }
            }
        }
    }


    /// <summary>
    /// 西暦ダブルディジット表示年
    /// </summary>
    internal class DoubleDigitYear : UserControl
    {
        private TORMETO.Controls.TormetoNumberBox m_Text = new TormetoNumberBox();
        /// <summary>
        /// Derived in m_Text_TextChanged from the two typed digits; OnPaint and the Text getter
        /// read it to choose 19 or 20.
        /// </summary>
        private bool m_IsY2K;   //2000年代なら True, 1900年代なら False

        private Keys m_LastProcessKey;
                
        /// <summary>
        /// Holds the inner box's last key as captured in ProcessDialogKey; it is updated only while
        /// the inner box has focus.
        /// </summary>
        internal Keys LastProcessKey
        {
            get
            {
                return m_LastProcessKey;
            }
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            //下位のコントロールが文字入力中とかかもしれないので一応保存しておく
            if (m_Text.Focused)
            {
                m_LastProcessKey = m_Text.LastProcessKey;
            }
            return base.ProcessDialogKey(keyData);
        }

        public DoubleDigitYear()
        {
            this.AutoSize = false;

            // The TextChanged handler is attached after this assignment, so it does not run here
            // and the century flag is set directly on the next line.
            this.m_Text.Text = string.Format("{0:00}", DateTime.Now.Year % 100);
            this.m_IsY2K = true;

            this.m_Text.AutoTextSize = false;
            this.m_Text.BorderStyle = BorderStyle.None;
            this.m_Text.TextChanged += m_Text_TextChanged;
            this.m_Text.Leave += m_Text_Leave;
            this.m_Text.MaxLength = 2;
            this.m_Text.KeyDown += m_Text_KeyDown;
            this.m_Text.TextAlign = HorizontalAlignment.Right;
            this.m_Text.AutoMoveFocusUpDown = false;
            this.m_Text.IntegerDigit = 2;
            this.m_Text.FormatInteger = true;
            this.m_Text.ShowCalculator = false;
            
            this.Controls.Add(m_Text);

            this.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Reports focus from the inner number box, because focus normally sits on that box and not
        /// on this container.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return m_Text.Focused;
            }
        }

        public event KeyEventHandler TextKeyDown;
        /// <summary>
        /// Forwards the inner box's KeyDown with the inner box as sender.
        /// </summary>
        private void m_Text_KeyDown(object sender, KeyEventArgs e)
        {

            if (TextKeyDown != null)
            {
                TextKeyDown(sender, e);
            }

        }


        /// <summary>
        /// Returns the two typed digits plus the century. For example, "85" sets the flag to false
        /// and gives "1985", and "07" gives "2007". Empty text returns an empty string.
        /// </summary>
        public override string Text
        {
            get
            {
                if (string.IsNullOrEmpty(m_Text.Text))
                {
                    return string.Empty;
                }

                int twoDigitYear = Convert.ToInt32(m_Text.Text);
                int century = (this.m_IsY2K) ? 2000 : 1900;

                return Convert.ToString(twoDigitYear + century);
            }
            set
            {
                // Only the last two digits are kept, and the century is recomputed from them, so
                // "1985" and "2085" both read back as "1985". Non-numeric input throws from
                // int.Parse.
                if (value != string.Empty)
                {
                    int year = int.Parse(value);
                    year %= 100;
                    m_Text.Text = string.Format("{0:00}", year);
                }
                else
                {
                    m_Text.Text = string.Empty;
                }
                // Called directly so the century flag and the repaint follow the new digits right
                // away.
                this.m_Text_TextChanged(null, EventArgs.Empty);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The inner box mirrors Enabled, and it takes the parent's back colour with alpha
            // forced to 255 so the box is painted fully opaque.
            this.m_Text.Enabled = this.Enabled;

            if (this.Parent != null)
            {
                var c = this.Parent.BackColor;
                c = Color.FromArgb(255, c);
                this.m_Text.BackColor = c;
            }

            this.Invalidate();
        }

        /// <summary>
        /// Delegates to the inner box and invalidates so the painted prefix is redrawn with the new
        /// state.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_Text.ReadOnly;
            }
            set
            {
                m_Text.ReadOnly = value;
                this.Invalidate();
            }
        }

        public bool CanFocus
        {
            get
            {
                return m_Text.CanFocus;
            }
        }

        /// <summary>
        /// On leaving, the text is padded to two digits: "5" becomes "05" and empty becomes "00",
        /// which means the year is 2000.
        /// </summary>
        private void m_Text_Leave(object sender, EventArgs e)
        {
            int twoDigitYear = 0;
            if (m_Text.Text.Length > 0)
            {
                twoDigitYear = Convert.ToInt32(m_Text.Text);
            }
            m_Text.Text = string.Format("{0:00}", twoDigitYear);

            // Recomputes the century and repaints from the padded digits.
            m_Text_TextChanged(null, EventArgs.Empty);
        }

        private void m_Text_TextChanged(object sender, EventArgs e)
        {
            // With empty text the previous century flag is kept.
            if (m_Text.Text.Length <= 0)
            {
                return;
            }

            int twoDigitYear = Convert.ToInt32(m_Text.Text);
            // Digits of 80 or more mean the 1900s, and lower digits mean the 2000s. For example,
            // 79 becomes 2079 and 80 becomes 1980.
            this.m_IsY2K = ((twoDigitYear >= 80) ? false : true);
            this.Invalidate();
        }


        /// <summary>
        /// Loadイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Sizeイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.Invalidate();

            // The inner box is placed one two-digit width from the left and made two digits wide,
            // which leaves the left part free for the painted century. The control is then made as
            // wide as four digits, while the height stays as set by the caller.
            using (var graph = this.CreateGraphics())
            {
                var size3
                    = TextRenderer.MeasureText(
                        graph,
                        "99",
                        this.Font,
                        new Size(this.Width, this.Height),
                        TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);

                this.m_Text.Location = new Point(size3.Width, 0);
                this.m_Text.Size = new Size(size3.Width, this.Height);

                var size4
                    = TextRenderer.MeasureText(
                        graph,
                        "9999",
                        this.Font,
                        new Size(this.Width, this.Height),
                        TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);

                this.Width = size4.Width;
            }
        }


        /// <summary>
        /// Paintイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The prefix is painted across the whole client area, but the inner box covers the
            // right half, so only the 19 or 20 on the left shows beside the typed digits.
            var text = (this.m_IsY2K) ? "20" : "19";

            // Uses the inner box's Enabled, which OnEnabledChanged keeps equal to this control's
            // Enabled.
            var control_foreColor
                = (this.m_Text.Enabled)
                ? this.ForeColor
                : SystemColors.GrayText;


            TextRenderer.DrawText(
                e.Graphics,
                text,
                this.Font,
                new Rectangle(0, 0, this.Width, this.Height),
                control_foreColor,
                TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding
                );
        }

        /// <summary>
        /// TormetoNumberBoxの全選択を呼び出す
        /// </summary>
        internal void SelectAll()
        {
            this.m_Text.SelectAll();
        }
    }

    internal class DropDownButtonLabel : TormetoLabel
    {
        /// <summary>
        /// Pressed and hover flags read by OnPaint to choose the button state.
        /// </summary>
        private bool m_IsMouseDown;
        private bool m_IsMouseEnter;

        public DropDownButtonLabel()
        {
            this.AutoSize = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button counts as a press. Refresh repaints at once, before the base
            // handler raises the mouse events.
            this.m_IsMouseDown = (e.Button == MouseButtons.Left);
            this.Refresh();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.m_IsMouseDown = false;
            this.Refresh();
            base.OnMouseUp(e);
        }


        protected override void OnMouseEnter(EventArgs e)
        {
            this.m_IsMouseEnter = true;
            this.Refresh();
            base.OnMouseEnter(e);
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            this.m_IsMouseEnter = false;
            // Leaving also clears the pressed flag, so the button does not stay drawn as pushed
            // when the button is released outside it.
            this.m_IsMouseDown = false;
            this.Refresh();
            base.OnMouseLeave(e);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.Width, this.Height);

            //コンボボックスが表示可能かどうかの判定
            if (ComboBoxRenderer.IsSupported)
            {
                var state
                    = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                if (this.Enabled)
                {
                    if (m_IsMouseDown)
                    {
                        state
                            = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                    }
                    else if (m_IsMouseEnter)
                    {
                        state
                            = System.Windows.Forms.VisualStyles.ComboBoxState.Hot;
                    }
                    else
                    {
                        state
                            = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    }
                }
                else
                {
                    state
                        = System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
                }

                ComboBoxRenderer.DrawDropDownButton(e.Graphics, rect, state);
            }
            else
            {
                var state = ButtonState.Normal;
                if (this.Enabled)
                {
                    if (m_IsMouseDown)
                    {
                        state = ButtonState.Pushed;
                    }
                    else
                    {
                        state = ButtonState.Normal;
                    }
                }
                else
                {
                    state = ButtonState.Inactive;
                }

                ControlPaint.DrawComboButton(e.Graphics, rect, state);
            }

            // The button face is drawn first, so anything the base class paints appears on top of
            // it.
            base.OnPaint(e);
        }
    }
}
