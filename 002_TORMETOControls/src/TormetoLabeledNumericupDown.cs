/*
 * Combines a caption label, a numeric spin box, an optional check box and an optional help button
 * into one control. Most spin-box and label settings are exposed as pass-through properties.
 * Layout is computed in UpdateLayout, which does nothing until OnHandleCreated has built the
 * ControlSizeUnit. After that it runs again on load, on font or size change, and whenever a
 * property that affects geometry changes. The check box and help button are created and disposed
 * on demand, while Checked, HelpContentsId and ClientProcess keep their values in fields so those
 * parts can be seeded when they appear. Events from the inner spin box and check box are re-raised
 * with this control as sender, and entering a value or clicking the label can tick the check box,
 * which through InputEnabledAsChecked can switch input on or off.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TORMETO.BaseFramework;
using System.Drawing.Design;

namespace TORMETO.Controls
{
    /// <summary>
    /// The label and spin box exist for the control's whole life, while the check box exists only
    /// while CheckVisible is true and the help button only while HelpEnabled is true.
    /// </summary>
    [ToolboxBitmap(typeof(NumericUpDown))]
    public class TormetoLabeledNumericUpDown : UserControl
    {
        private IContainer components;
        private TormetoLabel m_LabelText;
        private TormetoNumericUpDown m_NumericUpDown;

        /// <summary>
        /// Created in OnHandleCreated; while it is null, UpdateLayout and UpdateHelpButtonLayout
        /// return without moving anything, so before the handle exists the designer positions
        /// stand.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;     // 自動調整用サイズ計算ユーティリティ
        private bool m_AutoTextSize = true;     // コンポーネントサイズ自動調整
        private bool m_LabelTopAlign;           // ラベルを配置内容の上に表示

        private bool m_CheckVisible;            // チェックボックス表示状態
        private TormetoCheckBox m_CheckBox;          // コンポーネントにチェック表示
        /// <summary>
        /// Holds the value last assigned through Checked even when no check box exists; user clicks
        /// on the box do not update it.
        /// </summary>
        private bool m_Checked;                 // チェックボックス初期状態
        private bool m_InputEnabledAsChecked;   // チェック状態で入力を有効化

        private bool m_HelpEnabled;
        /// <summary>
        /// Parented to the label rather than to this control, so it is positioned in label
        /// coordinates and is not part of this control's Controls collection.
        /// </summary>
        private TormetoHelpButton m_HelpButton;
        /// <summary>
        /// Stored here so that a help button created later by HelpEnabled can be given it.
        /// </summary>
        private string m_HelpContentsId = string.Empty;
        private IClientProcess m_ClientProcess;

        /// <summary>
        /// Valueプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Valueプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler ValueChanged;

        /// <summary>
        /// NumericUpDownのTextプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("NumericUpDownのTextプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler NumericTextChanged;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Checkedプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// After the designer setup, the label's colors, border and gradient are taken from
        /// DefaultLabelStyle. The spin box IME mode is changed from the designer's Off to Disable
        /// to match the ImeMode default, and Margin is zeroed to match its DefaultValue.
        /// </summary>
        public TormetoLabeledNumericUpDown()
        {
            this.InitializeComponent();

            m_LabelText.ForeColor = DefaultLabelStyle.ForeColor;
            m_LabelText.BackColor = DefaultLabelStyle.BackColor;
            m_LabelText.BorderStyle = DefaultLabelStyle.BorderStyle;
            m_LabelText.GradientMode = DefaultLabelStyle.GradientMode;
            m_LabelText.TopAlign = this.LabelTopAlign;

            m_NumericUpDown.ImeMode = ImeMode.Disable;
            this.Margin = new Padding(0);
        }

        /// <summary>
        /// Forwards to the spin box's Complete; this control adds nothing of its own.
        /// </summary>
        public void Complete()
        {
            m_NumericUpDown.Complete();
        }

        #region public プロパティ

        /// <summary>
        /// リターンキーの入力により自動的にフォーカスを移動するかどうかを示す値を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("リターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(true)]
        public bool AutoMoveFocus
        {
            get
            {
                return m_NumericUpDown.AutoMoveFocus;
            }
            set
            {
                m_NumericUpDown.AutoMoveFocus = value;
            }
        }

        /// <summary>
        /// コンポーネントサイズを自動的に調整するかどうかを示す値を取得または設定します
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(true)]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            // Layout is re-run only on a real change. With the value off, UpdateLayout refits only
            // the help button and leaves sizes to the Size and Height setters.
            set
            {
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 小数部の桁数
        /// </summary>
        [Category("PCAデータ")]
        [Description("小数部の桁数")]
        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get
            {
                return m_NumericUpDown.DecimalPlaces;
            }
            set
            {
                m_NumericUpDown.DecimalPlaces = value;
            }
        }

        /// <summary>
        ///  関連付けられているコントロールにフォーカスがあるかどうか
        /// </summary>
        public new bool Focused
        {
            get
            {
                // Looks only at direct children: the label, the spin box and, when shown, the
                // check box. The help button sits inside the label, so its focus is not counted
                // here.
                foreach (Control c in this.Controls)
                {
                    if (c.Focused)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 増分または減分する値
        /// </summary>
        [Category("PCAデータ")]
        [Description("増分または減分する値")]
        [DefaultValue(typeof(decimal), "1")]
        public decimal Increment
        {
            get
            {
                return m_NumericUpDown.Increment;
            }
            set
            {
                m_NumericUpDown.Increment = value;
            }
        }

        /// <summary>
        /// ラベルに含まれるテキスト
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルに関連付けられたテキストです。")]
        [DefaultValue("")]
        public string LabelText
        {
            get
            {
                return m_LabelText.Text;
            }
            set
            {
                // A null value is rejected with TormetoArgumentException; an empty string is
                // accepted.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
                else
                {
                    m_LabelText.Text = value;
                }
            }
        }

        /// <summary>
        /// ラベル内でのテキストの配置
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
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
        /// ラベルの配置を、上に表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルの配置をテキストボックスの上に表示")]
        [DefaultValue(false)]
        public bool LabelTopAlign
        {
            get
            {
                return m_LabelTopAlign;
            }
            set
            {
                // Switching to top alignment copies the spin box's MaxTextLength into the label,
                // so the label length and the computed control width follow that value. Switching
                // back keeps whatever length the label then has.
                if (m_LabelTopAlign != value)
                {
                    m_LabelTopAlign = value;
                    m_LabelText.TopAlign = m_LabelTopAlign;
                    if (m_LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_NumericUpDown.MaxTextLength;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("入力文字数制限")]
        [DefaultValue(0)]
        public int LimitLength
        {
            get
            {
                return m_NumericUpDown.LimitLength;
            }
            set
            {
                m_NumericUpDown.LimitLength = value;
            }
        }

        /// <summary>
        /// 表示可能なラベル文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(20)]
        public int MaxLabelLength
        {
            get
            {
                return m_LabelText.MaxTextLength;
            }
            set
            {
                // While LabelTopAlign is true the call is ignored entirely, with no range check,
                // because the label length is then tied to MaxTextLength. Otherwise 0 to 128
                // inclusive is accepted and anything else throws.
                if (!this.LabelTopAlign)
                {
                    if (value < 0 || 128 < value)
                        throw new TormetoArgumentException();
                    if (m_LabelText.MaxTextLength != value)
                    {
                        m_LabelText.MaxTextLength = value;
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// 最大値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("最大値を取得または設定します")]
        [DefaultValue(typeof(decimal), "100")]
        public decimal Maximum
        {
            get
            {
                return m_NumericUpDown.Maximum;
            }
            set
            {
                m_NumericUpDown.Maximum = value;
            }
        }

        /// <summary>
        /// 入力可能な文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(20)]
        public int MaxTextLength
        {
            get
            {
                return m_NumericUpDown.MaxTextLength;
            }
            set
            {
                // In top alignment the label length is kept equal to the new value. Layout is
                // re-run in either mode because the spin box's right edge sets the control width
                // when side by side.
                if (m_NumericUpDown.MaxTextLength != value)
                {
                    m_NumericUpDown.MaxTextLength = value;
                    if (LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_NumericUpDown.MaxTextLength;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 最小値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("最小値を取得または設定します")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Minimum
        {
            get
            {
                return m_NumericUpDown.Minimum;
            }
            set
            {
                m_NumericUpDown.Minimum = value;
            }
        }

        /// <summary>
        /// テキストボックスの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスの配置を取得または設定します。")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return m_NumericUpDown.TextAlign;
            }
            set
            {
                m_NumericUpDown.TextAlign = value;
            }
        }

        /// <summary>
        /// スピンボックスに割り当てる値を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("スピンボックスに割り当てる値を取得または設定します。")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Value
        {
            get
            {
                return m_NumericUpDown.Value;
            }
            set
            {
                m_NumericUpDown.Value = value;
            }
        }

        /// <summary>
        /// チェックボックスの表示可否
        /// </summary>
        [Category("PCA表示")]
        [Description("このコントロールにチェックボックスを表示するかどうか")]
        [DefaultValue(false)]
        public bool CheckVisible
        {
            get
            {
                return m_CheckVisible;
            }
            set
            {
                if (m_CheckVisible != value)
                {
                    m_CheckVisible = value;
                    // SuspendLayout and ResumeLayout(false) batch the child changes without an
                    // immediate layout pass. The UpdateLayout call at the end then puts the box at
                    // the left and shifts the label and spin box right by its width.
                    if (m_CheckVisible)
                    {
                        this.SuspendLayout();

                        // A new box is built every time it is shown: 21 by 20 at the top-left, out
                        // of the tab order, and wired to CheckBox_CheckedChanged.
                        this.m_CheckBox = new TormetoCheckBox();
                        this.m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        this.m_CheckBox.MaxTextLength = 3;
                        this.m_CheckBox.Name = "m_CheckBox";
                        this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        this.m_CheckBox.TabIndex = 0;
                        this.m_CheckBox.TabStop = false;
                        this.m_CheckBox.Text = "";
                        this.m_CheckBox.UseVisualStyleBackColor = true;
                        this.m_CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
                        if (!this.IsHandleCreated)
                        {
                            // Handle生成前にcheckboxのchangeイベントが発火しないよう初期値をセット
                            this.m_CheckBox.Checked = this.m_Checked;
                        }
                        this.Controls.Add(m_CheckBox);

                        this.ResumeLayout(false);
                    }
                    else if (m_CheckBox != null)
                    {
                        // Hiding removes and disposes the box. Checked then reads false until the
                        // box is shown again.
                        this.SuspendLayout();

                        this.Controls.Remove(m_CheckBox);
                        this.m_CheckBox.Dispose();
                        this.m_CheckBox = null;

                        this.ResumeLayout(false);
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// チェックボックスの状態
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(false)]
        public bool Checked
        {
            get
            {
                // Without a box this returns false even if true was assigned; the assigned value
                // waits in m_Checked for CheckVisible.
                if (m_CheckBox == null)
                {
                    return false;
                }
                return m_CheckBox.Checked;
            }
            set
            {
                // When a box exists the value goes straight to it, so its change event drives
                // CheckBox_CheckedChanged and the outward CheckedChanged.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// コンポーネント外部のマージン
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
        /// コンポーネントのサイズ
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
                // With AutoTextSize only the width is taken; the resulting size change re-runs
                // UpdateLayout, which writes its own computed width and height once layout is
                // active.
                if (AutoTextSize)
                {
                    this.Width = value.Width;
                }
                else
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// コンポーネントの高さ
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Ignored while AutoTextSize is true, which is why UpdateLayout writes base.Height
                // directly.
                if (!AutoTextSize)
                {
                    base.Height = value;
                }
            }
        }

        /// <summary>
        /// IMEオンオフモード
        /// </summary>
        [Category("PCA動作")]
        [DefaultValue(ImeMode.Disable)]
        public new ImeMode ImeMode
        {
            get
            {
                return m_NumericUpDown.ImeMode;
            }
            set
            {
                m_NumericUpDown.ImeMode = value;
            }
        }

        /// <summary>
        /// One provider per control; its icon is attached to the label, not to the spin box.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();
        private bool m_ErrorEnabled;
        private string m_ErrorText = string.Empty;
        /// <summary>
        ///  ラベルのエラー状態の有効/無効を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(false)]
        public bool ErrorEnabled
        {
            get
            {
                return m_ErrorEnabled;
            }
            set
            {
                // ErrorText is read only when this is set, so later changes to ErrorText show only
                // after ErrorEnabled is assigned again. Setting false clears the icon by giving an
                // empty error string.
                m_ErrorEnabled = value;
                if (m_ErrorEnabled)
                {
                    // エラーアイコンの表示位置を微調整
                    m_ErrorProvider.SetIconPadding(m_LabelText, -18);

                    // エラー表示
                    m_ErrorProvider.SetError(m_LabelText, ErrorText);
                }
                else
                {
                    m_ErrorProvider.SetError(m_LabelText, "");
                }
            }
        }

        /// <summary>
        ///  現在のエラー状態を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue("")]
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
        ///  入力コントロール(NumericUpDown)の状態 (Eable/Disable)
        /// </summary>
        [Category("PCA動作")]
        [Description("入力コントロールの状態（チェックボックスを除く）")]
        [DefaultValue(true)]
        public bool InputEnabled
        {
            get
            {
                return m_NumericUpDown.Enabled;
            }
            set
            {
                m_NumericUpDown.Enabled = value;
            }
        }

        /// <summary>
        ///  チェックボックスの状態で、コントロールの状態 (Eable/Disable) を切り替えるか
        /// </summary>
        [Category("PCA動作")]
        [Description("チェック状態に応じてコントロールの入力状態を切り替えるかどうか")]
        [DefaultValue(false)]
        public bool InputEnabledAsChecked
        {
            get
            {
                return m_InputEnabledAsChecked;
            }
            set
            {
                // Turning it on syncs input to Checked at once; with no check box Checked is
                // false, so input becomes disabled. Turning it off leaves the spin box's enabled
                // state unchanged.
                m_InputEnabledAsChecked = value;
                if (value)
                {
                    this.InputEnabled = this.Checked;
                }
            }
        }


        /// <summary>
        /// ヘルプボタンが表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(false)]
        public bool HelpEnabled
        {
            get
            {
                return m_HelpEnabled;
            }
            set
            {
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    // Each enable hands a button the stored ContentsId and ClientProcess before
                    // adding it to the label and placing it. Disabling disposes and nulls the
                    // button, so the next enable builds a new one.
                    if (m_HelpEnabled)
                    {
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        m_HelpButton.ContentsId = this.HelpContentsId;
                        m_HelpButton.ClientProcess = this.ClientProcess;
                        m_LabelText.Controls.Add(m_HelpButton);
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        m_LabelText.Controls.Remove(m_HelpButton);
                        m_HelpButton.Dispose();
                        m_HelpButton = null;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプコンテンツのIDを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue(typeof(bool), "")]
        public string HelpContentsId
        {
            get
            {
                return m_HelpContentsId;
            }
            set
            {
                // Kept even when no button exists so HelpEnabled can apply it later; an existing
                // button receives it at once.
                m_HelpContentsId = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// クライアントプロセス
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
                // Same pattern as HelpContentsId: stored for a future button and forwarded to an
                // existing one.
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        /// <summary>
        /// 内部のUpDownButtonの有効無効状態を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("内部のUpDownButtonの有効無効状態を取得または設定します。")]
        [DefaultValue(true)]
        public bool UpDownButtonEnabled
        {
            get
            {
                return m_NumericUpDown.UpDownButtonEnabled;
            }
            set
            {
                m_NumericUpDown.UpDownButtonEnabled = value;
            }
        }

        /// <summary>
        /// ラベルのForeColorを取得または設定します
        /// </summary>
        [Category("PCA表示")]
        [Description("見出しラベルのテキスト色を取得または設定します。")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color LabelForeColor
        {
            get { return this.m_LabelText.ForeColor; }
            set { this.m_LabelText.ForeColor = value; }
        }

        #endregion

        #region カスタムイベント

        /// <summary>
        /// スピンボックスの値が変更されたとき
        /// </summary>
        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // ValueChanged is raised first, and only then is the box ticked. Ticking runs
            // CheckBox_CheckedChanged, so subscribers see ValueChanged before CheckedChanged, and
            // with InputEnabledAsChecked the spin box is enabled.
            if (ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }
            if (m_CheckVisible)
            {
                if (m_CheckBox != null && m_CheckBox.Checked == false)
                {
                    // 値が入力されたらチェックボックスを選択状態にする
                    m_CheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// ラベルがクリックされたとき
        /// </summary>
        private void LabelText_MouseDown(object sender, MouseEventArgs e)
        {
            // Focus is moved only when input is enabled. When it is disabled this does nothing,
            // and LabelText_Click may then tick the box and focus the spin box itself.
            if (m_NumericUpDown.Enabled)
            {
                m_NumericUpDown.Focus();
            }
        }

        /// <summary>
        /// NumericUpDownのテキストが変更されたとき
        /// </summary>
        private void NumericUpDown_NumericTextChanged(object sender, EventArgs e)
        {
            if (NumericTextChanged != null)
            {
                this.NumericTextChanged(this, e);
            }
        }

        /// <summary>
        /// チェックボックスの状態が変更されたとき
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checked is read from the box itself, so InputEnabled mirrors the box's current state
            // rather than m_Checked.
            if (InputEnabledAsChecked)
            {
                InputEnabled = Checked;
            }
            // The outward event is raised only while a box exists.
            if (m_CheckBox != null && CheckedChanged != null)
            {
                this.CheckedChanged(this, e);
            }
        }

        /// <summary>
        ///  ラベルエリアがクリックされた時
        /// </summary>
        private void LabelText_Click(object sender, EventArgs e)
        {
            // A click anywhere on the label toggles the box. Example: with InputEnabledAsChecked
            // set and the box unticked, a click ticks it, CheckBox_CheckedChanged enables the spin
            // box, and focus moves to the spin box. Unticking disables input and leaves focus
            // where it is.
            if (m_CheckVisible)
            {
                this.m_CheckBox.Checked = !this.m_CheckBox.Checked;
                if (InputEnabledAsChecked && m_CheckBox.Checked && !m_NumericUpDown.Focused)
                {
                    m_NumericUpDown.Focus();
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// ハンドル生成後に行う処理
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The size utility is built from this control once its handle exists. This is the
            // first point at which UpdateLayout does any work.
            m_SizeUnit = new ControlSizeUnit(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// フォーム読込み時の処理
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs layout again when the control is loaded, so properties assigned between
            // construction and load are reflected.
            UpdateLayout();
        }

        /// <summary>
        /// Fontの変更時の処理
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Any size change re-runs layout, so with AutoTextSize the size snaps back to the
            // computed one. The Width and base.Height writes inside UpdateLayout raise this again,
            // and that pass writes the same numbers.
            base.OnSizeChanged(e);
            this.UpdateLayout();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // InputEnabled=Falseの場合に、チェックボックスにフォーカスを移動させる
            if (InputEnabledAsChecked && !InputEnabled && m_CheckBox != null && m_CheckBox.Enabled)
            {
                m_CheckBox.Focus();
            }
        }

        /// <summary>
        /// サイズとレイアウトの調整
        /// </summary>
        private void UpdateLayout()
        {
            // Returns until OnHandleCreated has built m_SizeUnit, and also while its base width
            // and height are both zero.
            if (m_SizeUnit == null)
            {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }
            // With AutoTextSize off, child positions and sizes are left as they are and only the
            // help button is refitted.
            if (!AutoTextSize)
            {
                UpdateHelpButtonLayout();
                return;
            }
            // Horizontal offset kept free for the check box: its width while shown, otherwise 0.
            int Left = 0;
            if (CheckVisible)
            {
                if (m_CheckBox != null)
                {
                    m_CheckBox.Top = 0;
                    m_CheckBox.Left = 0;
                    Left = m_CheckBox.Width;
                }
            }
            // Top alignment stacks the label over the spin box. Example: a 20-high label and a
            // 19-high spin box give a height of 39, and a 21-wide check box with a 119-wide label
            // gives a width of 140. The spin box width does not enter the width.
            if (LabelTopAlign)
            {
                m_LabelText.Top = 0;
                m_LabelText.Left = Left;

                m_NumericUpDown.Top = m_LabelText.Height;
                m_NumericUpDown.Left = Left;

                // サイズを調整
                base.Height = m_LabelText.Height + m_NumericUpDown.Height;
                this.Width = m_LabelText.Width + Left;
            }
            else
            {
                // Side by side, the whole control takes a single row height from m_SizeUnit, and
                // the label is stretched to it. Example: with a 21-wide check box and a 119-wide
                // label, the spin box starts at 140, and a 119-wide spin box makes the width 259.
                int Height = m_SizeUnit.ControlHeight;

                m_LabelText.Top = 0;
                m_LabelText.Left = Left;
                m_LabelText.Height = Height;

                m_NumericUpDown.Top = 0;
                m_NumericUpDown.Left = m_LabelText.Right;

                // サイズを調整
                base.Height = Height;
                this.Width = m_NumericUpDown.Right;
            }

            UpdateHelpButtonLayout();
        }

        /// <summary>
        /// ヘルプボタンのレイアウトを調整
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }
            // Same guards as UpdateLayout, so this is safe to call from HelpEnabled before the
            // handle exists.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }
            if (m_HelpButton != null && this.HelpEnabled)
            {
                // The button is a square two pixels smaller than the row height, centered
                // vertically in the label and one pixel in from its right edge. Example:
                // ControlHeight 20 and a 119 by 20 label give an 18 by 18 button at Top 1 and Left
                // 100.
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (m_LabelText.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = m_LabelText.Width - m_HelpButton.Width - 1;
            }
        }


        /// <summary>
        /// クリーンアップを行います。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. Child controls, including a shown
            // check box and the help button inside the label, are disposed by the base class
            // through the Controls collections.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_NumericUpDown = new TormetoNumericUpDown();
            this.m_LabelText = new TormetoLabel();
            ((ISupportInitialize)(this.m_NumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_NumericUpDown
            // 
            this.m_NumericUpDown.ImeMode = ImeMode.Off;
            this.m_NumericUpDown.Location = new System.Drawing.Point(146, 0);
            this.m_NumericUpDown.Name = "m_NumericUpDown";
            this.m_NumericUpDown.Size = new System.Drawing.Size(119, 19);
            this.m_NumericUpDown.TabIndex = 2;
            this.m_NumericUpDown.ValueChanged += new EventHandler(this.NumericUpDown_ValueChanged);
            this.m_NumericUpDown.NumericTextChanged += new EventHandler(this.NumericUpDown_NumericTextChanged);
            // 
            // m_LabelText
            // 
            this.m_LabelText.Location = new System.Drawing.Point(0, 0);
            this.m_LabelText.Name = "m_LabelText";
            this.m_LabelText.Size = new System.Drawing.Size(119, 20);
            this.m_LabelText.TabIndex = 1;
            this.m_LabelText.Text = "NumericUpDown";
            this.m_LabelText.UseDisabledColor = false;

            this.m_LabelText.Click += new System.EventHandler(this.LabelText_Click);
            this.m_LabelText.MouseDown += new MouseEventHandler(LabelText_MouseDown);

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;

            this.Controls.Add(m_NumericUpDown);
            this.Controls.Add(m_LabelText);
            this.Name = "TormetoLabeledNumericUpDown";
            this.Size = new System.Drawing.Size(293, 22);
            ((ISupportInitialize)(this.m_NumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
