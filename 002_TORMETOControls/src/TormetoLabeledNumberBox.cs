/*
 * Combines a caption label and a numeric input box in one WinForms user control, with an optional
 * check box on the left and an optional help button drawn inside the label. Most public properties
 * forward to the inner number box or label, and the box's key, text and click events are raised
 * again with this control as sender. UpdateLayout places the children and sizes the control, but
 * does nothing until OnHandleCreated has built the ControlSizeUnit. After that, changes to the
 * font, size, label position, text widths, check box or AutoTextSize run it again. Any text change
 * ticks the visible check box, and clicking the label toggles it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETO HAOS 数値入力ボックス ユーザーコントロール
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public partial class TormetoLabeledNumberBox : UserControl
    {
        /// <summary>
        /// Created in OnHandleCreated. UpdateLayout and UpdateHelpButtonLayout return at once while
        /// this is null or while both of its base dimensions are zero, so no layout happens before
        /// the handle exists.
        /// </summary>
        private ControlSizeUnit m_SizeUnit = null;
        /// <summary>
        /// Backing value for LabelTopAlign. When true, the label sits above the box, and the
        /// label's MaxTextLength is kept equal to the box's MaxTextLength.
        /// </summary>
        private bool m_LabelTopAlign = false;
        private bool m_CheckVisible = false;
        /// <summary>
        /// Exists only while CheckVisible is true. The CheckVisible setter creates it, adds it to
        /// Controls, and removes and disposes it again.
        /// </summary>
        private TormetoCheckBox m_CheckBox = null;
        /// <summary>
        /// Value last given to the Checked setter, kept even when no check box exists. It is copied
        /// into a new check box only if that box is created before this control has a window
        /// handle.
        /// </summary>
        private bool m_Checked = false;

        private bool m_HelpEnabled = false;
        /// <summary>
        /// Null unless HelpEnabled is true. When present it is a child of the label, not of this
        /// control, so its position is in label coordinates.
        /// </summary>
        private TormetoHelpButton m_HelpButton;
        /// <summary>
        /// Copied into the help button when the button is created and again each time this value
        /// changes.
        /// </summary>
        private string m_HelpContentsId = string.Empty;

        /// <summary>
        /// Handed to the help button in the same way as the contents id: on creation and on each
        /// later change.
        /// </summary>
        private IClientProcess m_ClientProcess = null;
        /// <summary>
        /// Error icons are attached to the label only, never to the number box.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new System.Windows.Forms.ErrorProvider();
        private bool m_ErrorEnabled = false;
        /// <summary>
        /// Only stored here. The provider reads it only when ErrorEnabled is set to true, so
        /// changing ErrorText while errors are already enabled leaves the old message until
        /// ErrorEnabled is assigned again.
        /// </summary>
        private string m_ErrorText = string.Empty;

        #region "AutoTextSize"
        /// <summary>
        /// True by default. While it is true, UpdateLayout sizes the control, the Height setter
        /// ignores values, and the Size setter applies only the width.
        /// </summary>
        private bool m_AutoTextSize = true;
        #endregion

        #region  "作成コントロール"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoLabeledNumberBox()
        {
            // Must run first, because the lines below style the label and box that it creates.
            InitializeComponent();

            // PCA固有のStyle
            m_LabelText.ForeColor = DefaultLabelStyle.ForeColor;
            m_LabelText.BackColor = DefaultLabelStyle.BackColor;
            m_LabelText.BorderStyle = DefaultLabelStyle.BorderStyle;
            m_LabelText.GradientMode = DefaultLabelStyle.GradientMode;

            // m_LabelTopAlign is still false here, so the label starts in the side-by-side
            // arrangement.
            m_LabelText.TopAlign = LabelTopAlign;

            // ImeModeは「英数」に限定
            m_NumberBox.ImeMode = ImeMode.Disable;

            //余白設定
            base.Margin = new Padding();

        }

        /// <summary>
        /// リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoNext;

        /// <summary>
        /// リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoPrevious;

        /// <summary>
        /// リターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生します。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// F8キーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Ｆ８キーが押されたときに発生します。")]
        public event EventHandler F8Press;

        /// <summary>
        /// テキストボックスのテキストが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスのテキストが変更されたときに発生します。")]
        [Browsable(true)]
        public new event EventHandler TextChanged;

        /// <summary>
        /// テキストボックスがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスがクリックされたときに発生します。")]
        [Browsable(true)]
        public new event EventHandler Click;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Checkedプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;
        #endregion

        #region "パブリック プロパティ"
        /// <summary>
        /// マイナス値の入力のが可能かどうかを取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("マイナス値の入力のが可能かどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowMinus
        {
            get
            {
                return m_NumberBox.AllowMinus;
            }
            set
            {
                m_NumberBox.AllowMinus = value;
            }
        }

        /// <summary>
        /// 方向キー、リターンキーでのフォーカス移動可否を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus
        {
            get
            {
                return m_NumberBox.AutoMoveFocus;
            }
            set
            {
                m_NumberBox.AutoMoveFocus = value;
            }
        }

        /// <summary>
        /// 上下矢印キーでのフォーカス移動可否を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocusUpDown
        {
            get
            {
                return m_NumberBox.AutoMoveFocusUpDown;
            }
            set
            {
                m_NumberBox.AutoMoveFocusUpDown = value;
            }
        }


        /// <summary>
        /// Switches automatic sizing for the label, the box and this control together. The child
        /// flags and the layout are updated only when the value actually changes.
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set {
                // Skipping equal values avoids an extra layout pass, for example when the designer
                // re-applies the default true.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    m_LabelText.AutoTextSize = value;
                    m_NumberBox.AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// フォーカスのない状態からクリックされた時に全テキスト選択常態にするかどうかを取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool ClickSelectAll
        {
            get
            {
                return m_NumberBox.ClickSelectAll;
            }
            set
            {
                m_NumberBox.ClickSelectAll = value;
            }
        }

        /// <summary>
        /// 小数部に対する最大桁数数を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("小数部に対する最大桁数")]
        [DefaultValue(typeof(Int16), "0")]
        public Int16 DecimalDigit
        {
            get
            {
                return m_NumberBox.DecimalDigit;
            }
            set
            {
                m_NumberBox.DecimalDigit = value;
            }
        }

        /// <summary>
        /// コントロールがフォーカスを持っているかどうかを取得します。
        /// </summary>
        public new bool Focused
        {
            // Reports focus held by any direct child, because the composite control itself never
            // takes focus.
            get
            {
                // Only direct children are checked. The help button lives inside the label, so
                // focus on it is not seen here.
                foreach (Control ctrl in Controls)
                {
                    if (ctrl.Focused)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// テキストボックスのテキストに使用される前景色を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスのテキストを表示するのに使用される前景色")]
        [DefaultValue(typeof(System.Drawing.Color), "WindowText")]
        public override Color ForeColor
        {
            // Applies to the number box only. The label's colour is set through LabelForeColor,
            // which starts from DefaultLabelStyle in the constructor.
            get
            {
                return m_NumberBox.ForeColor;
            }
            set
            {
                m_NumberBox.ForeColor = value;
            }
        }

        /// <summary>
        /// ３桁ごとにカンマを表示するように整形するかどうかを取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("３桁ごとにカンマを表示するように整形するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FormatComma
        {
            get
            {
                return m_NumberBox.FormatComma;
            }
            set
            {
                m_NumberBox.FormatComma = value;
            }
        }

        /// <summary>
        /// 小数部に対する整形するかどうかを取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("小数部に対する整形をするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool FormatDecimal
        {
            get
            {
                return m_NumberBox.FormatDecimal;
            }
            set
            {
                m_NumberBox.FormatDecimal = value;
            }
        }

        /// <summary>
        /// 整数部に対する整形するかどうかを取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("整数部に対する整形をするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FormatInteger
        {
            get
            {
                return m_NumberBox.FormatInteger;
            }
            set
            {
                m_NumberBox.FormatInteger = value;
            }
        }

        /// <summary>
        /// 整数部に対する最大桁数数を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("整数部に対する最大桁数")]
        [DefaultValue(typeof(Int16), "0")]
        public Int16 IntegerDigit
        {
            get
            {
                return m_NumberBox.IntegerDigit;
            }
            set
            {
                m_NumberBox.IntegerDigit = value;
            }
        }

        /// <summary>
        /// マイナス整数部に対する最大桁数数を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("マイナス整数部に対する最大桁数")]
        [DefaultValue(typeof(Int16), "0")]
        public Int16 MinusIntegerDigit
        {
            get
            {
                return m_NumberBox.MinusIntegerDigit;
            }
            set
            {
                m_NumberBox.MinusIntegerDigit = value;
            }
        }


        /// <summary>
        /// ラベルに関連付けられたテキストを取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルに関連付けられたテキスト")]
        [DefaultValue(typeof(string), "")]
        public string LabelText
        {
            get
            {
                return m_LabelText.Text;
            }
            set
            {
                // Null is rejected, but an empty string is accepted and clears the caption.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
                m_LabelText.Text = value;
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置")]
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
        /// ラベルの配置をテキストボックスの上に表示を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルの配置をテキストボックスの上に表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabelTopAlign
        {
            get
            {
                return m_LabelTopAlign;
            }
            set
            {
                if (m_LabelTopAlign != value)
                {
                    m_LabelTopAlign = value;
                    m_LabelText.TopAlign = m_LabelTopAlign;

                    // Stacking makes the label follow the box's text-length setting, so both span
                    // the same width. Setting this back to false leaves the copied length in the
                    // label.
                    if (m_LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_NumberBox.MaxTextLength;
                    }

                    // レイアウトを更新します。
                    UpdateLayout();
                }
            }
        }
        /// <summary>
        /// 入力制限文字数を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力制限文字数")]
        [DefaultValue(typeof(int), "20")]
        public int LimitLength
        {
            get
            {
                // This is the number of characters that can be typed (the box's MaxLength).
                // MaxTextLength is the separate display width in half-width characters.
                return m_NumberBox.MaxLength;
            }

            set
            {
                m_NumberBox.MaxLength = value;
            }
        }

        /// <summary>
        /// ラベルに表示可能なテキスト文字数（半角ベース）を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get
            {
                return m_LabelText.MaxTextLength;
            }
            set
            {
                // ラベルの配置をテキストボックスの上に表示の時は、
                // 無視します。テキストボックスの長さによって制限されます。
                if (LabelTopAlign == false)
                {
                    // The accepted range is 0 through 128 inclusive: 128 is stored, and 129 or -1
                    // throws TormetoArgumentException.
                    if (value < 0 ||
                        value > 128)
                    {
                        throw new TormetoArgumentException();
                    }
                    // An unchanged value does not trigger a layout pass.
                    if (m_LabelText.MaxTextLength != value)
                    {
                        m_LabelText.MaxTextLength = value;
                        // レイアウト更新
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// 入力可能な最大値を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("入力可能な最大値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MaxLimit
        {
            get
            {
                return m_NumberBox.MaxLimit;
            }
            set
            {
                m_NumberBox.MaxLimit = value;
            }
        }

        /// <summary>
        /// テキストボックスに表示可能な文字数を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスに表示可能な文字数(半角ベース)")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get
            {
                return m_NumberBox.MaxTextLength;
            }
            set
            {
                // Only a real change resizes anything. For example, setting 30 when stacked also
                // sets the label's MaxTextLength to 30 before the layout runs.
                if (m_NumberBox.MaxTextLength != value)
                {
                    m_NumberBox.MaxTextLength = value;
                    if (LabelTopAlign == true)
                    {
                        m_LabelText.MaxTextLength = m_NumberBox.MaxTextLength;
                    }

                    // レイアウト更新
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な最小値を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("入力可能な最小値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MinLimit
        {
            get
            {
                return m_NumberBox.MinLimit;
            }

            set
            {
                m_NumberBox.MinLimit = value;
            }
        }

        /// <summary>
        /// テキストボックスのテキストが読み取り専用かどうかを示す値を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスのテキストが読み取り専用かどうかを示す値")]
        [DefaultValue(typeof(bool), "false")]
        public bool ReadOnly
        {
            get
            {
                return m_NumberBox.ReadOnly;
            }
            set
            {
                m_NumberBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// テキストボックスで現在選択されているテキストを示す値を取得/設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスで現在選択されているテキストを示す値")]
        [DefaultValue(typeof(string), "")]
        [Browsable(false)]
        public string SelectedText
        {
            get
            {
                return m_NumberBox.SelectedText;
            }
            set
            {
                m_NumberBox.SelectedText = value;
            }
        }

        /// <summary>
        /// テキストボックスで現在選択されているテキストの長さ
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスで現在選択されているテキスト文字数")]
        [DefaultValue(typeof(int), "0")]
        [Browsable(false)]
        public int SelectionLength
        {
            get
            {
                return m_NumberBox.SelectionLength;
            }
            set
            {
                m_NumberBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// テキストボックスで選択されているテキストの開始点を取得/設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスで選択されているテキストの開始点")]
        [DefaultValue(typeof(int), "0")]
        [Browsable(false)]
        public int SelectionStart
        {
            get
            {
                return m_NumberBox.SelectionStart;
            }
            set
            {
                m_NumberBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// テキストボックスに関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスに関連付けられたテキスト")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(string), "")]
        [Browsable(true)]
        public override string Text
        {
            // Reads and writes the box's text directly. If the box reports the change through
            // TextChanged, NumberBoxTextChanged raises it again and may tick the check box.
            get
            {
                return m_NumberBox.Text;
            }
            set
            {
                m_NumberBox.Text = value;
            }
        }

        /// <summary>
        /// テキストの配置を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスの配置")]
        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return m_NumberBox.TextAlign;
            }
            set
            {
                m_NumberBox.TextAlign = value;
            }
        }

        /// <summary>
        /// テキストを表示する際に使用される背景色
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスのテキストを表示するのに使用される背景色")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            get
            {
                return m_NumberBox.BackColor;
            }
            set
            {
                m_NumberBox.BackColor = value;
            }
        }

        /// <summary>
        /// テキストボックスに入力されているテキストの長さを返します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスに入力されているテキストの長さ")]
        [Browsable(false)]
        public int TextLength
        {
            get
            {
                return m_NumberBox.TextLength;
            }
        }

        /// <summary>
        /// チェックボックスを表示するのかどうかを取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("このコントロールにチェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get
            {
                return m_CheckVisible;
            }
            set
            {
                // Equal values return early, so the check box is never created twice or disposed
                // twice.
                if (m_CheckVisible != value)
                {
                    m_CheckVisible = value;
                    if (m_CheckVisible)
                    {
                        // Layout is suspended while the new child is configured and added, to
                        // avoid intermediate layout passes.
                        SuspendLayout();
                        m_CheckBox = new TormetoCheckBox();
                        // 
                        // m_CheckBox
                        // 
                        m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        // The check box is a fixed 21x20 box at the origin. UpdateLayout uses its
                        // width as the offset that pushes the label and the number box to the
                        // right.
                        m_CheckBox.MaxTextLength = 3;
                        m_CheckBox.Name = "m_CheckBox";
                        m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        m_CheckBox.TabIndex = 0;
                        // With TabStop false, tabbing skips the check box. It is changed by
                        // clicking it or the label, or by typing in the box.
                        m_CheckBox.TabStop = false;
                        m_CheckBox.Text = "";
                        m_CheckBox.UseVisualStyleBackColor = true;
                        // The handler raises this control's CheckedChanged so that subscribers see
                        // the composite control as sender.
                        m_CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);

                        // The stored m_Checked is applied only before the handle exists. A check
                        // box shown later at run time starts in its own default state.
                        if (!IsHandleCreated)
                        {   // Checkedプロパティの値がある場合は反映する
                            m_CheckBox.Checked = m_Checked;
                        }

                        Controls.Add(m_CheckBox);
                        // ResumeLayout(false) skips an immediate layout; UpdateLayout below
                        // positions everything explicitly.
                        ResumeLayout(false);
                    }
                    else
                    {
                        if (m_CheckBox != null)
                        {
                            SuspendLayout();
                            Controls.Remove(m_CheckBox);
                            // The disposed box loses its checked state. From here on the Checked
                            // getter returns false, and showing the box again creates a new one.
                            m_CheckBox.Dispose();
                            m_CheckBox = null;
                            ResumeLayout(false);
                        }
                    }
                    // レイアウト更新
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // Without a check box the getter returns false, even if a true value was assigned
                // and stored in m_Checked.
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
                // Stored first so that the value can seed a check box created later, before the
                // handle exists.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }
        #endregion

        #region "ISmallLabeledTextBox"
        /// <summary>
        /// System.Windows.Forms.Control.ImeModeプロパティ
        /// </summary>
        [Category("PCA動作")]
        [DefaultValue(typeof(ImeMode), "Disable")]
        public new ImeMode ImeMode
        {
            // The box's IME mode is set to Disable in the constructor, which matches the
            // DefaultValue declared here.
            get
            {
                return m_NumberBox.ImeMode;
            }
            set
            {
                m_NumberBox.ImeMode = value;
            }
        }

        /// <summary>
        /// System.Windows.Forms.Control.Marginプロパティ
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
        #endregion

        #region "ISizeUnitControl"
        /// <summary>
        /// System.Windows.Forms.Control.Size プロパティ
        /// </summary>
        [Category("PCA配置")]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With automatic sizing, only the width is passed on. Once layout is active, the
                // resulting OnSizeChanged runs UpdateLayout, which sets Width back to the number
                // box's right edge.
                if (AutoTextSize == true)
                {
                    this.Width = value.Width;
                }
                else
                {
                    // Because Size and Height hide the base members with new, callers holding a
                    // Control or UserControl reference bypass these setters and reach the base
                    // ones directly.
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// System.Windows.Forms.Control.Height プロパティ
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (AutoTextSize == true)
                {   // 自動判別の場合は無視します。
                    // The height is derived from the children in UpdateLayout, so any value
                    // assigned here is dropped.
                    return;
                }
                else
                {
                    base.Height = value;
                }
            }
        }
        #endregion

        #region "ISmallLabeledTextTextBoxControl"
        /// <summary>
        /// テキストが変更されているかどうかを取得します。
        /// </summary>
        [Browsable(false)]
        public bool IsTextModified
        {
            get
            {
                return m_NumberBox.IsTextModified;
            }
        }

        /// <summary>
        /// F8キーまたは演算子キー押下で電卓を表示
        /// </summary>
        [Category("PCA動作")]
        [Description("F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool ShowCalculator
        {
            get
            {
                return m_NumberBox.ShowCalculator;
            }
            set
            {
                m_NumberBox.ShowCalculator = value;
            }
        }

        /// <summary>
        /// エラー状態が有効かどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabled
        {
            get
            {
                return m_ErrorEnabled;
            }
            set
            {
                m_ErrorEnabled = value;
                if (m_ErrorEnabled)
                {
                    // Negative padding pulls the icon 18 pixels in toward the label, so it
                    // overlaps the label's right side instead of sitting outside the control.
                    m_ErrorProvider.SetIconPadding(m_LabelText, -18);
                    // Uses ErrorText as it is at this moment; later changes to ErrorText are not
                    // pushed to the provider.
                    m_ErrorProvider.SetError(m_LabelText, ErrorText);
                }
                else
                {
                    // An empty message removes the icon. ErrorText itself is kept for the next
                    // time errors are enabled.
                    m_ErrorProvider.SetError(m_LabelText, "");
                }
            }
        }

        /// <summary>
        /// エラー状態に関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string ErrorText
        {
            get
            {
                return m_ErrorText;
            }
            set
            {
                m_ErrorText = value;
            }
        }

        /// <summary>
        /// 検証に失敗したテキストを自動的に元に戻すかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("検証に失敗したテキストを自動的に元に戻すかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool AutoRestore
        {
            get
            {
                return m_NumberBox.AutoRestore;
            }
            set
            {
                m_NumberBox.AutoRestore = value;
            }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうかを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get
            {
                return m_HelpEnabled;
            }
            set
            {
                // Acting only on a change means an enabled button is not added twice and a missing
                // button is not removed.
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    if (m_HelpEnabled)
                    {
                        // An existing instance is reused. After disabling, the field is null, so
                        // enabling again creates a fresh button.
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // The current id and client process are copied in, because values assigned
                        // while the button did not exist were only stored in the fields.
                        m_HelpButton.ContentsId = HelpContentsId;
                        m_HelpButton.ClientProcess = ClientProcess;
                        // Added to the label's Controls, so UpdateHelpButtonLayout positions it
                        // relative to the label.
                        m_LabelText.Controls.Add(m_HelpButton);
                        // Before the handle exists this call does nothing; OnHandleCreated later
                        // runs UpdateLayout, which places the button.
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        // Removed before disposal so that the label no longer holds a disposed
                        // child.
                        m_LabelText.Controls.Remove(m_HelpButton);
                        m_HelpButton.Dispose();
                        m_HelpButton = null;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプコンテンツのIdを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue(typeof(string), "")]
        public string HelpContentsId
        {
            get
            {
                return m_HelpContentsId;
            }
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
        /// 管理ツールクライアント プロセス オブジェクトを設定します。
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get
            {
                return m_ClientProcess;
            }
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
        [Category("PCA表示")]
        [Description("見出しラベルのテキスト色を取得または設定します。")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color LabelForeColor
        {
            get { return m_LabelText.ForeColor; }
            set { m_LabelText.ForeColor = value; }
        }

        /// <summary>
        /// ロック状況を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ロック状況")]
        [System.ComponentModel.DefaultValue(typeof(bool), "false")]
        public bool ValueLocked
        {
            get
            {
                return m_NumberBox.ValueLocked;
            }
            set
            {
                m_NumberBox.ValueLocked = value;
            }
        }

        /// <summary>
        /// ロック文字列を取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ロック文字列")]
        [System.ComponentModel.DefaultValue(typeof(string), "*")]
        public string LockText
        {
            get
            {
                return m_NumberBox.LockText;
            }
            set
            {
                m_NumberBox.LockText = value;
            }
        }
        #endregion

        #region "AutoTextSize"

        /// <summary>
        /// OnHendleCreated
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The size unit can only be measured once a handle exists. Every earlier UpdateLayout
            // call was a no-op, so the layout is run now.
            m_SizeUnit = new ControlSizeUnit(this);
            UpdateLayout();
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Recalculates once the control is loaded, after designer-assigned properties have all
            // been applied.
            UpdateLayout();
        }

        /// <summary>
        /// OnFontChanged
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A font change alters the child heights and widths, so positions and the overall size
            // are derived again.
            UpdateLayout();
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // UpdateLayout can set Width and Height here, which raises SizeChanged again. The
            // second pass computes the same values, so the size stops changing.
            UpdateLayout();
        }

        #endregion
        #region "TormetoNumberBoxイベント処理"
        /// <summary>
        /// TormetoNumberBoxのF8Pressイベント処理
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxF8Press(object sender, EventArgs e)
        {
            // Raised again with this control as sender instead of the inner box, so handlers see
            // the composite control.
            if (F8Press != null)
            {   // 別名で呼びます
                F8Press(this, e);
            }
        }

        /// <summary>
        /// TormetoNumberBoxのLeaveAutoNextイベント処理
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxLeaveAutoNext(object sender, EventArgs e)
        {
            if (LeaveAutoNext != null)
            {   // 本クラスのイベントを発生させます
                LeaveAutoNext(this, e);
            }
        }

        /// <summary>
        /// TormetoNumberBoxのLeavePreviousイベント処理
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxLeaveAutoPrevious(object sender, EventArgs e)
        {
            if (LeaveAutoPrevious != null)
            {   // 本クラスのイベントを発生させます
                LeaveAutoPrevious(this, e);
            }
        }

        /// <summary>
        /// TormetoNumberBoxのReturnPressイベント処理
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxReturnPress(object sender, EventArgs e)
        {
            if (ReturnPress != null)
            {
                ReturnPress(this, e);
            }
        }

        /// <summary>
        /// TormetoNumberBoxのTextChangedイベント処理
        /// （別名でイベント発生）
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxTextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null)
            {   // 別名で呼びます
                TextChanged(this, e);
            }
            // Any text change ticks a visible check box, whether typed or assigned. A change never
            // clears the tick.
            if (m_CheckVisible && m_CheckBox != null && !m_CheckBox.Checked)
            {
                m_CheckBox.Checked = true;
            }
        }

        /// <summary>
        /// TormetoNumberBoxのClickイベント処理
        /// </summary>
        /// <param name="sender">イベントソースの参照</param>
        /// <param name="e">イベント情報</param>
        private void NumberBoxClick(object sender, EventArgs e)
        {
            if (this.Click != null)
            {   // 別名で呼びます
                Click(this, e);
            }
        }

        /// <summary>
        /// Pressing on the caption moves input to the number box, so the label acts like part of
        /// the field.
        /// </summary>
        private void LabelText_MouseDown(object sender, MouseEventArgs e)
        {
            // Skipped when the box is disabled or already focused, so that a click on the label
            // does not reset an existing caret or selection.
            if (m_NumberBox.Enabled && !m_NumberBox.Focused)
            {
                // 値選択
                if (m_NumberBox.ClickSelectAll == true &&
                    0 < m_NumberBox.Text.Length)
                { m_NumberBox.SelectAll(); }

                // SelectAll runs before Focus, so the selection is in place when the box receives
                // focus. Empty text skips the selection.
                m_NumberBox.Focus();
            }
        }


        private void LabelText_Click(object sender, EventArgs e)
        {
            // m_CheckVisible is true only after the setter has created m_CheckBox, so the check
            // box exists when this runs. Each click flips its state.
            if (m_CheckVisible)
            {
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking m_CheckBox guards against events that arrive after the box has been
            // released.
            if (m_CheckBox != null && CheckedChanged != null)
            {   // 別名で呼びます
                CheckedChanged(this, e);
            }
        }
        #endregion

        #region "TormetoNumberBoxメソッド代理処理"
        /// <summary>
        ///  選択されたテキストをクリップボードにコピーします。 
        /// </summary>
        public void Copy()
        {
            // Copy, Cut, Paste and Clear act only on the number box; the label text is never
            // affected.
            m_NumberBox.Copy();
        }

        /// <summary>
        /// 選択されたテキストをクリップボードにコピーし、コントロールにあるそのテキストの内容を消去します。
        /// </summary>
        public void Cut()
        {
            m_NumberBox.Cut();
        }

        /// <summary>
        /// テキストボックスのテキストを消去します。
        /// </summary>
        public void Clear()
        {
            // 値をクリアします。
            m_NumberBox.Clear();
        }

        /// <summary>
        /// テキストボックスの現在の選択をクリップボードのデータと置き換えます。 
        /// </summary>
        public void Paste()
        {
            m_NumberBox.Paste();
        }

        /// <summary>
        /// テキストを退避
        /// </summary>
        public void BackupText()
        {
            // BackupText and RestoreText pass straight to the box, which keeps the saved text.
            m_NumberBox.BackupText();
        }

        /// <summary>
        /// テキストを退避復元
        /// </summary>
        public void RestoreText()
        {
            m_NumberBox.RestoreText();
        }

        /// <summary>
        /// キーイベントに関わらず手動で入力を確定時に使用
        /// </summary>
        public void Complete()
        {
            // Lets code commit the current input without a Return or arrow key, for example before
            // reading Text from a button handler.
            m_NumberBox.Complete();
        }
        #endregion

        #region "AutoTextSize"
        /// <summary>
        /// レイアウト更新
        /// </summary>
        private void UpdateLayout()
        {
            // No size unit before the handle exists, so positions from the designer stay in place
            // until then.
            if (m_SizeUnit == null)
                return;

            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
                return;

            // With manual sizing, child positions and the control's size are left untouched, and
            // only the help button is re-placed inside the label.
            if (!AutoTextSize)
            {
                UpdateHelpButtonLayout();
                return;
            }

            // The horizontal shift for the label and the box: 0 with no check box, or the check
            // box's width (21 as created) when it is shown.
            int offsetX = 0;
            if (CheckVisible && m_CheckBox != null)
            {
                m_CheckBox.Top = 0;
                m_CheckBox.Left = 0;
                offsetX = m_CheckBox.Width;
            }
            // ラベルをボックスの上に表示する
            if (LabelTopAlign)
            {
                m_LabelText.Top = 0;
                m_LabelText.Left = offsetX;
                // The box starts directly below the label.
                m_NumberBox.Top = m_LabelText.Height;
                m_NumberBox.Left = offsetX;
                // base.Height is used because this class's own Height setter ignores values while
                // AutoTextSize is true.
                base.Height = m_LabelText.Height + m_NumberBox.Height;
                // The label's width does not count here. For example, offsetX 21 with a 119-wide
                // box gives a width of 140; the label's length was synced to the box's
                // MaxTextLength.
                this.Width = m_NumberBox.Right;
            }
            // ラベルの右に表示する
            else
            {
                // Side by side, the control is as tall as the box, whatever the label's height.
                int height = m_NumberBox.Height;
                m_LabelText.Top = 0;
                m_LabelText.Left = offsetX;
                m_NumberBox.Top = 0;
                // The box begins where the label ends. For example, check box 21 and label 113 put
                // the label at 21 and the box at 134; a 119-wide box then gives a total width of
                // 253.
                m_NumberBox.Left = m_LabelText.Left + m_LabelText.Width;
                base.Height = height;
                this.Width = m_NumberBox.Right;
            }

            // The label's size may have changed above, so the help button is re-placed after the
            // children are positioned.
            UpdateHelpButtonLayout();
        }

        /// <summary>
        /// ヘルプボタンレイアウト更新
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            // Same guards as UpdateLayout, because the HelpEnabled setter calls this directly,
            // possibly before the handle exists.
            if (m_SizeUnit == null)
                return;

            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
                return;

            // ヘルプボタンが有効なら配置
            if (m_HelpButton != null && HelpEnabled == true)
            {
                // Square button two pixels smaller than the unit height. For example,
                // ControlHeight 20 gives an 18x18 button.
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                // Centred vertically in the label: a 20-high label with an 18-high button gives
                // top 1.
                m_HelpButton.Top = (m_LabelText.Height - m_HelpButton.Height) / 2;
                // Right-aligned with a 1-pixel gap: a 113-wide label with an 18-wide button gives
                // left 94.
                m_HelpButton.Left = m_LabelText.Width - m_HelpButton.Width - 1;
            }
        }
        #endregion
    }
}
