/*
 * Builds a composite WinForms input for a code value: a TormetoTextBox for the code, a refer
 * button beside it, a name area painted by hand, and a heading that is either the group box
 * caption or a side label, plus an optional check box and help button. Most properties either pass
 * straight through to the inner text box or store a field and call UpdateLayout. UpdateLayout does
 * nothing until OnHandleCreated has created the ControlSizeUnit and that unit reports a nonzero
 * base size. After that it picks one of four layouts and, when AutoTextSize is on, resizes the
 * control to fit. Events from the inner text box are raised again as this control's events. Refer
 * requests from a click, from F8 on either child and from IReferableControl all meet in
 * OnClickReferButton. Backup, restore and validation keep the painted name in step with the code,
 * and use NameTextWithEmptyCode whenever the code is empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// コード文字列ボックスのユーザー コントロールを表します。
    /// </summary>
    [ToolboxBitmap(typeof(UserControl))]
    [DefaultEvent("ClickReferButton")]
    public class TormetoCodeSet : UserControl, ILabeledLine, IAutoTopMargin, IReferableControl
    {
        #region フィールド

        /// <summary>
        /// GroupCodeSet is docked to fill this control. While the group box or labeled-line layout
        /// is active, it holds the label, code box, refer button and name label as children.
        /// SetGroupVisible moves those four controls between it and this control.
        /// </summary>
        private TormetoGroupBox GroupCodeSet;
        private TormetoTextBox TextCode;
        private TormetoLabel LabelText;
        private TormetoLabel LabelName;
        private TormetoRefButton ButtonRefer;
        private TormetoCheckBox CheckInput;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// DefaultCodeLength is applied to TextCode.MaxTextLength in the constructor. It matches
        /// the designer default of 4 declared on MaxCodeLength.
        /// </summary>
        private const int DefaultCodeLength = 4;
        /// <summary>
        /// DefaultNameLength and DefaultLabelLength seed m_NameLength and m_LabelLength. They match
        /// the designer default of 20 on MaxNameLength and MaxLabelLength.
        /// </summary>
        private const int DefaultNameLength = 20;
        private const int DefaultLabelLength = 20;

        // サイズ計算単位
        private ControlSizeUnit m_SizeUnit = null;

        #region 定数で初期化するフィールド
        /// <summary>
        /// The value 0 is meaningful here: every layout then gives LabelName a width of 0 and
        /// widens the code box instead.
        /// </summary>
        private int m_NameLength = DefaultNameLength;
        private int m_LabelLength = DefaultLabelLength;
        private bool m_AutoTextSize = true;
        private bool m_GroupBoxVisible = true;
        private bool m_F8EventSupport = true;
        /// <summary>
        /// This is the text drawn into LabelName by LabelName_Paint. The label's own Text property
        /// is not used to show the name.
        /// </summary>
        private string m_NameText = string.Empty;
        /// <summary>
        /// The error icon is only ever attached to LabelText, so it belongs to the heading label
        /// and not to the code box.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();
        private string m_ErrorText = string.Empty;
        private bool m_ReferButtonVisible = true;
        /// <summary>
        /// Holds the name that pairs with the code text saved by BackupCodeText or by the text
        /// box's TextBackuped event. RestoreCodeText and TextCode_TextRestored write it back into
        /// NameText.
        /// </summary>
        private string m_BackupNameText = string.Empty;
        /// <summary>
        /// Never null, because the NameTextWithEmptyCode setter turns null into an empty string.
        /// </summary>
        private string m_NameTextWithEmptyCode = string.Empty;
        private string m_HelpContentsId = string.Empty;
        /// <summary>
        /// Only reported through AutoTopMargin while LabeledLineVisible is true.
        /// </summary>
        private bool m_AutoTopMargin = true;
        #endregion

        #region 既定値で初期化するフィールド
        // ラベルをコントロール上部に配置するかどうか
        private bool m_LabelTopAlign = false;
        // 名称表示領域のテキスト配置
        private CodeSetTextAlignment m_NameTextAlignment = CodeSetTextAlignment.Left;
        // チェックボックスを表示するかどうか
        private bool m_CheckVisible = false;
        /// <summary>
        /// Backs LabeledLineVisible. While it is true, m_GroupBoxVisible is kept false and the
        /// children still live inside GroupCodeSet.
        /// </summary>
        private bool m_LabeledLineVisible = false;
        // チェック状態
        private bool m_Checked = false;
        // IMEモード
        private ImeMode m_ImeMode = ImeMode.NoControl;
        // IMEモードをコード部の初期値とすると1回のみ設定するために使用するフラグ
        private bool m_ImeInitFlag = false;
        /// <summary>
        /// Read only by LabelName_Paint, so changing it only needs a repaint of LabelName.
        /// </summary>
        private bool m_NameLabelBorder = false;
        // エラー状態が有効かどうか
        private bool m_ErrorEnabled = false;
        // 参照ボタンが開かれている状態かどうか
        private bool m_RefOpenning = false;
        /// <summary>
        /// The help button is created when HelpEnabled turns on and disposed when it turns off.
        /// m_ClientProcess and the help contents id are kept in fields so that a newly created
        /// button can receive them.
        /// </summary>
        private bool m_HelpEnabled = false;
        private TormetoHelpButton m_HelpButton = null;
        private IClientProcess m_ClientProcess = null;
        #endregion

        #endregion

        #region イベント

        #region デザイナから使用するイベント
        /// <summary>
        /// 参照ボタンがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("参照ボタンがクリックされたときに発生します。")]
        public event EventHandler ClickReferButton;

        /// <summary>
        /// 参照ボタンがクリックされたときに発生します。（フラグ付き）
        /// </summary>
        [Category("TORMETO")]
        [Description("参照ボタンがクリックされたときに発生します。（フラグ付き）")]
        public event EventHandler<System.ComponentModel.CancelEventArgs> ClickReferButton2;

        /// <summary>
        /// コード文字列が変更された場合に発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列が変更された場合に発生します。")]
        public event EventHandler CodeTextChanged;

        /// <summary>
        /// コード文字列テキストボックスが入力されると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列テキストボックスが入力されると発生します。")]
        public event EventHandler CodeTextEnter;

        /// <summary>
        /// コード文字列テキストボックスがコントロールを離れると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列テキストボックスがコントロールを離れると発生します。")]
        public event EventHandler CodeTextLeave;

        /// <summary>
        /// コード文字列テキストボックスが検証を行っているときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列テキストボックスが検証を行っているときに発生します。")]
        public event CancelEventHandler CodeTextValidating;

        /// <summary>
        /// コード文字列テキストボックスの検証が終了すると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列テキストボックスの検証が終了すると発生します。")]
        public event EventHandler CodeTextValidated;

        /// <summary>
        /// リターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生します。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// リターンキーが押されたときに発生します。（フラグ付き）
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生します。（フラグ付き）")]
        public event EventHandler<CancelEventArgs> ReturnPress2;

        /// <summary>
        /// チェック状態が変更されるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("CheckedChangedプロパティが変更されるときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        #endregion

        #region デザイナから使用しないイベント

        /// <summary>
        /// コード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。
        /// </summary>
        [Category("TORMETO")]
        [Description("コード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。")]
        public event EventHandler<ValidatingEventArgs> CodeTextValidating2;

        /// <summary>ドラッグした際に発生。</summary>
        internal event EventHandler<DragEventArgs> TextCodeDragDrop;

        /// <summary>入力キーを押した際に発生。</summary>
        internal event EventHandler<KeyPressEventArgs> TextCodeKeyPress;

        #endregion

        #endregion

        #region プロパティ

        /// <summary>
        /// 参照ボタンを取得します。
        /// </summary>
        [Browsable(false)]
        public Control ReferButton
        {
            // Exposes the inner button only as a Control. AdjustTextCodeWidth repositions the
            // button through this property.
            get { return ButtonRefer; }
        }
        /// <summary>
        /// 入力可能なコード文字数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能なコード文字数（半角ベース）\nコード入力テキストボックスの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "4")]
        public int MaxCodeLength
        {
            // The limit reads from and writes to the text box, so this control has no separate
            // field for it.
            get { return TextCode.MaxTextLength; }
            set
            {
                // Accepts 1 to 260. Both 0 and 261 throw.
                if (value <= 0 || value > 260)
                {
                    throw new TormetoArgumentException();
                }

                // The layout is recomputed only on a real change. The code box width comes from
                // the size unit's GetTextBoxWidth for this many characters.
                if (TextCode.MaxTextLength != value)
                {
                    TextCode.MaxTextLength = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 名称表示可能文字数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("出力可能な名称文字数（半角ベース）\n名称出力ラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxNameLength
        {
            // Backed by m_NameLength and mirrored into LabelName.MaxTextLength.
            get { return m_NameLength; }
            set
            {
                // Accepts 0 to 512. Here 0 is valid and means the name area is hidden.
                if (value < 0 || value > 512)
                {
                    throw new TormetoArgumentException();
                }

                if (m_NameLength != value)
                {
                    m_NameLength = value;
                    LabelName.MaxTextLength = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 見出し文字列の出力可能文字数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("出力可能な見出し文字数（半角ベース）\n見出しラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get { return m_LabelLength; }
            set
            {
                // Accepts 0 to 128. In the side-label layouts, LabelText's width is
                // GetLabelWidth(MaxLabelLength).
                if (value < 0 || value > 128)
                {
                    throw new TormetoArgumentException();
                }

                if (m_LabelLength != value)
                {
                    m_LabelLength = value;
                    LabelText.MaxTextLength = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ラベルの左側に表示されるテキストの配置を設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置を取得または設定します。")]
        [DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleLeft")]
        public System.Drawing.ContentAlignment TextAlign
        {
            get { return LabelText.TextAlign; }
            set { LabelText.TextAlign = value; }
        }

        /// <summary>
        /// コントロールのサイズを自動的に調整するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうかです。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }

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
        /// ラベルをコントロール上部に配置するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルをコントロール上部に配置するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabelTopAlign
        {
            get { return m_LabelTopAlign; }
            set
            {
                if (m_LabelTopAlign != value)
                {
                    m_LabelTopAlign = value;
                    // The flag is passed to LabelText as well. UpdateLayout uses the top-aligned
                    // layout only when neither the group box nor the labeled line is active.
                    LabelText.TopAlign = m_LabelTopAlign;
                    UpdateLayout();
                }
            }
        }

        #region GroupBoxプロパティ

        /// <summary>
        /// グループボックスのテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("グループボックス（または、見出しラベル）のテキストです。")]
        [DefaultValue(typeof(string), "")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // A null value throws. A new value is copied into both the group caption and
                // LabelText, so the heading is correct in whichever mode is later shown.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }

                if (base.Text != value)
                {
                    base.Text = value;
                    GroupCodeSet.Text = value;
                    LabelText.Text = value;
                }
            }
        }

        /// <summary>
        /// グループボックスのテキストの色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("グループボックス（または、見出しラベル）のテキスト色")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color TextForeColor
        {
            // The getter reads only the group box colour. The setter keeps LabelText in step, so
            // the two colours stay the same as long as they are set through this property.
            get { return GroupCodeSet.ForeColor; }
            set
            {
                GroupCodeSet.ForeColor = value;
                LabelText.ForeColor = value;
            }
        }

        /// <summary>
        /// グループボックスの背景の色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("グループボックスの背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color TextBackColor
        {
            get { return GroupCodeSet.BackColor; }
            set
            {
                // In group mode, LabelName_Paint uses GroupCodeSet.BackColor to fill the name
                // area, so a change here also affects how the name is painted.
                GroupCodeSet.BackColor = value;
                UpdateLayout();
            }
        }

        #endregion

        /// <summary>
        /// コード文字列の背景色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コード文字列の背景色です。")]
        [DefaultValue(typeof(Color), "Window")]
        public Color CodeTextBackColor
        {
            get { return TextCode.BackColor; }
            set { TextCode.BackColor = value; }
        }

        /// <summary>
        /// コード文字列のテキストの色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コード文字列のテキスト色です。")]
        [DefaultValue(typeof(Color), "WindowText")]
        public Color CodeTextForeColor
        {
            get { return TextCode.ForeColor; }
            set { TextCode.ForeColor = value; }
        }

        /// <summary>
        /// 名称文字列領域の背景色
        /// </summary>
        [Category("PCA表示")]
        [Description("名称文字列領域の背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color NameTextBackColor
        {
            get { return LabelName.BackColor; }
            set { LabelName.BackColor = value; }
        }

        /// <summary>
        /// コード文字列を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コード文字列です。")]
        [DefaultValue(typeof(string), "")]
        public string CodeText
        {
            get { return TextCode.Text; }
            set
            {
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }

                if (TextCode.Text != value)
                {
                    // Assigning TextCode.Text raises the text box's TextChanged, which reaches
                    // TextCode_TextChanged. The empty-code name substitution is then applied, but
                    // only when AutoRestore is on.
                    TextCode.Text = value;
                    UpdateNameTextIfCodeEmpty();
                }
            }
        }

        /// <summary>
        /// 名称文字列を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("名称文字列")]
        [DefaultValue(typeof(string), "")]
        public string NameText
        {
            get { return m_NameText; }
            set
            {
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }

                // The name is painted in LabelName_Paint and not held by the label, so
                // invalidating LabelName is what makes a new value visible.
                if (m_NameText != value)
                {
                    m_NameText = value;
                    LabelName.Invalidate();
                }
            }
        }

        /// <summary>
        /// テキストボックスのテキストが読み取り専用かどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスのテキストが読み取り専用かどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ReadOnly
        {
            get { return TextCode.ReadOnly; }
            set { TextCode.ReadOnly = value; }
        }

        /// <summary>
        /// グループボックスを使うかどうかを取得または設定します。
        /// </summary>
        /// <remarks>
        /// グループボックスを使わない場合は、見出しラベルを表示します。
        /// グループボックスを使う場合は、チェックボックスやヘルプボタンは表示できません。
        /// </remarks>
        [Category("PCA表示")]
        [Description("グループボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool GroupBoxVisible
        {
            get { return m_GroupBoxVisible; }
            set
            {
                if (m_GroupBoxVisible != value)
                {
                    // The field is set before the side effects. This lets the CheckVisible and
                    // HelpEnabled setters see GroupBoxVisible as true and refuse to show their
                    // parts.
                    m_GroupBoxVisible = value;

                    this.SetGroupVisible(value);

                    // Turning the group box on forces the labeled line, check box and help button
                    // off. Turning it off restores none of them.
                    if (m_GroupBoxVisible)
                    {
                        this.LabeledLineVisible = false;
                        this.CheckVisible = false;
                        this.HelpEnabled = false;
                    }

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// チェックボックスを表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get { return m_CheckVisible; }
            set
            {
                // 備考：
                // ・パフォーマンス対応の為に、SuspendLayout、ResumeLayoutの調整（基本的にベースライン等で再Layoutしている為）
                // ・親がnullの状態であれば、リサイズ処理が効かなかったので、Location=(0,0)を入れた

                if (m_CheckVisible != value)
                {
                    // A request to show the check box is overruled while the group box or labeled
                    // line is active. In that case the field ends up false and the else branch
                    // below removes any existing box.
                    m_CheckVisible = value;

                    if (this.GroupBoxVisible || this.LabeledLineVisible)
                    {
                        // 表示状態の場合は、強制的にチェックボックスを表示しなくする。
                        m_CheckVisible = false;
                    }

                    if (m_CheckVisible)
                    {
                        this.SuspendLayout();

                        // A new check box is created every time the box is turned on. It is a
                        // fixed 21 by 20, is not a tab stop, and is added straight to this
                        // control, never to GroupCodeSet.
                        this.CheckInput = new TormetoCheckBox();
                        {
                            this.CheckInput.Location = new System.Drawing.Point(0, 0);
                            this.CheckInput.MaxTextLength = 3;
                            this.CheckInput.Name = "m_CheckBox";
                            this.CheckInput.Size = new System.Drawing.Size(21, 20);
                            this.CheckInput.TabIndex = 0;
                            this.CheckInput.TabStop = false;
                            this.CheckInput.Text = "";
                            this.CheckInput.UseVisualStyleBackColor = true;
                            this.CheckInput.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);

                            // The stored m_Checked value is copied into the new box only while
                            // this control has no window handle yet.
                            if (!this.IsHandleCreated)
                            {
                                this.CheckInput.Checked = this.m_Checked;
                            }
                        }
                        this.Controls.Add(this.CheckInput);

                        this.ResumeLayout(false);
                    }
                    else
                    {
                        // Removing the box also disposes it. From then on Checked returns false,
                        // whatever m_Checked holds.
                        if (this.CheckInput != null)
                        {
                            this.SuspendLayout();

                            this.Controls.Remove(this.CheckInput);
                            this.CheckInput.Dispose();
                            this.CheckInput = null;

                            this.ResumeLayout(false);
                        }
                    }

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 名称文字列の配置種類を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("名称文字列の配置種類")]
        [DefaultValue(typeof(CodeSetTextAlignment), "Left")]
        public CodeSetTextAlignment NameTextAlignment
        {
            get { return m_NameTextAlignment; }
            set
            {
                if (m_NameTextAlignment != value)
                {
                    m_NameTextAlignment = value;
                    // Only LabelName_Paint reads the alignment, so a repaint of the name area is
                    // enough.
                    LabelName.Invalidate();
                }
            }
        }

        /// <summary>
        /// コード入力テキストボックスのテキスト配置種類を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コード入力テキストボックスのテキスト配置種類を設定します。")]
        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        public HorizontalAlignment CodeTextAlignment
        {
            get { return TextCode.TextAlign; }
            set { TextCode.TextAlign = value; }
        }

        /// <summary>
        /// 入力制限文字数を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 入力制限バイト数です。
        /// </remarks>
        [Category("PCA動作")]
        [Description("入力制限文字数\n入力制限バイト数です。")]
        [DefaultValue(typeof(int), "0")]
        public int LimitLength
        {
            // Accepts 0 to 260. There is no relayout, because this limits input and does not
            // change any width.
            get { return TextCode.LimitLength; }
            set
            {
                if (value < 0 || value > 260)
                {
                    throw new TormetoArgumentException();
                }

                TextCode.LimitLength = value;
            }
        }

        /// <summary>
        /// ０詰めする桁数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("０詰めする桁数")]
        [DefaultValue(typeof(int), "0")]
        public int FillZeroLength
        {
            get { return TextCode.FillZeroLength; }
            set
            {
                // Accepts 0 to 260, the same range as LimitLength. Only the text box uses the
                // value.
                if (value < 0 || value > 260)
                {
                    throw new TormetoArgumentException();
                }

                TextCode.FillZeroLength = value;
            }
        }

        /// <summary>
        /// 入力制限文字数（UNICODEベース）を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力制限文字数（UNICODEベース）\nユーザーが入力または貼り付けできる最大文字数です。")]
        [DefaultValue(typeof(int), "32767")]
        public int LimitUnicodeLength
        {
            // Maps to the standard TextBox.MaxLength with no range check here, unlike the
            // byte-based LimitLength.
            get { return TextCode.MaxLength; }
            set { TextCode.MaxLength = value; }
        }

        /// <summary>
        /// 入力可能コード文字フラグの組み合わせを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能コード文字フラグの組み合わせです。")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowCodeTextFlags
        {
            get { return TextCode.AllowTextFlags; }
            set { TextCode.AllowTextFlags = value; }
        }

        /// <summary>
        /// フィルターコード文字フラグの組み合わせを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("フィルターコード文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterCodeTextFlags
        {
            get { return TextCode.FilterTextFlags; }
            set { TextCode.FilterTextFlags = value; }
        }

        /// <summary>
        /// 入力可能コード文字列を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 配列のインデックス順に文字は検査されます。
        /// </remarks>
        [Category("PCA動作")]
        [Description("入力可能コード文字の組み合わせ（配列）です。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] AllowCodeChars
        {
            get { return TextCode.AllowChars; }
            set { TextCode.AllowChars = value; }
        }

        /// <summary>
        /// 入力不可能コード文字列を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 配列のインデックス順に文字は検査されます。
        /// </remarks>
        [Category("PCA動作")]
        [Description("入力不可能コード文字の組み合わせ（配列）です。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] DenyCodeChars
        {
            get { return TextCode.DenyChars; }
            set { TextCode.DenyChars = value; }
        }

        /// <summary>
        /// ０詰めするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("０詰めするかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool FillZeroFlag
        {
            get { return TextCode.FillZeroFlag; }
            set { TextCode.FillZeroFlag = value; }
        }

        /// <summary>
        /// 末尾の空白文字を削除するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("末尾の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimEndMode
        {
            get { return TextCode.TrimEndMode; }
            set { TextCode.TrimEndMode = value; }
        }

        /// <summary>
        /// 先頭の空白文字を削除するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("先頭の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimStartMode
        {
            get { return TextCode.TrimStartMode; }
            set { TextCode.TrimStartMode = value; }
        }

        /// <summary>
        /// テキストボックスに入力できる文字の変換を行う入力メソッドエディタ (IME) を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("選択されたときのオブジェクトの IME 状態を決定します。")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [Browsable(true)]
        public new ImeMode ImeMode
        {
            get { return m_ImeMode; }
            set
            {
                // The value is stored three ways: on the base control, in m_ImeMode, which the
                // getter returns, and as TextCode.ImeDefault. OnGotFocus later applies ImeDefault
                // to the text box.
                base.ImeMode = value;

                m_ImeMode = value;

                // TextCode.ImeDefault is overwritten only in design mode or while m_ImeInitFlag is
                // false.
                if (DesignMode || !m_ImeInitFlag)
                {
                    TextCode.ImeDefault = value;
                }
            }
        }

        /// <summary>
        /// デフォルトとなるIMEモードを返す
        /// </summary>
        [Category("PCA動作")]
        [Description("デフォルトとなるIMEモード")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [ReadOnly(true)]
        public ImeMode ImeDefault
        {
            get { return TextCode.ImeDefault; }
            set { TextCode.ImeDefault = value; }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを示す値を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // With no check box present, Checked reports false even if a true value was stored
                // earlier.
                if (this.CheckInput == null)
                {
                    return false;
                }
                return this.CheckInput.Checked;
            }
            set
            {
                // The value is always kept in m_Checked, so the CheckVisible setter can apply it
                // to a check box created later.
                this.m_Checked = value;

                if (this.CheckInput != null)
                {
                    this.CheckInput.Checked = value;
                }
            }
        }

        /// <summary>
        /// F8キーによるイベントの発行をサポートするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("F8キーによるイベントの発行をサポートするかどうかを示します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool F8EventSupport
        {
            get { return m_F8EventSupport; }
            set { m_F8EventSupport = value; }
        }

        /// <summary>
        /// コード部が有効かどうかを取得または設定します。
        /// </summary>
        /// <remarks>
        /// コード部が無効の場合は参照ボタンがタブで選択可能になります。
        /// </remarks>
        [Category("PCA動作")]
        [Description("コード部が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool CodeEnabled
        {
            get { return TextCode.Enabled; }
            set
            {
                // While the whole control is disabled the request is ignored, so CodeEnabled keeps
                // its previous state.
                if (!Enabled)
                {
                    return;
                }

                if (TextCode.Enabled != value)
                {
                    TextCode.Enabled = value;
                }

                // コード部入力時には参照ボタンは選択されない
                ButtonRefer.TabStop = !TextCode.Enabled;
            }
        }

        /// <summary>
        /// 参照ボタンを表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("参照ボタンを表示するかどうかを示します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool ReferButtonVisible
        {
            get { return m_ReferButtonVisible; }
            set
            {
                if (m_ReferButtonVisible != value)
                {
                    m_ReferButtonVisible = value;
                    // Besides showing or hiding the button, this changes where LabelName starts:
                    // right after the button, or over the code box's right edge.
                    ButtonRefer.Visible = m_ReferButtonVisible;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 名前ラベル部分のボーダーをTextBoxと同スタイルに変更するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("名前ラベルの境界線をTextBox風にするかどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NameLabelBorder
        {
            get { return m_NameLabelBorder; }
            set
            {
                if (m_NameLabelBorder != value)
                {
                    m_NameLabelBorder = value;
                    LabelName.Invalidate();
                }
            }
        }

        /// <summary>
        /// 参照ボタンのサイズを1ピクセル小さくするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("参照ボタンのサイズを1ピクセル短くするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool Shrink1Pixel
        {
            get { return ButtonRefer.Shrink1Pixel; }
            set { ButtonRefer.Shrink1Pixel = value; }
        }

        /// <summary>
        /// ドラッグしたファイルを受け入れることができるかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コードテキストにドラッグしたファイルを受け入れることができるかどうかです。")]
        [DefaultValue(false)]
        public override bool AllowDrop
        {
            get { return TextCode.AllowDrop; }
            set
            {
                if (TextCode.AllowDrop != value)
                {
                    TextCode.AllowDrop = value;
                }
            }
        }

        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// コントロールのサイズを取得または設定します。
        /// </summary>
        /// <remarks>
        /// AutoTextSizeが有効でサイズ単位が確定している場合、高さの変更は無視されます。
        /// </remarks>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(Size), "186,50")]
        [Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                Size size = value;
                // These are 'new' members, so the height rule applies only when called through a
                // TormetoCodeSet reference. Once the size unit exists and AutoTextSize is on, any
                // height is replaced by ControlHeight.
                if (this.AutoTextSize && this.m_SizeUnit != null)
                {
                    // 高さが固定の場合は、変更を無効
                    size.Height = this.m_SizeUnit.ControlHeight;
                }
                // The width is passed through unchanged. A later layout pass with AutoTextSize on
                // still resets it from the content.
                base.Size = size;
            }
        }

        /// <summary>
        /// コントロールの高さを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(int), "50")]
        public new int Height
        {
            get { return base.Height; }
            set
            {
                int height = value;
                // Same rule as Size: once the size unit exists, a requested height is ignored in
                // favour of ControlHeight while AutoTextSize is on.
                if (this.AutoTextSize && this.m_SizeUnit != null)
                {
                    // 高さが固定の場合は、変更を無効
                    height = this.m_SizeUnit.ControlHeight;
                }
                base.Height = height;
            }
        }

        /// <summary>
        /// コード文字列が入力されているかどうかを取得します。
        /// </summary>
        [Browsable(false)]
        public bool IsCodeTextModified
        {
            get { return TextCode.IsTextModified; }
        }

        /// <summary>
        /// エラー状態が有効かどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabled
        {
            get { return m_ErrorEnabled; }
            set
            {
                m_ErrorEnabled = value;

                if (m_ErrorEnabled)
                {
                    // A negative padding places the error icon over the right edge of LabelText
                    // instead of outside it. The current ErrorText is copied now, so a later
                    // ErrorText change only shows after ErrorEnabled is set again.
                    m_ErrorProvider.SetIconPadding(LabelText, -18);
                    m_ErrorProvider.SetError(LabelText, ErrorText);
                }
                else
                {
                    // An empty error string is how ErrorProvider clears the icon.
                    m_ErrorProvider.SetError(LabelText, "");
                }
            }
        }

        /// <summary>
        /// エラー状態に関連付けられたテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string ErrorText
        {
            get { return m_ErrorText; }
            set { m_ErrorText = value; }
        }

        /// <summary>
        /// バリデーションでエラーになった場合に、自動的に値を戻すかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("検証に失敗したテキストを自動的に元に戻すかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool AutoRestore
        {
            get { return TextCode.AutoRestore; }
            set { TextCode.AutoRestore = value; }
        }

        /// <summary>
        /// 未フォーカス状態からのクリック時にテキストの全選択を行うかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうかです。")]
        [DefaultValue(typeof(bool), "true")]
        public bool ClickSelectAll
        {
            get { return TextCode.ClickSelectAll; }
            set { TextCode.ClickSelectAll = value; }
        }

        /// <summary>
        /// コード文字列が空（文字列長ゼロ）だった場合に使われる文字列を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コード文字列が未入力だった場合の名称文字列です。")]
        [DefaultValue(typeof(string), "")]
        public string NameTextWithEmptyCode
        {
            get { return m_NameTextWithEmptyCode; }
            set
            {
                // Null is stored as an empty string. UpdateNameTextIfCodeEmpty, Validating2,
                // TextBackuped and TextRestored can therefore assign it to NameText, whose setter
                // throws on null.
                String newValue = value ?? String.Empty;
                if (m_NameTextWithEmptyCode != newValue)
                {
                    m_NameTextWithEmptyCode = newValue;
                }
            }
        }

        internal bool IsInvalidCode
        {
            get { return TextCode.IsInvalid; }
        }

        internal bool PathTrimMode
        {
            get { return TextCode.PathTrimMode; }
            set { TextCode.PathTrimMode = value; }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうかを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベル部分にヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get { return m_HelpEnabled; }
            set
            {
                if (m_HelpEnabled != value)
                {
                    // As with CheckVisible, the request is overruled in group box or labeled-line
                    // mode. An existing button is then removed and disposed by the else branch.
                    m_HelpEnabled = value;

                    if (this.GroupBoxVisible || this.LabeledLineVisible)
                    {
                        // 表示状態の場合は、強制的にヘルプを表示しなくする。
                        m_HelpEnabled = false;
                    }

                    if (m_HelpEnabled)
                    {
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // The contents id and client process are copied at creation. After that,
                        // the HelpContentsId and ClientProcess setters keep the live button
                        // updated.
                        m_HelpButton.ContentsId = this.HelpContentsId;
                        m_HelpButton.ClientProcess = this.ClientProcess;

                        // The button is a child of LabelText, so it is placed relative to the
                        // label and shows only where the side label is used.
                        this.LabelText.Controls.Add(m_HelpButton);

                        this.UpdateHelpButtonLayout();
                    }
                    else
                    {
                        if (m_HelpButton != null)
                        {
                            this.LabelText.Controls.Remove(this.m_HelpButton);
                            this.m_HelpButton.Dispose();
                            this.m_HelpButton = null;
                        }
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
            get { return m_HelpContentsId; }
            set
            {
                // Stored even while no button exists, so the next button created by HelpEnabled
                // picks it up.
                m_HelpContentsId = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// クライアントプロセスを設定します。
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get { return m_ClientProcess; }
            set
            {
                // Same pattern as HelpContentsId: stored now, pushed to the live button if one
                // exists.
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    this.m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        /// <summary>
        /// 見出しラベルのテキストにアンパサンド文字 (&&) が含まれるかどうかを取得または設定します。
        /// 含まれる場合は、アンパサンド文字をアクセスキーのプレフィックスとして解釈します。
        /// </summary>
        [Category("PCA動作")]
        [Description("見出しラベルのテキストに含まれるアンパサンド文字 (&&) をアクセス キーの接頭文字として解釈するかどうかを示す値を取設定します。")]
        [DefaultValue(true)]
        public bool UseLabelMnemonic
        {
            get { return LabelText.UseMnemonic; }
            set
            {
                // Affects only how LabelText handles '&'. The name area always draws with
                // NoPrefix.
                if (LabelText.UseMnemonic != value)
                {
                    LabelText.UseMnemonic = value;
                }
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 参照ボタンが押されたようにイベントを発生させます。
        /// </summary>
        /// <remarks>
        /// F8キーによる呼び出しイベント発行時にはこのメソッドではなく、
        /// PerformF8Eventメソッドを使用してください。
        /// </remarks>
        public void PerformClick()
        {
            // The flag makes TextCode_Validating, Validating2 and Validated return early during
            // the click. Moving focus to the button would otherwise validate the code box before
            // the refer handler runs. The click reaches OnClickReferButton through
            // ButtonRefer_Click.
            m_RefOpenning = true;
            ButtonRefer.PerformClick();
            m_RefOpenning = false;
        }

        /// <summary>
        /// コードテキストの文字列を全選択します。
        /// </summary>
        /// <remarks>
        /// このメソッドはフォーカスも当てるように動作します。
        /// </remarks>
        public void SelectAllCodeText()
        {
            // Focus comes first so that the selection is made on the focused box.
            TextCode.Focus();
            TextCode.SelectAll();
        }

        /// <summary>
        /// コード文字列の文字列を保存します。
        /// </summary>
        public void BackupCodeText()
        {
            TextCode.BackupText();
            // This runs after TextCode.BackupText, so the name saved here wins over any value the
            // TextBackuped handler stored. It keeps the current name even when the code is empty.
            m_BackupNameText = this.NameText ?? String.Empty;
        }

        /// <summary>
        /// コード文字列の文字列を元に戻します。
        /// </summary>
        public void RestoreCodeText()
        {
            TextCode.RestoreText();
            // Goes through the NameText setter, so the name area is repainted with the restored
            // value.
            this.NameText = m_BackupNameText;
        }

        /// <summary>
        /// コード文字列の文字列をコピーします。
        /// </summary>
        public void CompleteCodeText()
        {
            // A pure pass-through to the text box's Complete.
            TextCode.Complete();
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 新しいコントロールのインスタンスを初期化します。
        /// </summary>
        public TormetoCodeSet()
        {
            // At this point m_SizeUnit is still null, so any UpdateLayout call triggered by these
            // assignments returns at once. The first real layout happens in OnLoad.
            InitializeComponent();



            TextCode.MaxTextLength = DefaultCodeLength;
            // The heading label takes its colours, border and gradient from DefaultLabelStyle
            // instead of the designer values.
            LabelText.ForeColor = DefaultLabelStyle.ForeColor;
            LabelText.BackColor = DefaultLabelStyle.BackColor;
            LabelText.BorderStyle = DefaultLabelStyle.BorderStyle;
            LabelText.GradientMode = DefaultLabelStyle.GradientMode;
            LabelText.TopAlign = LabelTopAlign;

            base.Margin = new Padding(0); // 完全に左合わせ
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// グループボックスの表示状態を設定します。
        /// </summary>
        /// <param name="groupVisible">グループボックス表示状態</param>
        private void SetGroupVisible(bool groupVisible)
        {
            // GroupCodeSet and LabelText are switched in opposite directions. When the group box
            // is used its caption is the heading; otherwise LabelText is.
            this.GroupCodeSet.Visible = groupVisible;
            this.GroupCodeSet.Enabled = groupVisible;
            this.LabelText.Visible = !groupVisible;
            this.LabelText.Enabled = !groupVisible;

            // Layout is suspended on both containers while up to four children change parent, so
            // no intermediate layout runs. ResumeLayout(false) at the end does not force one
            // either.
            this.GroupCodeSet.SuspendLayout();
            this.SuspendLayout();

            // Each Remove and Add is guarded by Contains, so calling this again with the same
            // value changes nothing. CheckInput is never moved and stays on this control.
            if (groupVisible)
            {
                // TormetoCodeSet > Controls.add(TormetoGroupBox)
                if (this.Controls.Contains(this.LabelText))
                {
                    this.Controls.Remove(this.LabelText);
                }
                if (this.Controls.Contains(this.TextCode))
                {
                    this.Controls.Remove(this.TextCode);
                }
                if (this.Controls.Contains(this.ButtonRefer))
                {
                    this.Controls.Remove(this.ButtonRefer);
                }
                if (this.Controls.Contains(this.LabelName))
                {
                    this.Controls.Remove(this.LabelName);
                }

                // TormetoGroupBox > Controls.add(TormetoCodeSet.Controls)
                if (!this.GroupCodeSet.Controls.Contains(this.LabelText))
                {
                    this.GroupCodeSet.Controls.Add(this.LabelText);
                }
                if (!this.GroupCodeSet.Controls.Contains(this.TextCode))
                {
                    this.GroupCodeSet.Controls.Add(this.TextCode);
                }
                if (!this.GroupCodeSet.Controls.Contains(this.ButtonRefer))
                {
                    this.GroupCodeSet.Controls.Add(this.ButtonRefer);
                }
                if (!this.GroupCodeSet.Controls.Contains(this.LabelName))
                {
                    this.GroupCodeSet.Controls.Add(this.LabelName);
                }
            }
            else
            {
                // TormetoGroupBox > Controls.remove(TormetoCodeSet.Controls)
                if (this.GroupCodeSet.Controls.Contains(this.LabelText))
                {
                    this.GroupCodeSet.Controls.Remove(this.LabelText);
                }
                if (this.GroupCodeSet.Controls.Contains(this.TextCode))
                {
                    this.GroupCodeSet.Controls.Remove(this.TextCode);
                }
                if (this.GroupCodeSet.Controls.Contains(this.ButtonRefer))
                {
                    this.GroupCodeSet.Controls.Remove(this.ButtonRefer);
                }
                if (this.GroupCodeSet.Controls.Contains(this.LabelName))
                {
                    this.GroupCodeSet.Controls.Remove(this.LabelName);
                }

                // TormetoCodeSet > Controls.add(TormetoCodeSet.Controls)
                if (!this.Controls.Contains(this.LabelText))
                {
                    this.Controls.Add(this.LabelText);
                }
                if (!this.Controls.Contains(this.TextCode))
                {
                    this.Controls.Add(this.TextCode);
                }
                if (!this.Controls.Contains(this.ButtonRefer))
                {
                    this.Controls.Add(this.ButtonRefer);
                }
                if (!this.Controls.Contains(this.LabelName))
                {
                    this.Controls.Add(this.LabelName);
                }
            }

            this.GroupCodeSet.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 再レイアウトを行います。
        /// </summary>
        private void UpdateLayout()
        {
            // Every layout path reads ControlHeight and width helpers from the size unit, so
            // nothing can be placed before OnHandleCreated.
            if (this.m_SizeUnit == null)
            {
                return;
            }

            // A unit whose base sizes are both zero is treated as not yet measured, and the layout
            // is skipped.
            if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
            {
                // サイズ単位が確定していない時点なので処理なし
                return;
            }

            // The order decides precedence: group box, then labeled line, then label on top, then
            // the plain single row. The help button is placed after all of them because it depends
            // on LabelText's final size.
            if (this.GroupBoxVisible)
            {
                this.UpdateGroupBoxVisibleLayout();
            }
            else if (this.LabeledLineVisible)
            {
                this.UpdateLabeledLineVisibleLayout();
            }
            else if (this.LabelTopAlign)
            {
                this.UpdateLabelTopAlignLayout();
            }
            else
            {
                this.UpdateGroupBoxInvisibleLayout();
            }

            this.UpdateHelpButtonLayout();
        }

        #region UpdateLayoutの呼び出されるメソッド

        /// <summary>
        /// ラベルをコントロールの上部に配置するレイアウトの再レイアウトを行います。
        /// </summary>
        private void UpdateLabelTopAlignLayout()
        {
            // Without a parent the control does not lay out. A later OnLoad or size change runs
            // UpdateLayout again.
            if (this.Parent == null)
            {
                return;
            }

            // Pulls the children out of the group box if an earlier mode left them there.
            if (this.GroupCodeSet.Enabled || this.GroupCodeSet.Visible)
            {
                this.SetGroupVisible(false);
            }

            int height = this.m_SizeUnit.ControlHeight;
            int top = 0;
            int left = 0;

            // When the check box is shown it takes the top-left corner, and the heading and the
            // second row start to its right. For example, a check box of width 21 gives left = 21.
            if (this.CheckVisible && this.CheckInput != null)
            {
                this.CheckInput.Top = top;
                this.CheckInput.Left = left;
                this.CheckInput.Height = height;

                left = this.CheckInput.Width;
            }

            // The heading fills the first row from left to the control's right edge. Its height
            // equals ControlHeight, so the second row starts at ControlHeight.
            this.LabelText.Top = top;
            this.LabelText.Left = left;
            this.LabelText.Height = height;
            this.LabelText.Width = this.Width - left;

            // Bottom
            this.TextCode.Top = this.LabelText.Height;
            this.TextCode.Height = height;
            this.TextCode.Left = left;

            if (this.MaxNameLength == 0)
            {
                // 今まで通り、コード欄も長くする設定
                int codeWidth = this.m_SizeUnit.GetTextBoxWidth(this.TextCode.MaxTextLength);
                // With no name area, the code box plus button span the width of MaxTextLength + 3
                // characters. For MaxTextLength 4, that is GetTextBoxWidth(7) minus the button
                // width.
                codeWidth = this.m_SizeUnit.GetTextBoxWidth(this.TextCode.MaxTextLength + 3);
                this.TextCode.Width = codeWidth - this.ButtonRefer.Width;
            }
            else
            {
                // 従来動作（コード部自体は短くなるが配置上の長さは維持）
                this.TextCode.Width = this.m_SizeUnit.GetTextBoxWidth(this.TextCode.MaxTextLength);
            }
            // The refer button sits on the second row, flush against the code box's right edge.
            this.ButtonRefer.Top = this.LabelText.Height;
            this.ButtonRefer.Left = this.TextCode.Right;

            if (this.MaxNameLength == 0)
            {
                // 名称部分がない場合には、非表示
                this.LabelName.Width = 0;
            }
            else
            {
                // コードの真下に配置する
                int length = this.m_SizeUnit.GetLabelWidth(this.TextCode.MaxTextLength + 3 + this.MaxNameLength);
                // The name fills what remains of a span measured for code + 3 + name characters.
                // For 4 and 20 that is GetLabelWidth(27) minus the code and button widths.
                this.LabelName.Width = length - this.TextCode.Width - this.ButtonRefer.Width;
            }
            this.LabelName.Top = this.LabelText.Height;
            this.LabelName.Height = height;

            // 参照ボタンがない場合は、テキストボックスとの罫線を重ねる
            int add = 0 < this.MaxNameLength ? 1 : 0;
            // With the button hidden and a name shown, add = 1 moves the name one pixel left so
            // that its border overlaps the code box border.
            this.LabelName.Left = this.ReferButtonVisible ? this.ButtonRefer.Right : this.TextCode.Right - add;

            // Parent
            if (this.AutoTextSize)
            {
                // The control becomes two rows high (LabelText height plus TextCode height) and
                // ends at the name area's right edge.
                Rectangle bounds = this.Bounds;
                bounds.Height = this.LabelText.Height + this.TextCode.Height;
                bounds.Width = this.LabelName.Right;
                this.Bounds = bounds;
            }
        }

        /// <summary>
        /// グループボックス使用時のレイアウトの再レイアウトを行います。
        /// </summary>
        private void UpdateGroupBoxVisibleLayout()
        {
            // The group box is brought back if an earlier mode hid or disabled it, which also
            // moves the children into it.
            if (!this.GroupCodeSet.Enabled || !this.GroupCodeSet.Visible)
            {
                this.SetGroupVisible(true);
            }

            // 配置
            Rectangle bounds = this.Bounds;
            if (this.AutoTextSize)
            {
                // With ControlHeight 20 the group is 50 high. top = (50 - 20) * 9 / 15 = 18 and
                // left = 20 * 3 / 5 = 12, all in integer arithmetic. Without AutoTextSize, top is
                // taken from the current height instead.
                bounds.Height = this.m_SizeUnit.ControlHeight * 5 / 2;
            }
            int top = (bounds.Height - this.m_SizeUnit.ControlHeight) * 9 / 15;
            int left = this.m_SizeUnit.ControlHeight * 3 / 5;

            this.UpdateInnerControlLayout(top, left);

            if (this.AutoTextSize)
            {
                // The same left inset is added after the name area as a right margin. For
                // ControlHeight 20 the width is LabelName.Right + 12.
                bounds.Width = this.LabelName.Right + left;
                this.Bounds = bounds;
            }
        }

        /// <summary>
        /// グループボックスの代わりに標準ラインを利用したレイアウトの再レイアウトを行います。
        /// </summary>
        private void UpdateLabeledLineVisibleLayout()
        {
            // Labeled-line mode also uses GroupCodeSet as the children's parent. Only
            // GroupCodeSet.LabeledLineVisible changes how it draws.
            if (!this.GroupCodeSet.Enabled || !this.GroupCodeSet.Visible)
            {
                this.SetGroupVisible(true);
            }

            // 配置
            Rectangle bounds = this.Bounds;
            if (this.AutoTextSize)
            {
                // Two rows: the line and caption take the first ControlHeight, and the inner
                // controls start at top = ControlHeight, indented by BaseWidth. For ControlHeight
                // 20 the height is 40 and the right margin is 12.
                bounds.Height = this.m_SizeUnit.ControlHeight * 2;
            }
            int top = this.m_SizeUnit.ControlHeight;
            int left = this.m_SizeUnit.BaseWidth;

            this.UpdateInnerControlLayout(top, left);

            if (this.AutoTextSize)
            {
                bounds.Width = this.LabelName.Right + this.m_SizeUnit.ControlHeight * 3 / 5;
                this.Bounds = bounds;
            }
        }

        /// <summary>
        /// コントロール上のグループボックスを表示しない時のレイアウトの再レイアウトを行います。
        /// </summary>
        private void UpdateGroupBoxInvisibleLayout()
        {
            // The plain single row: check box, heading label, code, button and name, all on one
            // line at top 0.
            if (this.Parent == null)
            {
                return; // 親に参加していない
            }

            if (this.GroupCodeSet.Enabled || this.GroupCodeSet.Visible)
            {
                SetGroupVisible(false);
            }

            // 配置
            int height = this.m_SizeUnit.ControlHeight;
            int top = 0;
            int left = 0;

            this.UpdateInnerControlLayout(top, left);

            // One ControlHeight tall and exactly as wide as the row up to the name area's right
            // edge.
            if (this.AutoTextSize)
            {
                Rectangle bounds = this.Bounds;
                bounds.Height = height;
                bounds.Width = LabelName.Right;
                this.Bounds = bounds;
            }
        }

        /// <summary>
        /// 実際のコントロールの再レイアウトを行います。
        /// </summary>
        /// <param name="top">最上位の位置</param>
        /// <param name="left">最左端の位置</param>
        private void UpdateInnerControlLayout(int top, int left)
        {
            // The coordinates are relative to whichever parent currently holds the children, so in
            // group modes (0, 0) is the group box's corner.
            int height = this.m_SizeUnit.ControlHeight;
            // Only when the group box is hidden do the check box and LabelText take room before
            // the code box. In group modes the caption is the heading and the code starts at the
            // given left.
            if (!this.GroupCodeSet.Visible)
            {
                if (this.CheckVisible && this.CheckInput != null)
                {
                    this.CheckInput.Top = top;
                    this.CheckInput.Left = left;
                    this.CheckInput.Height = height;

                    // Uses Right here, while the top-aligned layout uses Width. Both equal the
                    // next free x because the check box starts at the current left.
                    left = this.CheckInput.Right;
                }

                this.LabelText.Top = top;
                this.LabelText.Left = left;
                this.LabelText.Height = height;
                // With MaxLabelLength 0 the label becomes zero-width but is still placed, and the
                // code box then starts at the same x.
                this.LabelText.Width = this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);

                left = this.LabelText.Right;
            }

            // Bottom
            this.TextCode.Top = top;
            this.TextCode.Left = left;
            this.TextCode.Height = height;

            if (this.MaxNameLength == 0)
            {
                // 今まで通り、コード欄も長くする設定
                int codeWidth = this.m_SizeUnit.GetTextBoxWidth(this.TextCode.MaxTextLength + 3);
                // Same rule as in the top-aligned layout: with no name area, the code and button
                // together take the width of MaxTextLength + 3 characters.
                this.TextCode.Width = codeWidth - this.ButtonRefer.Width;
            }
            else
            {
                // 従来動作（コード部自体は短くなるが配置上の長さは維持）
                this.TextCode.Width = this.m_SizeUnit.GetTextBoxWidth(this.TextCode.MaxTextLength);
            }
            this.ButtonRefer.Top = top;
            this.ButtonRefer.Left = this.TextCode.Right;

            this.LabelName.Top = top;
            int add;
            // The one-pixel overlap is applied only outside the group box and only when a name
            // area exists. It matters only when the refer button is hidden.
            if (this.GroupBoxVisible == false && 0 < this.MaxNameLength)
            {
                // 参照ボタンがない場合は、テキストボックスとの罫線を重ねる
                add = 1;
            }
            else
            {
                add = 0;
            }
            this.LabelName.Left = this.ReferButtonVisible ? this.ButtonRefer.Right : this.TextCode.Right - add;
            this.LabelName.Height = height;
            if (this.MaxNameLength == 0)
            {
                // 名称部分がない場合には、非表示
                this.LabelName.Width = 0;
            }
            else
            {
                // コードの真下に配置する
                int length = this.m_SizeUnit.GetLabelWidth(this.TextCode.MaxTextLength + 3 + this.MaxNameLength);
                // For MaxTextLength 4 and MaxNameLength 20, code + button + name together span
                // GetLabelWidth(27). This keeps the row's total length fixed even though the code
                // box itself is narrower.
                this.LabelName.Width = length - this.TextCode.Width - this.ButtonRefer.Width;
            }

            // The name area is repainted, because its text placement depends on the size just set.
            this.LabelName.Invalidate();
        }

        /// <summary>
        /// 空文字のコード文字列を入力した場合に、自動的に名称文字列に空文字を設定します。
        /// </summary>
        private void UpdateNameTextIfCodeEmpty()
        {
            // This substitution only happens with AutoRestore on. It is reached from the CodeText
            // setter, OnLoad and TextCode_Validated.
            if (!this.AutoRestore)
            {
                return;
            }

            // Only a truly empty code triggers it. Whitespace left after the text box's own
            // trimming does not.
            if (this.CodeText == string.Empty)
            {
                this.NameText = NameTextWithEmptyCode;
            }
        }

        /// <summary>
        /// ヘルプボタンのレイアウトを再構築します。
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            // Same guards as UpdateLayout, because the button's size comes from ControlHeight.
            if (this.m_SizeUnit == null)
            {
                return;
            }

            if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
            {
                // サイズ単位が確定していない時点なので処理なし
                return;
            }

            if (this.m_HelpButton != null && this.HelpEnabled)
            {
                // A square of ControlHeight - 2, centred vertically and one pixel in from
                // LabelText's right edge. For ControlHeight 20 and a 20-high label: size 18, top
                // 1, left = label width - 19.
                this.m_HelpButton.Height = this.m_HelpButton.Width = this.m_SizeUnit.ControlHeight - 2;
                this.m_HelpButton.Top = (this.LabelText.Height - this.m_HelpButton.Height) / 2;
                this.m_HelpButton.Left = this.LabelText.Width - this.m_HelpButton.Width - 1;
            }
        }

        /// <summary>
        /// コード部のデザイナで設定した時の補正を行います。
        /// </summary>
        internal void AdjustTextCodeWidth()
        {
            // The code box gets whatever width is left after the heading label and the name area.
            // The refer button's width is taken from that only when the size unit exists and the
            // button is visible. LabelName is not moved.
            int width = Width - LabelText.Width - LabelName.Width;
            if (m_SizeUnit != null && ReferButtonVisible)
            {
                TextCode.Width = width - m_SizeUnit.RefButtonWidth;
                ReferButton.Left = TextCode.Right;
            }
            else
            {
                TextCode.Width = width;
            }
        }

        #endregion
        #endregion

        #region オーバーライド済みメソッド

        /// <summary>
        /// ハンドルが作成される時に発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base handler runs first so that the handle exists before the size unit is built.
            // From here on UpdateLayout can do real work, and a recreated handle gets a new unit.
            base.OnHandleCreated(e);
            m_SizeUnit = new ControlSizeUnit(this);
        }

        /// <summary>
        /// コントロール内部で実行される処理の読み込み時に発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The first full layout, followed by the empty-code name substitution for a control
            // loaded with no code.
            base.OnLoad(e);
            this.UpdateLayout();
            this.UpdateNameTextIfCodeEmpty();
        }

        /// <summary>
        /// Fontプロパティが変更されたときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The layout is run again so that the positions are recomputed after the font changes.
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// SizeChangedイベントを発生させます。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout methods assign Bounds, which can raise this method again. The second pass
            // computes the same bounds from the same inputs.
            base.OnSizeChanged(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// コントロールがフォーカスを受け取ったときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // The IME mode set through this control's ImeMode or ImeDefault is applied to the code
            // box each time the control gets focus.
            TextCode.ImeMode = TextCode.ImeDefault; // 初期値設定
        }

        /// <summary>
        /// 参照ボタンをクリックしたイベントを発生させます。
        /// </summary>
        /// <param name="args">イベント引数</param>
        protected virtual void OnClickReferButton(EventArgs args)
        {
            // ClickReferButton fires only when no ClickReferButton2 handler is attached, so
            // subscribers never receive both events.
            if (ClickReferButton != null && this.ClickReferButton2 == null)
            {
                ClickReferButton.Invoke(this, args);
            }

            if (this.ClickReferButton2 != null)
            {
                // A fresh CancelEventArgs is used each time. A handler that sets Cancel sends
                // focus back to the code box; otherwise focus moves on through
                // ControlTool.SelectNextControl.
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                this.ClickReferButton2.Invoke(this, e);
                if (e.Cancel == true)
                {
                    // キャンセルされたらフォーカスを当てる。
                    TextCode.Focus();
                }
                else
                {
                    // 次のコントロールへ移動させるため、フォーカスを当て直し
                    ControlTool.SelectNextControl(this, true);
                }
            }
        }

        /// <summary>
        /// コード部の境界線に合わせて描画処理を行います。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only in the non-group layouts with Shrink1Pixel, a one-pixel bottom edge is drawn
            // across the client area in a colour chosen to match the code box border style.
            if (!this.GroupBoxVisible && this.Shrink1Pixel)
            {
                // グループボックスが見えない時
                Color borderColor = Color.Empty;
                switch (this.TextCode.BorderStyle)
                {
                    // Fixed3D uses the visual style text border colour when styles are supported,
                    // otherwise ControlDark. FixedSingle uses black. None uses the back colour, so
                    // no line shows.
                    case BorderStyle.Fixed3D:
                        if (VisualStyleRenderer.IsSupported)
                        {
                            borderColor = VisualStyleInformation.TextControlBorder;
                        }
                        else
                        {
                            borderColor = SystemColors.ControlDark;
                        }
                        break;
                    case BorderStyle.FixedSingle:
                        borderColor = Color.Black;
                        break;
                    case BorderStyle.None:
                        borderColor = this.BackColor;
                        break;
                }

                // 下辺にのみ境界線を描画する
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.BackColor, 0, ButtonBorderStyle.None, this.BackColor, 0, ButtonBorderStyle.None, this.BackColor, 0, ButtonBorderStyle.None, borderColor, 1, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }
        #endregion

        private void LabelName_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The whole name area is first cleared with the surrounding background: the group box
            // colour in group mode, this control's colour otherwise.
            using (SolidBrush brush = new SolidBrush(this.GroupBoxVisible ? this.GroupCodeSet.BackColor : this.BackColor))
            {
                g.FillRectangle(brush, LabelName.ClientRectangle);
            }

            // Outside group mode the area is filled again with LabelName.BackColor.
            // NameTextBackColor therefore only has an effect when the group box is hidden.
            if (this.GroupBoxVisible == false)
            {
                // 名称領域の背景色で塗りつぶし
                using (SolidBrush brush = new SolidBrush(this.LabelName.BackColor))
                {
                    g.FillRectangle(brush, LabelName.ClientRectangle);
                }

                // 標準色の枠線に表示する
                Color color = TextBoxRenderer.IsSupported ? VisualStyleInformation.TextControlBorder : SystemColors.ControlDark;
                // A one-pixel border in the text box border colour is always drawn outside group
                // mode, whatever NameLabelBorder is set to.
                ControlPaint.DrawBorder(g, LabelName.ClientRectangle, color, ButtonBorderStyle.Solid);

                if (NameLabelBorder)
                {
                    // TextBox風の境界線にする場合は、境界線の領域に再描画する。
                    if (TextBoxRenderer.IsSupported)
                    {
                        // Graphics.Clip returns a copy, so the changed region is assigned back.
                        // XOR with the area deflated by one pixel leaves only the outer one-pixel
                        // ring, which limits TextBoxRenderer to painting the border.
                        Region region = e.Graphics.Clip;
                        Rectangle rect = LabelName.ClientRectangle;
                        rect.Inflate(-1, -1);
                        region.Xor(rect);
                        e.Graphics.Clip = region;
                        TextBoxRenderer.DrawTextBox(g, LabelName.ClientRectangle, TextBoxState.Normal);
                        // The inner area is joined back into the clip before it is assigned, so
                        // the text drawn next is not clipped away.
                        region.Union(rect);
                        e.Graphics.Clip = region;
                    }
                    else
                    {
                        ControlPaint.DrawBorder(g, LabelName.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                    }
                }
            }

            // Disabled controls draw the name in GrayText. The text is laid out one pixel inside
            // the border and uses this control's Font, not LabelName's.
            using (SolidBrush brush = new SolidBrush(this.Enabled ? this.LabelName.ForeColor : SystemColors.GrayText))
            {
                Rectangle rect = LabelName.ClientRectangle;
                rect.Inflate(-1, -1);

                if (NameTextAlignment != CodeSetTextAlignment.Distribute)
                {
                    TextFormatFlags align = TextFormatFlags.VerticalCenter;
                    // 縦位置はいつもセンタリング
                    switch (NameTextAlignment)
                    {
                        case CodeSetTextAlignment.Left:
                            align |= TextFormatFlags.Default;
                            break;
                        case CodeSetTextAlignment.Center:
                            align |= TextFormatFlags.HorizontalCenter;
                            break;
                        case CodeSetTextAlignment.Right:
                            align |= TextFormatFlags.Right;
                            break;
                    }

                    // NoPrefix makes an '&' in a name show literally instead of becoming an access
                    // key underline.
                    align |= TextFormatFlags.NoPrefix;

                    TextRenderer.DrawText(g, NameText, Font, rect, brush.Color, align);
                }
                else
                {
                    // Distribute spreads the characters across the width through
                    // ControlTool.DrawStringAlignedDistribute, with vertical centring set on the
                    // StringFormat.
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.LineAlignment = StringAlignment.Center;    // 縦位置はいつもセンタリング
                    ControlTool.DrawStringAlignedDistribute(g, NameText, Font, brush, rect, stringFormat);
                }
            }
        }

        private void ButtonRefer_Click(object sender, EventArgs e)
        {
            // =====================================================
            // 参照ボタンが押された時にイベントを発生させます。
            // =====================================================
            this.OnClickReferButton(e);
        }

        private void TextCode_TextChanged(object sender, EventArgs e)
        {
            // This event is raised with this control as sender, so subscribers never see the inner
            // text box.
            if (CodeTextChanged != null)
            {
                CodeTextChanged(this, e);
            }

            // Any edit to the code ticks a visible, unticked check box, which in turn raises
            // CheckedChanged.
            if (this.m_CheckVisible && this.CheckInput != null && !this.CheckInput.Checked)
            {
                this.CheckInput.Checked = true;
            }
        }

        private void TextCode_Enter(object sender, EventArgs e)
        {
            // Raised again with this control as sender.
            if (CodeTextEnter != null)
            {
                CodeTextEnter(this, e);
            }
        }

        private void TextCode_Leave(object sender, EventArgs e)
        {
            // Raised again with this control as sender, like CodeTextEnter.
            if (CodeTextLeave != null)
            {
                CodeTextLeave(this, e);
            }
        }

        private void TextCode_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Suppressed only during PerformClick. A Cancel set by a handler goes back to the text
            // box through the shared event args.
            if (this.m_RefOpenning == true)
            {
                return;
            }

            if (CodeTextValidating != null)
            {
                CodeTextValidating(this, e);
            }
        }

        private void TextCode_Validating2(object sender, ValidatingEventArgs e)
        {
            if (this.m_RefOpenning == true)
            {
                return;
            }

            // The name is cleared to the empty-code text only when a handler is attached and sets
            // Cancel.
            if (CodeTextValidating2 != null)
            {
                CodeTextValidating2(this, e);

                if (e.Cancel)
                {
                    this.NameText = this.NameTextWithEmptyCode;
                }
            }
        }

        private void TextCode_Validated(object sender, EventArgs e)
        {
            if (this.m_RefOpenning == true)
            {
                return;
            }

            // The substitution runs before CodeTextValidated, so handlers of that event already
            // see the updated name.
            UpdateNameTextIfCodeEmpty();

            if (CodeTextValidated != null)
            {
                CodeTextValidated(this, e);
            }
        }

        private void TextCode_TextBackuped(object sender, EventArgs e)
        {
            // When the text box saves its text, the matching name is saved too. An empty code
            // saves the empty-code name instead of the one currently shown.
            m_BackupNameText = NameText;

            if (this.CodeText == String.Empty)
            {
                m_BackupNameText = NameTextWithEmptyCode;
            }
        }

        private void TextCode_TextRestored(object sender, EventArgs e)
        {
            // The decision uses the code after it has been restored. An empty result always pairs
            // with NameTextWithEmptyCode, and this also overwrites the stored backup name.
            if (this.CodeText == String.Empty)
            {
                m_BackupNameText = NameTextWithEmptyCode;
            }

            NameText = m_BackupNameText;
        }

        private void TormetoCodeSet_CausesValidationChanged(object sender, EventArgs e)
        {
            // Keeps the inner text box's validation behaviour tied to this control's
            // CausesValidation setting.
            TextCode.CausesValidation = CausesValidation;
        }

        private void TextCode_ReturnPress2(object sender, CancelEventArgs e)
        {
            // Same precedence as the refer events. ReturnPress fires only without a ReturnPress2
            // handler.
            if (ReturnPress != null && ReturnPress2 == null)
            {
                ReturnPress.Invoke(this, EventArgs.Empty);
            }

            if (this.ReturnPress2 != null)
            {
                // The text box's own args are passed on, so a Cancel set by a subscriber reaches
                // the text box.
                this.ReturnPress2.Invoke(this, e);
            }
        }

        private void TextCode_F8Press(object sender, EventArgs e)
        {
            // F8 in the code box opens the refer only while F8 support is on and the refer button
            // is visible.
            if (this.F8EventSupport && this.ReferButtonVisible)
            {
                this.OnClickReferButton(e);
            }
        }

        /// <summary>
        /// Unlike the public events, this internal event keeps the text box as sender.
        /// </summary>
        private void TextCode_DragDrop(object sender, DragEventArgs e)
        {
            if (this.TextCodeDragDrop != null)
            {
                this.TextCodeDragDrop(sender, e);
            }
        }

        private void TextCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Also keeps the text box as sender, so internal subscribers can work on the box
            // directly.
            if (this.TextCodeKeyPress != null)
            {
                this.TextCodeKeyPress(sender, e);
            }
        }

        private void ButtonRefer_F8Press(object sender, EventArgs e)
        {
            if (this.F8EventSupport)
            {
                this.OnClickReferButton(e);
            }
        }

        private void LabelText_MouseDown(object sender, MouseEventArgs e)
        {
            // ============================================================
            // ラベルをクリックした場合に、フォーカスを与えます。
            // ============================================================
            if (TextCode.Enabled && !TextCode.Focused)
            {
                // フォーカスを持つ前の状態をチェックして選択を入れるか決定
                if (TextCode.ClickSelectAll && 0 < TextCode.Text.Length)
                {
                    TextCode.SelectAll();
                }
                TextCode.Focus();
            }

            // If focus did not end up inside this control, for example because another control
            // kept it, the click has no further effect.
            if (!ContainsFocus)
            {
                // コントロールからフォーカスを奪われた状態であれば何もしない。
                return;
            }

            // With an editable code box, a label click also toggles the check box. CheckInput
            // always exists while m_CheckVisible is true.
            if (TextCode.Enabled && this.m_CheckVisible)
            {
                // 入力可能状態なので、チェック状態を変更する
                CheckInput.Checked = !(CheckInput.Checked);
            }

            // With the code box disabled, the click focuses the refer button instead, and also
            // toggles the check box.
            if (!this.CodeEnabled && this.ButtonRefer.CanFocus)
            {
                this.ButtonRefer.Focus();

                if (this.m_CheckVisible)
                {
                    // 入力可能状態なので、チェック状態を変更する
                    CheckInput.Checked = !(CheckInput.Checked);
                }
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Here the sender is the check box itself, not this control.
            if (this.CheckInput != null)
            {
                if (CheckedChanged != null)
                {
                    CheckedChanged(sender, e);
                }
            }
        }

        #region ILabeledLine メンバ

        /// <summary>
        /// 標準スタイルの線が描画されるかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabeledLineVisible
        {
            get
            {
                return m_LabeledLineVisible;
            }
            set
            {
                // Setting the same value again returns at once, without a relayout or a top-margin
                // update.
                if (m_LabeledLineVisible == value)
                {
                    return;
                }

                m_LabeledLineVisible = value;

                // Turning on moves the children into GroupCodeSet if they are outside it. It then
                // clears m_GroupBoxVisible through the field, because the GroupBoxVisible setter
                // would switch this mode straight back off.
                if (m_LabeledLineVisible)
                {
                    if (GroupBoxVisible == false)
                    {
                        SetGroupVisible(true);
                    }

                    m_GroupBoxVisible = false;
                    this.CheckVisible = false;
                    this.HelpEnabled = false;
                }

                // GroupCodeSet does the line-style drawing. Turning the mode off leaves
                // m_GroupBoxVisible false, so the next layout picks a non-group layout and moves
                // the children out.
                GroupCodeSet.LabeledLineVisible = value;

                // The top margin depends on the size unit's BaseHeight, so it is only updated
                // after the handle exists.
                if (this.m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }

                UpdateLayout();
            }
        }

        /// <summary>
        /// 自動でTopマージンを適用するかどうか
        /// </summary>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTopMargin
        {
            // Reports false outside labeled-line mode, even though the stored flag keeps its
            // value.
            get
            {
                // LabeledLineVisibleにしないとAutoTopMarginは使用しない。
                if (!this.LabeledLineVisible)
                {
                    return false;
                }

                return this.m_AutoTopMargin;
            }
            set
            {
                if (this.m_AutoTopMargin == value)
                {
                    return;
                }

                // The stored flag changes even outside labeled-line mode. The top margin is
                // recalculated as soon as a size unit exists.
                this.m_AutoTopMargin = value;

                if (this.m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }
            }
        }

        #endregion

        #region IReferable member
        bool IReferableControl.CanRefer
        {
            get
            {
                // A refer is offered only while focus is inside this control, F8 support is on and
                // the refer button is visible.
                if (this.ContainsFocus == true && this.F8EventSupport && this.ReferButtonVisible)
                {
                    return true;
                }

                return false;
            }
        }

        void IReferableControl.PerformRefer()
        {
            // Calls OnClickReferButton directly, without setting m_RefOpenning as PerformClick
            // does, so validation events are not suppressed on this path.
            this.OnClickReferButton(EventArgs.Empty);
        }
        #endregion

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupCodeSet = new TormetoGroupBox();
            this.ButtonRefer = new TormetoRefButton();
            this.LabelName = new TormetoLabel();
            this.LabelText = new TormetoLabel();
            this.TextCode = new TormetoTextBox();
            this.GroupCodeSet.SuspendLayout();
            this.SuspendLayout();
            //
            // GroupCodeSet
            //
            this.GroupCodeSet.AutoTopMargin = false;
            this.GroupCodeSet.Controls.Add(this.ButtonRefer);
            this.GroupCodeSet.Controls.Add(this.LabelName);
            this.GroupCodeSet.Controls.Add(this.LabelText);
            this.GroupCodeSet.Controls.Add(this.TextCode);
            this.GroupCodeSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupCodeSet.Location = new System.Drawing.Point(0, 0);
            this.GroupCodeSet.Name = "GroupCodeSet";
            this.GroupCodeSet.Size = new System.Drawing.Size(368, 48);
            this.GroupCodeSet.TabIndex = 0;
            this.GroupCodeSet.TabStop = false;
            this.GroupCodeSet.Text = "CodeSet";
            //
            // ButtonRefer
            //
            this.ButtonRefer.CausesValidation = false;
            this.ButtonRefer.Location = new System.Drawing.Point(182, 18);
            this.ButtonRefer.Name = "ButtonRefer";
            this.ButtonRefer.Size = new System.Drawing.Size(18, 20);
            this.ButtonRefer.TabIndex = 2;
            this.ButtonRefer.UseVisualStyleBackColor = true;
            this.ButtonRefer.F8Press += new System.EventHandler(this.ButtonRefer_F8Press);
            this.ButtonRefer.Click += new System.EventHandler(this.ButtonRefer_Click);
            //
            // LabelName
            //
            this.LabelName.AutoTextSize = false;
            this.LabelName.Location = new System.Drawing.Point(215, 16);
            this.LabelName.Name = "LabelName";
            this.LabelName.Size = new System.Drawing.Size(140, 19);
            this.LabelName.TabIndex = 3;
            this.LabelName.Paint += new System.Windows.Forms.PaintEventHandler(this.LabelName_Paint);
            //
            // LabelText
            //
            this.LabelText.AutoTextSize = false;
            this.LabelText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelText.Enabled = false;
            this.LabelText.Location = new System.Drawing.Point(6, 16);
            this.LabelText.Name = "LabelText";
            this.LabelText.Size = new System.Drawing.Size(70, 19);
            this.LabelText.TabIndex = 0;
            this.LabelText.Text = "CodeSet";
            this.LabelText.UseDisabledColor = false;
            this.LabelText.Visible = false;
            this.LabelText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LabelText_MouseDown);
            //
            // TextCode
            //
            this.TextCode.AutoTextSize = false;
            this.TextCode.CellValue = "";
            this.TextCode.Location = new System.Drawing.Point(96, 16);
            this.TextCode.Name = "TextCode";
            this.TextCode.Size = new System.Drawing.Size(80, 19);
            this.TextCode.TabIndex = 1;
            this.TextCode.Validating += new System.ComponentModel.CancelEventHandler(this.TextCode_Validating);
            this.TextCode.Validating2 += new System.EventHandler<ValidatingEventArgs>(this.TextCode_Validating2);
            this.TextCode.F8Press += new System.EventHandler(this.TextCode_F8Press);
            this.TextCode.Validated += new System.EventHandler(this.TextCode_Validated);
            this.TextCode.Leave += new System.EventHandler(this.TextCode_Leave);
            this.TextCode.Enter += new System.EventHandler(this.TextCode_Enter);
            this.TextCode.ReturnPress2 += new System.EventHandler<System.ComponentModel.CancelEventArgs>(this.TextCode_ReturnPress2);
            this.TextCode.DragDrop += new System.Windows.Forms.DragEventHandler(this.TextCode_DragDrop);
            this.TextCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextCode_KeyPress);
            this.TextCode.TextChanged += new System.EventHandler(this.TextCode_TextChanged);
            this.TextCode.TextBackuped += new System.EventHandler(this.TextCode_TextBackuped);
            this.TextCode.TextRestored += new System.EventHandler(this.TextCode_TextRestored);
            //
            // TormetoCodeSet
            //
            this.Controls.Add(this.GroupCodeSet);
            this.Name = "TormetoCodeSet";
            this.Size = new System.Drawing.Size(368, 48);
            this.CausesValidationChanged += new System.EventHandler(this.TormetoCodeSet_CausesValidationChanged);
            this.GroupCodeSet.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only for a managed dispose and only when it
            // exists. The base control then disposes its children.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
