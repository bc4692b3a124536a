/*
 * Combines a caption label and a money input box into one user control, with an optional tick box
 * on the left and an optional help button drawn inside the caption. Most public properties and
 * methods pass straight through to the inner money box. Its key, text and click events are raised
 * again from this control. Layout waits for the window handle: OnHandleCreated builds the size
 * unit that UpdateLayout and UpdateHelpButtonLayout need, and until then both return without
 * moving anything. After that, property changes, font and size changes and load each rerun the
 * layout. The layout positions the children and, with AutoTextSize on, fits this control's height
 * and width around them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 見出しつき汎用金額入力ボックスです。
    /// </summary>
    [ToolboxBitmapAttribute(typeof(TextBox))]
    public class TormetoLabeledMoneyBox : UserControl
    {
        /// <summary>
        /// When true, UpdateLayout positions the children and sizes this control from them, and the
        /// Size and Height setters below stop accepting a caller's height.
        /// </summary>
        private bool m_AutoTextSize = true;

        /// <summary>
        /// Created in OnHandleCreated. While it is null, or both its base dimensions are zero,
        /// neither layout method does anything.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// Shows the error icon against the caption label. Only the ErrorEnabled setter drives it.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();

        /// <summary>
        /// Read only by the ErrorEnabled setter, so a new ErrorText reaches the icon the next time
        /// ErrorEnabled is assigned.
        /// </summary>
        private string m_ErrorText = string.Empty;

        /// <summary>
        /// Mirrored into the caption's TopAlign, and decides which of the two arrangements
        /// UpdateLayout uses.
        /// </summary>
        private bool m_LabelTopAlign;

        /// <summary>
        /// Tells whether m_CheckBox currently exists; the CheckVisible setter keeps the two in
        /// step.
        /// </summary>
        private bool m_CheckVisible;
        /// <summary>
        /// Holds the last Checked value even while no tick box exists, so it can be copied into one
        /// created later, though only before the handle exists.
        /// </summary>
        private bool m_Checked;

        private string m_HelpContentsId = string.Empty;

        private bool m_ErrorEnabled;

        private bool m_HelpEnabled;
        /// <summary>
        /// Null whenever help is off. It is created on demand and hosted inside the caption label,
        /// not directly in this control.
        /// </summary>
        private TormetoHelpButton m_HelpButton;
        /// <summary>
        /// Kept here so a help button created later receives it; an existing button also gets it at
        /// once.
        /// </summary>
        private IClientProcess m_ClientProcess;

        /// <summary>
        /// Null unless CheckVisible is true.
        /// </summary>
        TormetoCheckBox m_CheckBox;

        private TormetoLabel m_LabelText;
        private TormetoMoneyBox m_MoneyBox;

        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the children, then applies the shared caption style and the settings the designer
        /// code does not set.
        /// </summary>
        public TormetoLabeledMoneyBox()
        {
            InitializeComponent();

            // The caption colours, border and gradient come from DefaultLabelStyle, so every
            // caption of this kind starts with the same look.
            m_LabelText.ForeColor = DefaultLabelStyle.ForeColor;
            m_LabelText.BackColor = DefaultLabelStyle.BackColor;
            m_LabelText.BorderStyle = DefaultLabelStyle.BorderStyle;
            m_LabelText.GradientMode = DefaultLabelStyle.GradientMode;
            // LabelTopAlign is still false here, so the caption starts beside the box.
            m_LabelText.TopAlign = this.LabelTopAlign;

            // Replaces the Off mode set in InitializeComponent, matching the Disable default
            // declared on the ImeMode property.
            m_MoneyBox.ImeMode = ImeMode.Disable;

            // An empty Padding is 0,0,0,0, which equals the DefaultValue on Margin, so the
            // designer does not write it out.
            this.Margin = new Padding();
        }

        #region イベント

        /// <summary>
        /// リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoNext;

        /// <summary>
        /// リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoPrevious;

        /// <summary>
        /// リターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("リターンキーが押されたときに発生します。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// Ｆ８キーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("Ｆ８キーが押されたときに発生します。")]
        public event EventHandler F8Press;

        /// <summary>
        /// テキストボックスのテキストが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("テキストボックスのテキストが変更されたときに発生します。")]
        [Browsable(true)]
        public new event EventHandler TextChanged;

        /// <summary>
        /// テキストボックスがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("テキストボックスがクリックされたときに発生します。")]
        [Browsable(true)]
        public new event EventHandler Click;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("Checkedプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Re-raises the inner box's F8 event with this control as sender, so handlers see the
        /// labeled control and not its child. The LeaveAutoNext, LeaveAutoPrevious, ReturnPress and
        /// Click forwarders below work the same way.
        /// </summary>
        private void MoneyBoxF8Press(object sender, EventArgs e)
        {
            if (this.F8Press != null)
            {
                this.F8Press(this, e);
            }
        }

        private void MmoneyBoxLeaveAutoNext(object sender, EventArgs e)
        {
            if (this.LeaveAutoNext != null)
            {
                this.LeaveAutoNext(this, e);
            }
        }

        private void MoneyBoxLeaveAutoPrevious(object sender, EventArgs e)
        {
            if (this.LeaveAutoPrevious != null)
            {
                this.LeaveAutoPrevious(this, e);
            }
        }

        private void MoneyBoxReturnPress(object sender, EventArgs e)
        {
            if (this.ReturnPress != null)
            {
                this.ReturnPress(this, e);
            }
        }

        /// <summary>
        /// Unlike the other forwarders, this one passes the inner money box on as sender, not this
        /// control.
        /// </summary>
        private void MoneyBoxTextChanged(object sender, EventArgs e)
        {
            if (this.TextChanged != null)
            {
                this.TextChanged(sender, e);
            }

            // When the checkbox is shown and still unticked, editing the amount ticks it, whether
            // or not a TextChanged handler is attached.
            if (m_CheckVisible && m_CheckBox != null && !m_CheckBox.Checked)
            {
                // Setting Checked raises the tick box's CheckedChanged, so this control's
                // CheckedChanged fires right after its TextChanged.
                m_CheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Covers clicks on the box only. Clicks on the caption go to LabelText_Click and
        /// LabelText_MouseDown instead.
        /// </summary>
        private void MoneyBoxClick(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(this, e);
            }
        }

        #endregion

        #region フィールド

        /// <summary>
        /// マイナス入力が可能かどうか
        /// </summary>
        [Category("PCA動作"), Description("マイナス入力が可能かどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowMinus
        {
            // This and the other pass-through properties keep no state of their own; the value
            // lives only in the inner money box.
            get { return this.m_MoneyBox.AllowMinus; }
            set { this.m_MoneyBox.AllowMinus = value; }
        }

        /// <summary>
        /// 方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
        [Category("PCA動作"), Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus
        {
            get { return this.m_MoneyBox.AutoMoveFocus; }
            set { this.m_MoneyBox.AutoMoveFocus = value; }
        }

        /// <summary>
        /// 上キー、下キーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
        [Category("PCA動作"), Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocusUpDown
        {
            get { return this.m_MoneyBox.AutoMoveFocusUpDown; }
            set { this.m_MoneyBox.AutoMoveFocusUpDown = value; }
        }

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうか
        /// </summary>
        [Category("PCA配置"), Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set
            {
                // Only a real change pushes the flag to both children and reruns the layout, so
                // assigning the same value does nothing.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    m_LabelText.AutoTextSize = value;
                    m_MoneyBox.AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// フォーカスのない状態からクリックされた時に値を選択常態にするかどうか
        /// </summary>
        [Category("PCA動作"), Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool ClickSelectAll
        {
            get { return m_MoneyBox.ClickSelectAll; }
            set { m_MoneyBox.ClickSelectAll = value; }
        }

        /// <summary>
        /// 金額の入力可能桁数（３桁ごとのカンマは含まない）
        /// </summary>
        [Category("PCAデータ"), Description("金額の入力可能桁数（３桁ごとのカンマは含まない）")]
        [DefaultValue(typeof(int), "0")]
        public int Digit
        {
            get { return m_MoneyBox.Digit; }
            set { m_MoneyBox.Digit = value; }
        }

        /// <summary>
        /// マイナス金額の入力可能桁数（マイナス記号および３桁ごとのカンマは含まない）
        /// デフォルトは 0（Digitプロパティの設定に従う）です。
        /// </summary>
        [Category("PCAデータ"), Description("マイナス金額の入力可能桁数（マイナス記号および３桁ごとのカンマは含まない）\nデフォルトは 0（Digitプロパティの設定に従う）です。")]
        [DefaultValue(typeof(int), "0")]
        public int MinusDigit
        {
            get { return m_MoneyBox.MinusDigit; }
            set { m_MoneyBox.MinusDigit = value; }
        }

        /// <summary>
        /// 子コントロールのいずれかにフォーカスがあるかどうか
        /// </summary>
        public new bool Focused
        {
            get
            {
                // Looks only at direct children: the caption, the box and any tick box. The help
                // button sits inside the caption, so its own focus is not checked here.
                foreach (Control control in this.Controls)
                {
                    if (control.Focused)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// テキストボックスのテキストを表示するのに使用される前景色です。
        /// <para>MyBase.ForeColorをオーバーライド</para>
        /// </summary>
        [Category("PCA表示"), Description("テキストボックスのテキストを表示するのに使用される前景色です。")]
        [DefaultValue(typeof(Color), "WindowText")]
        public override Color ForeColor
        {
            // Reaches the money box only, so the caption keeps its own colour (see LabelForeColor)
            // and the base ForeColor of this control is left alone.
            get { return m_MoneyBox.ForeColor; }
            set { m_MoneyBox.ForeColor = value; }
        }

        /// <summary>
        /// ラベルに関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示"), Description("ラベルに関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string LabelText
        {
            set
            {
                // Null is rejected with TormetoArgumentException; an empty string is accepted.
                if (null == value)
                {
                    throw new TormetoArgumentException();
                }

                m_LabelText.Text = value;
            }

            get
            {
                return m_LabelText.Text;
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示"), Description("ラベルのテキストの配置を取得または設定します。")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment LabelTextAlign
        {
            get
            {
                return m_LabelText.TextAlign;
            }
            set
            {
                m_LabelText.TextAlign = value;
            }
        }

        /// <summary>
        /// ラベルの配置をテキストボックスの上に表示
        /// </summary>
        [Category("PCA表示"), Description("ラベルの配置をテキストボックスの上に表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabelTopAlign
        {
            get { return m_LabelTopAlign; }
            set
            {
                if (m_LabelTopAlign != value)
                {
                    m_LabelTopAlign = value;

                    // When the caption moves above the box, it takes the box's display length so
                    // both have the same width. Turning the flag back off keeps that copied length
                    // until MaxLabelLength is set again.
                    m_LabelText.TopAlign = m_LabelTopAlign;

                    if (m_LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_MoneyBox.MaxTextLength;
                    }

                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な最大の金額
        /// </summary>
        [Category("PCAデータ"), Description("入力可能な最大の金額")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MaxLimit
        {
            get { return this.m_MoneyBox.MaxLimit; }
            set { this.m_MoneyBox.MaxLimit = value; }
        }

        /// <summary>
        /// ラベルに表示可能なテキスト文字数（半角ベース）
        /// </summary>
        [Category("PCA動作"), Description("ラベルに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get
            {
                return m_LabelText.MaxTextLength;
            }
            set
            {
                // While the caption is on top, its length follows MaxTextLength, so values given
                // here are dropped silently, even out-of-range ones.
                if (!this.LabelTopAlign)
                {
                    // Accepts 0 through 128 inclusive; for example, -1 or 129 throws.
                    if (value < 0 || 128 < value)
                    {
                        throw new TormetoArgumentException();
                    }

                    // A same-value assignment skips the relayout.
                    if (m_LabelText.MaxTextLength != value)
                    {
                        m_LabelText.MaxTextLength = value;
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// 入力制限文字数
        /// </summary>
        [Category("PCA動作"), Description("入力制限文字数")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLength
        {
            get { return m_MoneyBox.MaxLength; }
            set { m_MoneyBox.MaxLength = value; }
        }

        /// <summary>
        /// テキストボックスに表示可能な文字数(半角ベース)
        /// </summary>
        [Category("PCA動作"), Description("テキストボックスに表示可能な文字数(半角ベース)")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get { return m_MoneyBox.MaxTextLength; }
            set
            {
                if (m_MoneyBox.MaxTextLength != value)
                {
                    m_MoneyBox.MaxTextLength = value;
                    // Keeps the caption as wide as the box while it sits above it.
                    if (this.LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_MoneyBox.MaxTextLength;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な最小の金額
        /// </summary>
        [Category("PCAデータ"), Description("入力可能な最小の金額")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MinLimit
        {
            get { return this.m_MoneyBox.MinLimit; }
            set { this.m_MoneyBox.MinLimit = value; }
        }

        /// <summary>
        /// 金額型(decimal)アクセス用の値です。
        /// 数値を入力した場合、入力できる桁数はDigitの値により変化します。
        /// </summary>
        [Category("PCAデータ"), Description("金額型(decimal)アクセス用の値です。")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Money
        {
            get { return m_MoneyBox.Money; }
            set { m_MoneyBox.Money = value; }
        }

        /// <summary>
        /// テキストボックスのテキストが読み取り専用かどうかを示す値
        /// </summary>
        [Category("PCA動作"), Description("テキストボックスのテキストが読み取り専用かどうかを示す値")]
        [DefaultValue(typeof(bool), "false")]
        public bool ReadOnly
        {
            set { m_MoneyBox.ReadOnly = value; }
            get { return m_MoneyBox.ReadOnly; }
        }

        /// <summary>
        /// テキストボックス内で現在選択されているテキストを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(string), "")]
        [Browsable(false)]
        public string SelectedText
        {
            get { return m_MoneyBox.SelectedText; }
            set { m_MoneyBox.SelectedText = value; }
        }

        /// <summary>
        /// テキストボックス内で現在選択されている文字数を取得または設定します。 
        /// </summary>
        [DefaultValue(typeof(int), "0")]
        [Browsable(false)]
        public int SelectionLength
        {
            get { return m_MoneyBox.SelectionLength; }
            set { m_MoneyBox.SelectionLength = value; }
        }

        /// <summary>
        /// テキストボックス内で選択されている部分の最初の文字位置を取得または設定します。
        /// </summary>
        [DefaultValue(typeof(int), "0")]
        [Browsable(false)]
        public int SelectionStart
        {
            get { return m_MoneyBox.SelectionStart; }
            set { m_MoneyBox.SelectionStart = value; }
        }

        /// <summary>
        /// テキストボックスに関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示"), Description("テキストボックスに関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        [Browsable(true)]
        public override string Text
        {
            // The control's own base Text is not used; reads and writes go to the box.
            get { return m_MoneyBox.Text; }
            set { m_MoneyBox.Text = value; }
        }

        /// <summary>
        /// テキストボックスの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示"), Description("テキストボックスの配置を取得または設定します。")]
        [DefaultValue(typeof(HorizontalAlignment), "Right")]
        public HorizontalAlignment TextAlign
        {
            get { return m_MoneyBox.TextAlign; }
            set { m_MoneyBox.TextAlign = value; }
        }

        /// <summary>
        /// テキストボックスのテキストを表示するのに使用される背景色です。
        /// </summary>
        [Category("PCA表示"), Description("テキストボックスのテキストを表示するのに使用される背景色です。")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            // Only the box's background changes; this control's own BackColor is untouched.
            set { m_MoneyBox.BackColor = value; }
            get { return m_MoneyBox.BackColor; }
        }

        /// <summary>
        /// テキストボックスの文字数を取得します。
        /// </summary>
        [Browsable(false)]
        public int TextLength
        {
            get { return m_MoneyBox.TextLength; }
        }


        /// <summary>
        /// このコントロールにチェックボックスを表示するかどうか
        /// </summary>
        [Category("PCA表示"), Description("このコントロールにチェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get { return m_CheckVisible; }
            set
            {
                // Only a real change creates or disposes the tick box.
                if (m_CheckVisible != value)
                {
                    m_CheckVisible = value;

                    if (m_CheckVisible)
                    {
                        // Suspend and ResumeLayout(false) batch the addition; UpdateLayout at the
                        // end sets the final positions.
                        this.SuspendLayout();

                        // A fresh tick box is built each time CheckVisible turns on, so any
                        // earlier one's state is not carried over except through m_Checked as
                        // below.
                        m_CheckBox = new TormetoCheckBox();
                        m_CheckBox.Location = new Point(0, 0);
                        m_CheckBox.MaxTextLength = 3;
                        m_CheckBox.Name = "m_CheckBox";
                        // 21 pixels wide; UpdateLayout shifts the caption and box right by this
                        // width.
                        m_CheckBox.Size = new Size(21, 20);
                        m_CheckBox.TabIndex = 0;
                        // With TabStop off, the Tab key skips the tick box.
                        m_CheckBox.TabStop = false;
                        m_CheckBox.Text = "";
                        m_CheckBox.UseVisualStyleBackColor = true;
                        // Hooked before the stored value is copied in below, so that copy raises
                        // this control's CheckedChanged if it changes the state.
                        m_CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);

                        // Before the handle exists, for example while designer code sets
                        // properties, the stored Checked value is applied. After that, the new box
                        // keeps whatever initial state it has.
                        if (!this.IsHandleCreated)
                        {
                            m_CheckBox.Checked = m_Checked;
                        }

                        this.Controls.Add(m_CheckBox);

                        this.ResumeLayout(false);
                    }
                    else if (m_CheckBox != null)
                    {
                        this.SuspendLayout();

                        // Removed before disposal so the collection never holds a disposed
                        // control. The field goes back to null, which Checked and UpdateLayout
                        // treat as no tick box.
                        this.Controls.Remove(m_CheckBox);
                        m_CheckBox.Dispose();
                        m_CheckBox = null;

                        this.ResumeLayout(false);
                    }

                    // Runs in both branches so the caption and box shift by the tick box width, or
                    // back to 0.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを示します。
        /// </summary>
        [Category("PCA表示"), Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // With no tick box this reports false, even if m_Checked was set true.
                if (m_CheckBox == null)
                {
                    return false;
                }
                else
                {
                    return m_CheckBox.Checked;
                }
            }
            set
            {
                // Stored first so a tick box created later can pick the value up.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// IMEのモード
        /// </summary>
        [Category("PCA動作")]
        [DefaultValue(typeof(ImeMode), "Disable")]
        public new ImeMode ImeMode
        {
            get
            {
                return m_MoneyBox.ImeMode;
            }
            set
            {
                m_MoneyBox.ImeMode = value;
            }
        }

        /// <summary>
        /// コントロールの外側の余白のサイズ
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        /// <summary>
        /// コントロールのサイズ
        /// </summary>
        [Category("PCA配置")]
        public new Size Size
        {
            set
            {
                // With AutoTextSize on, only the width is taken; the height comes from the
                // children through UpdateLayout. Being declared with new, this applies only to
                // callers using this type.
                if (this.AutoTextSize)
                {
                    // Setting Width may raise OnSizeChanged, which reruns UpdateLayout and sets
                    // the width back to the box's right edge.
                    this.Width = value.Width;
                    return;
                }
                base.Size = value;
            }
            get
            {
                return base.Size;
            }
        }

        /// <summary>
        /// コントロールの高さ
        /// </summary>
        public new int Height
        {
            set
            {
                // The value is silently dropped. UpdateLayout writes base.Height directly because
                // this setter would discard it.
                if (this.AutoTextSize)
                {
                    return;
                }
                base.Height = value;
            }
            get
            {
                return base.Height;
            }
        }

        /// <summary>
        /// 値に変更があったかどうかを示す値
        /// </summary>
        [Browsable(false)]
        public bool IsTextModified
        {
            get { return m_MoneyBox.IsTextModified; }
        }

        /// <summary>
        /// F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。
        /// </summary>
        [Category("PCA動作"), Description("F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool ShowCalculator
        {
            get { return m_MoneyBox.ShowCalculator; }
            set { m_MoneyBox.ShowCalculator = value; }
        }

        /// <summary>
        /// エラー状態が有効かどうかを示します。
        /// </summary>
        [Category("PCA動作"), Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabled
        {
            get { return this.m_ErrorEnabled; }
            set
            {
                // The flag is stored even when unchanged, and every assignment pushes the current
                // ErrorText to the provider again.
                this.m_ErrorEnabled = value;

                // A padding of -18 pulls the icon back over the right end of the caption instead
                // of placing it beside it.
                if (this.m_ErrorEnabled)
                {
                    // エラーアイコンを表示させるための設定
                    this.m_ErrorProvider.SetIconPadding(this.m_LabelText, -18);
                    // An empty ErrorText here shows no icon, since ErrorProvider hides the icon
                    // for an empty message.
                    this.m_ErrorProvider.SetError(this.m_LabelText, this.ErrorText);
                }
                else
                {
                    // An empty message removes the icon.
                    this.m_ErrorProvider.SetError(this.m_LabelText, "");
                }
            }
        }

        /// <summary>
        /// エラー状態に関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示"), Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string ErrorText
        {
            get { return this.m_ErrorText; }
            // Storing alone does not update a visible icon; assign ErrorEnabled again afterwards.
            set { this.m_ErrorText = value; }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します。
        /// </summary>
        [Category("PCA表示"), Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get { return m_HelpEnabled; }
            set
            {
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;

                    if (m_HelpEnabled)
                    {
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // プロパティへ値を設定
                        m_HelpButton.ContentsId = this.HelpContentsId;
                        // The current id and client are copied in at creation. Later changes reach
                        // the button through the HelpContentsId and ClientProcess setters.
                        m_HelpButton.ClientProcess = this.ClientProcess;

                        // ラベルのコントロールとして登録
                        m_LabelText.Controls.Add(m_HelpButton);

                        // Places the button at once. Before the handle exists this returns early,
                        // and the layout in OnHandleCreated places it later.
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        // ラベルのコントロールから削除
                        m_LabelText.Controls.Remove(this.m_HelpButton);

                        // ヘルプボタンの破棄
                        m_HelpButton.Dispose();
                        // Set to null so the HelpContentsId and ClientProcess setters and
                        // UpdateHelpButtonLayout skip the disposed button.
                        m_HelpButton = null;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプコンテンツのIdを設定します。
        /// </summary>
        [Category("PCA表示"), Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue(typeof(string), "")]
        public string HelpContentsId
        {
            get { return m_HelpContentsId; }
            set
            {
                m_HelpContentsId = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// クライアントプロパティ
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get { return m_ClientProcess; }

            set
            {
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        /// <summary>
        /// 見出しラベルのテキスト色を取得または設定します。
        /// </summary>
        [Category("PCA表示"), Description("見出しラベルのテキスト色を取得または設定します。")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color LabelForeColor
        {
            // Affects the caption only; the box colour is ForeColor.
            get { return m_LabelText.ForeColor; }
            set { m_LabelText.ForeColor = value; }
        }

        /// <summary>
        /// ロック状況
        /// </summary>
        [Category("PCA動作"), Description("ロック状況")]
        [DefaultValue(typeof(bool), "false")]
        public bool ValueLocked
        {
            set { m_MoneyBox.ValueLocked = value; }
            get { return m_MoneyBox.ValueLocked; }
        }
        /// <summary>
        /// ロック文字列
        /// </summary>
        [Category("PCA動作"), Description("ロック文字列")]
        [DefaultValue(typeof(string), "*")]
        public string LockText
        {
            get { return m_MoneyBox.LockText; }
            set { m_MoneyBox.LockText = value; }
        }


        #endregion

        #region ###################################### イベント処理 ######################################

        private void LabelText_MouseDown(object sender, MouseEventArgs e)
        {
            // A press on the caption moves focus to the box, first selecting its text when
            // ClickSelectAll is on and the text is not empty. A disabled or already focused box is
            // left alone.
            if (m_MoneyBox.Enabled && !m_MoneyBox.Focused)
            {
                if (m_MoneyBox.ClickSelectAll && 0 < m_MoneyBox.Text.Length)
                {
                    m_MoneyBox.SelectAll();
                }
                m_MoneyBox.Focus();
            }
        }
        private void LabelText_Click(object sender, EventArgs e)
        {
            if (m_CheckVisible)
            {
                // CheckVisible true means the setter has created m_CheckBox, so it is not null
                // here. The toggle raises CheckedChanged through the handler below.
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }
        /// <summary>
        /// CheckBox の CheckedChanged イベント
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Re-raised with this control as sender.
            if (m_CheckBox != null && this.CheckedChanged != null)
            {
                this.CheckedChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// コントロール・ハンドルが作成されたら発生します。
        /// </summary>
        /// <param name="e">イベント パラメータ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The size unit is built here, once the handle exists, which is why any layout call
            // before this point is skipped.
            m_SizeUnit = new ControlSizeUnit(this);

            // The first layout that actually moves anything.
            UpdateLayout();
        }

        /// <summary>
        /// コントロールがフォームに表示される直前に発生します。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs again just before the control is shown, after properties set since the handle
            // was created.
            UpdateLayout();
        }

        /// <summary>
        /// フォントが変更された場合の処理
        /// </summary>
        /// <param name="e">イベントデータを格納しているEventArgs</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A new font can change the children's sizes, so the arrangement is recomputed.
            UpdateLayout();
        }

        /// <summary>
        /// サイズが変更された場合の処理
        /// </summary>
        /// <param name="e">イベントデータを格納しているEventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Also re-entered when UpdateLayout itself changes Width.
            UpdateLayout();
        }

        #region コントロール操作メソッド

        /// <summary>
        /// 選択しているテキストをクリップボードにコピーします。選択しているテキストが無い場合は、何も行いません。
        /// </summary>
        public void Copy()
        {
            m_MoneyBox.Copy();
        }

        /// <summary>
        /// 選択しているテキストをクリップボードに切り取ります。選択しているテキストが無い場合は、何も行いません。
        /// </summary>
        public void Cut()
        {
            m_MoneyBox.Cut();
        }

        /// <summary>
        /// テキストボックス内のすべてのテキストを消去します。
        /// </summary>
        public void Clear()
        {
            m_MoneyBox.Clear();
        }

        /// <summary>
        /// クリップボードからテキストボックスの現在のキャレット位置にデータを挿入します。
        /// </summary>
        public void Paste()
        {
            m_MoneyBox.Paste();
        }

        /// <summary>
        /// テキストをバックアップ領域に保存します。
        /// </summary>
        public void BackupText()
        {
            m_MoneyBox.BackupText();
        }

        /// <summary>
        /// バックアップ領域からテキストを復元します。
        /// </summary>
        public void RestoreText()
        {
            m_MoneyBox.RestoreText();
        }

        /// <summary>
        /// テキストボックスの内容をすべて選択します。
        /// </summary>
        public void SelectAll()
        {
            m_MoneyBox.SelectAll();
        }

        #endregion

        /// <summary>
        /// Arranges the children either side by side or with the caption above the box. With
        /// AutoTextSize on, it also fits this control around them; with it off, the children stay
        /// where they are and only the help button is moved.
        /// </summary>
        private void UpdateLayout()
        {
            if (null == m_SizeUnit)
            {
                return;
            }

            // Both base sizes being zero is treated as not measured yet.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            if (m_AutoTextSize)
            {
                int startPos = 0;

                // With a tick box, the caption and box start 21 pixels in, its width; without one
                // they start at 0.
                if (this.CheckVisible && m_CheckBox != null)
                {
                    m_CheckBox.Top = 0;
                    m_CheckBox.Left = 0;
                    startPos = m_CheckBox.Width;
                }

                if (this.LabelTopAlign)
                {
                    m_LabelText.Top = 0;
                    m_LabelText.Left = startPos;
                    m_MoneyBox.Top = m_LabelText.Height;
                    m_MoneyBox.Left = startPos;

                    // Writes base.Height because this.Height drops values under AutoTextSize. For
                    // example, a caption 20 high over a box 20 high gives a height of 40.
                    base.Height = m_LabelText.Height + m_MoneyBox.Height;
                    // Width ends at the box's right edge; a tick box 21 wide and a box 120 wide
                    // give 141. The resize may rerun this method, but that pass computes the same
                    // positions, so the width does not change again and the recursion stops.
                    this.Width = m_MoneyBox.Right;
                }
                else
                {
                    m_LabelText.Top = 0;
                    m_LabelText.Left = startPos;
                    m_MoneyBox.Top = 0;
                    // Example: tick box 21 and caption 120 wide put the box at Left 141. A box 120
                    // wide then has Right 261, which becomes the control's width.
                    m_MoneyBox.Left = m_LabelText.Left + m_LabelText.Width;

                    base.Height = m_MoneyBox.Height;
                    this.Width = m_MoneyBox.Right;
                }
            }

            // Runs whether or not AutoTextSize is on, since the caption's size may have changed.
            UpdateHelpButtonLayout();
        }

        /// <summary>
        /// Keeps the help button square and pinned to the right end of the caption, sized from the
        /// size unit's control height.
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            if (null == m_SizeUnit)
            {
                return;
            }

            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // Both checks are needed only for the early window before and after the button exists.
            if (m_HelpButton != null && this.HelpEnabled)
            {
                // The square's side is two pixels less than the control height; with ControlHeight
                // 20 the button is 18 by 18.
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                // Centres the button vertically: a caption 20 high gives Top (20 - 18) / 2 = 1.
                // Integer division drops an odd leftover pixel.
                m_HelpButton.Top = (m_LabelText.Height - m_HelpButton.Height) / 2;
                // One pixel in from the caption's right edge: a caption 120 wide gives Left 120 -
                // 18 - 1 = 101.
                m_HelpButton.Left = m_LabelText.Width - m_HelpButton.Width - 1;
            }
        }

        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the child
            // controls held in Controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Called for both values of disposing so the base control always releases its own
            // resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            m_MoneyBox = new TORMETO.Controls.TormetoMoneyBox();
            m_LabelText = new TORMETO.Controls.TormetoLabel();
            this.SuspendLayout();
            // 
            // m_MoneyBox
            // 
            this.m_MoneyBox.CellValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_MoneyBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.m_MoneyBox.Location = new System.Drawing.Point(93, -1);
            this.m_MoneyBox.MaxLength = 20;
            this.m_MoneyBox.Name = "m_MoneyBox";
            this.m_MoneyBox.Size = new System.Drawing.Size(120, 20);
            this.m_MoneyBox.TabIndex = 2;
            this.m_MoneyBox.Text = "0";
            this.m_MoneyBox.LeaveAutoPrevious += new System.EventHandler(this.MoneyBoxLeaveAutoPrevious);
            this.m_MoneyBox.LeaveAutoNext += new System.EventHandler(this.MmoneyBoxLeaveAutoNext);
            this.m_MoneyBox.ReturnPress += new System.EventHandler(this.MoneyBoxReturnPress);
            this.m_MoneyBox.F8Press += new System.EventHandler(this.MoneyBoxF8Press);
            this.m_MoneyBox.TextChanged += new System.EventHandler(this.MoneyBoxTextChanged);
            this.m_MoneyBox.Click += new System.EventHandler(this.MoneyBoxClick);
            // 
            // m_LabelText
            // 
            this.m_LabelText.Location = new System.Drawing.Point(3, 1);
            this.m_LabelText.Name = "m_LabelText";
            this.m_LabelText.Size = new System.Drawing.Size(120, 20);
            this.m_LabelText.TabIndex = 1;
            this.m_LabelText.Text = "MoneyBox";
            this.m_LabelText.UseDisabledColor = false;
            this.m_LabelText.Click += new System.EventHandler(this.LabelText_Click);
            this.m_LabelText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LabelText_MouseDown);
            // 
            // TormetoLabeledMoneyBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_MoneyBox);
            this.Controls.Add(this.m_LabelText);
            this.Name = "TormetoLabeledMoneyBox";
            this.Size = new System.Drawing.Size(240, 19);
            this.ResumeLayout(false);

        }
    }
}
