/*
 * Provides a WinForms user control for entering a date range through two TormetoDate boxes: a
 * start date on the left and an end date on the right, with a range label between them. It lays
 * itself out in one of three modes: inside a group box, in a labeled-line style drawn by the same
 * group box, or flat with a title label and an optional check box. Every layout pass waits until
 * OnHandleCreated has built the ControlSizeUnit. Most properties fan out to both child dates, and
 * the children's focus, change and fix-up events are raised again as From/To events of this
 * control. On leave, or through Exchange, the dates are clamped to their limits and swapped when
 * the start is later than the end. A tooltip balloon explains the change, and a timer hides it
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// Implements ILabeledLine and IAutoTopMargin. AutoTopMargin reports true only in labeled-line
    /// mode. LabeledLineVisible and AutoTopMargin both reapply the top margin through
    /// TormetoLabeledLine.SetTopMargin once the size unit exists.
    /// </summary>
    [ToolboxBitmap(typeof(DateTimePicker))]
    public class TormetoRangeDate
            : UserControl, ILabeledLine, IAutoTopMargin
    {
        #region フィールド

        /// <summary>
        /// Docked to fill the control. It becomes the parent of both dates and the range label
        /// while the group box or labeled-line layout is active. SetGroupVisible moves those three
        /// controls back onto this control for the flat layout.
        /// </summary>
        private TormetoGroupBox groupBox1;
        private System.Windows.Forms.Label labelRange;
        /// <summary>
        /// Title used only in the flat layout, where it sits left of the start date. It also hosts
        /// the help button, and clicking it moves focus to the start date and toggles the check
        /// box.
        /// </summary>
        private TormetoLabel labelTitle;
        /// <summary>
        /// Start date of the range. Its value is the From side in every comparison, clamp and swap
        /// below.
        /// </summary>
        private TormetoDate tormetoDate1;
        /// <summary>
        /// End date of the range. It is the only child whose CalendarStyleSwitched event is
        /// handled, so its left edge is the one that gets shifted.
        /// </summary>
        private TormetoDate tormetoDate2;
        /// <summary>
        /// Exists only while CheckVisible is true. It is disposed and set to null when CheckVisible
        /// becomes false, which is why every use outside the CheckVisible setter checks for null
        /// first.
        /// </summary>
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// Null until OnHandleCreated. UpdateLayout and UpdateHelpButtonLayout return early while
        /// it is null, so property setters that run before the handle exists only store their
        /// values.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        private System.ComponentModel.Container components;
        private bool m_CheckVisible;
        /// <summary>
        /// Requested check state, kept apart from the check box so that a check box created before
        /// the handle exists can start in this state.
        /// </summary>
        private bool m_Checked;
        /// <summary>
        /// Effective gap length in half-width units between the two dates, as decided by
        /// SetOptimumRangeLength. Zero makes UpdateInnerControlLayout use a fixed five-unit range
        /// label.
        /// </summary>
        private int m_MaxRangeLength;
        /// <summary>
        /// Raw value last assigned to MaxRangeLength. In design mode, SetOptimumRangeLength keeps
        /// it only if it is at least the computed minimum.
        /// </summary>
        private int m_DesignLength;
        private DateDisplayStyle m_DisplayStyle;
        private CalendarStyle m_CalendarStyle;
        private bool m_AllowEmpty;
        private bool m_AllowCentury;
        private bool m_EmptyIfDisabled;
        private bool m_DisplaySlash;
        private bool m_RangeBorder;
        private bool m_LabeledLineVisible;
        /// <summary>
        /// Which side stays enabled while the whole control is enabled. It is applied by
        /// UpdateRangeEnabled and reapplied each time Enabled changes.
        /// </summary>
        private RangeInputTarget m_RangeEnabled;
        /// <summary>
        /// Which side accepts direct typing while DirectInput is true. It is applied by
        /// UpdateRangeDirectInput.
        /// </summary>
        private RangeInputTarget m_RangeDirectInput;
        /// <summary>
        /// True from the ToolTip Popup event until HidePopup runs. ShowPopup checks it to close a
        /// balloon that is still showing before it opens a new one.
        /// </summary>
        private bool m_IsPopupShown;
        /// <summary>
        /// Milliseconds counted by Timer_Tick since the balloon appeared. It is compared against
        /// ToolTip.AutoPopDelay and reset to zero in HidePopup.
        /// </summary>
        private int m_PopupElapsedTime;
        /// <summary>
        /// True only while ExchangeInputDate writes the swapped dates. The correction handlers then
        /// record that a correction happened but show no popup of their own.
        /// </summary>
        private bool m_InputDateExchanging;
        /// <summary>
        /// Set by either correction handler and cleared once a popup has shown the message. When
        /// ShowPopup finds it still set, the balloon adds the correction sentence before the
        /// exchange sentence.
        /// </summary>
        private bool m_CorrectPopupRequired;
        /// <summary>
        /// True for the whole duration of a public Exchange call. It stops the correction handlers
        /// from showing a child popup for a reversed range, which the exchange will resolve itself.
        /// </summary>
        private bool m_ExchangeCalled;
        /// <summary>
        /// Set after an exchange balloon is shown, and cleared by HidePopup. While it is set,
        /// ShowPopupFrom and ShowPopupTo do nothing.
        /// </summary>
        private bool m_PopupByUserOperation;
        private bool m_HelpEnabled;
        private TormetoHelpButton m_HelpButton;
        private TORMETO.BaseFramework.IClientProcess m_ClientProcess;
        /// <summary>
        /// Drives the auto-hide of the exchange balloon. Its Interval is not set here, so each tick
        /// adds the Forms timer default to the elapsed time.
        /// </summary>
        private System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Balloon that explains an automatic swap or correction. It is created here rather than
        /// through components, so Dispose frees it explicitly.
        /// </summary>
        private System.Windows.Forms.ToolTip ToolTip = new System.Windows.Forms.ToolTip();
        /// <summary>
        /// Starts true, so the Size and Height setters ignore height changes until AutoTextSize is
        /// turned off.
        /// </summary>
        private bool m_AutoTextSize = true;
        private bool m_DirectInput = true;
        private bool m_RangeGroupBoxVisible = true;
        private bool m_GengoVisible = true;
        private bool m_GengoEnabled = true;
        private bool m_YearEnabled = true;
        private bool m_MonthEnabled = true;
        private bool m_DayEnabled = true;
        private DateItemType m_FirstFocus = DateItemType.None;
        private Color m_TextBackColor = SystemColors.Window;
        private string m_HelpContentsId = string.Empty;
        private bool m_AutoTopMargin = true;

        #endregion

        #region プロパティ

        #region PCA動作

        /// <summary>
        /// 日付入れ替え動作を自動で行うかどうかを取得又は設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("日付入れ替え動作を自動で行うかどうかを設定します。。")]
        [DefaultValue(true)]
        public bool AutoExchangeDate
        {
            // Read only by OnLeave. When it is true, leaving the control runs ExchangeCore with a
            // popup, which swaps reversed dates. Exchange can still be called by hand whatever
            // this is set to.
            get;
            set;
        } = true;
        #endregion
        #endregion

        /// <summary>
        /// 日付範囲入力コントロールを初期化します。
        /// </summary>
        public TormetoRangeDate()
        {
            // InitializeComponent first adds every child directly to this control. SetGroupVisible
            // below then moves the dates and the range label into groupBox1, because the group box
            // layout is the default.
            InitializeComponent();

            // Only the end date is watched. Its handler shifts it left by the width change, so its
            // right edge stays where it was.
            this.tormetoDate2.CalendarStyleSwitched +=
                new EventHandler<CalendarStyleSwitchedEventArgs>(
                    tormetoDate2_CalendarStyleSwitched);

            // The dates receive the flag only here. The AutoTextSize setter later updates
            // labelTitle alone.
            this.labelTitle.AutoTextSize = this.AutoTextSize;
            this.tormetoDate1.AutoTextSize = this.AutoTextSize;
            this.tormetoDate2.AutoTextSize = this.AutoTextSize;

            // Runs with the default true, so the dates start inside groupBox1 and labelTitle
            // starts hidden and disabled.
            SetGroupVisible(m_RangeGroupBoxVisible);

            //labelTitleのデフォルトスタイル反映
            labelTitle.BackColor = DefaultLabelStyle.BackColor;
            labelTitle.ForeColor = DefaultLabelStyle.ForeColor;
            labelTitle.BorderStyle = DefaultLabelStyle.BorderStyle;
            labelTitle.GradientMode = DefaultLabelStyle.GradientMode;
            labelTitle.TopAlign = false;

            // A zero Padding, which matches the DefaultValue declared on the Margin property
            // below, so the designer does not serialize it.
            this.Margin = new Padding();
            // Both dates get ShowPopupInternal set to false, and their InputDateCorrected events
            // are routed to the handlers in this class. Those handlers decide when to call each
            // date's ShowPopup.
            tormetoDate1.ShowPopupInternal = false;
            tormetoDate2.ShowPopupInternal = false;
            tormetoDate1.InputDateCorrected +=
                new EventHandler<InputDateCorrectedEventArgs>(
                    tormetoDate1_InputDateCorrected);
            tormetoDate2.InputDateCorrected +=
                new EventHandler<InputDateCorrectedEventArgs>(
                    tormetoDate2_InputDateCorrected);

            // The tooltip is set to balloon style with a 1500 ms AutoPopDelay. Timer_Tick compares
            // its own elapsed count against that delay to hide the balloon.
            ToolTip.IsBalloon = true;
            ToolTip.Popup +=
                new PopupEventHandler(ToolTip_Popup);
            ToolTip.AutoPopDelay = 1500;
            // Registers a tooltip text on this control and then deactivates the tooltip, so
            // nothing appears on hover. ShowPopup turns it back on and shows its own text
            // explicitly.
            ToolTip.SetToolTip(this, "バグ回避");
            ToolTip.Active = false;

            // Each tick adds Timer.Interval to m_PopupElapsedTime. The timer is started only from
            // ToolTip_Popup and stopped in HidePopup.
            Timer.Tick +=
                new EventHandler(Timer_Tick);
        }

        #region 破棄

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Timer and ToolTip are field initializers rather than members of components, so they
            // are stopped and disposed here on their own. The timer is stopped first so that no
            // Tick reaches a disposed tooltip.
            if (disposing)
            {
                Timer.Stop();
                Timer.Dispose();
                ToolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region コンポーネント初期化

        /// <summary>
        /// 構成コントロールを生成して初期配置を行います。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new TormetoGroupBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.labelTitle = new TormetoLabel();
            this.tormetoDate1 = new TormetoDate();
            this.tormetoDate2 = new TormetoDate();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.AutoTopMargin = false;
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 79);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Date";
            //
            // labelRange
            //
            this.labelRange.Location = new System.Drawing.Point(235, 40);
            this.labelRange.Name = "labelRange";
            this.labelRange.Size = new System.Drawing.Size(24, 23);
            this.labelRange.TabIndex = 1;
            this.labelRange.Text = "～";
            this.labelRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // labelTitle
            //
            this.labelTitle.Location = new System.Drawing.Point(10, 40);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(120, 20);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "Date";
            this.labelTitle.UseDisabledColor = false;
            this.labelTitle.Click += new System.EventHandler(this.LabelTitle_Click);
            //
            // tormetoDate1
            //
            this.tormetoDate1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tormetoDate1.Holidays = null;
            this.tormetoDate1.Location = new System.Drawing.Point(100, 40);
            this.tormetoDate1.Name = "tormetoDate1";
            this.tormetoDate1.Size = new System.Drawing.Size(118, 20);
            this.tormetoDate1.TabIndex = 4;
            this.tormetoDate1.FixInputDate += new System.EventHandler<FixDateEventArgs>(this.Date1_FixInputDate);
            this.tormetoDate1.Leave += new System.EventHandler(this.Date1_Leave);
            this.tormetoDate1.Enter += new System.EventHandler(this.Date1_Enter);
            this.tormetoDate1.DateChanged += new System.EventHandler(this.Date1_DateChanged);
            //
            // tormetoDate2
            //
            this.tormetoDate2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tormetoDate2.Holidays = null;
            this.tormetoDate2.Location = new System.Drawing.Point(275, 40);
            this.tormetoDate2.Name = "tormetoDate2";
            this.tormetoDate2.Size = new System.Drawing.Size(118, 20);
            this.tormetoDate2.TabIndex = 5;
            this.tormetoDate2.FixInputDate += new System.EventHandler<FixDateEventArgs>(this.Date2_FixInputDate);
            this.tormetoDate2.Leave += new System.EventHandler(this.Date2_Leave);
            this.tormetoDate2.Enter += new System.EventHandler(this.Date2_Enter);
            this.tormetoDate2.DateChanged += new System.EventHandler(this.Date2_DateChanged);
            //
            // TormetoRangeDate
            //
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.tormetoDate2);
            this.Controls.Add(this.tormetoDate1);
            this.Controls.Add(this.labelRange);
            this.Controls.Add(this.groupBox1);
            this.Name = "TormetoRangeDate";
            this.Size = new System.Drawing.Size(464, 79);
            this.ResumeLayout(false);
        }

        #endregion

        //************************************************************
        // イベント

        #region C# 日付入力欄 ユーザー操作

        /// <summary>
        /// 入力チェックボックスのチェック状態が変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("入力チェックボックスのチェック状態が変更されたときに発生します。")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// 開始日付に入力フォーカスが設定されるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("開始日付に入力フォーカスが設定されるときに発生します。")]
        public event EventHandler EnterFrom;

        /// <summary>
        /// 終了日付に入力フォーカスが設定されるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("終了日付に入力フォーカスが設定されるときに発生します。")]
        public event EventHandler EnterTo;

        /// <summary>
        /// 開始日付から入力フォーカスが失われるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("開始日付から入力フォーカスが失われるときに発生します。")]
        public event EventHandler LeaveFrom;

        /// <summary>
        /// 終了日付から入力フォーカスが失われるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("終了日付から入力フォーカスが失われるときに発生します。")]
        public event EventHandler LeaveTo;

        /// <summary>
        /// 開始日付への入力直後の日付を調整するために発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("開始日付への入力直後の日付を調整するために発行します。")]
        public event EventHandler<FixDateEventArgs> FixInputDateFrom;

        /// <summary>
        /// 終了日付への入力直後の日付を調整するために発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("終了日付への入力直後の日付を調整するために発行します。")]
        public event EventHandler<FixDateEventArgs> FixInputDateTo;

        /// <summary>
        /// 開始日付の値が変更されたときに発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("開始日付の値が変更されたときに発行します。")]
        public event EventHandler DateChangedFrom;

        /// <summary>
        /// 終了日付の値が変更されたときに発行します。
        /// </summary>
        [Category("TORMETO")]
        [Description("終了日付の値が変更されたときに発行します。")]
        public event EventHandler DateChangedTo;

        #endregion

        #region プロパティ

        #region PCA表示

        /// <summary>
        /// 年ラベルに関連付けられたテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("年ラベルに関連付けられたテキストです。")]
        [DefaultValue("年")]
        public string YearLabel
        {
            // Only the start date is read. The setter below always writes the same text to both
            // dates, so the two labels stay equal.
            get
            {
                return tormetoDate1.YearLabel;
            }
            set
            {
                tormetoDate1.YearLabel = value;
                tormetoDate2.YearLabel = value;
                // UpdateLayout reads the child widths again after the label text changes. Before
                // the handle exists this returns at once, and OnHandleCreated performs the first
                // layout.
                UpdateLayout();
            }
        }

        /// <summary>
        /// 月ラベルに関連付けられたテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("月ラベルに関連付けられたテキストです。")]
        [DefaultValue("月")]
        public string MonthLabel
        {
            get
            {
                return tormetoDate1.MonthLabel;
            }
            set
            {
                tormetoDate1.MonthLabel = value;
                tormetoDate2.MonthLabel = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// 日ラベルに関連付けられたテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("日ラベルに関連付けられたテキストです。")]
        [DefaultValue("日")]
        public string DayLabel
        {
            get
            {
                return tormetoDate1.DayLabel;
            }
            set
            {
                tormetoDate1.DayLabel = value;
                tormetoDate2.DayLabel = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// 日付表示スタイルを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("日付コントロールの表示形式")]
        [DefaultValue(DateDisplayStyle.YearMonthDay)]
        public DateDisplayStyle DisplayStyle
        {
            get
            {
                return m_DisplayStyle;
            }
            set
            {
                // The value is ignored when it is unchanged, so repeated designer assignments
                // trigger no layout pass. Otherwise the same style goes to both dates before the
                // relayout.
                if (m_DisplayStyle != value)
                {
                    m_DisplayStyle = value;
                    tormetoDate1.DisplayStyle = m_DisplayStyle;
                    tormetoDate2.DisplayStyle = m_DisplayStyle;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 暦の方式を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("暦（西暦、和暦）の表示形式")]
        [DefaultValue(CalendarStyle.Seireki)]
        public CalendarStyle CalendarStyle
        {
            get
            {
                return m_CalendarStyle;
            }
            set
            {
                if (m_CalendarStyle != value)
                {
                    // Both dates always share one calendar style, because this setter is the only
                    // place in this class that assigns it.
                    m_CalendarStyle = value;
                    tormetoDate1.CalendarStyle = m_CalendarStyle;
                    tormetoDate2.CalendarStyle = m_CalendarStyle;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 元号を表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("元号を表示するかどうか")]
        [DefaultValue(true)]
        public bool GengoVisible
        {
            get
            {
                return m_GengoVisible;
            }
            set
            {
                if (m_GengoVisible != value)
                {
                    m_GengoVisible = value;
                    tormetoDate1.GengoVisible = m_GengoVisible;
                    tormetoDate2.GengoVisible = m_GengoVisible;
                    UpdateLayout();
                }
            }
        }
        #endregion
        #region PCA動作

        /// <summary>
        /// 元号選択を行うかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("元号の選択を行うかどうか")]
        [DefaultValue(true)]
        public bool GengoEnabled
        {
            get
            {
                return m_GengoEnabled;
            }
            set
            {
                // GengoEnabled and the Year, Month and Day Enabled flags below all follow one
                // pattern: store the value, copy it to both dates, then relayout once.
                if (m_GengoEnabled != value)
                {
                    m_GengoEnabled = value;
                    tormetoDate1.GengoEnabled = m_GengoEnabled;
                    tormetoDate2.GengoEnabled = m_GengoEnabled;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 「年」の入力を有効にするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「年」の入力を有効にするかどうか")]
        [DefaultValue(true)]
        public bool YearEnabled
        {
            get
            {
                return m_YearEnabled;
            }
            set
            {
                if (m_YearEnabled != value)
                {
                    m_YearEnabled = value;
                    tormetoDate1.YearEnabled = m_YearEnabled;
                    tormetoDate2.YearEnabled = m_YearEnabled;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 「月」の入力を有効にするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「月」の入力を有効にするかどうか")]
        [DefaultValue(true)]
        public bool MonthEnabled
        {
            get
            {
                return m_MonthEnabled;
            }
            set
            {
                if (m_MonthEnabled != value)
                {
                    m_MonthEnabled = value;
                    tormetoDate1.MonthEnabled = m_MonthEnabled;
                    tormetoDate2.MonthEnabled = m_MonthEnabled;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 「日」の入力を有効にするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「日」の入力を有効にするかどうか")]
        [DefaultValue(true)]
        public bool DayEnabled
        {
            get
            {
                return m_DayEnabled;
            }
            set
            {
                if (m_DayEnabled != value)
                {
                    m_DayEnabled = value;
                    tormetoDate1.DayEnabled = m_DayEnabled;
                    tormetoDate2.DayEnabled = m_DayEnabled;
                    UpdateLayout();
                }
            }
        }
        #endregion
        #region Date

        /// <summary>
        /// 選択中の開始日付を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime FromDate
        {
            // Plain pass-through to the start date. No ordering against ToDate is enforced here;
            // swapping happens only in OnLeave or Exchange.
            get { return this.tormetoDate1.Date; }
            set { this.tormetoDate1.Date = value; }
        }

        /// <summary>
        /// 選択中の終了日付を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime ToDate
        {
            get { return this.tormetoDate2.Date; }
            set { this.tormetoDate2.Date = value; }
        }

        /// <summary>
        /// 選択中の開始日付をPCA日付形式で取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate FromIntDate
        {
            // The IntDate view of the start date. OnLeave, CanExchange, ExchangeInputDate and the
            // correction handlers all compare range values through this property and ToIntDate.
            get { return tormetoDate1.IntDate; }
            set { tormetoDate1.IntDate = value; }
        }

        /// <summary>
        /// 選択中の終了日付をPCA日付形式で取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate ToIntDate
        {
            get { return tormetoDate2.IntDate; }
            set { tormetoDate2.IntDate = value; }
        }

        /// <summary>
        /// 入力可能な最小開始日付を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能な最小開始日付")]
        [DefaultValue(typeof(TORMETO.BaseFramework.IntDate), "SupportMinDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate InputFromMinDate
        {
            get
            {
                // Besides being passed to the start date, this limit is read by OnLeave to clamp
                // the start date. ExchangeInputDate also reads it to clamp the old end date when
                // that date becomes the new start.
                return this.tormetoDate1.InputMinDate;
            }
            set
            {
                this.tormetoDate1.InputMinDate = value;
            }
        }

        /// <summary>
        /// 入力可能な最小終了日付を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能な最小終了日付")]
        [DefaultValue(typeof(TORMETO.BaseFramework.IntDate), "SupportMinDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate InputToMinDate
        {
            get
            {
                // Read by OnLeave to clamp the end date, and by ExchangeInputDate to clamp the old
                // start date when that date becomes the new end.
                return tormetoDate2.InputMinDate;
            }
            set
            {
                tormetoDate2.InputMinDate = value;
            }
        }

        /// <summary>
        /// 入力可能な最大開始日付を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能な最大開始日付")]
        [DefaultValue(typeof(TORMETO.BaseFramework.IntDate), "SupportMaxDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate InputFromMaxDate
        {
            get
            {
                // Upper limit for the start date. OnLeave and ExchangeInputDate read it in the
                // same way as InputFromMinDate.
                return this.tormetoDate1.InputMaxDate;
            }
            set
            {
                this.tormetoDate1.InputMaxDate = value;
            }
        }

        /// <summary>
        /// 入力可能な最大終了日付を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能な最大終了日付")]
        [DefaultValue(typeof(TORMETO.BaseFramework.IntDate), "SupportMaxDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate InputToMaxDate
        {
            get
            {
                return this.tormetoDate2.InputMaxDate;
            }
            set
            {
                this.tormetoDate2.InputMaxDate = value;
            }
        }

        /// <summary>
        /// 選択中の開始日付を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate FromInnerIntDate
        {
            // Pass-through to the start date's InnerIntDate. Nothing in this class reads it.
            get { return tormetoDate1.InnerIntDate; }
            set { tormetoDate1.InnerIntDate = value; }
        }

        /// <summary>
        /// 選択中の終了日付を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TORMETO.BaseFramework.IntDate ToInnerIntDate
        {
            get { return tormetoDate2.InnerIntDate; }
            set { tormetoDate2.InnerIntDate = value; }
        }

        /// <summary>
        /// 最初に入力可能となる項目
        /// </summary>
        [Category("PCA動作")]
        [Description("最初に入力可能となる項目")]
        [DefaultValue(DateItemType.None)]
        public DateItemType FirstFocusItem
        {
            get { return m_FirstFocus; }
            set
            {
                // Copied to both dates without a relayout, since it changes only which item gets
                // focus first.
                if (m_FirstFocus != value)
                {
                    m_FirstFocus = value;
                    tormetoDate1.FirstFocusItem = m_FirstFocus;
                    tormetoDate2.FirstFocusItem = m_FirstFocus;
                }
            }
        }
        #endregion
        #region PCA配置

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(true)]
        public bool AutoTextSize
        {
            get
            {
                return m_AutoTextSize;
            }
            set
            {
                // Only labelTitle receives the new value; the dates keep the value they were given
                // in the constructor. The flag also decides whether UpdateLayout resizes the whole
                // control and whether Size and Height may change the height.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    this.labelTitle.AutoTextSize = m_AutoTextSize;
                    UpdateLayout();
                }
            }
        }


        /// <summary>
        /// 日付の直接入力を許可するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("日付の直接入力を許可するかどうか")]
        [DefaultValue(true)]
        public bool DirectInput
        {
            get
            {
                return m_DirectInput;
            }
            set
            {
                if (m_DirectInput != value)
                {
                    // Both dates receive the value first. When it is true, UpdateRangeDirectInput
                    // then narrows it per side: with RangeDirectInput set to From, date1 ends up
                    // true and date2 false. When it is false, both stay false.
                    m_DirectInput = value;
                    tormetoDate1.DirectInput = m_DirectInput;
                    tormetoDate2.DirectInput = m_DirectInput;
                    UpdateRangeDirectInput();
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// グループボックスのタイトルを取得又は設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("グループボックスのタイトルを取得又は設定")]
        [DefaultValue("")]
        public string RangeGroupBoxText
        {
            get
            {
                return this.groupBox1.Text;
            }
            set
            {
                // The group box caption and the title label are given the same text, so the
                // caption appears whichever layout is active.
                if (this.groupBox1.Text != value)
                {
                    this.groupBox1.Text = value;
                    this.labelTitle.Text = value;
                }
            }
        }

        /// <summary>
        /// 日付範囲をグループボックスで囲むかどうかを取得又は設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("日付範囲をグループボックスで囲むかどうか")]
        [DefaultValue(true)]
        public bool RangeGroupBoxVisible
        {
            get
            {
                return m_RangeGroupBoxVisible;
            }
            set
            {
                if (m_RangeGroupBoxVisible != value)
                {
                    // The group box and the flat-layout extras exclude each other. Turning the
                    // group on clears LabeledLineVisible and CheckVisible, while turning it off
                    // leaves them as they were.
                    m_RangeGroupBoxVisible = value;
                    SetGroupVisible(value);
                    if (m_RangeGroupBoxVisible)
                    {
                        LabeledLineVisible = false;
                        CheckVisible = false;
                    }
                    UpdateLayout();
                }
            }
        }
        #region IsHeaderColumn

        /// <summary>
        /// TormetoLabeledLine風に描画するかどうかを取得および設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(false)]
        public bool LabeledLineVisible
        {
            get { return m_LabeledLineVisible; }
            set
            {
                // An unchanged value returns at once, which also stops the CheckVisible and
                // RangeGroupBoxVisible setters from bouncing back here.
                if (m_LabeledLineVisible == value)
                {
                    return;
                }

                m_LabeledLineVisible = value;
                if (m_LabeledLineVisible == true)
                {
                    // Labeled-line mode also uses groupBox1, so the dates are moved into it.
                    // m_RangeGroupBoxVisible is then cleared directly, bypassing the
                    // RangeGroupBoxVisible setter and its SetGroupVisible call, and UpdateLayout
                    // chooses the labeled-line branch. Turning this off leaves both flags false,
                    // so the next layout pass is flat and calls SetGroupVisible(false).
                    if (this.RangeGroupBoxVisible == false)
                    {
                        SetGroupVisible(true);
                    }
                    this.m_RangeGroupBoxVisible = false;
                    this.CheckVisible = false;
                }
                groupBox1.LabeledLineVisible = value;
                if (m_SizeUnit != null)
                {
                    // Skipped before the handle exists. AutoTopMargin applies the same call when
                    // its own value changes.
                    TORMETO.Controls.TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }
                UpdateLayout();
            }
        }
        #endregion

        #region AutoTopMargin

        /// <summary>
        /// 自動でTopマージン値を設定するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(true)]
        public bool AutoTopMargin
        {
            get
            {
                // Reports true only when the labeled-line style is on and the stored flag is true.
                // A value set while in group box or flat mode is kept but reads back as false.
                return this.LabeledLineVisible && m_AutoTopMargin;
            }
            set
            {
                if (m_AutoTopMargin == value)
                {
                    return;
                }

                m_AutoTopMargin = value;
                if (this.m_SizeUnit != null)
                {
                    TORMETO.Controls.TormetoLabeledLine.SetTopMargin(this, this.m_SizeUnit.BaseHeight);
                }
            }
        }
        #endregion

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("ラベルのテキストの配置です。")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment TextAlign
        {
            get { return labelTitle.TextAlign; }
            set { labelTitle.TextAlign = value; }
        }

        /// <summary>
        /// コードレンジ見出しのテキストの色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コードレンジのテキスト色")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color TextForeColor
        {
            // The getter reads the group box colour only, while the setter writes all five
            // controls.
            get { return groupBox1.ForeColor; }
            set
            {
                groupBox1.ForeColor = value;
                labelTitle.ForeColor = value;
                labelRange.ForeColor = value;
                tormetoDate1.ForeColor = value;
                tormetoDate2.ForeColor = value;
            }
        }

        /// <summary>
        /// 日付範囲のテキストの背景色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("日付レンジの背景色")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            get
            {
                return this.m_TextBackColor;
            }
            set
            {
                if (this.m_TextBackColor != value)
                {
                    this.m_TextBackColor = value;
                    this.PaintDateControlBackColor();
                }
            }
        }

        /// <summary>
        /// 日付範囲の背景色を取得および設定します。
        /// </summary>
        [Category("PCA表示")]
        public new Color BackColor
        {
            // Hides Control.BackColor. Only the group box colour is read and written, so the
            // control's own background is untouched.
            get
            {
                return this.groupBox1.BackColor;
            }
            set
            {
                this.groupBox1.BackColor = value;
            }
        }

        /// <summary>
        /// コードレンジの見出しに表示可能な最大文字数（半角ベース）を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コードレンジの出力可能な見出し文字数（半角ベース）")]
        [DefaultValue(20)]
        public int MaxLabelLength
        {
            get
            {
                return this.labelTitle.MaxTextLength;
            }
            set
            {
                // Values outside 0 to 128 throw before anything changes. For example, 129 throws,
                // while 128 is accepted and triggers a relayout only if it differs from the
                // current value.
                if (value < 0 || 128 < value)
                {
                    throw new TormetoArgumentException();
                }

                if (this.labelTitle.MaxTextLength != value)
                {
                    this.labelTitle.MaxTextLength = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 日付コントロールに表示可能な文字数を取得または設定します。(半角ベース)
        /// </summary>
        [Category("PCA動作")]
        [Description("日付コントロールに表示可能な文字数(半角ベース)")]
        [DefaultValue(0)]
        public int MaxTextLength
        {
            get
            {
                return this.tormetoDate1.MaxTextLength;
            }
            set
            {
                // Change detection uses the start date's value. After both dates are updated, the
                // range gap is recomputed with the new text length and the current gap.
                if (this.tormetoDate1.MaxTextLength != value)
                {
                    this.tormetoDate1.MaxTextLength = value;
                    this.tormetoDate2.MaxTextLength = value;
                    SetOptimumRangeLength(value, MaxRangeLength);
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// FROMコントロール～TOコントロールまでの幅(半角ベース)を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("FROMコントロール～TOコントロールまでの幅(半角ベース)になります。")]
        [DefaultValue(0)]
        public int MaxRangeLength
        {
            get
            {
                return m_MaxRangeLength;
            }
            set
            {
                // m_DesignLength always records the assigned value, but the layout is redone only
                // if SetOptimumRangeLength actually changed the effective gap. In design mode a
                // request below the minimum can therefore leave the gap as it was.
                int temp = m_MaxRangeLength;
                m_DesignLength = value;
                SetOptimumRangeLength(MaxTextLength, value);
                if (m_MaxRangeLength != temp)
                {
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// カレンダー入力を許可するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("F8キー押下でカレンダーを表示させるかどうか")]
        [DefaultValue(true)]
        public bool ShowCalendar
        {
            get
            {
                return this.tormetoDate1.ShowCalendar;
            }
            set
            {
                // Change detection and the getter use the start date only. The setter keeps both
                // dates equal.
                if (this.tormetoDate1.ShowCalendar != value)
                {
                    this.tormetoDate1.ShowCalendar = value;
                    this.tormetoDate2.ShowCalendar = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// チェックボックスを表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうか")]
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
                    if (m_CheckVisible)
                    {
                        // A check box cannot coexist with the group box or the labeled line, so
                        // both are switched off first. Neither of those setters sets CheckVisible
                        // back to true, so this does not recurse.
                        this.RangeGroupBoxVisible = false;
                        this.LabeledLineVisible = false;
                        this.SuspendLayout();
                        m_CheckBox = new TormetoCheckBox();
                        m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        m_CheckBox.MaxTextLength = 3;
                        m_CheckBox.Name = "m_CheckBox";
                        m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        m_CheckBox.TabIndex = 0;
                        m_CheckBox.TabStop = false;
                        m_CheckBox.Text = "";
                        m_CheckBox.UseVisualStyleBackColor = true;
                        // TabStop is false, so the check box is skipped in tab order. Its change
                        // event is raised again as CheckedChanged by CheckInput_CheckedChanged.
                        m_CheckBox.CheckedChanged += new System.EventHandler(this.CheckInput_CheckedChanged);

                        // The stored m_Checked is copied only before the handle exists. A check
                        // box created later starts unchecked whatever Checked was set to earlier.
                        if (!IsHandleCreated)
                        {
                            m_CheckBox.Checked = m_Checked;
                        }

                        this.Controls.Add(m_CheckBox);
                        this.ResumeLayout(false);

                    }
                    else if (m_CheckBox != null)
                    {
                        this.SuspendLayout();
                        // The check box is removed from Controls before it is disposed, and the
                        // field is nulled. Later calls to Checked then return false, and the
                        // date-change handlers skip the auto-check.
                        this.Controls.Remove(m_CheckBox);
                        m_CheckBox.Dispose();
                        m_CheckBox = null;
                        this.ResumeLayout(false);
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(false)]
        public bool Checked
        {
            get
            {
                // With no check box the getter returns false, even if a true value was stored
                // through the setter.
                if (this.m_CheckBox == null)
                {
                    return false;
                }
                else
                {
                    return this.m_CheckBox.Checked;
                }
            }
            set
            {
                // The value is always stored, so it can be applied by the CheckVisible setter if a
                // check box is created before the handle exists.
                m_Checked = value;
                if (this.m_CheckBox != null)
                {
                    this.m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// 未入力状態を許可するかどうとを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("未入力状態を許可するかどうか")]
        [DefaultValue(false)]
        public bool AllowEmpty
        {
            get
            {
                return this.m_AllowEmpty;
            }
            set
            {
                if (this.m_AllowEmpty != value)
                {
                    // AllowEmpty, AllowCentury and DisplaySlash each copy the value to both dates
                    // and relayout only on change.
                    this.m_AllowEmpty = value;
                    this.tormetoDate1.AllowEmpty = this.m_AllowEmpty;
                    this.tormetoDate2.AllowEmpty = this.m_AllowEmpty;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 西暦末端二桁入力を許可するかどうとを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("西暦下二桁入力を許可するかどうか")]
        [DefaultValue(false)]
        public bool AllowCentury
        {
            get
            {
                return this.m_AllowCentury;
            }
            set
            {
                if (this.m_AllowCentury != value)
                {
                    this.m_AllowCentury = value;
                    this.tormetoDate1.AllowCentury = this.m_AllowCentury;
                    this.tormetoDate2.AllowCentury = this.m_AllowCentury;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 無効な場合に、日付を空にするかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("無効状態のときに日付の表示を消すかどうか")]
        [DefaultValue(false)]
        public bool EmptyIfDisabled
        {
            get
            {
                return this.m_EmptyIfDisabled;
            }
            set
            {
                if (this.m_EmptyIfDisabled != value)
                {
                    // Copied to both dates with no relayout, because it changes only what the
                    // dates show while disabled.
                    this.m_EmptyIfDisabled = value;
                    this.tormetoDate1.EmptyIfDisabled = this.m_EmptyIfDisabled;
                    this.tormetoDate2.EmptyIfDisabled = this.m_EmptyIfDisabled;
                }
            }
        }

        /// <summary>
        /// スラッシュを表示するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("スラッシュ(/)で表示するかどうか")]
        [DefaultValue(false)]
        public bool DisplaySlash
        {
            get
            {
                return this.m_DisplaySlash;
            }
            set
            {
                if (this.m_DisplaySlash != value)
                {
                    this.m_DisplaySlash = value;
                    this.tormetoDate1.DisplaySlash = this.m_DisplaySlash;
                    this.tormetoDate2.DisplaySlash = this.m_DisplaySlash;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 範囲ラベルに境界線を描画するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("範囲ラベルに境界線を描画するかどうかを示します。")]
        [DefaultValue(false)]
        public bool RangeBorder
        {
            get { return m_RangeBorder; }
            set
            {
                if (m_RangeBorder != value)
                {
                    // Only repaints. OnPaint draws the border in the flat layout only, so the flag
                    // has no visible effect while the group box or labeled line is shown.
                    m_RangeBorder = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールの上下左右にある境界線の幅を取得または設定します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            // Redeclared only to carry a zero DefaultValue; both accessors go straight to the base
            // property.
            set { base.Margin = value; }
        }

        /// <summary>
        /// コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
        /// </summary>
        [Category("PCA配置")]
        [Description("コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        new public Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With AutoTextSize on, only the width is applied. The height is left for
                // UpdateLayout, which recomputes it from the size unit on the next pass.
                if (this.AutoTextSize)
                {
                    this.Width = value.Width;
                    return;
                }
                base.Size = value;
            }
        }

        /// <summary>
        /// コントロールの高さを取得または設定します。
        /// </summary>
        new public int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (this.AutoTextSize)
                {
                    // With AutoTextSize on, height assignments are dropped silently.
                    return;
                }
                base.Height = value;
            }
        }

        /// <summary>
        /// この年月日コントロールに設定された休日を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public TORMETO.BaseFramework.BEHolidayCollection Holidays
        {
            get
            {
                return this.tormetoDate1.Holidays;
            }
            set
            {
                // Both dates receive the same collection instance. The getter reports the start
                // date's collection.
                this.tormetoDate1.Holidays = value;
                this.tormetoDate2.Holidays = value;
            }
        }

        /// <summary>
        /// 範囲日付のFromとToのそれぞれの有効/無効状態を切り替えます。
        /// </summary>
        [Category("PCA動作")]
        [Description("範囲日付のFromとToのそれぞれの有効/無効状態を切り替えます。")]
        [DefaultValue(RangeInputTarget.Both)]
        public RangeInputTarget RangeEnabled
        {
            get { return this.m_RangeEnabled; }
            set
            {
                if (m_RangeEnabled != value)
                {
                    // UpdateRangeEnabled applies this only while the control itself is enabled.
                    // OnEnabledChanged applies it again when the control is re-enabled.
                    this.m_RangeEnabled = value;
                    this.UpdateRangeEnabled();
                }
            }
        }

        /// <summary>
        /// 日付範囲のFromとToのそれぞれの直接入力の可能状態を切り替えます。
        /// </summary>
        [Category("PCA動作")]
        [Description("範囲日付のFromとToのそれぞれの直接入力の可能状態を切り替えます。")]
        [DefaultValue(RangeInputTarget.Both)]
        public RangeInputTarget RangeDirectInput
        {
            get { return this.m_RangeDirectInput; }
            set
            {
                if (m_RangeDirectInput != value)
                {
                    // Has an effect only while DirectInput is true. The layout is redone because
                    // the per-side DirectInput flags of the dates change.
                    m_RangeDirectInput = value;
                    this.UpdateRangeDirectInput();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうか設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(false)]
        public bool HelpEnabled
        {
            get { return m_HelpEnabled; }
            set
            {
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    //グループボックスかラベル付きラインビジブルがtrueの時は、ヘルプボタンを表示しない
                    if (this.RangeGroupBoxVisible == true ||
                        this.LabeledLineVisible == true)
                    {
                        // The help button is only shown in the flat layout, so the request is
                        // forced back to false while the group box or labeled line is on. With the
                        // default group box layout, setting this to true leaves it false and
                        // creates no button.
                        m_HelpEnabled = false;
                    }

                    if (m_HelpEnabled == true)
                    {
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }

                        // A reused or new button receives the current contents id and client
                        // process before it is added, because the setters of those properties
                        // update only an existing button.
                        m_HelpButton.ContentsId = this.HelpContentsId;
                        m_HelpButton.ClientProcess = this.ClientProcess;

                        // The button is hosted inside labelTitle, so it becomes visible only when
                        // the title label is visible.
                        labelTitle.Controls.Add(m_HelpButton);
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        if (m_HelpButton != null)
                        {
                            // The button is detached from labelTitle, disposed and nulled, so the
                            // next enable creates a fresh one.
                            labelTitle.Controls.Remove(m_HelpButton);
                            m_HelpButton.Dispose();
                            m_HelpButton = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  ヘルプコンテンツのIDを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue("")]
        public string HelpContentsId
        {
            get { return m_HelpContentsId; }
            set
            {
                // Stored even when no button exists. HelpEnabled passes it to the button when the
                // button is created.
                m_HelpContentsId = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        ///  クライアントプロセスを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public TORMETO.BaseFramework.IClientProcess ClientProcess
        {
            get { return m_ClientProcess; }
            set
            {
                // Stored even when no button exists. HelpEnabled passes it to the button when the
                // button is created.
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        #endregion

        #endregion

        #region TORMETO メソッド

        /// <summary>
        /// 開始日付コントロールの|へ▼を押したときに表示されるドロップダウンを表示します。
        /// </summary>
        public void PerformDropDownFrom()
        {
            this.tormetoDate1.PerformDropDown();
        }

        /// <summary>
        /// 終了日付コントロールの▼を押したときに表示されるドロップダウンを表示します。
        /// </summary>
        public void PerformDropDownTo()
        {
            this.tormetoDate2.PerformDropDown();
        }

        /// <summary>
        /// アクティブになっている日付コントロールの▼を押したときに表示されるドロップダウンを表示します。
        /// </summary>
        public void PerformDropDownCurrent()
        {
            // ActiveControl is null or a non-date control when focus is on the check box, the
            // title or nowhere inside this control; in those cases the call does nothing.
            TormetoDate activeDate = this.ActiveControl as TormetoDate;
            if (activeDate == null)
            {
                return;
            }
            activeDate.PerformDropDown();
        }

        /// <summary>
        /// アクティブになっている日付コントロール内の文字列を選択状態にします。
        /// </summary>
        public void SelectItem()
        {
            TormetoDate activeDate = this.ActiveControl as TormetoDate;
            if (activeDate == null)
            {
                return;
            }
            activeDate.SelectItem();
        }

        /// <summary>
        /// 開始日付と同時にFromラベルにフォーカスを設定します。
        /// </summary>
        public void FocusFrom()
        {
            this.tormetoDate1.Focus();
        }

        /// <summary>
        /// 終了日付と同時にToラベルにフォーカスを設定します。
        /// </summary>
        public void FocusTo()
        {
            this.tormetoDate2.Focus();
        }

        /// <summary>
        /// Checkedがtrue時に、日付コントロールに現在入力中の値を現在の入力モードで強制的に入力します。
        /// </summary>
        public void CompleteCurrent()
        {
            // The check box counts only in the flat layout. When it is shown and unchecked,
            // nothing is committed; otherwise the focused date, if there is one, completes its
            // pending input.
            bool checkVisible = !this.RangeGroupBoxVisible && this.CheckVisible;
            if (checkVisible && !this.Checked)
            {
                return;
            }

            TormetoDate activeDate = this.ActiveControl as TormetoDate;
            if (activeDate == null)
            {
                return;
            }
            activeDate.Complete();
        }
        #endregion

        #region protected 処理

        /// <summary>
        /// コードレンジを表示するためのグループボックスの表示状態を設定します。
        /// </summary>
        /// <param name="groupboxVisible">コードレンジの表示状態</param>
        private void SetGroupVisible(bool groupboxVisible)
        {
            // Shows exactly one of the group box and the title label, and disables the hidden one.
            this.groupBox1.Enabled = groupboxVisible;
            this.groupBox1.Visible = groupboxVisible;
            this.labelTitle.Enabled = !groupboxVisible;
            this.labelTitle.Visible = !groupboxVisible;

            // The three range controls are moved between this control and groupBox1. Each Contains
            // check makes a repeated call with the same argument leave the tree unchanged.
            if (!groupboxVisible)
            {
                if (this.groupBox1.Controls.Contains(this.tormetoDate1))
                {
                    this.groupBox1.Controls.Remove(this.tormetoDate1);
                }
                if (this.groupBox1.Controls.Contains(this.labelRange))
                {
                    this.groupBox1.Controls.Remove(this.labelRange);
                }
                if (this.groupBox1.Controls.Contains(this.tormetoDate2))
                {
                    this.groupBox1.Controls.Remove(this.tormetoDate2);
                }
                if (!this.Controls.Contains(this.tormetoDate1))
                {
                    this.Controls.Add(this.tormetoDate1);
                }
                if (!this.Controls.Contains(this.labelRange))
                {
                    this.Controls.Add(this.labelRange);
                }
                if (!this.Controls.Contains(this.tormetoDate2))
                {
                    this.Controls.Add(this.tormetoDate2);
                }
            }
            else
            {
                if (this.Controls.Contains(this.tormetoDate1))
                {
                    this.Controls.Remove(this.tormetoDate1);
                }
                if (this.Controls.Contains(this.labelRange))
                {
                    this.Controls.Remove(this.labelRange);
                }
                if (this.Controls.Contains(this.tormetoDate2))
                {
                    this.Controls.Remove(this.tormetoDate2);
                }
                if (!this.groupBox1.Controls.Contains(this.tormetoDate1))
                {
                    this.groupBox1.Controls.Add(this.tormetoDate1);
                }
                if (!this.groupBox1.Controls.Contains(this.labelRange))
                {
                    this.groupBox1.Controls.Add(this.labelRange);
                }
                if (!this.groupBox1.Controls.Contains(this.tormetoDate2))
                {
                    this.groupBox1.Controls.Add(this.tormetoDate2);
                }
            }

            // Raising both dates puts them above the other children of their new parent.
            this.tormetoDate1.BringToFront();
            this.tormetoDate2.BringToFront();
        }

        /// <summary>
        /// 日付コントロールの最適な見出しの長さと日付テキストボックス間の長さを設定します。
        /// </summary>
        /// <param name="textLength">日付テキストボックスの長さ</param>
        /// <param name="rangeLength">日付テキストボックス間の長さ</param>
        private void SetOptimumRangeLength(
                int textLength, int rangeLength)
        {
            // At run time the requested gap is used as given. The design-mode minimum below
            // applies only in the designer.
            if (!this.DesignMode)
            {
                m_MaxRangeLength = rangeLength;
                return;
            }
            if (rangeLength == 0 || textLength == 0)
            {
                m_MaxRangeLength = rangeLength;
                return;
            }
            // The minimum fits two date boxes plus separators. With a text length of 10, it is
            // (10+1)*2+5 = 27, so a requested 20 becomes 27 while 30 stays 30. A zero text length
            // or zero gap skips this.
            int designMinLength = (textLength + 1) * 2 + 5;
            if (m_DesignLength >= designMinLength)
            {
                m_MaxRangeLength = m_DesignLength;
            }
            else
            {
                m_MaxRangeLength = designMinLength;
            }
        }

        /// <summary>
        /// コントロール配置を更新します。
        /// </summary>
        private void UpdateLayout()
        {
            // Before OnHandleCreated there is no size unit, and a unit whose base width and height
            // are both zero cannot produce sizes, so in either case nothing moves.
            if (this.m_SizeUnit == null)
            {
                return;
            }
            if (this.m_SizeUnit.BaseHeight == 0
                && this.m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // The group box layout takes priority, then the labeled line, and the flat layout is
            // the fallback. The help button is placed last because it depends on the final title
            // label size.
            if (this.RangeGroupBoxVisible)
            {
                UpdateRangeGroupBoxVisibleLayout();
            }
            else if (this.LabeledLineVisible)
            {
                UpdateLabeledLineVisibleLayout();
            }
            else
            {
                UpdateGroupBoxInvisibleLayout();
            }

            UpdateHelpButtonLayout();
        }

        /// <summary>
        /// コントロール配置を更新します。
        /// </summary>
        private void UpdateGroupBoxInvisibleLayout()
        {
            // The flat layout needs the group box hidden, so the dates are moved out of it first
            // if it is still enabled or visible.
            if (this.groupBox1.Enabled || this.groupBox1.Visible)
            {
                SetGroupVisible(false);
            }

            Rectangle bound = this.Bounds;
            if (this.AutoTextSize)
            {
                bound.Height = this.m_SizeUnit.ControlHeight;
            }

            // The date row sits slightly below centre: 9/15 of the spare height. With a height of
            // 24 and a date box 20 high, top is 4*9/15 = 2 after integer division.
            int top = ((bound.Height - this.tormetoDate1.Height) * 9 / 15);
            int left = 0;
            UpdateInnerControlLayout(top, left);
            if (this.AutoTextSize)
            {
                // With AutoTextSize on, the width ends at the right edge of the end date.
                // Assigning Bounds can raise OnSizeChanged, which runs this layout again.
                bound.Width = tormetoDate2.Right;
            }

            this.Bounds = bound;
        }

        /// <summary>
        /// コントロール配置を更新します。
        /// </summary>
        private void UpdateLabeledLineVisibleLayout()
        {
            if (this.groupBox1.Enabled == false
                || this.groupBox1.Visible == false)
            {
                SetGroupVisible(true);
            }

            Rectangle bound = this.Bounds;
            // The labeled line is two rows high. The date row starts on the second row, indented
            // by one base width, which leaves the first row for the group box's own drawing.
            bound.Height = this.m_SizeUnit.ControlHeight * 2;

            int top = this.m_SizeUnit.ControlHeight;
            int left = this.m_SizeUnit.BaseWidth;
            UpdateInnerControlLayout(top, left);

            if (this.AutoTextSize)
            {
                // The right margin is 3/5 of a control height; a height of 20 gives 12 pixels
                // after the end date.
                bound.Width = tormetoDate2.Right
                              + (this.m_SizeUnit.ControlHeight * 3 / 5);
            }
            this.Bounds = bound;
        }

        /// <summary>
        /// コントロール配置を更新します。
        /// </summary>
        private void UpdateRangeGroupBoxVisibleLayout()
        {
            if (this.groupBox1.Enabled == false
                || this.groupBox1.Visible == false)
            {
                SetGroupVisible(true);
            }

            Rectangle bound = this.Bounds;

            if (AutoTextSize)
            {
                // With a control height of 20, the group box is 50 high and, if the date box is 20
                // high, the dates sit at (50-20)*9/15 = 18. The side margin is 20*3/5 = 12 on both
                // the left and the right.
                bound.Height = (this.m_SizeUnit.ControlHeight * 5 / 2);
            }

            int top = ((bound.Height - this.tormetoDate1.Height) * 9 / 15);
            int left1 = this.m_SizeUnit.ControlHeight * 3 / 5;
            int left = left1;
            UpdateInnerControlLayout(top, left);
            if (this.AutoTextSize)
            {
                bound.Width = tormetoDate2.Right + left1;
            }

            this.Bounds = bound;
        }

        /// <summary>
        /// グループ内外にある日付コントロールを共通配置に配置します。
        /// </summary>
        /// <param name="top">上端配置位置</param>
        /// <param name="left">左端配置位置</param>
        private void UpdateInnerControlLayout(
            int top, int left)
        {
            // The check box and the title are placed only while the group box is hidden. Each one
            // pushes left further, so the start date follows whichever of them is present.
            if (!this.groupBox1.Visible)
            {
                if (this.CheckVisible && this.m_CheckBox != null)
                {
                    this.m_CheckBox.Top = top;
                    this.m_CheckBox.Left = left;
                    left = this.m_CheckBox.Right;
                }
                this.labelTitle.Top = top;
                this.labelTitle.Height = this.tormetoDate1.Height;
                this.labelTitle.Left = left;
                // The title width comes from MaxLabelLength through the size unit, and the title
                // is given the same height as the start date so the row lines up.
                this.labelTitle.Width =
                    this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                left = this.labelTitle.Right;
            }

            this.tormetoDate1.Top = top;
            this.tormetoDate1.Left = left;

            // The range label is inset by one pixel at the top and the bottom, so it is two pixels
            // shorter than the dates.
            int diffY = 1;
            // Without a gap length the range label gets a fixed width of five base widths, and the
            // end date follows it directly.
            if (MaxRangeLength == 0)
            {
                labelRange.Top = tormetoDate1.Top + diffY;
                labelRange.Height = tormetoDate1.Height - diffY * 2;
                labelRange.Left = tormetoDate1.Right;
                labelRange.Width = this.m_SizeUnit.BaseWidth * 5; // 間幅分ほどの大きさ。
                tormetoDate2.Top = tormetoDate1.Top;
                tormetoDate2.Left = labelRange.Right;
                return;
            }
            // The gap is the requested total width minus both date widths. If the total is 300 and
            // both dates are 118 wide, the label is 64 wide; if the dates are wider than the
            // total, the label shrinks to 0 and the dates touch.
            int labelWidth = m_SizeUnit.GetControlWidth(MaxRangeLength)
                             - (tormetoDate1.Width + tormetoDate2.Width);
            labelWidth = Math.Max(labelWidth, 0);

            labelRange.Top = tormetoDate1.Top + diffY;
            labelRange.Height = tormetoDate1.Height - diffY * 2;
            labelRange.Left = tormetoDate1.Right;
            labelRange.Width = labelWidth;
            tormetoDate2.Top = tormetoDate1.Top;
            tormetoDate2.Left = labelRange.Right;
        }

        /// <summary>
        /// コードレンジ経由の日付入力対象の有効状態を更新します。
        /// </summary>
        private void UpdateRangeEnabled()
        {

            // When the control is disabled, the dates are left alone. OnEnabledChanged calls this
            // again after re-enabling, so the per-side state is restored. RangeInputTarget values
            // other than the three handled here change nothing.
            if (this.Enabled)
            {
                switch (this.RangeEnabled)
                {
                    case RangeInputTarget.Both:
                        this.tormetoDate1.Enabled = true;
                        this.tormetoDate2.Enabled = true;
                        break;
                    case RangeInputTarget.From:
                        this.tormetoDate1.Enabled = true;
                        this.tormetoDate2.Enabled = false;
                        break;
                    case RangeInputTarget.To:
                        this.tormetoDate1.Enabled = false;
                        this.tormetoDate2.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// コードレンジ経由の日付直接入力対象を更新します。
        /// </summary>
        private void UpdateRangeDirectInput()
        {

            // When DirectInput is false, both dates already received false from its setter, so
            // only the true case is refined per side.
            if (this.DirectInput)
            {
                switch (this.RangeDirectInput)
                {
                    case RangeInputTarget.Both:
                        this.tormetoDate1.DirectInput = true;
                        this.tormetoDate2.DirectInput = true;
                        break;
                    case RangeInputTarget.From:
                        this.tormetoDate1.DirectInput = true;
                        this.tormetoDate2.DirectInput = false;
                        break;
                    case RangeInputTarget.To:
                        this.tormetoDate1.DirectInput = false;
                        this.tormetoDate2.DirectInput = true;
                        break;
                }
            }
        }

        /// <summary>
        /// コントロール配置を更新します。
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            if (this.m_SizeUnit == null)
            {
                return;
            }
            if (this.m_SizeUnit.BaseHeight == 0
                && this.m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // The button is a square two pixels smaller than a control height, centred vertically
            // in the title label and one pixel from its right edge. A control height of 20 gives
            // an 18 by 18 button.
            if (m_HelpButton != null && m_HelpEnabled == true)
            {
                m_HelpButton.Width = m_HelpButton.Height = m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (labelTitle.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = labelTitle.Width - m_HelpButton.Width - 1;
            }
        }

        /// <summary>
        /// 予備の背景色の値を更新します。
        /// </summary>
        private void PaintDateControlBackColor()
        {
            // With DirectInput off, both dates get the control colour. Otherwise each date uses
            // TextBackColor only if its own DirectInput is true, so a side switched off by
            // RangeDirectInput looks read-only.
            if (!this.DirectInput)
            {
                this.tormetoDate1.BackColor = SystemColors.Control;
                this.tormetoDate2.BackColor = SystemColors.Control;
            }
            else
            {
                this.tormetoDate1.BackColor = this.tormetoDate1.DirectInput ?
                    TextBackColor : SystemColors.Control;
                this.tormetoDate2.BackColor = this.tormetoDate2.DirectInput ?
                    TextBackColor : SystemColors.Control;
            }
        }
        #endregion

        #region Control 通知

        /// <summary>
        /// OnHandleCreatedイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // サイズ単位に与えるサイズはAutoSizeで設定された値だと
            // 不正確になります。
            this.m_SizeUnit = new ControlSizeUnit(this);

            // The first real layout happens here, now that the size unit exists. SetGroupVisible
            // then moves the children to match the stored mode again.
            UpdateLayout();
            SetGroupVisible(m_RangeGroupBoxVisible);
        }

        /// <summary>
        /// OnLoadイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs the layout again once the parent has loaded, so any size or font settings
            // applied after the handle was created are taken into account.
            UpdateLayout();
        }

        /// <summary>
        /// OnFontChangedイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// OnSizeChangedイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // UpdateLayout may set Bounds and raise this again; with unchanged inputs the nested
            // pass computes the same bounds, so no further size change follows.
            UpdateLayout();
        }

        /// <summary>
        /// OnEnterイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        /// <summary>
        /// OnLeaveイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnLeave(EventArgs e)
        {
            // Empty dates are left as they are. A non-empty date is pulled into its own limits:
            // below the minimum becomes the minimum, above the maximum becomes the maximum.
            if (FromIntDate != BaseFramework.IntDate.Empty)
            {
                if (FromIntDate < InputFromMinDate)
                {
                    FromIntDate = InputFromMinDate;
                }
                if (InputFromMaxDate < FromIntDate)
                {
                    FromIntDate = InputFromMaxDate;
                }
            }
            if (ToIntDate != BaseFramework.IntDate.Empty)
            {
                if (ToIntDate < InputToMinDate)
                {
                    ToIntDate = InputToMinDate;
                }
                if (InputToMaxDate < ToIntDate)
                {
                    ToIntDate = InputToMaxDate;
                }
            }
            // The exchange runs after clamping, so it compares the final in-range values, and its
            // balloon is requested. base.OnLeave runs last, so Leave handlers see the swapped
            // dates.
            if (this.AutoExchangeDate)
            {
                this.ExchangeCore(true);
            }

            base.OnLeave(e);
        }

        /// <summary>
        /// OnPaintイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // In the designer the date colours are reapplied on every paint, so TextBackColor and
            // DirectInput changes show up without running the control.
            if (this.DesignMode)
            {
                this.PaintDateControlBackColor();
            }

            // The border belongs to the flat layout only. The group box and labeled-line layouts
            // return before any drawing.
            if (RangeGroupBoxVisible || LabeledLineVisible)
            {
                return;
            }

            if (!RangeBorder)
            {
                return;
            }

            Color color = Color.Empty;
            // The border uses the themed text-box border colour when visual styles are available,
            // and ControlDark otherwise.
            if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
            {
                color = System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder;
            }
            else
            {
                color = SystemColors.ControlDark;
            }
            ControlPaint.DrawBorder(e.Graphics,
                    ClientRectangle, color, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// ユーザコントロールのEnabledPropertyChangedイベントを発行します。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Keeps the per-side enabled state in line with RangeEnabled whenever the control's
            // own Enabled changes.
            this.UpdateRangeEnabled();
        }

        #endregion

        //************************************************************
        // Control2 ユーザー操作

        /// <summary>
        /// 開始日付から入力フォーカスが設定されるときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date1_Enter(object sender, EventArgs e)
        {
            // The child focus, leave and change events are raised again with this control as
            // sender, so subscribers never see the inner TormetoDate.
            if (this.EnterFrom != null)
            {
                this.EnterFrom(this, e);
            }
        }

        /// <summary>
        /// 開始日付から入力フォーカスが失われるときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date1_Leave(object sender, EventArgs e)
        {
            if (this.LeaveFrom != null)
            {
                this.LeaveFrom(this, e);
            }
        }

        /// <summary>
        /// 終了日付から入力フォーカスが設定されるときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date2_Enter(object sender, EventArgs e)
        {
            if (this.EnterTo != null)
            {
                this.EnterTo(this, e);
            }
        }

        /// <summary>
        /// 終了日付から入力フォーカスが失われるときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date2_Leave(object sender, EventArgs e)
        {
            if (this.LeaveTo != null)
            {
                this.LeaveTo(this, e);
            }
        }

        /// <summary>
        /// 入力チェックボックスのチェック状態が変更されたときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void CheckInput_CheckedChanged(object sender, EventArgs e)
        {
            // Guards against a change notification after the check box has been removed and the
            // field cleared.
            if (m_CheckBox == null)
            {
                return;
            }

            if (this.CheckedChanged != null)
            {
                this.CheckedChanged(this, e);
            }
        }

        /// <summary>
        /// ラベル風タイトルをクリックしたときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void LabelTitle_Click(object sender, EventArgs e)
        {
            // The title is focused first only when the control is enabled. If focus did not end up
            // inside this control, for example while it is disabled, the click does nothing else.
            if (this.Enabled)
            {
                this.labelTitle.Focus();
            }
            if (!this.ContainsFocus)
            {
                return;
            }
            if (!this.tormetoDate1.Focused)
            {
                // Focus moves to the first item of the start date unless that date already has
                // focus.
                this.tormetoDate1.FocusFirst();
            }
            if (this.m_CheckVisible)
            {
                // When CheckVisible is true the check box always exists, because the CheckVisible
                // setter creates it, so the toggle needs no null check.
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }

        /// <summary>
        /// 開始日付の値が変更されたときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date1_DateChanged(object sender, EventArgs e)
        {
            // Editing either date ticks a visible unchecked check box before DateChangedFrom or
            // DateChangedTo is raised, so subscribers see the range as checked.
            if (m_CheckVisible && m_CheckBox != null && !m_CheckBox.Checked)
            {
                m_CheckBox.Checked = true;
            }
            if (this.DateChangedFrom != null)
            {
                this.DateChangedFrom(this, e);
            }
        }

        /// <summary>
        /// 終了日付の値が変更されたときに発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date2_DateChanged(object sender, EventArgs e)
        {
            if (m_CheckVisible && m_CheckBox != null && !m_CheckBox.Checked)
            {
                m_CheckBox.Checked = true;
            }
            if (this.DateChangedTo != null)
            {
                this.DateChangedTo(this, e);
            }
        }

        /// <summary>
        /// 開始日付が無効な場合に発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date1_FixInputDate(object sender, FixDateEventArgs e)
        {
            // The same FixDateEventArgs instance is passed on, so subscribers of FixInputDateFrom
            // work on the object the start date raised.
            if (this.FixInputDateFrom != null)
            {
                this.FixInputDateFrom(this, e);
            }
        }

        /// <summary>
        /// 終了日付が無効な場合に発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Date2_FixInputDate(object sender, FixDateEventArgs e)
        {
            if (this.FixInputDateTo != null)
            {
                this.FixInputDateTo(this, e);
            }
        }

        /// <summary>
        /// 日付補正発生時に発行されます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void tormetoDate2_InputDateCorrected(object sender,
            InputDateCorrectedEventArgs e)
        {
            // The flag is set before any early return. If no popup is shown here, the next
            // ShowPopup from an exchange adds the correction message to its balloon.
            this.m_CorrectPopupRequired = true;
            if (this.m_InputDateExchanging)
            {
                return;
            }

            // A reversed range is about to be handled by an exchange. The correction popup is
            // withheld when focus is outside the control, when this date itself has focus but none
            // of its inner controls does, or during an Exchange call.
            if (this.FromIntDate != BaseFramework.IntDate.Empty
                && this.ToIntDate != BaseFramework.IntDate.Empty
                && this.ToIntDate < this.FromIntDate)
            {
                if (!this.ContainsFocus)
                {
                    return;
                }
                if (this.tormetoDate2.ActiveControl == null
                    && this.ActiveControl == this.tormetoDate2)
                {
                    return;
                }

                if (m_ExchangeCalled)
                {
                    return;
                }
            }

            // Reached when the range is not reversed, or when none of the conditions above apply.
            // The date's own popup shows the text from the event, and the flag is cleared because
            // the message has been shown.
            this.tormetoDate2.ShowPopup(e.PopupText);
            m_CorrectPopupRequired = false;
        }

        /// <summary>
        /// 日付補正発生時に発行されます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void tormetoDate1_InputDateCorrected(object sender,
            InputDateCorrectedEventArgs e)
        {
            // Mirror of the end-date handler for the start date. The flag is set first so that a
            // withheld correction still reaches the exchange balloon.
            this.m_CorrectPopupRequired = true;
            if (this.m_InputDateExchanging)
            {
                return;
            }

            // The same three conditions withhold the popup for a reversed range: focus outside the
            // control, focus on the start date itself with no inner control active, or an Exchange
            // call in progress.
            if (this.FromIntDate != BaseFramework.IntDate.Empty
                && this.ToIntDate != BaseFramework.IntDate.Empty
                && this.ToIntDate < this.FromIntDate)
            {
                if (!this.ContainsFocus)
                {
                    return;
                }
                if (this.tormetoDate1.ActiveControl == null
                    && this.ActiveControl == this.tormetoDate1)
                {
                    return;
                }

                if (m_ExchangeCalled)
                {
                    return;
                }
            }

            this.tormetoDate1.ShowPopup(e.PopupText);
            m_CorrectPopupRequired = false;
        }

        /// <summary>
        /// ポップアップ監視タイマーのイベントを発行します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // The elapsed time grows by one Interval per tick. With the default 100 ms interval
            // and the 1500 ms AutoPopDelay set in the constructor, the 15th tick hides the
            // balloon.
            this.m_PopupElapsedTime += Timer.Interval;
            if (ToolTip.AutoPopDelay <= m_PopupElapsedTime)
            {
                HidePopup();
            }
        }

        /// <summary>
        /// ポップアップ表示時に発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">イベント引数</param>
        private void ToolTip_Popup(object sender, PopupEventArgs e)
        {
            // The hide timer starts only when the tooltip actually pops up, and the popup is
            // marked as shown so ShowPopup can close it before opening a new one.
            this.Timer.Start();
            this.m_IsPopupShown = true;
        }

        /// <summary>
        /// カレンダースタイルを切り替える時に発生します。
        /// </summary>
        /// <param name="sender">
        /// このイベントを発生させたオブジェクト
        /// </param>
        /// <param name="e">
        /// イベント引数
        /// </param>
        private void tormetoDate2_CalendarStyleSwitched(
            object sender,
            CalendarStyleSwitchedEventArgs e)
        {
            // Moving Left by the width difference gives a new Right of old Left plus
            // e.SizeCache.Width. For a width of 130 against a cached 118, the date moves 12 pixels
            // to the left.
            int diff = this.tormetoDate2.Size.Width - e.SizeCache.Width;
            this.tormetoDate2.Left -= diff;
        }

        /// <summary>
        /// 開始日付と終了日付を入れ替えます。
        /// </summary>
        public void Exchange()
        {
            // Same as Exchange(true): both dates are completed first, and the balloon is shown if
            // a swap happens.
            Exchange(true);
        }

        /// <summary>
        /// 開始日付と終了日付を入れ替えます。
        /// </summary>
        /// <param name="showPopup">入れ替わった際にポップアップを表示するかどうか</param>
        public void Exchange(bool showPopup)
        {
            // m_ExchangeCalled stays true while the dates complete their input, so any correction
            // they raise for a reversed range shows no popup of its own. The finally block clears
            // the flag even if Complete or the swap throws.
            m_ExchangeCalled = true;
            try
            {
                this.tormetoDate1.Complete();
                this.tormetoDate2.Complete();
                this.ExchangeCore(showPopup);
            }
            finally
            {
                m_ExchangeCalled = false;
            }
        }

        /// <summary>
        /// Swaps the two dates when CanExchange allows it, and optionally shows the explanation
        /// balloon. It is called by Exchange and by OnLeave.
        /// </summary>
        private void ExchangeCore(bool showPopup)
        {
            if (this.CanExchange())
            {
                // The flag covers only the writes, so correction events raised while the swapped
                // values are assigned just record the correction. It is cleared in finally even on
                // failure.
                m_InputDateExchanging = true;
                try
                {
                    this.ExchangeInputDate();
                }
                finally
                {
                    m_InputDateExchanging = false;
                }
                // After the balloon is shown, m_PopupByUserOperation blocks ShowPopupFrom and
                // ShowPopupTo until HidePopup clears it.
                if (showPopup)
                {
                    this.ShowPopup();
                    m_PopupByUserOperation = true;
                }
            }
        }

        /// <summary>
        /// コードレンジの両日付を入れ替えます。
        /// </summary>
        private void ExchangeInputDate()
        {
            // Each value is clamped to the limits of the side it moves to. The old end becomes the
            // new start, so it is checked against InputFromMinDate and InputFromMaxDate; the old
            // start is checked against the To limits.
            IntDate fromDate = this.FromIntDate;
            IntDate toDate = this.ToIntDate;
            if (toDate < InputFromMinDate)
            {
                toDate = InputFromMinDate;
            }
            else if (InputFromMaxDate < toDate)
            {
                toDate = InputFromMaxDate;
            }
            if (fromDate < InputToMinDate)
            {
                fromDate = InputToMinDate;
            }
            else if (InputToMaxDate < fromDate)
            {
                fromDate = InputToMaxDate;
            }

            // The start date is written first, then the end date. Each write can raise the child's
            // change and correction events, which is why ExchangeCore sets m_InputDateExchanging
            // around this call.
            FromIntDate = toDate; ;
            ToIntDate = fromDate;
        }

        /// <summary>
        /// 入れ替え可能かどうかを判定します。
        /// </summary>
        /// <returns>入れ替え可能な場合は true、それ以外の場合は false</returns>
        private bool CanExchange()
        {
            // No swap when either side is empty, when the range is already in order or equal, or
            // when either date is disabled. A range restricted by RangeEnabled is therefore never
            // swapped.
            if (this.FromIntDate == IntDate.Empty
                || this.ToIntDate == IntDate.Empty)
            {
                return false;
            }
            if (this.FromIntDate <= this.ToIntDate)
            {
                return false;
            }
            if (!this.tormetoDate1.Enabled || !this.tormetoDate2.Enabled)
            {
                return false;
            }

            // The values the two dates return from GetDisplayValue must also be reversed. The swap
            // happens only when both the stored IntDates and the displayed values put the start
            // after the end.
            if (this.tormetoDate1.GetDisplayValue()
                    <= this.tormetoDate2.GetDisplayValue())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 開始日付入力位置にポップアップを表示します。
        /// </summary>
        public void ShowPopupFrom()
        {
            ShowPopupFrom(string.Empty);
        }

        /// <summary>
        /// 開始日付入力位置に特定のポップアップテキストを表示します。
        /// </summary>
        public void ShowPopupFrom(string popupText)
        {
            // The request is dropped while either date or this control has a user-operation popup
            // pending. An empty text is passed on to the date as it is.
            if (tormetoDate1.PopupByUserOperation == false
                && tormetoDate2.PopupByUserOperation == false
                && m_PopupByUserOperation == false)
            {
                tormetoDate1.ShowPopup(popupText);
            }
        }

        /// <summary>
        /// 終了日付入力位置にポップアップを表示します。
        /// </summary>
        public void ShowPopupTo()
        {
            ShowPopupTo(string.Empty);
        }

        /// <summary>
        /// 終了日付入力位置に特定のポップアップテキストを表示します。
        /// </summary>
        public void ShowPopupTo(string popupText)
        {
            if (tormetoDate1.PopupByUserOperation == false
                && tormetoDate2.PopupByUserOperation == false
                && m_PopupByUserOperation == false)
            {
                tormetoDate2.ShowPopup(popupText);
            }
        }

        /// <summary>
        /// ポップアップを閉じます。
        /// </summary>
        private void HidePopup()
        {
            // The tooltip and timer are touched only while the control is alive, but the state
            // fields are reset in every case, so a later ShowPopup starts from a clean state.
            if (!this.IsDisposed)
            {
                ToolTip.Hide(this);
                ToolTip.Active = false;
                Timer.Stop();
            }
            m_PopupElapsedTime = 0;
            m_IsPopupShown = false;
            m_PopupByUserOperation = false;
        }

        /// <summary>
        /// ポップアップを表示します。
        /// </summary>
        private void ShowPopup()
        {
            // A balloon that is still visible is closed first, which also resets the elapsed time
            // so the new balloon gets the full AutoPopDelay.
            if (this.m_IsPopupShown)
            {
                HidePopup();
            }
            // Toggling Active off and on re-arms the tooltip, which was deactivated in the
            // constructor and again by HidePopup.
            ToolTip.Active = false;
            ToolTip.Active = true;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // A pending correction adds its sentence and changes the title. The flag is cleared,
            // so the next swap without a correction shows only the exchange sentence.
            if (this.m_CorrectPopupRequired)
            {
                ToolTip.ToolTipTitle = "日付範囲の補正";
                text.AppendLine("入力可能な範囲外の日付が入力されたため、日付を補正しました。");
                this.m_CorrectPopupRequired = false;
            }
            else
            {
                ToolTip.ToolTipTitle = "日付範囲の入れ替え";
            }

            // IsBalloon is toggled off and back on before Show, with balloon style kept as the
            // final state for this popup.
            ToolTip.IsBalloon = false;
            ToolTip.IsBalloon = true;
            text.Append("開始日付 < 終了日付 となるように開始日付と終了日付を入れ替えました。");
            // The balloon is anchored in this control's coordinates at the horizontal centre of
            // the range label and the bottom edge of the start date.
            ToolTip.Show(text.ToString(),
                         this, labelRange.Left + (labelRange.Width / 2), this.tormetoDate1.Bottom);
        }
    }
}
