/*
 * A labeled time-entry control built from a TormetoLabel and a TormetoTime child, with an optional
 * check box at the left and an optional help button placed inside the label. Most time-related
 * properties pass straight through to the TormetoTime child. Setters that affect size call
 * UpdateLayout, which puts the check box, label and time box either in one row or with the label
 * above the box, then resizes the control to fit. Layout stays inactive until OnHandleCreated
 * builds the ControlSizeUnit, and it runs only while AutoTextSize is true. The child's TimeChanged
 * is raised again as this control's TimeChanged, after checking a shown, unchecked check box;
 * check box changes are raised again as CheckedChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 時間入力支援のユーザコントロールです。
    /// <p>
    /// ラベル付きの時間入力を提供するユーザコントロールです。ラベルのスタイルを指定すると、他のPCAユーザコントロールと統一のとれた表示になります。
    /// </p>
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.DateTimePicker))]
    public class TormetoLabeledTime : UserControl
    {
        /// <summary>
        /// Created in OnHandleCreated and null before that; UpdateLayout and UpdateHelpButtonLayout
        /// return early while it is null or while its BaseHeight and BaseWidth are both zero, and
        /// its ControlHeight sets the help button's side length.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// When false, UpdateLayout does nothing and the Size and Height setters pass values
        /// straight to the base control.
        /// </summary>
        private bool m_AutoTextSize = true;
        private bool m_LabelTopAlign = false;
        /// <summary>
        /// The check box object exists only while this is true; it is created and disposed in the
        /// CheckVisible setter.
        /// </summary>
        private bool m_CheckVisible = false;
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// Keeps the last value given to Checked so that a check box created before the handle
        /// exists can start in that state.
        /// </summary>
        private bool m_Checked = false;

        #region ErrorProvider関連(ここから)
        /// <summary>
        /// The error icon is attached to the label child, not to the time box.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();
        private bool m_ErrorEnabled = false;
        /// <summary>
        /// Only read when ErrorEnabled is set to true, so changing ErrorText alone does not update
        /// an error already shown.
        /// </summary>
        private string m_ErrorText = string.Empty;
        #endregion  // ErrorProvider関連(ここまで)

        #region HelpButton関連(ここから)
        private bool m_HelpEnabled = false;
        private TormetoHelpButton m_HelpButton;
        private string m_HelpContentsId = string.Empty;
        /// <summary>
        /// Passed to the help button when it is created and whenever this property changes while
        /// the button exists.
        /// </summary>
        private IClientProcess m_ClientProcess;
        #endregion

        private System.ComponentModel.IContainer components;
        private TormetoLabel m_TormetoLabel;
        private TormetoTime m_TormetoTime;
        
        /// <summary>
        /// TormetoLabeledTime の新しいインスタンスを初期化します。(コンストラクタ)
        /// </summary>
        public TormetoLabeledTime()
        {
            // Must run first, because the lines below use m_TormetoLabel, which
            // InitializeComponent creates.
            this.InitializeComponent();
            
            m_TormetoLabel.ForeColor = DefaultLabelStyle.ForeColor;
            m_TormetoLabel.BackColor = DefaultLabelStyle.BackColor;
            m_TormetoLabel.BorderStyle = DefaultLabelStyle.BorderStyle;
            m_TormetoLabel.GradientMode = DefaultLabelStyle.GradientMode;
            // LabelTopAlign still holds its field default of false here, so the label starts in
            // side-by-side mode.
            m_TormetoLabel.TopAlign = LabelTopAlign;
            // Zero margin matches the DefaultValue declared on the Margin property, so the
            // designer does not serialize it.
            Margin = new Padding(0);
        }

        #region プロパティ(ここから)
        /// <summary>
        /// このコントロールのサイズを自動的に設定します。<br></br>
        /// <b>AutoTextSize=True の場合は AutoSize=True</b>
        /// </summary>
        [
        Category("PCA配置"),
        Description("このコントロールのサイズを自動的に調整するかどうか"),
        DefaultValue(typeof(Boolean), "true")
        ]
        public bool AutoTextSize
        {
            get
            {
                return m_AutoTextSize;
            }
            set
            {
                // Children and layout are updated only on a real change, which avoids an extra
                // relayout on repeated assignments.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    m_TormetoLabel.AutoTextSize = value;
                    m_TormetoTime.AutoTextSize = value;
                    this.UpdateLayout();
                }
            }
        }

        #region Childで定義する(ここから)
        /// <summary>
        /// フォーカス状態を取得します。
        /// </summary>
        public new bool Focused
        {
            get
            {
                // Tests each direct child's own Focused value; the user control itself is not
                // tested.
                foreach (Control c in Controls)
                {
                    if (c.Focused == true)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// ラベル部に表示可能な文字数を取得または設定します。<br></br>
        /// <b>テキストボックスの幅は、このプロパティと、現在関連付いているフォントから計算されます。</b>
        /// </summary>
        [
        Category("PCA動作"),
        Description("表示可能なテキスト文字数（半角ベース）\nテキスト文字数の幅はこの文字数と現在のフォントから計算されます。"),
        DefaultValue(typeof(Int32), "20")
        ]
        public int MaxLabelLength
        {
            get
            {
                return m_TormetoLabel.MaxTextLength;
            }
            set
            {
                // Accepts 0 through 128 inclusive; for example, -1 or 129 throws
                // TormetoArgumentException before anything changes.
                if (value < 0 || 128 < value)
                {
                    throw new TormetoArgumentException();
                }
                // The comparison uses the label's current length, not the requested value.
                if (value != m_TormetoLabel.MaxTextLength)
                {
                    // In top-align mode the label takes the time box's MaxTextLength instead of
                    // value, so the label and the box below it share one width. For example, with
                    // MaxTextLength 8, setting 20 makes the label length 8.
                    m_TormetoLabel.MaxTextLength = LabelTopAlign ? m_TormetoTime.MaxTextLength : value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ラベルの見出し名を指定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("ラベルに表示する文字列"),
        DefaultValue(typeof(String), "")
        ]
        public String LabelText
        {
            get
            {
                return this.m_TormetoLabel.Text;
            }
            set
            {
                // No relayout is requested here; in both layouts, label width comes from its
                // MaxTextLength or from the time box rather than from this text.
                this.m_TormetoLabel.Text = value;
            }
        }

        /// <summary>
        /// ラベルの表示位置を指定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("ラベルのテキストの配置です。"),
        DefaultValue(typeof(ContentAlignment), "MiddleLeft")
        ]
        public ContentAlignment TextAlign
        {
            get
            {
                return this.m_TormetoLabel.TextAlign;
            }
            set
            {
                this.m_TormetoLabel.TextAlign = value;
            }
        }

        /// <summary>
        /// ラベルの配置をテキストボックスの上に指定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("ラベルの配置をテキストボックスの上に表示"),
        DefaultValue(typeof(Boolean), "false")
        ]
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
                    // The field is updated before UpdateLayout runs, because the layout branch is
                    // chosen from the LabelTopAlign getter.
                    m_LabelTopAlign = value;
                    m_TormetoLabel.TopAlign = m_LabelTopAlign;
                    UpdateLayout();
                }
            }
        }
        #endregion //Childで定義する（ここまで）(Highlight)

        /// <summary>
        /// 直接時間の入力を許可するかどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("時分の直接入力を許可するかどうか"),
        DefaultValue(typeof(Boolean), "true")
        ]
        public bool DirectInput
        {
            get
            {
                return m_TormetoTime.DirectInput;
            }
            set
            {
                m_TormetoTime.DirectInput = value;
            }
        }

        /// <summary>
        /// 「時」を入力できるかどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("時が入力可能かどうか"),
        DefaultValue(typeof(Boolean), "true")
        ]
        public bool HourEnabled
        {
            get
            {
                return m_TormetoTime.HourEnabled;
            }
            set
            {
                m_TormetoTime.HourEnabled = value;
            }
        }

        /// <summary>
        /// 「分」を入力できるかどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("分が入力可能かどうか"),
        DefaultValue(typeof(Boolean), "true")
        ]
        public bool MinuteEnabled
        {
            get
            {
                return m_TormetoTime.MinuteEnabled;
            }
            set
            {
                m_TormetoTime.MinuteEnabled = value;
            }
        }

        /// <summary>
        /// 入力可能な「時」の最大値を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力可能な最大時間の値"),
        DefaultValue(typeof(Int16), "999")
        ]
        public short HourMaxLimit
        {
            get
            {
                return m_TormetoTime.HourMaxLimit;
            }
            set
            {
                // UpdateLayout follows so that positions and the outer size are recomputed from
                // the time box's current width and height after the new limit is applied.
                m_TormetoTime.HourMaxLimit = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// 入力可能な「分」の最大値を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力可能な最大分の値"),
        DefaultValue(typeof(Int16), "9999")
        ]
        public short MinuteMaxLimit
        {
            get
            {
                return m_TormetoTime.MinuteMaxLimit;
            }
            set
            {
                // UpdateLayout is rerun for the same reason as for HourMaxLimit.
                m_TormetoTime.MinuteMaxLimit = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// 時間をさしているDataTime を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("時間(IntTime)"),
        DefaultValue(typeof(IntTime), "0"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public IntTime IntTime
        {
            get
            {
                return m_TormetoTime.IntTime;
            }
            set
            {
                // Hidden from designer serialization, so the value is set only at run time.
                m_TormetoTime.IntTime = value;
            }
        }

        /// <summary>
        /// テキスト表記で時間表示する文字列を返します。「時:分」の書式です。
        /// </summary>
        [
        Category("PCA表示"),
        Description("時間(文字列)"),
        DefaultValue(typeof(String), "0:0")
        ]
        public String TimeString
        {
            get
            {
                return m_TormetoTime.TimeString;
            }
            set
            {
                m_TormetoTime.TimeString = value;
            }
        }

        /// <summary>
        /// 時間の「時」を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("時"),
        DefaultValue(typeof(Int16), "0")
        ]
        public Int16 HourTime
        {
            get
            {
                return m_TormetoTime.HourTime;
            }
            set
            {
                m_TormetoTime.HourTime = value;
            }
        }

        /// <summary>
        /// 時間の「分」を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("分"),
        DefaultValue(typeof(Int16), "0")
        ]
        public Int16 MinuteTime
        {
            get
            {
                return m_TormetoTime.MinuteTime;
            }
            set
            {
                m_TormetoTime.MinuteTime = value;
            }
        }

        /// <summary>
        /// 時の入力最大時間を取得または設定します。
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力最大時間（文字列）\n00:00 形式で設定します。"),
        DefaultValue(typeof(String), "0"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public IntTime LimitTime
        {
            get
            {
                return m_TormetoTime.LimitTime;
            }
            set
            {
                // Also hidden from designer serialization, like IntTime.
                m_TormetoTime.LimitTime = value;
            }
        }

        /// <summary>
        /// 最大表示文字数を指定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("表示可能な文字数（半角ベース）\nテキストボックスの幅はこの文字数と現在のフォントから計算されます。"),
        DefaultValue(typeof(Int32), "20")
        ]
        public int MaxTextLength
        {
            get
            {
                return m_TormetoTime.MaxTextLength;
            }
            set
            {
                // The time box's length is set before the label copies it, so in top-align mode
                // both end up with the same value.
                m_TormetoTime.MaxTextLength = value;
                // In side-by-side mode the label keeps its own MaxLabelLength.
                if (LabelTopAlign == true)
                {
                    m_TormetoLabel.MaxTextLength = value;
                }
                // When top-aligned and MaxTextLength is nonzero, UpdateLayout also copies this
                // length into MaxLabelLength.
                UpdateLayout();
            }
        }

        /// <summary>
        /// 「分」前0詰め表示するかどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("分の前0詰め表示をするかどうか"),
        DefaultValue(typeof(Boolean), "false")
        ]
        public bool FillZeroFlag
        {
            get
            {
                return m_TormetoTime.FillZeroFlag;
            }
            set
            {
                m_TormetoTime.FillZeroFlag = value;
            }
        }


        /// <summary>
        /// チェックボックスを表示するかどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("このコントロールにチェックボックスを表示するかどうか"),
        DefaultValue(typeof(Boolean), "false")
        ]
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

                    // The check box is built in code only when it becomes visible, so
                    // InitializeComponent contains no check box.
                    if (m_CheckVisible)
                    {
                        this.SuspendLayout();
                        // Placed at the origin with a fixed 21x20 size; UpdateLayout uses its
                        // width as the left offset for the label and the time box.
                        m_CheckBox = new TormetoCheckBox();
                        m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        m_CheckBox.MaxTextLength = 3;
                        m_CheckBox.Name = "m_CheckBox";
                        m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        m_CheckBox.TabIndex = 0;
                        // TabStop false keeps Tab moves on the label and the time box.
                        m_CheckBox.TabStop = false;
                        m_CheckBox.Text = "";
                        m_CheckBox.UseVisualStyleBackColor = true;
                        // Because the handler is attached before Checked is copied below, copying
                        // a state that differs from the box's initial state runs the handler, and
                        // m_CheckBox is already assigned at that point.
                        m_CheckBox.CheckedChanged += new EventHandler(m_CheckBox_CheckedChanged);

                        // The stored m_Checked is applied only before the handle exists; a box
                        // created later keeps its own initial state.
                        if (this.IsHandleCreated == false)
                        {
                            m_CheckBox.Checked = m_Checked;
                        }

                        Controls.Add(m_CheckBox);
                        // ResumeLayout(false) skips an immediate layout pass; UpdateLayout below
                        // does the positioning.
                        this.ResumeLayout(false);
                    }
                    else
                    {
                        // Removing and disposing the box discards its state, so Checked reads
                        // false until a new box is created.
                        if (m_CheckBox != null)
                        {
                            this.SuspendLayout();
                            Controls.Remove(m_CheckBox);
                            m_CheckBox.Dispose();
                            m_CheckBox = null;
                            this.ResumeLayout(false);
                        }
                    }

                    // Runs in both cases, so the label and time box move right by the box width or
                    // back to the left edge.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうか取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("コンポーネントがチェックされた状態かどうかを示します。"),
        DefaultValue(typeof(Boolean), "false")
        ]
        public new bool Checked
        {
            get
            {
                // Without a check box, this returns false whatever value m_Checked holds.
                if (m_CheckBox == null)
                {
                    return false;
                }
                return m_CheckBox.Checked;
            }
            set
            {
                // Stored even when no check box exists, so a later CheckVisible=true before handle
                // creation can apply it.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// コントロールの周囲の間隔を取得または設定します。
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
        /// コントロールのサイズを取得または設定します。
        /// <br></br>
        /// <b>AutoTextSize=True で シングルラインの場合は、Size.Heightは無視されます。</b> 
        /// </summary>
        [
        Category("PCA配置"),
        Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。"),
        DefaultValue(typeof(Size), "172, 20"),
        Browsable(true),
        ]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With AutoTextSize only the width is taken. Once layout is active, OnSizeChanged
                // runs UpdateLayout, which resets the width to the children's total, so a width
                // given here lasts only while m_SizeUnit is not ready.
                if (this.AutoTextSize == true)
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
        /// コントロールの高さを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(int), "20")]
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // With AutoTextSize the request is ignored, and the height comes only from
                // UpdateLayout.
                if (this.AutoTextSize == true)
                {
                    return;
                }
                else
                {
                    base.Height = value;
                }
            }
        }

        /// <summary>
        /// 時間コントロールのテキストを表示するのに使用される背景色を取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("時間コントロールのテキストを表示するのに使用される背景色です。"),
        DefaultValue(typeof(Color), "Window")
        ]
        public Color TextBackColor
        {
            get
            {
                // Applies to the time box only; the label's colors are set through LabelForeColor
                // and the style defaults in the constructor.
                return m_TormetoTime.BackColor;
            }
            set
            {
                m_TormetoTime.BackColor = value;
            }
        }

        /// <summary>
        /// 時間コントロールのテキストを表示するのに使用される前景色を取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("時間コントロールのテキストを表示するのに使用される前景色です。"),
        DefaultValue(typeof(Color), "ControlText")
        ]
        public Color ForeColor
        {
            get
            {
                // Like TextBackColor, this reads and writes the time box's color, not the user
                // control's own ForeColor.
                return m_TormetoTime.ForeColor;
            }
            set
            {
                m_TormetoTime.ForeColor = value;
            }
        }

        #region Editコントロールから引用したProperty(ここから)

        #region ErrorProvider関連(ここから)
        /// <summary>
        /// エラー プロバイダが有効かどうかを取得または設定します。
        /// </summary>
        [
        Category("PCA動作"),
        Description("エラー状態が有効かどうかを示します。"),
        DefaultValue(typeof(Boolean), "false")
        ]
        public bool ErrorEnabled
        {
            get
            {
                return this.m_ErrorEnabled;
            }
            set
            {
                // Both branches run on every assignment, including repeated ones.
                this.m_ErrorEnabled = value;
                if (this.m_ErrorEnabled == true)
                {
                    // Negative padding of 18 pixels pulls the error icon back over the label's
                    // edge instead of past it.
                    m_ErrorProvider.SetIconPadding(this.m_TormetoLabel, -18);
                    // ErrorText is read at this moment; later ErrorText changes need ErrorEnabled
                    // set again to show.
                    m_ErrorProvider.SetError(this.m_TormetoLabel, this.ErrorText);
                }
                else
                {
                    // An empty string clears the error icon for the label.
                    m_ErrorProvider.SetError(this.m_TormetoLabel, "");
                }
            }
        }

        /// <summary>
        /// エラープロバイダに表示するテキストを取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("エラー状態に関連付けられたテキストです。"),
        DefaultValue(typeof(String), "")
        ]
        public String ErrorText
        {
            get
            {
                return this.m_ErrorText;
            }
            set
            {
                m_ErrorText = value;
            }
        }
        #endregion // ErrorProvider関連(ここまで)

        #region HelpButton関連(ここから)
        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("ヘルプボタンを表示するかどうか設定します。"),
        DefaultValue(typeof(Boolean), "false")
        ]
        public bool HelpEnabled
        {
            get
            {
                return m_HelpEnabled;
            }
            set
            {
                // Only a real change adds or removes the button, so the same child is never added
                // twice.
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    if (m_HelpEnabled)
                    {
                        // The button is created on first enable and disposed on disable, so a null
                        // check is enough to know whether it exists.
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // HelpContentsId and ClientProcess are copied now, and their setters keep
                        // the existing button in sync afterwards.
                        m_HelpButton.ContentsId = HelpContentsId;
                        m_HelpButton.ClientProcess = ClientProcess;
                        // The button becomes a child of the label, so its Top and Left are
                        // measured from the label's corner.
                        m_TormetoLabel.Controls.Add(m_HelpButton);
                        // Before the handle exists this returns early; UpdateLayout positions the
                        // button once OnHandleCreated runs.
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        m_TormetoLabel.Controls.Remove(m_HelpButton);
                        m_HelpButton.Dispose();
                        m_HelpButton = null;
                    }
                }
            }
        }
        
        /// <summary>
        /// ヘルプボタンを押したときに表示するヘルプのコンテンツIdを取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("ヘルプコンテンツのIdを設定します。"),
        DefaultValue(typeof(String), "")
        ]
        public string HelpContentsId
        {
            get
            {
                return m_HelpContentsId;
            }
            set
            {
                m_HelpContentsId = value;
                // Before the button exists, the value is only stored and is copied when
                // HelpEnabled becomes true.
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// クライアントプロセスを取得または設定します。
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
                // As with HelpContentsId, the value is stored and reaches the button when it is
                // created or now if it already exists.
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }
        #endregion // HelpButton関連(ここまで)

        #region ラベル部(ここから)
        /// <summary>
        /// ラベル 前景色を取得または設定します。
        /// </summary>
        [
        Category("PCA表示"),
        Description("見出しラベルのテキスト色を取得または設定します。"),
        DefaultValue(typeof(Color), "ControlText")
        ]
        public Color LabelForeColor
        {
            get
            {
                return m_TormetoLabel.ForeColor;
            }
            set
            {
                // Overrides the label color that the constructor took from DefaultLabelStyle.
                m_TormetoLabel.ForeColor = value;
            }
        }
        #endregion // ラベル部(ここまで)

        #endregion //Editコントロールから引用したProperty(ここまで)

        #endregion //プロパティ（ここまで）

        #region イベントオーバーライド(ここから)
        /// <summary>
        /// OnFontChanged イベントの代理クラス (FontChanged)
        /// </summary>
        /// <param name="e">イベントの発生時にイベント データを格納するオブジェクト</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A font change can change the children's sizes, so the positions and outer size are
            // recomputed.
            this.UpdateLayout();
        }

        /// <summary>
        /// OnHandleCreated イベントの代理クラス (HandleCreated)
        /// </summary>
        /// <param name="e">イベントの発生時にイベント データを格納するオブジェクト</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Layout first becomes active here, because ControlSizeUnit needs this control; a
            // recreated handle builds a new instance.
            m_SizeUnit = new ControlSizeUnit(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// OnLoad イベントの代理クラス (Load)
        /// </summary>
        /// <param name="e">イベントの発生時にイベント データを格納するオブジェクト</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout runs again after load, using child sizes as they are at that point.
            this.UpdateLayout();
        }

        /// <summary>
        /// OnSize イベントの代理クラス (Resize)
        /// </summary>
        /// <param name="e">イベントの発生時にイベント データを格納するオブジェクト</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // UpdateLayout sets Width and Height again, and this re-entry ends once the computed
            // size equals the current one, because an unchanged size raises no SizeChanged.
            this.UpdateLayout();
        }
        #endregion //イベントオーバーライド(ここまで)

        #region 関連するイベント(ここから)
        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [
        Category("TORMETO"),
        Description("Checkedプロパティが変更されたときに発生します。"),
        Browsable(true)
        ]
        public event EventHandler CheckedChanged;

        private void m_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Sender is changed to this control so subscribers see the user control, not the
            // internal check box.
            if (m_CheckBox != null && CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }
        #endregion // 関連するイベント(ここまで)

        #region 関数(ここから)

        #region コントロール配置を更新(ここから)

        /// <summary>
        /// Places the children from their current sizes and resizes the control to enclose them.
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }

            // Both base dimensions being zero is treated as not ready, the same as a missing size
            // unit.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // With AutoTextSize false, children keep whatever positions they already have.
            if (this.AutoTextSize == false)
            {
                return;
            }

            int checkBoxWidth = 0;
            // checkBoxWidth stays 0 without a check box, so the label starts at the left edge.
            if (CheckVisible == true && m_CheckBox != null)
            {
                m_CheckBox.Top = 0;
                m_CheckBox.Left = 0;
                checkBoxWidth = m_CheckBox.Width;
            }

            // Top-align mode: the label is on the first row, with the time box directly below it
            // and the same left offset.
            if (LabelTopAlign == true)
            {
                m_TormetoLabel.Top = 0;
                m_TormetoLabel.Left = checkBoxWidth;

                m_TormetoTime.Top = m_TormetoLabel.Height;
                m_TormetoTime.Left = checkBoxWidth;

                // With MaxTextLength 0 the label is not auto-sized and simply copies the time box
                // width.
                if (this.MaxTextLength == 0)
                {
                    m_TormetoLabel.AutoTextSize = false;
                    m_TormetoLabel.Width = m_TormetoTime.Width;
                }
                else
                {
                    // Goes through the MaxLabelLength setter, so its 0..128 range check also
                    // applies to MaxTextLength here.
                    this.MaxLabelLength = this.MaxTextLength;
                    m_TormetoLabel.AutoTextSize = AutoTextSize;
                }

                // base.Height is used because this control's own Height setter ignores values
                // while AutoTextSize is true. For example, label 20 and time box 20 give a height
                // of 40, and with a 21-wide check box and a 54-wide time box the width is 75.
                base.Height = m_TormetoLabel.Height + m_TormetoTime.Height;
                this.Width = m_TormetoTime.Width + checkBoxWidth;
            }
            else
            {
                // Side-by-side mode: check box, label and time box share one row, and the label
                // takes the time box's height.
                m_TormetoLabel.AutoTextSize = AutoTextSize;
                int labelHeight = m_TormetoTime.Height;
                m_TormetoLabel.Left = checkBoxWidth;
                m_TormetoLabel.Top = 0;
                m_TormetoLabel.Height = labelHeight;
                m_TormetoLabel.MaxTextLength = this.MaxLabelLength;

                // The time box starts right after the label. For example, with check box width 21
                // and label width 113, Left is 134, and a 54-wide box gives a control width of
                // 188.
                m_TormetoTime.Left = m_TormetoLabel.Left + m_TormetoLabel.Width;
                m_TormetoTime.Top = 0;

                base.Height = labelHeight;
                this.Width = m_TormetoTime.Left + m_TormetoTime.Width;
            }

            #region ヘルプボタン部
            // Runs after the label's size is final, because the button's position is computed from
            // the label's width and height.
            UpdateHelpButtonLayout();
            #endregion // ヘルプボタン部
        }

        private void UpdateHelpButtonLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }

            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            if (m_HelpButton != null && HelpEnabled == true)
            {
                // The button is square, 2 pixels smaller than ControlHeight, and centered
                // vertically in the label. For example, with ControlHeight 20 and a 20-high label,
                // the side is 18 and Top is 1, and with label width 113, Left is 94.
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (m_TormetoLabel.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = m_TormetoLabel.Width - m_HelpButton.Width - 1;
            }
        }
        #endregion //コントロール配置を更新(ここまで)

        /// <summary>
        /// 最終入力として扱います。
        /// </summary>
        public void Complete()
        {
            // The finishing work is done entirely by the time box.
            m_TormetoTime.Complete();
        }

        #region 時間変更イベント(ここから)
        /// <summary>
        /// 時間が変更された時に発行されます。
        /// UI操作、プロパティからの変更による両方の場合に発生します。
        /// </summary>
        [
        Category("TORMETO"),
        Description("時間が変更された時に発行されます。")
        ]
        public event EventHandler TimeChanged;

        /// <summary>
        /// TormetoTimeコントロールでTimeChangedが発生したときに発行されます
        /// </summary>
        private void m_TormetoTime_TimeChanged(object sender, EventArgs e)
        {
            // Entering a time checks a visible, unchecked box; through the check box handler this
            // also raises CheckedChanged before TimeChanged.
            if (m_CheckVisible == true && m_CheckBox != null && m_CheckBox.Checked == false)
            {
                m_CheckBox.Checked = true;
            }
            OnTimeChanged();
        }

        /// <summary>
        /// ラベルがクリックされた時にフォーカスを移動するように機能拡張
        /// </summary>
        private void m_TormetoLabel_Click(object sender, EventArgs e)
        {
            // If the time box is enabled but not focused, focus goes to the label first, so
            // ContainsFocus below becomes true for this control.
            if (m_TormetoTime.Enabled == true && m_TormetoTime.Focused == false)
            {
                m_TormetoLabel.Focus();
            }

            // When the time box is disabled and nothing inside had focus, the click does nothing.
            if (this.ContainsFocus == true)
            {
                this.m_TormetoTime.Focus();
                // Each label click that reaches here flips the check box; m_CheckBox is non-null
                // while m_CheckVisible is true.
                if (m_CheckVisible == true)
                {
                    m_CheckBox.Checked = !(m_CheckBox.Checked);
                }
            }
        }

        /// <summary>
        /// TimeChangedイベントを発生させます。
        /// </summary>
        protected virtual void OnTimeChanged()
        {
            if (TimeChanged != null)
            {
                // Raised with null EventArgs, so handlers must not read members of e.
                TimeChanged(this, null);
            }
        }
        #endregion //時間変更イベント(ここまで)

        #endregion //関数(ここまで)

        #region Component Designer generated code

        // ↓ Designer生成コード追加部分 
        /// <summary>
        /// コンポーネントの後始末
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; child controls are disposed by the
            // base class through Controls.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        // ↑ Designer生成コード追加部分

        /// <summary>
        /// デザイナサポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TormetoTime = new TormetoTime();
            this.m_TormetoLabel = new TormetoLabel();
            this.SuspendLayout();
            // 
            // m_TormetoTime
            // 
            this.m_TormetoTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_TormetoTime.Location = new System.Drawing.Point(167, 14);
            this.m_TormetoTime.Name = "m_TormetoTime";
            this.m_TormetoTime.Size = new System.Drawing.Size(54, 20);
            this.m_TormetoTime.TabIndex = 2;
            this.m_TormetoTime.TimeChanged += new System.EventHandler(this.m_TormetoTime_TimeChanged);
            // 
            // m_TormetoLabel
            // 
            this.m_TormetoLabel.Location = new System.Drawing.Point(43, 14);
            this.m_TormetoLabel.Name = "m_TormetoLabel";
            this.m_TormetoLabel.Size = new System.Drawing.Size(113, 20);
            this.m_TormetoLabel.TabIndex = 1;
            this.m_TormetoLabel.Text = "Time";
            this.m_TormetoLabel.UseDisabledColor = false;
            this.m_TormetoLabel.Click += new System.EventHandler(this.m_TormetoLabel_Click);
            // 
            // TormetoLabeledTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TormetoTime);
            this.Controls.Add(this.m_TormetoLabel);
            this.Name = "TormetoLabeledTime";
            this.Size = new System.Drawing.Size(245, 50);
            this.ResumeLayout(false);

        }
        #endregion //Component Designer generated code
    }
}
