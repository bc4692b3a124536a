/*
 * A Windows Forms user control for entering a From–To time range: two TormetoTime boxes with a "～"
 * label between them, laid out in one of three modes. In the group-box mode the boxes sit inside
 * GroupRange. In the labeled-line mode GroupRange draws a line-style heading above them. In the
 * flat mode a title label sits on the left, with an optional check box before it and an optional
 * help button inside it. Most properties either forward to one side or write the same value to
 * both time boxes. Layout is computed only after OnHandleCreated builds m_SizeUnit; before that,
 * setters just store state. The From and To TimeChanged events tick the check box and are
 * re-raised as TimeChangedFrom and TimeChangedTo.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCA時間FromTo 範囲コントロール
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.DateTimePicker))]
    public partial class TormetoRangeTime : UserControl, ILabeledLine, IAutoTopMargin
    {
        #region 内部フィールド

        /// <summary>
        /// Exists only while CheckVisible is true. The CheckVisible setter creates it and adds it
        /// to Controls, and disposes it and sets it to null when hidden, so code that reads it must
        /// check for null.
        /// </summary>
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// Null until OnHandleCreated runs. UpdateLayout and UpdateHelpButtonLayout return early
        /// while it is null, so layout-affecting setters called before the handle exists only
        /// record their values.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// The effective From-to-To span in half-width characters, as resolved by
        /// SetOptimumRangeLength. Zero makes UpdateInnerControlLayout give LabelRange a fixed width
        /// of five base widths.
        /// </summary>
        private int m_MaxRangeLength;
        /// <summary>
        /// Holds the last value assigned to MaxRangeLength. In design mode SetOptimumRangeLength
        /// compares it against the minimum span, so the requested value survives even when
        /// m_MaxRangeLength was raised above it.
        /// </summary>
        private int m_DesignLength;
        /// <summary>
        /// Labeled-line mode flag. Turning it on clears m_RangeGroupBoxVisible, CheckVisible and
        /// HelpEnabled.
        /// </summary>
        private bool m_LabeledLineVisible;
        private bool m_AutoTextSize = true;
        /// <summary>
        /// Group-box mode is the default, and the constructor applies it through SetGroupVisible.
        /// </summary>
        private bool m_RangeGroupBoxVisible = true;
        private bool m_CheckVisible;
        /// <summary>
        /// Written only by the Checked setter, never by user clicks. It is copied onto a newly
        /// created check box only when that box is created before the handle exists.
        /// </summary>
        private bool m_Checked;
        private bool m_RangeBorder;
        private bool m_HelpEnabled;
        /// <summary>
        /// The help settings are kept here so they can be handed to m_HelpButton whenever the
        /// HelpEnabled setter creates a new button.
        /// </summary>
        private string m_HelpContentsId = string.Empty;
        private TormetoHelpButton m_HelpButton;
        private IClientProcess m_ClientProcess;
        /// <summary>
        /// Stored as set, but the AutoTopMargin getter reports it only in labeled-line mode.
        /// </summary>
        private bool m_AutoTopMargin = true;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoRangeTime()
        {
            // The designer code adds all five parts to this control's own Controls collection.
            // SetGroupVisible below then reparents the range controls as needed.
            this.InitializeComponent();

            // The AutoTextSize setter forwards only when the value changes, so the initial true is
            // pushed to the children here. This is the only place the title label receives it.
            this.LabelTitle.AutoTextSize = this.AutoTextSize;
            this.TimeFrom.AutoTextSize = this.AutoTextSize;
            this.TimeTo.AutoTextSize = this.AutoTextSize;

            // The title label takes the shared default label look instead of the designer's
            // settings. It is only visible outside group-box mode.
            this.LabelTitle.ForeColor = DefaultLabelStyle.ForeColor;
            this.LabelTitle.BackColor = DefaultLabelStyle.BackColor;
            this.LabelTitle.BorderStyle = DefaultLabelStyle.BorderStyle;
            this.LabelTitle.GradientMode = DefaultLabelStyle.GradientMode;
            this.LabelTitle.TopAlign = false; 

            // Applies the default group-box mode. This moves TimeFrom, LabelRange and TimeTo into
            // GroupRange and hides and disables LabelTitle.
            this.SetGroupVisible(this.m_RangeGroupBoxVisible);

            // Zero margin, matching the DefaultValue declared on the Margin property.
            base.Margin = new Padding();
        }

        #endregion

        #region イベント

        /// <summary>
        /// CheckedChangedプロパティが変更されるときに発生します。
        /// </summary>
        [Browsable(true)]
        [Category("TORMETO")]
        [Description("CheckedChangedプロパティが変更されるときに発生します。")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// 開始時間の値が変更されたときに発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("開始時間の値が変更されたときに発行します。")]
        public event System.EventHandler TimeChangedFrom;

        /// <summary>
        /// 終了時間の値が変更されたときに発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("終了時間の値が変更されたときに発行します。")]
        public event System.EventHandler TimeChangedTo;

		#endregion

        #region Customプロパティ

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(bool), "true")]
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        public bool AutoTextSize
        {
            // Only a stored flag. The Size and Height setters and the three Update*Layout methods
            // read it to decide whether the height is fixed by m_SizeUnit.
            get
            {
                return this.m_AutoTextSize;
            }
            set
            {
                // Forwards to both time boxes but does not run UpdateLayout itself.
                if (this.m_AutoTextSize != value)
                {
                    this.m_AutoTextSize = value;
                    this.TimeFrom.AutoTextSize = value;
                    this.TimeTo.AutoTextSize = value;
                }
            }
        }

        /// <summary>
        /// 時分の直接入力を許可するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("時分の直接入力を許可するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DirectInput
        {
            // TimeFrom is treated as the value holder. The setter compares against it only and
            // then writes the same value to both boxes.
            get { return this.TimeFrom.DirectInput; }
            set
            {
                if (this.TimeFrom.DirectInput != value)
                {
                    this.TimeFrom.DirectInput = value;
                    this.TimeTo.DirectInput = value;
                }
            }
        }

        /// <summary>
        /// 時間が入力可能かどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("時間が入力可能かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool HourEnabled
        {
            // Same pattern as DirectInput: read from TimeFrom, written to both sides.
            get { return this.TimeFrom.HourEnabled; }
            set
            {
                if (this.TimeFrom.HourEnabled != value)
                {
                    this.TimeFrom.HourEnabled = value;
                    this.TimeTo.HourEnabled = value;
                }
            }
        }

        /// <summary>
        /// 分が入力可能かどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("分が入力可能かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool MinuteEnabled
        {
            // Read from TimeFrom and written to both boxes, so From and To always accept the same
            // units.
            get { return this.TimeFrom.MinuteEnabled; }
            set
            {
                if (this.TimeFrom.MinuteEnabled != value)
                {
                    this.TimeFrom.MinuteEnabled = value;
                    this.TimeTo.MinuteEnabled = value;
                }
            }
        }

        /// <summary>
        /// From側の入力可能な最大時間の値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の入力可能な最大時間の値")]
        [DefaultValue(typeof(short), "999")]
        public short HourMaxLimitFrom
        {
            // The limits are kept separately per side, unlike the enable flags above, so From and
            // To can allow different maximums.
            get { return this.TimeFrom.HourMaxLimit; }
            set { this.TimeFrom.HourMaxLimit = value; }
        }

        /// <summary>
        /// To側の入力可能な最大時間の値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の入力可能な最大時間の値")]
        [DefaultValue(typeof(short), "999")]
        public short HourMaxLimitTo
        {
            get { return this.TimeTo.HourMaxLimit; }
            set { this.TimeTo.HourMaxLimit = value; }
        }
        /// <summary>
        /// From側の入力可能な最大分の値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の入力可能な最大分の値")]
        [DefaultValue(typeof(short), "9999")]
        public short MinuteMaxLimitFrom
        {
            get { return this.TimeFrom.MinuteMaxLimit; }
            set { this.TimeFrom.MinuteMaxLimit = value; }
        }

        /// <summary>
        /// To側の入力可能な最大分の値を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の入力可能な最大分の値")]
        [DefaultValue(typeof(short), "9999")]
        public short MinuteMaxLimitTo
        {
            get { return this.TimeTo.MinuteMaxLimit; }
            set { this.TimeTo.MinuteMaxLimit = value; }
        }

        /// <summary>
        /// From側の時間(IntTime)を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の時間(IntTime)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(IntTime), "0")]
        public IntTime IntTimeFrom
        {
            // Hidden from designer serialization, so a value set at design time is not written
            // into the form's generated code.
            get { return this.TimeFrom.IntTime; }
            set
            {
                this.TimeFrom.IntTime = value;
            }
        }

        /// <summary>
        /// To側の時間(IntTime)を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の時間(IntTime)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(IntTime), "0")]
        public IntTime IntTimeTo
        {
            get { return this.TimeTo.IntTime; }
            set
            {
                this.TimeTo.IntTime = value;
            }
        }

        /// <summary>
        /// From側の時間(文字列)を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("時間(文字列)")]
        [DefaultValue(typeof(string), "0:0")]
        public string TimeStringFrom
        {
            // Passes the string straight to the From box. How it is parsed is up to TormetoTime.
            get { return this.TimeFrom.TimeString; }
            set
            {
                this.TimeFrom.TimeString = value;
            }
        }

        /// <summary>
        /// To側の時間(文字列)を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("時間(文字列)")]
        [DefaultValue(typeof(string), "0:0")]
        public string TimeStringTo
        {
            get { return this.TimeTo.TimeString; }
            set
            {
                this.TimeTo.TimeString = value;
            }
        }

        /// <summary>
        /// From側の時を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の時")]
        [DefaultValue(typeof(short), "0")]
        public short HourTimeFrom
        {
            // The hour and minute parts go directly to the From box, with no check against
            // HourMaxLimitFrom here.
            get { return this.TimeFrom.HourTime; }
            set { this.TimeFrom.HourTime = value; }
        }

        /// <summary>
        /// To側の時を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の時")]
        [DefaultValue(typeof(short), "0")]
        public short HourTimeTo
        {
            get { return this.TimeTo.HourTime; }
            set { this.TimeTo.HourTime = value; }
        }

        /// <summary>
        /// From側の分を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の分")]
        [DefaultValue(typeof(short), "0")]
        public short MinuteTimeFrom
        {
            get { return this.TimeFrom.MinuteTime; }
            set { this.TimeFrom.MinuteTime = value; }
        }

        /// <summary>
        /// To側の分を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の分")]
        [DefaultValue(typeof(short), "0")]
        public short MinuteTimeTo
        {
            get { return this.TimeTo.MinuteTime; }
            set { this.TimeTo.MinuteTime = value; }
        }

        /// <summary>
        /// From側の入力最大時間（文字列）を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("From側の入力最大時間（文字列）")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(IntTime), "0")]
        public IntTime LimitTimeFrom
        {
            // Per-side upper limit, forwarded as is and hidden from designer serialization like
            // IntTimeFrom.
            get { return this.TimeFrom.LimitTime; }
            set { this.TimeFrom.LimitTime = value; }
        }

        /// <summary>
        /// To側の入力最大時間（文字列）を取得または設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("To側の入力最大時間（文字列）")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(IntTime), "0")]
        public IntTime LimitTimeTo
        {
            get { return this.TimeTo.LimitTime; }
            set { this.TimeTo.LimitTime = value; }
        }

        /// <summary>
        /// 分の前0詰め表示をするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("分の前0詰め表示をするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FillZeroFlag
        {
            get { return this.TimeFrom.FillZeroFlag; }
            // Unlike the other shared flags, this is written to both boxes on every set, with no
            // change check.
            set
            {
                this.TimeFrom.FillZeroFlag = value;
                this.TimeTo.FillZeroFlag = value;
            }
        }

        /// <summary>
        /// グループボックスのタイトルです。
        /// </summary>
        [Category("PCA表示")]
        [Description("グループボックスのタイトルです。")]
        [DefaultValue(typeof(string), "")]
        public string RangeGroupBoxText
        {
            get { return this.GroupRange.Text; }
            set
            {
                // The caption is copied to both the group box and the title label, so switching
                // between the group-box, labeled-line and flat modes keeps the same heading. The
                // getter reads the group box.
                if (this.GroupRange.Text != value)
                {
                    this.GroupRange.Text = value;
                    this.LabelTitle.Text = value;
                }
            }
        }

        /// <summary>
        /// 時間範囲をグループボックスで囲むかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("時間範囲をグループボックスで囲むかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool RangeGroupBoxVisible
        {
            get
            {
                return this.m_RangeGroupBoxVisible;
            }

            // Turning group-box mode on also turns off the labeled line, the check box and the
            // help button through their setters, because those belong to the other modes. Turning
            // it off moves the range controls out of GroupRange, and UpdateLayout then picks
            // labeled-line or flat layout from LabeledLineVisible.
            set
            {
                if (this.m_RangeGroupBoxVisible != value)
                {
                    this.m_RangeGroupBoxVisible = value;
                    this.SetGroupVisible(this.m_RangeGroupBoxVisible);
                    if (m_RangeGroupBoxVisible)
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
        /// TormetoLabeledLine風に描画するかどうかを取得および設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabeledLineVisible
        {
            get
            {
                return this.m_LabeledLineVisible;
            }

            // The early return on an unchanged value keeps the mutual switching between the mode
            // setters from looping.
            set
            {
                if (this.m_LabeledLineVisible == value)
                {
                    return;
                }

                this.m_LabeledLineVisible = value;
                // The labeled-line look is drawn by GroupRange itself, so the range controls must
                // be inside a visible group box. The field m_RangeGroupBoxVisible is then cleared
                // directly instead of through the property. That avoids SetGroupVisible(false),
                // which would pull the controls back out of the group box.
                if (this.m_LabeledLineVisible)
                {
                    if (!this.RangeGroupBoxVisible)
                    {
                        this.SetGroupVisible(true);
                    }

                    this.m_RangeGroupBoxVisible = false;
                    this.CheckVisible = false;
                    this.HelpEnabled = false;
                }

                // When turned off, GroupRange stays visible here. The next UpdateLayout then falls
                // through to the flat layout, and its first step hides the group box and moves the
                // controls back.
                this.GroupRange.LabeledLineVisible = value;

                // Top-margin adjustment needs the measured base height, so it is skipped until the
                // handle exists.
                if (this.m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }

                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 自動でTopマージン値を設定するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTopMargin
        {
            get
            {
                // Outside labeled-line mode this always reports false, whatever value was stored.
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

                this.m_AutoTopMargin = value;

                // The stored flag is re-applied through TormetoLabeledLine.SetTopMargin, and only
                // once m_SizeUnit exists.
                if (this.m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置を取得または設定します。")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment TextAlign
        {
            // Affects only the title label, which is shown only in the flat layout.
            get { return this.LabelTitle.TextAlign; }
            set { this.LabelTitle.TextAlign = value; }
        }

        /// <summary>
        /// コードレンジの出力可能な見出し文字数（半角ベース）
        /// 見出しラベルの幅はこの文字数と現在のフォントから計算されます。
        /// </summary>
        [Category("PCA動作")]
        [Description("コードレンジの出力可能な見出し文字数（半角ベース）\n見出しラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "10")]
        public int MaxLabelLength
        {
            get
            {
                return this.LabelTitle.MaxTextLength;
            }

            set
            {
                // Values from 0 to 128 inclusive are accepted; anything else throws before any
                // state changes. UpdateInnerControlLayout turns this length into a pixel width
                // through m_SizeUnit.GetLabelWidth.
                if (value < 0 || 128 < value)
                {
                    // 範囲値エラーです。
                    throw new TormetoArgumentException();
                }

                if (this.LabelTitle.MaxTextLength != value)
                {
                    this.LabelTitle.MaxTextLength = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 時間コントロールに表示可能な文字数(半角ベース)
        /// </summary>
        [Category("PCA動作")]
        [Description("時間コントロールに表示可能な文字数(半角ベース)")]
        [DefaultValue(typeof(double), "0")]
        public int MaxTextLength
        {
            get { return this.TimeFrom.MaxTextLength; }
            set
            {
                // The new text length is applied to both boxes. The range span is then
                // re-resolved, because in design mode its minimum depends on the text length.
                if (this.TimeFrom.MaxTextLength != value)
                {
                    this.TimeFrom.MaxTextLength = value;
                    this.TimeTo.MaxTextLength = value;

                    // Passes the current effective span as the requested one. In design mode
                    // SetOptimumRangeLength compares against m_DesignLength instead, so the
                    // original request still counts.
                    this.SetOptimumRangeLength(value, this.MaxRangeLength);
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// FROMコントロール～TOコントロールまでの幅(半角ベース)になります。
        /// </summary>
        [Category("PCA動作")]
        [Description("FROMコントロール～TOコントロールまでの幅(半角ベース)になります。")]
        [DefaultValue(typeof(int), "0")]
        public int MaxRangeLength
        {
            get
            {
                return this.m_MaxRangeLength;
            }

            set
            {
                // The request is always saved to m_DesignLength. Layout is redone only when the
                // resolved value actually changes.
                int oldlength = this.m_MaxRangeLength;
                this.m_DesignLength = value;

                // Example in design mode with MaxTextLength 5: the minimum is (5+1)*2+5 = 17, so a
                // request of 10 resolves to 17 and a request of 20 stays 20. At run time the
                // request is used as given.
                this.SetOptimumRangeLength(this.MaxTextLength, value);
                if (this.m_MaxRangeLength != oldlength)
                {
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 時間レンジのテキスト色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("時間レンジのテキスト色")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color TextForeColor
        {
            get { return this.GroupRange.ForeColor; }
            set
            {
                // One colour is applied to all five parts. The getter returns the group box's
                // colour only.
                this.GroupRange.ForeColor = value;
                this.LabelTitle.ForeColor = value;
                this.TimeFrom.ForeColor = value;
                this.LabelRange.ForeColor = value;
                this.TimeTo.ForeColor = value;
            }
        }

        /// <summary>
        /// 時間レンジの背景色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("時間レンジの背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color TextBackColor
        {
            get { return this.GroupRange.BackColor; }
            set
            {
                // Same as TextForeColor: written to every part, read back from GroupRange.
                this.GroupRange.BackColor = value;
                this.LabelTitle.BackColor = value;
                this.TimeFrom.BackColor = value;
                this.LabelRange.BackColor = value;
                this.TimeTo.BackColor = value;
            }
        }

        /// <summary>
        /// チェックボックスを表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get
            {
                return this.m_CheckVisible;
            }

            set
            {
                if (this.m_CheckVisible != value)
                {
                    // Turning the check box on turns off both the group-box and labeled-line
                    // modes, since it is placed only in the flat layout.
                    this.m_CheckVisible = value;
                    if (this.m_CheckVisible)
                    {
                        this.RangeGroupBoxVisible = false;
                        this.LabeledLineVisible = false;
                        this.SuspendLayout();
                        // チェックボックスを生成して貼り付ける
                        this.m_CheckBox = new TormetoCheckBox();
                        this.m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        this.m_CheckBox.MaxTextLength = 3;
                        this.m_CheckBox.Name = "m_CheckBox";
                        this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        this.m_CheckBox.TabIndex = 0;
                        this.m_CheckBox.TabStop = false;
                        this.m_CheckBox.Text = "";
                        this.m_CheckBox.UseVisualStyleBackColor = true;
                        this.m_CheckBox.CheckedChanged += new System.EventHandler(CheckBox_CheckedChanged);

                        // The saved Checked value is restored only while the handle does not yet
                        // exist. After that, m_Checked is not applied here.
                        if (!this.IsHandleCreated)
                        {
                            this.m_CheckBox.Checked = this.m_Checked; // 前回の状態を再現する
                        }

                        this.Controls.Add(this.m_CheckBox);
                        this.ResumeLayout(false);
                    }
                    else if (this.m_CheckBox != null)
                    {
                        // The box is removed and disposed, so Checked returns false until the
                        // check box is shown again.
                        this.SuspendLayout();

                        // 貼り付けてあったチェックボックスを削除する
                        this.Controls.Remove(this.m_CheckBox);
                        this.m_CheckBox.Dispose();
                        this.m_CheckBox = null;

                        this.ResumeLayout(false);
                    }

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを示します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // With no check box the control reports unchecked, even if m_Checked was set to
                // true.
                if (this.m_CheckBox == null)
                {
                    return false;
                }

                return this.m_CheckBox.Checked;
            }

            set
            {
                // The value is remembered first, so a check box created later before the handle
                // exists can pick it up.
                this.m_Checked = value;
                if (this.m_CheckBox != null)
                {
                    this.m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// 範囲ラベルに境界線を描画するかどうかを示します。
        /// </summary>
        [Category("PCA表示")]
        [Description("範囲ラベルに境界線を描画するかどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool RangeBorder
        {
            get
            {
                return this.m_RangeBorder;
            }

            set
            {
                // Only triggers a repaint. OnPaint draws the border only outside group-box mode.
                if (this.m_RangeBorder != value)
                {
                    this.m_RangeBorder = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールの余白。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            // Redeclared only to carry the zero DefaultValue that the constructor establishes.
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
        /// コントロールのサイズです。
        /// AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
        /// </summary>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(System.Drawing.Size), "166, 50")]
        [Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                // With AutoTextSize only the width is taken. The height is set by the layout
                // methods from m_SizeUnit, for example ControlHeight in the flat layout and
                // ControlHeight*5/2 in group-box mode.
                if (this.AutoTextSize)
                {
                    // 高さの値は無視する。
                    this.Width = value.Width;
                }
                else
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// コントロールの高さです。
        /// </summary>
        [DefaultValue(typeof(int), "50")]
        public new int Height
        {
            get { return base.Height; }
            set
            {
                // Ignored entirely while AutoTextSize is true, for the same reason as in Size.
                if (!this.AutoTextSize)
                {
                    base.Height = value;
                }
            }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get
            {
                return this.m_HelpEnabled;
            }
            set
            {
                if (this.m_HelpEnabled != value)
                {
                    // The help button is only supported in the flat layout. In group-box or
                    // labeled-line mode the flag is forced back to false, and the else branch
                    // below removes any existing button.
                    this.m_HelpEnabled = value;
                    if (this.RangeGroupBoxVisible || this.LabeledLineVisible)
                    {
                        this.m_HelpEnabled = false;
                    }

                    if (this.m_HelpEnabled)
                    {
                        // An existing button is reused. It receives the current ContentsId and
                        // ClientProcess each time, since either may have changed while it was
                        // detached.
                        if (this.m_HelpButton == null)
                        {
                            this.m_HelpButton = new TormetoHelpButton();
                        }

                        this.m_HelpButton.ContentsId = this.HelpContentsId;
                        this.m_HelpButton.ClientProcess = this.ClientProcess;
                        // The button is hosted inside the title label, so UpdateHelpButtonLayout
                        // positions it relative to LabelTitle.
                        this.LabelTitle.Controls.Add(this.m_HelpButton);
                        this.UpdateHelpButtonLayout();
                    }
                    else
                    {
                        // The button is disposed and dropped, so the next enable creates a fresh
                        // one.
                        if (this.m_HelpButton != null)
                        {
                            this.LabelTitle.Controls.Remove(this.m_HelpButton);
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
            get
            {
                return this.m_HelpContentsId;
            }

            set
            {
                // Stored for future buttons and pushed to a live button at once.
                this.m_HelpContentsId = value;
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ContentsId = this.m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid. Like HelpContentsId, it is stored and forwarded to the
        /// help button when one exists.
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get
            {
                return this.m_ClientProcess;
            }
            set
            {
                this.m_ClientProcess = value;
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ClientProcess = this.m_ClientProcess;
                }
            }
        }

        #endregion

        #region 一般メソッド

        /// <summary>
        /// 開始側のコントロールにフォーカスを移動します
        /// </summary>
        public void FocusFrom()
        {
            // Only moves focus and does not change the check box.
            this.TimeFrom.Focus();
        }

        /// <summary>
        /// 終了側のコントロールにフォーカスを移動します
        /// </summary>
        public void FocusTo()
        {
            this.TimeTo.Focus();
        }

        /// <summary>
        /// 入力中の時間コントロールの入力を確定します。
        /// </summary>
        public void CompleteCurrent()
        {
            // In the flat layout with a visible but unchecked check box, the range counts as
            // inactive and nothing is committed.
            if (!RangeGroupBoxVisible && CheckVisible && !Checked)
            {
                return;
            }

            // Only a TormetoTime that is this control's ActiveControl gets Complete called. When
            // focus is on the title label or the check box, nothing happens.
            TormetoTime pctime=this.ActiveControl as TormetoTime;
            if (pctime == null)
            {
                return;
            }
            pctime.Complete();
        }

        #endregion

        #region 内部処理メソッド

        /// <summary>
        /// コントロールの移動
        /// </summary>
        private void SetGroupVisible(bool groupboxVisible)
        {
            // The group box and the title label are shown alternately. Exactly one of them is
            // visible and enabled after this call.
            this.GroupRange.Enabled = groupboxVisible;
            this.GroupRange.Visible = groupboxVisible;
            this.LabelTitle.Enabled = !groupboxVisible;
            this.LabelTitle.Visible = !groupboxVisible;

            if (groupboxVisible)
            {
                // Every move is guarded by Contains, so the method can be called any number of
                // times and from any starting state. The constructor, OnHandleCreated and each
                // layout method all call it.
                if (this.Controls.Contains(this.TimeFrom))
                {
                    this.Controls.Remove(this.TimeFrom);
                }
                if (this.Controls.Contains(this.LabelRange))
                {
                    this.Controls.Remove(this.LabelRange);
                }
                if (this.Controls.Contains(this.TimeTo))
                {
                    this.Controls.Remove(this.TimeTo);
                }

                if (!this.GroupRange.Controls.Contains(this.TimeFrom))
                {
                    this.GroupRange.Controls.Add(this.TimeFrom);
                }
                if (!this.GroupRange.Controls.Contains(this.LabelRange))
                {
                    this.GroupRange.Controls.Add(this.LabelRange);
                }

                if (!this.GroupRange.Controls.Contains(this.TimeTo))
                {
                    this.GroupRange.Controls.Add(this.TimeTo);
                }
            }
            else
            {
                // The controls are taken out of GroupRange before being added to this control's
                // Controls, which undoes the group-box parenting.
                if (this.GroupRange.Controls.Contains(this.TimeFrom))
                {
                    this.GroupRange.Controls.Remove(this.TimeFrom);
                }
                if (this.GroupRange.Controls.Contains(this.LabelRange))
                {
                    this.GroupRange.Controls.Remove(this.LabelRange);
                }
                if (this.GroupRange.Controls.Contains(this.TimeTo))
                {
                    this.GroupRange.Controls.Remove(this.TimeTo);
                }

                if (!this.Controls.Contains(this.TimeFrom))
                {
                    this.Controls.Add(this.TimeFrom);
                }
                if (!this.Controls.Contains(this.LabelRange))
                {
                    this.Controls.Add(this.LabelRange);
                }
                if (!this.Controls.Contains(this.TimeTo))
                {
                    this.Controls.Add(this.TimeTo);
                }
            }
        }

        /// <summary>
        /// 範囲ラベルの長さから適正値を算出します
        /// </summary>
        private void SetOptimumRangeLength(int textLength, int rangeLength)
        {
            // Outside the designer the requested span is used unchanged. The minimum below is
            // enforced only at design time.
            if (!this.DesignMode)
            {
                this.m_MaxRangeLength = rangeLength;
                return;
            }

            // A zero span means LabelRange uses the fixed five-base-width layout. A zero text
            // length gives no basis for a minimum, so the request stands.
            if (rangeLength == 0 || textLength == 0)
            {
                this.m_MaxRangeLength = rangeLength;
            }
            else
            {
                // Example: textLength 4 gives (4+1)*2+5 = 15. m_DesignLength 12 resolves to 15,
                // while m_DesignLength 18 stays 18.
                int basePixel = (textLength + 1) * 2 + 5/*コロン長さ*/;

                // 設計時の値が採用可能な値と比較
                if (this.m_DesignLength >= basePixel)
                {
                    this.m_MaxRangeLength = this.m_DesignLength;
                }
                else
                {
                    this.m_MaxRangeLength = basePixel;
                }
            }
        }

        /// <summary>
        /// レイアウトを更新します
        /// </summary>
        private void UpdateLayout()
        {
            // Both guards also protect UpdateHelpButtonLayout's caller path. Layout needs
            // m_SizeUnit from OnHandleCreated and a non-zero base measurement.
            if (this.m_SizeUnit == null)
            {
                return; // Handle生成されていない
            }

            if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
            {
                return; // デザイン画面のサイズが決定できない
            }

            // The modes are checked in priority order: group box, then labeled line, then flat.
            // Because the mode setters switch each other off, normally only one flag is true.
            if (this.RangeGroupBoxVisible)
            {
                this.UpdateRangeGroupBoxVisibleLayout();
            }
            else if (this.LabeledLineVisible)
            {
                this.UpdateLabeledLineVisibleLayout();
            }
            else
            {
                this.UpdateGroupBoxInvisibleLayout();
            }

            // Runs after the main layout because the help button is placed from LabelTitle's final
            // size.
            this.UpdateHelpButtonLayout();
        }

        /// <summary>
        /// グループボックスが非表示時のレイアウトを更新します。
        /// </summary>
        private void UpdateGroupBoxInvisibleLayout()
        {
            // Ensures the range controls sit directly in this control before positioning them, for
            // example after labeled-line mode was turned off.
            if (this.GroupRange.Enabled || this.GroupRange.Visible)
            {
                this.SetGroupVisible(false);
            }

            Rectangle rect = this.Bounds;
            if (this.AutoTextSize)
            {
                // 定型の高さに設定
                rect.Height = this.m_SizeUnit.ControlHeight;
            }

            // The time boxes are placed slightly below centre. With a height of 30 and a box
            // height of 20, top is (30-20)*9/15 = 6, where the exact centre would be 5. With equal
            // heights top is 0.
            int top = (rect.Height - this.TimeFrom.Height) * 9 / 15;

            int left = 0;

            int edge = left;

            // With left 0 the row starts at the check box if shown, otherwise at the title label.
            this.UpdateInnerControlLayout(top, left);

            // The width shrinks to end exactly at TimeTo's right edge, since edge is 0 here.
            if (this.AutoTextSize)
            {
                // 右端はTimeToの位置から算出
                rect.Width = this.TimeTo.Right + edge;
            }

            // Assigning Bounds keeps the current location. If the size changes it raises
            // OnSizeChanged, which runs UpdateLayout again.
            this.Bounds = rect;
        }

        /// <summary>
        /// 線付きの高さに合わせる。
        /// </summary>
        private void UpdateLabeledLineVisibleLayout()
        {
            // The labeled line is drawn by GroupRange, so the range controls must be inside it and
            // it must be visible.
            if (!this.GroupRange.Enabled || !this.GroupRange.Visible)
            {
                this.SetGroupVisible(true);
            }

            Rectangle rect = this.Bounds;
            // Two rows are reserved: one for the heading line and one for the time boxes. With
            // ControlHeight 20 the control is 40 high.
            if (this.AutoTextSize)
            {
                // 定型の高さに設定
                rect.Height = this.m_SizeUnit.ControlHeight * 2;
            }

            // The boxes start on the second row, indented by one base width under the heading.
            int top = this.m_SizeUnit.ControlHeight;
            int left = this.m_SizeUnit.BaseWidth;

            this.UpdateInnerControlLayout(top, left);

            // Example: with ControlHeight 20 the control extends 20*3/5 = 12 pixels past TimeTo's
            // right edge.
            if (this.AutoTextSize)
            {
                // 右端はTimeToの位置から算出
                rect.Width = this.TimeTo.Right + this.m_SizeUnit.ControlHeight * 3 / 5;
            }

            this.Bounds = rect;
        }

        /// <summary>
        /// グループボックスが表示時のレイアウトを更新します。
        /// </summary>
        private void UpdateRangeGroupBoxVisibleLayout()
        {
            // The group-box layout needs the range controls inside a visible GroupRange before
            // positioning them.
            if (!this.GroupRange.Enabled || !this.GroupRange.Visible)
            {
                this.SetGroupVisible(true);
            }

            Rectangle rect = this.Bounds;
            // Example: ControlHeight 20 gives a height of 50, and with a 20-pixel box the top
            // becomes (50-20)*9/15 = 18.
            if (this.AutoTextSize)
            {
                // 定型の高さに設定
                rect.Height = this.m_SizeUnit.ControlHeight * 5 / 2;
            }

            // 3/5の高さに合わせる。
            int top = (rect.Height - this.TimeFrom.Height) * 9 / 15;

            // The same ControlHeight*3/5 value is used as both the left inset and the right
            // margin. For ControlHeight 20 that is 12 pixels on each side.
            int height = this.m_SizeUnit.ControlHeight * 3 / 5;
            int left = height;

            int edge = left;
            this.UpdateInnerControlLayout(top, left);

            if (this.AutoTextSize)
            {
                // 右端はTimeToの位置から算出
                rect.Width = this.TimeTo.Right + edge;
            }
            this.Bounds = rect;
        }

        /// <summary>
        /// Places the row from left to right, each part starting at the previous part's Right.
        /// GroupRange is docked to fill the control, so the same coordinates work whether the boxes
        /// are parented to GroupRange or to this control.
        /// </summary>
        private void UpdateInnerControlLayout(int top, int left)
        {
            // The check box and title label take part only in the flat layout, where GroupRange is
            // hidden.
            if (!this.GroupRange.Visible)
            {
                if (this.CheckVisible && this.m_CheckBox != null)
                {
                    this.m_CheckBox.Top = top;
                    this.m_CheckBox.Left = left;
                    left = this.m_CheckBox.Right;
                }

                this.LabelTitle.Top = top;
                // The title label's height is matched to the time box so the text lines up, and
                // its width comes from MaxLabelLength through m_SizeUnit.
                this.LabelTitle.Height = this.TimeFrom.Height;
                this.LabelTitle.Left = left;
                this.LabelTitle.Width = this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                left = this.LabelTitle.Right;
            }

            this.TimeFrom.Top = top;
            this.TimeFrom.Left = left;

            // LabelRange is inset by one pixel at the top and bottom so it sits inside the time
            // boxes' 3D borders.
            int edge = 1;
            if (this.MaxRangeLength == 0)
            {
                this.LabelRange.Top = this.TimeFrom.Top + edge;
                this.LabelRange.Height = this.TimeFrom.Height - edge * 2;
                this.LabelRange.Left = this.TimeFrom.Right;
                // With no span set, the separator gets a fixed five-base-width gap.
                this.LabelRange.Width = this.m_SizeUnit.BaseWidth * 5;

                this.TimeTo.Top = this.TimeFrom.Top;
                this.TimeTo.Left = this.LabelRange.Right;
            }
            else
            {
                // 最大半角数で定義されているので、半角文字数分の幅の文字を表示した時の文字列サイズを基準幅として、包含サイズに変換
                int lblwidth = this.m_SizeUnit.GetControlWidth(this.MaxRangeLength) - (this.TimeFrom.Width + this.TimeTo.Width);
                // The span covers both boxes plus the separator, so the boxes' widths are
                // subtracted. For example, if GetControlWidth returns 150 and each box is 54 wide,
                // the label gets 42. A span narrower than the two boxes gives 0, so TimeTo sits
                // directly against TimeFrom.
                lblwidth = Math.Max(lblwidth, 0);

                this.LabelRange.Top = this.TimeFrom.Top + edge;
                this.LabelRange.Height = this.TimeFrom.Height - edge * 2;
                this.LabelRange.Left = this.TimeFrom.Right;
                this.LabelRange.Width = lblwidth;

                this.TimeTo.Top = this.TimeFrom.Top;
                this.TimeTo.Left = this.LabelRange.Right;
            }
        }

        /// <summary>
        /// ヘルプボタンのレイアウトを更新します。
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            if (this.m_SizeUnit == null)
            {
                return; // Handle生成されていない
            }

            if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0)
            {
                return; // デザイン画面のサイズが決定できない
            }

            // HelpEnabled is rechecked because the button is laid out only while it is actually
            // enabled.
            if (this.m_HelpButton != null && this.HelpEnabled)
            {
                // A square button two pixels smaller than the control height, centred vertically
                // in the title label and right-aligned with a one-pixel gap. With ControlHeight 20
                // it is 18 by 18, and in a 20-high label its top is 1.
                this.m_HelpButton.Width = this.m_HelpButton.Height = this.m_SizeUnit.ControlHeight - 2;
                this.m_HelpButton.Top = (this.LabelTitle.Height - this.m_HelpButton.Height) / 2;
                this.m_HelpButton.Left = this.LabelTitle.Width - this.m_HelpButton.Width - 1;
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// HandleCreatedイベントをオーバーライド
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // This is the first point where m_SizeUnit exists, so any layout requested by earlier
            // setters takes effect only from here. The range controls are then reparented
            // according to m_RangeGroupBoxVisible.
            this.m_SizeUnit = new ControlSizeUnit(this);

            this.UpdateLayout();

            this.SetGroupVisible(this.m_RangeGroupBoxVisible);
        }

        /// <summary>
        /// Loadイベントをオーバーライド
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The layout is run again on load, after the parent form has applied its settings.
            this.UpdateLayout();
        }

        /// <summary>
        /// FontChangedイベントをオーバーライド
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Layout is rerun after every font change and returns early until the handle exists.
            this.UpdateLayout();
        }

        /// <summary>
        /// SizeChangedイベントをオーバーライド
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // This is also reached from inside the layout methods when they assign Bounds with a
            // different size, which makes UpdateLayout re-entrant.
            this.UpdateLayout();
        }

        /// <summary>
        /// Leaveイベントをオーバーライドします。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        /// <summary>
        /// Paintイベントをオーバーライド
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // In group-box mode the group box supplies the frame, so no extra border is drawn.
            if (this.RangeGroupBoxVisible)
            {
                return; // 既定の描画を優先
            }

            if (!this.RangeBorder)
            {
                return;
            }

            // The themed text-box frame is used when visual styles are available; otherwise a
            // solid ControlDark line is drawn around the client area.
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, System.Windows.Forms.VisualStyles.TextBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
        #endregion

        #region 各種コントロールのイベントハンドラ

        /// <summary>
        /// CheckBox値が変更されたときに呼ばれるイベント
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The event is re-raised with this control as the sender, so subscribers never see the
            // inner check box.
            if (this.m_CheckBox != null)
            {
                if (this.CheckedChanged != null)
                {
                    this.CheckedChanged(this, e);
                }
            }
        }

        private void LabelTitle_Click(object sender, EventArgs e)
        {
            // Clicking the title while neither time box has focus first moves focus to the label.
            // When the control is disabled this is skipped, and the ContainsFocus check below then
            // normally ends the handler.
            if (this.Enabled)
            {
                if (!this.TimeFrom.Focused && !this.TimeTo.Focused)
                {
                    this.LabelTitle.Focus();
                }
            }

            if (!this.ContainsFocus)
            {
                return;
            }

            // Focus goes to the From box unless the To box already has it.
            if (!this.TimeTo.Focused)
            {
                this.TimeFrom.Focus();
            }

            // m_CheckVisible true implies the check box exists, because the CheckVisible setter
            // creates it whenever the flag is set. A title click therefore toggles it like a check
            // box label.
            if (m_CheckVisible)
            {
                this.m_CheckBox.Checked = !this.m_CheckBox.Checked;
            }
        }

        private void TimeFrom_TimeChanged(object sender, EventArgs e)
        {
            // Editing a time automatically ticks the check box so that the range counts as active.
            // CompleteCurrent relies on that state.
            if (this.m_CheckVisible && this.m_CheckBox != null)
            {
                if (!this.m_CheckBox.Checked)
                {
                    this.m_CheckBox.Checked = true;
                }
            }

            // The event is re-raised with this control as the sender, after the check box has been
            // updated.
            if (this.TimeChangedFrom != null)
            {
                this.TimeChangedFrom(this, e);
            }
        }

        private void TimeTo_TimeChanged(object sender, EventArgs e)
        {
            // Mirrors TimeFrom_TimeChanged for the To side: tick the check box, then raise
            // TimeChangedTo.
            if (this.m_CheckVisible && this.m_CheckBox != null)
            {
                if (!this.m_CheckBox.Checked)
                {
                    this.m_CheckBox.Checked = true;
                }
            }

            if (this.TimeChangedTo != null)
            {
                this.TimeChangedTo(this, e);
            }
        }

        #endregion
    }
}
