/*
 * Edits one date as separate era-name (gengo), year, month and day fields, in Western (Seireki) or
 * Japanese era (Wareki) form, and keeps the committed value in m_Date as an IntDate. Typed text is
 * not applied as it is entered: FixDate, GetFixedDate and CompleteDate read the fields, clamp each
 * part to the calendar and to InputMinDate..InputMaxDate, store the result in m_Date and write it
 * back through DisplayDate. Each setting change runs some mix of VisibleControls, EnableContorls,
 * LayoutControls and DisplayDate, which together decide which fields show, where they sit and what
 * they hold. A lazily created TormetoCalendar form supplies picked dates and is hidden rather than
 * closed between uses. A ToolTip balloon, timed by a Timer, reports when input was corrected. With
 * AllowEmpty, the CheckInput box marks whether any date is entered, while m_Date keeps the last
 * date underneath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	/// <summary>
	/// 日付を扱うコントロールです。
	/// </summary>
	/// <remarks>
	/// <para>
	/// 西暦または和暦の入力に対応しています。
	/// </para>
	/// </remarks>
	[ToolboxBitmap(typeof(DateTimePicker))]
	[DefaultEvent("DateChanged")]
	public class TormetoDate : UserControl, ITableControl, ITableValueCompletion, ITableProcessKey, IReferableControl
	{
		#region インスタンス部分

		#region デリゲート型宣言

		/// <summary>
		/// フォーカスを非同期に行うためのデリゲート型
		/// </summary>
		/// <param name="target">フォーカス設定の対象となるコントロール</param>
		delegate void AsyncFocusHandler(Control target);

		#endregion

		#region 定数宣言

		/// <summary>
		/// 二桁年入力をサポートする最小年
		/// </summary>
		private const int SeirekiMinYearForDobuleDigit = 1980;

		/// <summary>
		/// 二桁年入力をサポートする最大年
		/// </summary>
		private const int SeirekiMaxYearForDobuleDigit = 2079;

		/// <summary>
		/// 和暦入力時にサポートする最小年
		/// </summary>
		private const int WarekiMinYear = 1;

		/// <summary>
		/// 和暦入力時にサポートする最大年
		/// </summary>
		private const int WarekiMaxYear = 99;

		/// <summary>
		/// フォーカス取得時のウィンドウメッセージ
		/// </summary>
		private const int WM_SETFOCUS = 0x0007;

		#endregion

		#region DLLインポート宣言

		/// <summary>
		/// 指定したウィンドウのキャレットを非表示にします。
		/// </summary>
		/// <param name="hwnd">ウィンドウハンドル</param>
		/// <returns>成功した場合は 0 以外</returns>
		[DllImport("user32.dll")]
		static extern int HideCaret(IntPtr hwnd);

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TormetoDate()
		{
			// Child controls are built first; the components container is created afterwards, so
			// only the ToolTip and Timer made below are registered in it and disposed with it.
			this.InitializeComponent();

			this.components = new System.ComponentModel.Container();
			this.ToolTip = new ToolTip(this.components);
			this.Timer = new System.Windows.Forms.Timer(this.components);

			// Checked means "a date is entered"; starting checked lets DisplayDate fill the fields
			// from m_Date (today) instead of blanking them.
			this.CheckInput.Checked = true;
			base.Margin = Padding.Empty;
			this.BackColor = SystemColors.Window;
			this.DoubleBuffered = true;

			// TextDoubleYear is wired here rather than in InitializeComponent. Its Leave commits
			// input like the other fields, and its TextKeyDown reuses the year key handler, so F8
			// and era-letter keys also work on the two-digit year field.
			this.TextDoubleYear.Leave += new EventHandler(this.TextInput_Leave);
			this.TextDoubleYear.TextKeyDown += new KeyEventHandler(this.TextYear_KeyDown);
			this.TextGengo.GotFocus += new EventHandler(this.TextGengo_GotFocus);

			// The tooltip is attached with placeholder text and then deactivated; ShowPopup later
			// reactivates it and passes the real message to ToolTip.Show.
			this.ToolTip.IsBalloon = true;
			this.ToolTip.SetToolTip(this, "バグ回避");
			this.ToolTip.AutoPopDelay = 1500;
			this.ToolTip.Popup += new PopupEventHandler(this.ToolTip_Popup);
			this.ToolTip.Active = false;
			this.Timer.Tick += new EventHandler(this.Timer_Tick);
			// True sends correction notices to the balloon; false routes them to the
			// InputDateCorrected event instead (see FixDateWithPopup and CompleteDate).
			this.ShowPopupInternal = true;

			// A 1 ms timer lets Calendar_Deactivate defer hiding the calendar until the
			// deactivation message has been processed.
			this.m_CalendarTimer.Tick += new EventHandler(this.CalendarTimer_Tick);
			this.m_CalendarTimer.Interval = 1;

			// Order matters: InitSettings picks the calendar and clears the fields,
			// VisibleControls and EnableContorls choose the shown fields, LayoutControls returns
			// at once because m_SizeUnit is null until the handle exists, and DisplayDate refills
			// the fields from m_Date.
			this.InitSettings();
			this.VisibleControls();
			this.EnableContorls();
			this.LayoutControls();
			this.DisplayDate();
		}

		/// <summary>
		/// 日付の文字列表現を返します。
		/// </summary>
		/// <returns>日付の文字列表現</returns>
		public override string ToString()
		{
			// Returns the text of m_Date even when the check box is cleared and the control shows
			// no date.
			return this.m_Date.ToString();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true</param>
		protected override void Dispose(bool disposing)
		{
			// Disposing components also disposes the ToolTip and Timer created in the constructor.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Positions and sizes set here are replaced by LayoutControls once the handle exists.
		/// DropDownButtonDummy is a non-tab-stop Button; DropDownButton forwards left clicks to it
		/// through PerformClick, and its Click opens the calendar.
		/// </summary>
		private void InitializeComponent()
		{
			DateLabelInfo dayLabelInfo = new DateLabelInfo();
			DateLabelInfo gengoLabelInfo = new DateLabelInfo();
			DateLabelInfo monthLabelInfo = new DateLabelInfo();
			DateLabelInfo yearLabelInfo = new DateLabelInfo();
			this.BasePanel = new DatePanel();
			this.DropDownButton = new DropDownButtonLabel();
			this.TextGengo = new TormetoTextBox();
			this.CheckInput = new TormetoCheckBox();
			this.TextDoubleYear = new DoubleDigitYear();
			this.TextMonth = new TormetoNumberBox();
			this.TextYear = new TormetoNumberBox();
			this.TextDay = new TormetoNumberBox();
			this.DropDownButtonDummy = new Button();
			this.BasePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// BasePanel
			// 
			this.BasePanel.BackColor = SystemColors.Window;
			this.BasePanel.Controls.Add(this.DropDownButton);
			this.BasePanel.Controls.Add(this.TextGengo);
			this.BasePanel.Controls.Add(this.CheckInput);
			this.BasePanel.Controls.Add(this.TextDoubleYear);
			this.BasePanel.Controls.Add(this.TextMonth);
			this.BasePanel.Controls.Add(this.TextYear);
			this.BasePanel.Controls.Add(this.TextDay);
			this.BasePanel.Day = dayLabelInfo;
			this.BasePanel.Gengo = gengoLabelInfo;
			this.BasePanel.GengoVisible = false;
			this.BasePanel.Location = new Point(48, 28);
			this.BasePanel.Month = monthLabelInfo;
			this.BasePanel.Name = "BasePanel";
			this.BasePanel.Size = new Size(281, 62);
			this.BasePanel.TabIndex = 0;
			this.BasePanel.Year = yearLabelInfo;
			this.BasePanel.MouseClick += new MouseEventHandler(this.BasePanel_MouseClick);
			this.BasePanel.MouseDown += new MouseEventHandler(this.BasePanel_MouseDown);
			// 
			// DropDownButton
			// 
			this.DropDownButton.AutoTextSize = false;
			this.DropDownButton.Location = new Point(234, 12);
			this.DropDownButton.MaxTextLength = 3;
			this.DropDownButton.Name = "DropDownButton";
			this.DropDownButton.Size = new Size(34, 30);
			this.DropDownButton.TabIndex = 6;
			this.DropDownButton.MouseDown += new MouseEventHandler(this.DropDownButton_MouseDown);
			this.DropDownButton.MouseClick += new MouseEventHandler(this.DropDownButton_MouseClick);
			// 
			// TextGengo
			// 
			this.TextGengo.AutoMoveFocusUpDown = false;
			this.TextGengo.AutoTextSize = false;
			this.TextGengo.BackColor = SystemColors.Window;
			this.TextGengo.BorderStyle = BorderStyle.None;
			this.TextGengo.CellValue = "元号";
			this.TextGengo.CharacterCasing = CharacterCasing.Upper;
			this.TextGengo.Location = new Point(43, 12);
			this.TextGengo.Name = "TextGengo";
			this.TextGengo.ReadOnly = true;
			this.TextGengo.Size = new Size(69, 20);
			this.TextGengo.TabIndex = 1;
			this.TextGengo.Text = "元号";
			this.TextGengo.KeyDown += new KeyEventHandler(this.TextGengo_KeyDown);
			this.TextGengo.Leave += new EventHandler(this.TextGengo_Leave);
			this.TextGengo.Enter += new EventHandler(this.TextGengo_Enter);
			this.TextGengo.TextChanged += new EventHandler(this.TextInput_TextChanged);
			// 
			// CheckInput
			// 
			this.CheckInput.AutoTextSize = false;
			this.CheckInput.CheckAlign = ContentAlignment.MiddleCenter;
			this.CheckInput.Checked = true;
			this.CheckInput.CheckState = CheckState.Checked;
			this.CheckInput.Location = new Point(16, 12);
			this.CheckInput.MaxTextLength = 3;
			this.CheckInput.Name = "CheckInput";
			this.CheckInput.Size = new Size(18, 18);
			this.CheckInput.TabIndex = 0;
			this.CheckInput.UseVisualStyleBackColor = false;
			this.CheckInput.Paint += new PaintEventHandler(this.CheckInput_Paint);
			this.CheckInput.CheckedChanged += new EventHandler(this.CheckInput_CheckedChanged);
			this.CheckInput.KeyDown += new KeyEventHandler(this.CheckInput_KeyDown);
			// 
			// TextDoubleYear
			// 
			this.TextDoubleYear.BackColor = SystemColors.Window;
			this.TextDoubleYear.Location = new Point(43, 32);
			this.TextDoubleYear.Name = "TextDoubleYear";
			this.TextDoubleYear.ReadOnly = false;
			this.TextDoubleYear.Size = new Size(24, 10);
			this.TextDoubleYear.TabIndex = 2;
			// 
			// TextMonth
			// 
			this.TextMonth.AutoMoveFocusUpDown = true;
			this.TextMonth.AutoTextSize = false;
			this.TextMonth.BorderStyle = BorderStyle.None;
			this.TextMonth.CellValue = "";
			this.TextMonth.ImeMode = ImeMode.Disable;
			this.TextMonth.IntegerDigit = 2;
			this.TextMonth.Location = new Point(147, 12);
			this.TextMonth.MaxLimit = new decimal(new int[] { 12, 0, 0, 0 });
			this.TextMonth.MaxTextLength = 2;
			this.TextMonth.MinLimit = new decimal(new int[] { 1, 0, 0, 0 });
			this.TextMonth.Name = "TextMonth";
			this.TextMonth.ShowCalculator = false;
			this.TextMonth.Size = new Size(20, 20);
			this.TextMonth.TabIndex = 4;
			this.TextMonth.TableType = typeof(string);
			this.TextMonth.TextAlign = HorizontalAlignment.Right;
			this.TextMonth.KeyDown += new KeyEventHandler(this.TextMonth_KeyDown);
			this.TextMonth.Leave += new EventHandler(this.TextInput_Leave);
			this.TextMonth.TextChanged += new EventHandler(this.TextInput_TextChanged);
			// 
			// TextYear
			// 
			this.TextYear.AutoMoveFocusUpDown = true;
			this.TextYear.AutoTextSize = false;
			this.TextYear.BorderStyle = BorderStyle.None;
			this.TextYear.CellValue = "";
			this.TextYear.ImeMode = ImeMode.Disable;
			this.TextYear.IntegerDigit = 4;
			this.TextYear.Location = new Point(97, 12);
			this.TextYear.MaxLimit = new decimal(new int[] { 9999, 0, 0, 0 });
			this.TextYear.MaxTextLength = 15;
			this.TextYear.MinLimit = new decimal(new int[] { 1, 0, 0, 0 });
			this.TextYear.Name = "TextYear";
			this.TextYear.ShowCalculator = false;
			this.TextYear.Size = new Size(33, 20);
			this.TextYear.TabIndex = 3;
			this.TextYear.TableType = typeof(string);
			this.TextYear.TextAlign = HorizontalAlignment.Right;
			this.TextYear.KeyDown += new KeyEventHandler(this.TextYear_KeyDown);
			this.TextYear.Leave += new EventHandler(this.TextInput_Leave);
			this.TextYear.TextChanged += new EventHandler(this.TextInput_TextChanged);
			// 
			// TextDay
			// 
			this.TextDay.AutoMoveFocusUpDown = true;
			this.TextDay.AutoTextSize = false;
			this.TextDay.BorderStyle = BorderStyle.None;
			this.TextDay.CellValue = "";
			this.TextDay.ImeMode = ImeMode.Disable;
			this.TextDay.IntegerDigit = 2;
			this.TextDay.Location = new Point(199, 12);
			this.TextDay.MaxLimit = new decimal(new int[] { 31, 0, 0, 0 });
			this.TextDay.MaxTextLength = 2;
			this.TextDay.MinLimit = new decimal(new int[] { 1, 0, 0, 0 });
			this.TextDay.Name = "TextDay";
			this.TextDay.ShowCalculator = false;
			this.TextDay.Size = new Size(20, 20);
			this.TextDay.TabIndex = 5;
			this.TextDay.TableType = typeof(string);
			this.TextDay.TextAlign = HorizontalAlignment.Right;
			this.TextDay.KeyDown += new KeyEventHandler(this.TextDay_KeyDown);
			this.TextDay.Leave += new EventHandler(this.TextInput_Leave);
			this.TextDay.TextChanged += new EventHandler(this.TextInput_TextChanged);
			// 
			// DropDownButtonDummy
			// 
			this.DropDownButtonDummy.Location = new Point(335, 47);
			this.DropDownButtonDummy.Name = "DropDownButtonDummy";
			this.DropDownButtonDummy.Size = new Size(23, 23);
			this.DropDownButtonDummy.TabIndex = 1;
			this.DropDownButtonDummy.TabStop = false;
			this.DropDownButtonDummy.UseVisualStyleBackColor = true;
			this.DropDownButtonDummy.Click += new EventHandler(this.DropDownButtonDummy_Click);
			// 
			// TormetoDate
			// 
			this.Controls.Add(this.BasePanel);
			this.Controls.Add(this.DropDownButtonDummy);
			this.Name = "TormetoDate";
			this.Size = new Size(407, 121);
			this.BasePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region プロパティ

		#region 内部用プロパティ

		#region ITableControl メンバ


		/// <summary>
		/// 日付を表す値を取得/設定します。
		/// </summary>
		/// <value>日付を表す値。　入力不備により日付が確定していない場合は、セルに保存するデフォルト値が返されます。</value>
		object ITableControl.CellValue
		{
			get
			{
				// Reading the cell value commits typed input: FixDate folds the field text into
				// m_Date before the IntDate getter returns it. An entry left unchecked under
				// AllowEmpty reads as IntDate.Empty without touching m_Date.
				if (this.AllowEmpty && !this.CheckInput.Checked)
				{
					return IntDate.Empty;
				}

				this.FixDate();

				return this.IntDate;
			}
			set
			{
				// A null cell becomes the empty state when AllowEmpty, otherwise today clamped
				// into the input range.
				if (value == null)
				{
					this.InitializeEmpty();
					return;
				}

				try
				{
					// Accepts an IntDate, a boxed int, or anything whose ToString parses as an int
					// in the same yyyymmdd packing that GetFixedDate builds (year * 10000 + month
					// * 100 + day). Unparsable text falls back to InitializeEmpty.
					if (value is IntDate)
					{
						this.IntDate = (IntDate)value;
					}
					else if (value is int)
					{
						this.IntDate = (IntDate)(int)value;
					}
					else
					{
						int dt;

						if (int.TryParse(value.ToString(), out dt))
						{
							this.IntDate = (IntDate)dt;
						}
						else
						{
							this.InitializeEmpty();
						}

					}
				}
				catch (TormetoArgumentException)
				{
					// The IntDate setter throws TormetoArgumentException for out-of-range values
					// or values that do not fit DisplayStyle; the cell swallows that and falls
					// back to the empty or default date.
					this.InitializeEmpty();
				}
			}
		}

		/// <summary>
		/// 初期化前提の未入力状態初期化処理
		/// </summary>
		private void InitializeEmpty()
		{
			// 設定できない値なので、適切な値を再考する。なるべく利便性のあるデフォルト値を入れるのがよさそう。
			if (this.AllowEmpty)
			{
				this.IntDate = IntDate.Empty;
			}
			else
			{
				// Without AllowEmpty a real date is required, so today is clamped into
				// InputMinDate..InputMaxDate; that keeps the IntDate setter's range check from
				// throwing.
				IntDate today = IntDate.Today;

				if (today < InputMinDate)
				{
					today = InputMinDate;
				}

				if (InputMaxDate < today)
				{
					today = InputMaxDate;
				}

				this.IntDate = today;
			}
		}

		/// <summary>
		/// 日付を表す値を取得します。
		/// </summary>
		/// <value>日付を表す値。</value>
		object ITableControl.UncompletedCellValue
		{
			get
			{
				if (this.AllowEmpty && !this.CheckInput.Checked)
				{
					return IntDate.Empty;
				}

				// Unlike CellValue, this does not write m_Date. GetFixedDate computes what the
				// current field text would produce, so a half-typed entry can be inspected without
				// committing it.
				IntDate returnValue = IntDate.Empty;

				if (this.m_Date == (IntDate)0)
				{
					returnValue = (IntDate)0;
				}
				else
				{
					returnValue = this.GetFixedDate();
				}

				return returnValue;
			}
		}

		/// <summary>
		/// 表の入力を終了します。コントロールの状態に基づく入力補正を行います。
		/// </summary>
		public void Complete()
		{
			// ActiveControl is passed as the sender so CompleteDate can tell FixInputDate handlers
			// which field (year, month or day) was being edited.
			this.CompleteDate(this.ActiveControl);
		}

		#endregion

		#region ITableProcessKey メンバ

		/// <summary>
		/// 最後に押下されたキーを取得します。
		/// </summary>
		Keys ITableProcessKey.LastProcessKey
		{
			get {return this.m_LastProcessKey;}
		}

		#endregion

		#region IReferableControl メンバ

		bool IReferableControl.CanRefer
		{
			get
			{
				// このコントロールがフォーカスを持ち、カレンダー表示が可能で、
				// かつ、表示形式が年月日または月日の場合に参照可能。
				if (this.ContainsFocus && this.ShowCalendar)
				{
					// Only styles that show a day can be referred, matching the styles for which
					// VisibleControls shows the drop-down button.
					if (this.DisplayStyle == DateDisplayStyle.YearMonthDay
						|| this.DisplayStyle == DateDisplayStyle.MonthDay)
					{
						return true;
					}
				}
				return false;
			}
		}

		void IReferableControl.PerformRefer()
		{
			// clientCall false makes ShowCalendarDialog honour ShowCalendar as well as the
			// drop-down button's visible and enabled state.
			this.ShowCalendarDialog(false);
		}

		#endregion

		#region その他 内部用プロパティ

		internal Keys LastProcessKey
		{
			get { return this.m_LastProcessKey; }
		}

		private DateTime TempDateTime
		{
			get
			{
				// m_Date may hold 0 for month or day (year-only or year-month values). Month 0
				// becomes 12 and day 0 the last day of that month, so a value with month 0 and day
				// 0 maps to the last day of December of its year and a DateTime can always be
				// built for calendar conversions.
				int tempMonth = this.m_Date.Month == 0 ? 12 : this.m_Date.Month;
				int tempDay = this.m_Date.Day == 0 ? DateTime.DaysInMonth(this.m_Date.Year, tempMonth) : this.m_Date.Day;
				return new DateTime(this.m_Date.Year, tempMonth, tempDay);
			}
		}

		/// <summary>
		/// ポップアップで補正を通知するかどうか
		/// </summary>
		internal bool ShowPopupInternal { get; set; }

		#endregion

		#endregion

		#region 外部用プロパティ

		#region 表示設定

		/// <summary>
		/// 日付の表示形式を設定する
		/// </summary>
		[Category("PCA表示")]
		[Description("日付コントロールの表示形式")]
		[DefaultValue(typeof(DateDisplayStyle), "YearMonthDay")]
		public DateDisplayStyle DisplayStyle
		{
			get { return this.m_DisplayStyle; }
			set
			{
				if (this.m_DisplayStyle != value)
				{
					// m_Date must fit the new style: a stored value with day 0 cannot switch to
					// YearMonthDay or MonthDay. On failure the exception leaves the old style in
					// place.
					if (!this.ValidateDisplayStyle(this.m_Date, value))
					{
						throw new TormetoArgumentException("設定された値は日付に対して適切ではありません。");
					}

					this.m_DisplayStyle = value;
					this.VisibleControls();
					this.EnableContorls();
					this.LayoutControls();
					this.DisplayDate();
				}
			}
		}

		/// <summary>
		/// 日付を西暦で表示するのか、和暦で表示するのかを設定する。
		/// </summary>
		[Category("PCA表示")]
		[Description("暦（西暦、和暦）の表示形式")]
		[DefaultValue(typeof(CalendarStyle), "Seireki")]
		public CalendarStyle CalendarStyle
		{
			get { return this.m_CalendarStyle; }
			set
			{
				if (this.m_CalendarStyle != value)
				{

					// InitSettings swaps m_Calendar and clears the year, month and day boxes. The
					// year box is refilled at once with m_Date's year in the new calendar before
					// FixDate reads it back. Month and day stay empty, so FixDate takes them from
					// m_Date.
					this.m_CalendarStyle = value;
					this.InitSettings();

					// The year box is chosen by AllowCentury alone; with AllowCentury the style is
					// always Seireki, because the AllowCentury setter forces it.
					Control yearControl = (this.AllowCentury) ? this.TextYear : this.TextDoubleYear;
					if (this.AllowEmpty && !this.CheckInput.Checked)
					{
						yearControl.Text = string.Empty;
					}
					else
					{
						yearControl.Text = this.m_Calendar.GetYearEx(this.TempDateTime).ToString();
					}

					this.VisibleControls();
					this.EnableContorls();
					this.LayoutControls();
					this.FixDate();
					this.DisplayDate();
				}
			}
		}

		/// <summary>
		/// 元号入力コントロールを表示するかどうか設定する。
		/// </summary>
		[Category("PCA表示")]
		[Description("元号を表示するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool GengoVisible
		{
			get { return this.m_GengoVisible; }
			set
			{
				// Only visibility and layout change; the field values are not redisplayed.
				if (this.m_GengoVisible != value)
				{
					this.m_GengoVisible = value;
					this.VisibleControls();
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 区切りをスラッシュ(/)で表示するかどうか設定する。
		/// </summary>
		[Category("PCA表示")]
		[Description("スラッシュ(/)で表示するかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool DisplaySlash
		{
			get { return this.m_DisplaySlash; }
			set
			{
				// With DisplaySlash the year and month labels become "/", and the last shown part
				// gets a trailing space instead; only the layout needs rebuilding.
				if (this.m_DisplaySlash != value)
				{
					this.m_DisplaySlash = value;
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 年ラベルのテキストを取得/設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("年ラベルに関連付けられたテキストです。")]
		[DefaultValue(typeof(string), "年")]
		public string YearLabel
		{
			get { return this.m_YearLabel; }
			set
			{
				// No equality check: every assignment rebuilds the layout, since label width
				// changes where the following fields sit.
				this.m_YearLabel = value;
				this.LayoutControls();
			}
		}

		/// <summary>
		/// 月ラベルのテキストを取得/設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("月ラベルに関連付けられたテキストです。")]
		[DefaultValue(typeof(string), "月")]
		public string MonthLabel
		{
			get { return this.m_MonthLabel; }
			set
			{
				this.m_MonthLabel = value;
				this.LayoutControls();
			}
		}

		/// <summary>
		/// 日ラベルのテキストを取得/設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("日ラベルに関連付けられたテキストです。")]
		[DefaultValue(typeof(string), "日")]
		public string DayLabel
		{
			get { return this.m_DayLabel; }
			set
			{
				this.m_DayLabel = value;
				this.LayoutControls();
			}
		}

		#endregion

		#region 動作設定

		/// <summary>
		/// 元号を変更可能かどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("元号の選択を行うかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool GengoEnabled
		{
			get
			{
				return this.m_GengoEnabled;
			}
			set
			{
				if (this.m_GengoEnabled != value)
				{
					// GengoEnabled decides whether the era is an editable TextGengo or a label
					// painted by BasePanel; see EnableContorls.
					this.m_GengoEnabled = value;
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 年入力を可能にするかどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("「年」の入力を有効にするかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool YearEnabled
		{
			get
			{
				return this.m_YearEnabled;
			}
			set
			{
				if (this.m_YearEnabled != value)
				{
					// m_GengoEnabled is written directly, bypassing the GengoEnabled setter, so
					// turning year input off or on turns era editing off or on with it in one
					// relayout.
					this.m_YearEnabled = value;
					this.m_GengoEnabled = value;
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 月入力を可能にするかどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("「月」の入力を有効にするかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool MonthEnabled
		{
			get
			{
				return this.m_MonthEnabled;
			}
			set
			{
				if (this.m_MonthEnabled != value)
				{
					// Changing MonthEnabled only affects TextMonth.Enabled and which parts count
					// as corrected in CheckInputDateCorrected.
					this.m_MonthEnabled = value;
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 日入力を可能にするかどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("「日」の入力を有効にするかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool DayEnabled
		{
			get
			{
				return this.m_DayEnabled;
			}
			set
			{
				if (this.m_DayEnabled != value)
				{
					this.m_DayEnabled = value;
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 日付が変更された時に発行されます。
		/// </summary>
		[Category("TORMETO")]
		[Description("日付が変更された時に発行されます。")]
		public event EventHandler DateChanged;

		/// <summary>
		/// 入力直後の日付を調整する時に発行されます。
		/// </summary>
		[Category("TORMETO")]
		[Description("入力直後の日付を調整する時に発行されます。")]
		public event EventHandler<FixDateEventArgs> FixInputDate;

		/// <summary>
		/// 入力内容により日付が補正された時に発行されます。
		/// </summary>
		internal event EventHandler<InputDateCorrectedEventArgs> InputDateCorrected;

		/// <summary>
		/// 年の表示と和暦の切り換えが行われた時に発行。
		/// </summary>
		internal event EventHandler<CalendarStyleSwitchedEventArgs> CalendarStyleSwitched;

		#endregion

		#region  値設定

		/// <summary>
		/// 日付を取得/設定します。
		/// </summary>
		[Category("TORMETO")]
		[Description("日付(DateTime型)")]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public DateTime Date
		{
			get
			{
				// Throws whenever no date is entered, even with AllowEmpty; callers that must
				// handle the empty state should read IntDate, which returns 0 instead.
				if (this.m_Date == (IntDate)0 || !this.CheckInput.Checked)
				{
					throw new TormetoArgumentException("日付が未入力のため日付を取得することができません。");
				}

				return (DateTime)this.m_Date;
			}
			set
			{
				// Validation runs before any state changes. 0 is allowed only with AllowEmpty and
				// is then exempt from the range check. This setter does not run
				// ValidateDisplayStyle, unlike the IntDate setter.
				IntDate dt = (IntDate)value;

				// 未入力が許可されていないのに未入力を設定しようとしていないか
				if (!this.AllowEmpty && (IntDate)0 == dt)
				{
					throw new TormetoArgumentException("未入力が許可されていないので 0 を設定することはできません。");
				}

				// 入力可能な範囲内に収まっているか
				if (dt < this.InputMinDate || this.InputMaxDate < dt)
				{
					// 未入力が許可されているなら、その条件は緩和する。
					if (!(this.AllowEmpty && (IntDate)0 == dt))
					{
						throw new TormetoArgumentException("設定された値は入力可能な日付の範囲外です。");
					}
				}

				// For a non-zero value the check box is turned on without raising DateChanged from
				// CheckedChanged. If it was off and the date is unchanged, DateChanged is raised
				// here, because the visible value goes from empty to a date even though m_Date
				// does not move.
				if ((IntDate)0 != dt)
				{
					// 未入力状態を解除する。
					if (!this.CheckInput.Checked && m_Date == dt)
					{
						this.ChangeInputCheckedWithoutEvent(true);
						this.OnDateChanged(EventArgs.Empty);
					}
					else
					{
						this.ChangeInputCheckedWithoutEvent(true);
					}
				}

				// When 0 is stored under AllowEmpty, DisplayDate's else branch clears the check
				// box, and CheckInput_CheckedChanged then hides the fields and raises DateChanged
				// before the call below raises it again.
				if (this.m_Date != dt)
				{
					this.m_Date = dt;
					this.DisplayDate();
					this.OnDateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 日付を取得/設定します。
		/// </summary>
		[Category("TORMETO")]
		[Description("日付(IntDate型)")]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public IntDate IntDate
		{
			get
			{
				// Returns 0 for an entry left unchecked under AllowEmpty, even though m_Date still
				// holds the last date; InnerIntDate exposes that stored date.
				if (this.AllowEmpty && !this.CheckInput.Checked)
				{
					return (IntDate)0;
				}

				return this.m_Date;
			}
			set
			{
				// 未入力が許可されていないのに未入力を設定しようとしていないか
				if (!this.AllowEmpty && (IntDate)0 == value)
				{
					throw new TormetoArgumentException("未入力が許可されていないので 0 を設定することはできません。");
				}

				// 入力可能な範囲内に収まっているか
				if (value < this.InputMinDate || this.InputMaxDate < value)
				{
					// 未入力が許可されているなら、その条件は緩和する。
					if (!(this.AllowEmpty && (IntDate)0 == value))
					{
						throw new TormetoArgumentException("設定された値は入力可能な日付の範囲外です。");
					}
				}

				// prev is captured before any change so DateChanged is raised only when the stored
				// date really moves.
				IntDate prev = this.m_Date;

				// Clearing only unchecks the box; m_Date keeps the previous date, so checking the
				// box again restores it. CheckInput_CheckedChanged hides the fields and raises
				// DateChanged.
				if ((IntDate)0 == value || value == IntDate.Empty)
				{
					this.CheckInput.Checked = false;
				}
				else if (!this.ValidateDisplayStyle(value, this.DisplayStyle))
				{
					throw new TormetoArgumentException("設定された値は表示形式に対して適切ではありません。");
				}
				else
				{
					// 未入力状態になっている場合は、日付ベースは触らない。
					if (!this.CheckInput.Checked && value == prev)
					{
						// Re-checks without the CheckedChanged event, then raises DateChanged once
						// here.
						this.ChangeInputCheckedWithoutEvent(true);
						this.OnDateChanged(EventArgs.Empty);
					}
					else
					{
						// Suppressing the CheckedChanged notification makes sure at most one
						// DateChanged is raised for this assignment, and only when m_Date differs
						// from prev.
						this.ChangeInputCheckedWithoutEvent(true);
						this.m_Date = value;
						this.DisplayDate();

						if (this.m_Date != prev)
						{
							this.OnDateChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		/// <summary>
		/// 未入力状態に関わらず内部で保持する日付を取得/設定します。
		/// </summary>
		[Category("TORMETO")]
		[Description("日付(IntDate型)")]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public IntDate InnerIntDate
		{
			get
			{
				return this.m_Date;
			}
			set
			{
				// 未入力状態の場合は、表示を変えずに内部の日付のみ設定する
				if (this.AllowEmpty && !this.CheckInput.Checked)
				{
					// 入力可能な範囲内に収まっているか
					if (value < this.InputMinDate || this.InputMaxDate < value)
					{
						throw new TormetoArgumentException("設定された値は入力可能な日付の範囲外です。");
					}

					// 表示形式に対して適切か
					if (!this.ValidateDisplayStyle(value, this.DisplayStyle))
					{
						throw new TormetoArgumentException("設定された値は表示形式に対して適切ではありません。");
					}

					// Stores the date without calling DisplayDate, so the fields stay hidden while
					// the entry is unchecked; DateChanged is still raised when the hidden value
					// changes. Here the range check does not exempt 0.
					IntDate prev = this.m_Date;
					this.m_Date = value;
					if (this.m_Date != prev)
					{
						this.OnDateChanged(EventArgs.Empty);
					}
				}
				else
				{
					// When a date is entered (or AllowEmpty is off) this behaves exactly like the
					// IntDate setter, including its exceptions.
					this.IntDate = value;
				}
			}
		}

		#endregion

		#region 制約設定

		/// <summary>
		/// 外部から入力可能な最小日付を取得/設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("入力可能な最小日付")]
		[DefaultValue(typeof(IntDate), "SupportMinDate")]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public IntDate InputMinDate
		{
			get { return this.m_InputMinDate; }
			set
			{
				// The minimum must lie inside SupportMinDate..SupportMaxDate and not above
				// InputMaxDate, so when moving both bounds, set them in an order that keeps min <=
				// max at every step. FixDate then clamps m_Date into the new range at once.
				if (value < SupportMinDate || SupportMaxDate < value)
				{
					throw new TormetoArgumentException("指定した日付はサポートされている範囲外です。");
				}

				if (this.InputMaxDate < value)
				{
					throw new TormetoArgumentException("入力可能な最大日付より大きい値を指定することはできません。");
				}

				this.m_InputMinDate = value;
				this.FixDate();
			}
		}

		/// <summary>
		/// 外部から入力可能な最大日付を取得/設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("入力可能な最大日付")]
		[DefaultValue(typeof(IntDate), "SupportMaxDate")]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public IntDate InputMaxDate
		{
			get { return this.m_InputMaxDate; }
			set
			{
				// Mirrors InputMinDate: the maximum must be supported and not below InputMinDate,
				// and m_Date is re-clamped immediately.
				if (value < SupportMinDate || SupportMaxDate < value)
				{
					throw new TormetoArgumentException("指定した日付はサポートされている範囲外です。");
				}

				if (value < this.InputMinDate)
				{
					throw new TormetoArgumentException("入力可能な最小日付より小さい値を指定することはできません。");
				}

				this.m_InputMaxDate = value;
				this.FixDate();
			}
		}

		/// <summary>
		/// 最初に入力可能となる項目を取得/設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("最初に入力可能となる項目")]
		[DefaultValue(typeof(DateItemType), "None")]
		public DateItemType FirstFocusItem
		{
			get { return this.m_FirstFocusItem; }
			// Read by FirstFocusTargetControl, SetFirstFocus, SetFirstFocusSync and
			// BasePanel_MouseDown to pick the field that receives focus on entry.
			set { this.m_FirstFocusItem = value; }
		}

		#endregion

		#region フォント/レイアウト

		/// <summary>
		/// サイズを設定します。
		/// </summary>
		[Category("PCA配置")]
		[Description("このコントロールのサイズを自動的に調整するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool AutoTextSize
		{
			get
			{
				return this.m_AutoTextSize;
			}
			set
			{
				if (this.m_AutoTextSize != value)
				{
					// AutoTextSize makes LayoutControls force the height from m_SizeUnit and, when
					// MaxTextLength is 0, size the width to the laid-out fields.
					this.m_AutoTextSize = value;
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// Visual ProGrammer Studio 側でComponentのBackColorを変更できるように、オーバーライドする
		/// </summary>
		[Category("PCA表示")]
		[DefaultValue(typeof(Color), "Window")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				// The color is pushed to every descendant found by GetAllControl, including
				// BasePanel, the buttons and the check box.
				base.BackColor = value;
				this.ChangeBackColorOfChildControls(value);
			}
		}

		/// <summary>
		/// Visual ProGrammer Studio 側でComponentのForeColorを変更できるように、オーバーライドする
		/// </summary>
		[Category("PCA表示")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				this.ChangeForeColorOfChildControls(value);
			}
		}

		/// <summary>
		/// 外余白を有効にしない
		/// </summary>
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public new Padding Margin
		{
			get { return base.Margin; }
			set { base.Margin = value; }
		}

		/// <summary>
		/// PCA客先カスタマイズコンポーネント標準サイズに合わせてサイズを計算する
		/// </summary>
		[Category("PCA配置")]
		[Description("コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
		public new Size Size
		{
			get { return base.Size; }
			set
			{
				// Once the handle exists (m_SizeUnit is set) and AutoTextSize is on, the requested
				// height is replaced by ControlHeight; the width always passes through. Before the
				// handle exists any height is accepted.
				Size sizeToSet = value;
				// AutoTextSizeプロパティがtrueになっている場合、強制的にサイズ調整を行う
				if (this.m_AutoTextSize && this.m_SizeUnit != null)
				{
					sizeToSet.Height = this.m_SizeUnit.ControlHeight;
				}
				base.Size = sizeToSet;
			}
		}

		public new int Height
		{
			get { return base.Height; }
			set
			{
				// Same height rule as Size, for callers that set Height alone.
				int heightToSet = value;
				// AutoTextSizeプロパティがtrueになっている場合、強制的にサイズ調整を行う
				if (this.m_AutoTextSize && this.m_SizeUnit != null)
				{
					heightToSet = this.m_SizeUnit.ControlHeight;
				}
				base.Height = heightToSet;
			}
		}

		/// <summary>
		/// このコントロールの枠線スタイルを指定する
		/// </summary>
		[Browsable(false)]
		public BorderStyle BorderStyle
		{
			get { return this.m_BorderStyle; }
			set
			{
				// The border is painted by OnPaint, not by the UserControl base (InitSettings
				// forces base.BorderStyle to None). LayoutControls insets BasePanel by 1 pixel for
				// Fixed3D and FixedSingle.
				if (this.m_BorderStyle != value)
				{
					this.m_BorderStyle = value;
					this.LayoutControls();
					this.Invalidate();
				}
			}
		}

		#endregion

		#region 入力制限

		/// <summary>
		/// 年を直接入力可能にするかどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("日付の直接入力を許可するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool DirectInput
		{
			get
			{
				return this.m_DirectInput;
			}
			set
			{
				if (this.m_DirectInput != value)
				{
					// Turning direct input off makes every number field read-only and disables the
					// check box; the era can still change only through key handlers that check
					// DirectInput themselves.
					this.m_DirectInput = value;
					this.TextYear.ReadOnly = !value;
					this.TextDoubleYear.ReadOnly = !value;
					this.TextMonth.ReadOnly = !value;
					this.TextDay.ReadOnly = !value;
					this.CheckInput.Enabled = value;

					if (value)
					{
						//直接入力可能なので、ユーザー設定可能な色(BackColor)に変更可能
						this.ChangeBackColorOfChildControls(this.BackColor);
					}
					else
					{
						//直接入力不可能なので、ユーザー設定不可能な色に変更
						this.ChangeBackColorOfChildControls(SystemColors.Control);
					}

					this.VisibleControls();
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 直接入力が許可されていないときにドロップダウンボタンを表示させるかどうかを設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("日付の直接入力が許可されていないときにドロップダウンボタンを表示するかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool ReadOnlyButtonVisble
		{
			get { return this.m_ReadOnlyButtonVisble; }
			set
			{
				if (this.m_ReadOnlyButtonVisble != value)
				{
					this.m_ReadOnlyButtonVisble = value;
					this.VisibleControls();
					this.EnableContorls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 未入力可能かどうかを取得/設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("未入力状態を許可するかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool AllowEmpty
		{
			get { return this.m_AllowEmpty; }
			set
			{
				if ((this.m_AllowEmpty != value))
				{
					// Any change re-checks CheckInput, so switching AllowEmpty never leaves the
					// control in the empty state; if the box was unchecked,
					// CheckInput_CheckedChanged also raises DateChanged.
					this.m_AllowEmpty = value;
					this.CheckInput.Checked = true;
					this.VisibleControls();
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// 無効状態の時に空白状態にするかどうかを設定する。
		/// </summary>
		[Category("PCA動作")]
		[Description("無効状態のときに日付の表示を消すかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool EmptyIfDisabled
		{
			get { return this.m_EmptyIfDisabled; }
			set
			{
				if (this.m_EmptyIfDisabled != value)
				{
					this.m_EmptyIfDisabled = value;
					this.VisibleControls();
				}
			}
		}

		/// <summary>
		/// 西暦下二桁入力を許可するかどうかを設定する。
		/// </summary>
		[Category("PCA動作")]
		[Description("西暦下二桁入力を許可するかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool AllowCentury
		{
			get { return this.m_AllowCentury; }
			set
			{
				if (this.m_AllowCentury != value)
				{
					// Two-digit years exist only in Western form, so the style is forced to
					// Seireki first. That setter still picks the year box by the old AllowCentury
					// value, which is why both year boxes are refilled here after the flag
					// changes.
					this.CalendarStyle = CalendarStyle.Seireki;
					this.m_AllowCentury = value;

					if (this.AllowEmpty && !this.CheckInput.Checked)
					{
						this.TextYear.Text = string.Empty;
						this.TextDoubleYear.Text = string.Empty;
					}
					else
					{
						this.TextYear.Text = this.m_Calendar.GetYearEx(this.TempDateTime).ToString();
						this.TextDoubleYear.Text = this.m_Calendar.GetYearEx(this.TempDateTime).ToString();
					}

					this.VisibleControls();
					this.LayoutControls();
					this.FixDate();
					this.DisplayDate();
				}
			}
		}

		/// <summary>
		/// 表示可能な文字数（半角ベース）を取得/設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("表示可能な文字数（半角ベース）")]
		[DefaultValue(typeof(int), "0")]
		public int MaxTextLength
		{
			get { return this.m_MaxTextLength; }
			set
			{
				// 0 means the width follows the laid-out fields; otherwise m_SizeUnit turns this
				// count of half-width characters into a pixel width. Values outside 0..260 throw.
				if (value < 0 || 260 < value)
				{
					throw new ArgumentOutOfRangeException();
				}

				if (this.m_MaxTextLength != value)
				{
					this.m_MaxTextLength = value;
					this.LayoutControls();
				}
			}
		}

		/// <summary>
		/// カレンダーを表示させるかどうかを設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("F8キー押下でカレンダーを表示させるかどうかを設定します。")]
		[DefaultValue(typeof(bool), "true")]
		public bool ShowCalendar
		{
			get { return this.m_ShowCalendar; }
			set
			{
				// No equality check; visibility and layout are rebuilt on every assignment because
				// the drop-down button depends on this flag.
				this.m_ShowCalendar = value;
				this.VisibleControls();
				this.LayoutControls();
			}
		}

		/// <summary>
		/// カレンダーに表示する休日を取得/設定します。
		/// </summary>
		[Browsable(false)]
		public BEHolidayCollection Holidays
		{
			// The collection is handed to the calendar form each time it is shown, so changes take
			// effect on the next opening.
			get { return this.m_Holidays; }
			set { this.m_Holidays = value; }
		}

		/// <summary>
		/// 入力欄のいずれかがフォーカスを持っているかどうかを取得します。
		/// </summary>
		public override bool Focused
		{
			get
			{
				// Only direct children of BasePanel count (the fields, check box and
				// DropDownButton); DropDownButtonDummy sits outside BasePanel and is not checked.
				foreach (Control child in this.BasePanel.Controls)
				{
					if (child.Focused)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// 入力可能な最小年を取得する。
		/// </summary>
		private int InputMinYear
		{
			get
			{
				// The limits are in the units typed into the year field: a Western year
				// (1980..2079 with AllowCentury, otherwise the supported range from
				// WarekiDateInfo) or an era year 1..99 for Wareki. GetFixedDate clamps to them
				// before any era conversion.
				int minYear = 0;
				switch (this.CalendarStyle)
				{
					case CalendarStyle.Seireki:
						minYear = (this.AllowCentury) ? SeirekiMinYearForDobuleDigit : SeirekiMinYear;
						break;
					case CalendarStyle.Wareki:
						minYear = WarekiMinYear;
						break;
				}

				return minYear;
			}
		}

		/// <summary>
		/// 入力可能な最大年を取得する。
		/// </summary>
		private int InputMaxYear
		{
			get
			{
				int maxYear = 0;
				switch (this.CalendarStyle)
				{
					case CalendarStyle.Seireki:
						maxYear = (this.AllowCentury) ? SeirekiMaxYearForDobuleDigit : SeirekiMaxYear;
						break;
					case CalendarStyle.Wareki:
						maxYear = WarekiMaxYear;
						break;
				}

				return maxYear;
			}
		}

		/// <summary>
		/// 現在入力中の年を取得します。
		/// </summary>
		private int CurrentInputYear
		{
			get
			{
				// The two-digit box is read only in Seireki with AllowCentury, the same rule
				// FindFirstControl and LayoutYear use. An empty box yields 0, which GetFixedDate
				// and CompleteDate treat as "no year typed".
				Control control = this.TextYear;
				if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
				{
					control = this.TextDoubleYear;
				}

				if (string.IsNullOrEmpty(control.Text))
				{
					return 0;
				}
				else
				{
					return int.Parse(control.Text);
				}
			}
		}

		/// <summary>
		/// 現在入力中の元号種別を取得する。
		/// </summary>
		private int CurrentInputEra
		{
			get
			{
				// Returns a 1-based era number; in Seireki it is always 1 and unused. Unknown era
				// text falls back to the era containing DateTime.Now, so an era list index of 2
				// gives 3.
				int era = 1;

				if (this.CalendarStyle == CalendarStyle.Wareki)
				{
					int eraIndex = WarekiDateInfo.Instance.GetIndex(this.TextGengo.Text);
					if (eraIndex < 0)
					{
						eraIndex = WarekiDateInfo.Instance.GetIndex(DateTime.Now);
					}
					era = eraIndex + 1;
				}
				return era;
			}
		}

		#endregion

		#region キー操作

		/// <summary>
		/// F8キーの押下を無視するかどうか。
		/// </summary>
		internal bool SuppressF8Key
		{
			get { return this.m_SuppressF8Key; }
			set { this.m_SuppressF8Key = value; }
		}

		/// <summary>
		/// 必須入力欄としてEnterキーによるフォーカス移動可を指定するかどうか。
		/// </summary>
		internal bool FocusNextControl
		{
			get { return this.m_FocusNextControl; }
			set { this.m_FocusNextControl = value; }
		}

		#endregion

		#region サブフォーム制御関係の実装

		/// <summary>
		/// このコントロールが含まれるフォームへの参照を取得する。
		/// </summary>
		private Form OwnerForm
		{
			get
			{
				// Null when the control is not yet parented or sits under a non-Form top-level
				// control; callers then skip owner-dependent steps.
				Control ownerTopLevel = this.TopLevelControl;
				if (ownerTopLevel is Form)
				{
					return ownerTopLevel as Form;
				}
				else
				{
					return null;
				}
			}
		}

		#endregion

		#endregion

		#endregion

		#region フォーカス制御

		/// <summary>
		/// 最初にフォーカスを当てる対象のコントロール
		/// </summary>
		private Control FirstFocusTargetControl
		{
			get
			{
				// Null for None and for the First and Last settings, which reach the default
				// branch; SetFirstFocus and SetFirstFocusSync handle First and Last themselves.
				Control control;
				switch (this.FirstFocusItem)
				{
					case DateItemType.Gengo:
						control = this.TextGengo;
						break;
					case DateItemType.Year:
						if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
						{
							control = this.TextDoubleYear;
						}
						else
						{
							control = this.TextYear;
						}
						break;
					case DateItemType.Month:
						control = this.TextMonth;
						break;
					case DateItemType.Day:
						control = this.TextDay;
						break;
					default:
						control = null;
						break;
				}
				return control;
			}
		}

		/// <summary>
		/// 構成する入力欄のうち、一番最初のものをフォーカスを当てる。
		/// </summary>
		public void FocusFirst()
		{
			// Focus is queued with BeginInvoke so it lands after the current message is done.
			// m_PriventSetFocus is checked here and again in AsyncFocus, because the calendar may
			// open between queueing and running.
			Control first = this.FindFirstControl();
			// フォーカスを当てる
			if (first != null && !this.m_PriventSetFocus)
			{
				this.BeginInvoke(new AsyncFocusHandler(AsyncFocus), new object[] { first });	// サブフォーム避け対策
			}
		}

		/// <summary>
		/// 構成する入力欄のうち、一番最後のものをフォーカスを当てる。
		/// </summary>
		public void FocusLast()
		{
			Control last = this.FindLastControl();
			if (last != null && !this.m_PriventSetFocus)
			{
				this.BeginInvoke(new AsyncFocusHandler(AsyncFocus), new object[] { last });	// サブフォーム避け対策
			}
		}

		/// <summary>
		/// いずれかの入力欄が選択状態にあれば、テキスト全体を選択状態にする。
		/// </summary>
		public void SelectItem()
		{
			// Does nothing unless the innermost active control is a text box; the era field counts
			// too, but it is read-only with a hidden caret.
			TextBoxBase textbox = this.FindActiveControl() as TextBoxBase;
			if (textbox != null)
			{
				textbox.SelectAll();
			}
		}

		/// <summary>
		/// アクティブなコントロールを取得します
		/// </summary>
		/// <returns>
		/// アクティブなコントロール、取得できなかった場合はnull
		/// </returns>
		private Control FindActiveControl()
		{
			IContainerControl current = this;

			if (current == null)
			{
				return null;
			}

			// The loop below replaces a disabled active control with null, so a disabled field
			// never counts as active.
			Control control = current.ActiveControl;

			// このコントロール以下の階層で、アクティブ状態のコントロールを特定する
			while ((control != null) && !control.Enabled)
			{
				control = null;
			}
			// Walks nested containers down to the innermost active control.
			while (control != null && (current = control as IContainerControl) != null)
			{
				control = current.ActiveControl;
			}

			return control;
		}

		/// <summary>
		/// 非同期でフォーカスをセットする
		/// </summary>
		/// <param name="target">フォーカスを当てる対象のコントロール。</param>
		private void AsyncFocus(Control target)
		{
			if (target != null && !this.m_PriventSetFocus)
			{
				target.Focus();
			}
		}

		#endregion

		#region 日付複数入力欄クリック動作制御

		/// <summary>
		/// ドロップダウンを表示する
		/// </summary>
		public void PerformDropDown()
		{
			this.ShowCalendarDialog(true);
		}

		/// <summary>
		/// 指定された座標位置であれば、クリックを代行する。
		/// </summary>
		/// <param name="clickPos">クリック座標</param>
		/// <returns>クリックを代行した場合は真。</returns>
		internal bool PerformActionOnClick(Point clickPos)
		{
			bool dropDown = false;
			// Overload for callers that do not need to know whether the calendar was opened.
			return this.PerformActionOnClick(clickPos, ref dropDown);
		}

		/// <summary>
		/// 指定された座標位置であれば、クリックを代行する。
		/// </summary>
		/// <param name="clickPos">クリック座標</param>
		/// <param name="dropDown">カレンダーのドロップダウンを表示した場合は真。</param>
		/// <returns>クリックを代行した場合は真。</returns>
		internal bool PerformActionOnClick(Point clickPos, ref bool dropDown)
		{
			bool clicked = false;
			// Hit areas are in this control's client coordinates. The drop-down strip is the
			// right-most DropDownButtonWidth pixels inside a 1-pixel border: with Width 120 and a
			// button width of 18 it spans x = 101..118. The check box area is the renderer's glyph
			// size plus 2 pixels of padding.
			Rectangle dropDownButtonArea = new Rectangle(
					this.Width - (ControlSizeUnit.DropDownButtonWidth + 1),
					1,
					ControlSizeUnit.DropDownButtonWidth,
					this.Height - 2);

			Size glyphSize = Size.Empty;

			using (Graphics g = this.CreateGraphics())
			{
				glyphSize = CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
			}

			Rectangle checkBoxArea = new Rectangle(
					this.CheckInput.Left + 2,
					this.CheckInput.Top + 2,
					glyphSize.Width + 2,
					glyphSize.Height + 2);


			// ドロップダウンボタンが押された時は、ドロップダウンをポップアップする
			if (dropDownButtonArea.Contains(clickPos) && this.DropDownButton.Visible && this.DropDownButton.Enabled)
			{
				// m_PriventSetFocus is set before opening so queued async focus calls do nothing
				// while the calendar is up; Calendar_Deactivate or Calendar_FormClosing clears it
				// and refocuses.
				this.m_PriventSetFocus = true;
				this.PerformDropDown();
				clicked = true;
				dropDown = true;
			}
			// チェックボックスが押された場合の状態反転
			else if (this.AllowEmpty && checkBoxArea.Contains(clickPos) && this.DirectInput)
			{
				// The check box toggles only when the empty state is allowed and direct input is
				// on.
				this.CheckInput.Checked = !this.CheckInput.Checked;
				clicked = true;
				dropDown = false;
			}

			return clicked;
		}

		#endregion

		#region OnXXX オーバーライド

		/// <summary>
		/// ハンドル生成時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// m_SizeUnit needs a window handle, so it is created here; every LayoutControls call
			// before this returns without doing anything.
			this.m_SizeUnit = new ControlSizeUnit(this);
			this.LayoutControls();
		}

		/// <summary>
		/// ロード時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.LayoutControls();

			// フォームのShownでフォーカスを無条件にセットするように。
			// （Loadでは自己のコントロールが表示されていないため、一部環境でフォーカスをセットできない。）
			Form ownerForm = this.OwnerForm;
			if (ownerForm != null)
			{
				// On the form's Shown event, focus goes to the FirstFocusItem field if this
				// control already holds focus; at Load time the fields may not be visible yet.
				ownerForm.Shown += delegate
				{
					if (this.ContainsFocus)
					{
						Control first = this.FirstFocusTargetControl;
						if (first != null)
						{
							first.Focus();
						}
					}
				};
			}
		}

		/// <summary>
		/// 入室時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			//フォーカスがいずれかの子供コントロールに渡ってない場合
			//このコントロールが直接フォーカスを持つことになるので、対応が必要
			if (this.DropDownButton.Focused)
			{
				// A click on the drop-down button or check box entered the control; focus stays
				// there and no field is picked.
				return;
			}

			if (this.CheckInput.Focused)
			{
				return;
			}

			// アクティブコントロール以外の契機でEnterになるケースがあるので、
			// それへの対処を行う。
			Form owner = this.FindForm();
			if (owner != null)
			{
				// Enter can also be raised when the form's active control is neither this control
				// nor a container holding it; focus is not moved in that case.
				if (owner.ActiveControl != this && !this.IsContainsDateControl(owner.ActiveControl))
				{
					return;
				}
			}

			this.SetFirstFocus();
		}

		/// <summary>
		/// Depth-first search of all descendants of control for this instance.
		/// </summary>
		private bool IsContainsDateControl(Control control)
		{
			if (control == null)
			{
				return false;
			}

			// このコントロールが含まれていればtrue.
			foreach (Control child in control.Controls)
			{
				if (child is TormetoDate)
				{
					if (child == this)
					{
						return true;
					}
				}
				if (this.IsContainsDateControl(child))
				{
					return true;
				}
			}

			return false;
		}

		internal void SetFirstFocus()
		{
			// Asynchronous counterpart of SetFirstFocusSync. With FirstFocusItem None nothing
			// happens; focus then stays where Windows put it.
			Control firstFocusCandidate = null;

			firstFocusCandidate = this.FirstFocusTargetControl;
			if (firstFocusCandidate == null)
			{
				// 特にフォーカスに対する制約がない場合、サブフォーム避け対策
				if (this.FirstFocusItem == DateItemType.Last)
				{
					this.FocusLast();
				}
				else if (this.FirstFocusItem == DateItemType.First)
				{
					this.FocusFirst();
				}
			}
			else
			{
				this.BeginInvoke(new AsyncFocusHandler(this.AsyncFocus), new object[] { firstFocusCandidate });
			}
		}

		/// <summary>
		/// 対象コントロールへフォーカスを同期で当てる
		/// </summary>
		private void SetFirstFocusSync()
		{
			// Synchronous, for WM_SETFOCUS and mouse-down where focus must move at once. Fallback
			// order: a configured field if visible, otherwise the check box when AllowEmpty,
			// otherwise the first focusable field.
			Control target = null;

			// 最初にフォーカスを当てる対象の入力欄が定まっていない場合、サブフォーム避け対策
			if (this.FirstFocusTargetControl == null)
			{
				// 特になければ任意
				if (this.FirstFocusItem == DateItemType.Last)
				{
					target = this.FindLastControl();
				}
				else if (this.FirstFocusItem == DateItemType.First)
				{
					target = this.FindFirstControl();
				}
				else if (this.AllowEmpty)
				{
					target = this.CheckInput;
				}
				else
				{
					target = this.FindFirstControl();
				}

				// 未入力対応がオンで、フォーカス可能な項目がない場合
				if (target == null && this.AllowEmpty)
				{
					target = this.CheckInput;
				}
			}
			else
			{
				target = this.FirstFocusTargetControl;
				if (target == null || !target.Visible)
				{
					if (this.AllowEmpty)
					{
						target = this.CheckInput;
					}
					else
					{
						target = this.FindFirstControl();
					}
				}
			}

			if (target != null && !this.m_PriventSetFocus)
			{
				target.Focus();
			}
		}

		/// <summary>
		/// 退室時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnLeave(EventArgs e)
		{
			// Leaving the control commits typed text into m_Date; DateChanged is raised only if
			// FixDate moved the date.
			IntDate date = this.m_Date;

			this.FixDate();
			if (this.m_Date != date)
			{
				this.OnDateChanged(EventArgs.Empty);
			}

			base.OnLeave(e);

			if (this.IsHandleCreated && !this.IsDisposed)
			{
				try
				{
					// A keyboard-toggled calendar style is reverted after the leave has finished.
					// ObjectDisposedException is caught because the control may be torn down
					// between the handle check and the call.
					this.BeginInvoke(new MethodInvoker(this.ChangeBackCalendarStyle));
				}
				catch (ObjectDisposedException)
				{
					//何もしない
				}
			}
		}

		private void TextInput_Leave(object sender, EventArgs e)
		{
			// Shared Leave handler for the year, two-digit year, month and day fields; the sender
			// tells CompleteDate which part was being edited.
			this.CompleteDate(sender);
		}

		private void TextInput_TextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// フォント変更時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.LayoutControls();
		}

		/// <summary>
		/// サイズ変更時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.LayoutControls();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Toggling Enabled matters when EmptyIfDisabled hides the fields; colors are refreshed
			// for the new state.
			this.VisibleControls();

			this.SetTextBoxBackColor();
		}

		/// <summary>
		/// キー入力処理
		/// </summary>
		/// <param name="keyData">args</param>
		/// <returns>入力を処理した場合真</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The key passed in is recorded first; when a field has focus, its own LastProcessKey
			// replaces it. Normally only one child is focused, so at most one replacement applies.
			this.m_LastProcessKey = keyData;

			if (this.TextYear.Focused)
			{
				this.m_LastProcessKey = this.TextYear.LastProcessKey;
			}
			if (this.TextMonth.Focused)
			{
				this.m_LastProcessKey = this.TextMonth.LastProcessKey;
			}

			if (this.TextDay.Focused)
			{
				this.m_LastProcessKey = this.TextDay.LastProcessKey;
			}

			if (this.TextGengo.Focused)
			{
				this.m_LastProcessKey = this.TextGengo.LastProcessKey;
			}

			if (this.TextDoubleYear.Focused)
			{
				this.m_LastProcessKey = this.TextDoubleYear.LastProcessKey;
			}

			if (this.CheckInput.Focused)
			{
				this.m_LastProcessKey = this.CheckInput.LastProcessKey;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// 描画時
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The border is painted over the client area after the base paint; BasePanel sits 1
			// pixel inside it (see LayoutControls).
			switch (this.m_BorderStyle)
			{
				case BorderStyle.Fixed3D:
					if (TextBoxRenderer.IsSupported)
					{
						System.Windows.Forms.VisualStyles.TextBoxState state =
							(this.Enabled) ?
							System.Windows.Forms.VisualStyles.TextBoxState.Normal
							: System.Windows.Forms.VisualStyles.TextBoxState.Disabled;

						// Uses the themed text box look when visual styles are available, else a
						// plain dark border.
						TextBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, state);
					}
					else
					{
						ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
					}

					break;
				case BorderStyle.FixedSingle:
					ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
					break;
				case BorderStyle.None:
				default:
					break;
			}
		}

		#endregion

		#region イベントハンドラ

		/// <summary>
		/// Year, Month and Day Bounds are the label rectangles that LayoutYear, LayoutMonth and
		/// LayoutDay place just right of each field, so clicking a label such as the year mark
		/// focuses the field before it. A click right of the last field's edge focuses that field.
		/// </summary>
		private void BasePanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.CheckInput.Checked)
			{
				// フォーカスを当てた状態か、フォーカスのセットの順番が決まっていない場合のみ許可する。
				if (this.Focused || this.FirstFocusItem == DateItemType.None)
				{
					// 年部分をクリックされたのであれば、その部分にフォーカスを当てる
					if (this.BasePanel.Year.Bounds.Contains(e.Location))
					{
						this.TextYear.Focus();
					}
					// 月部分をクリックされたのであれば、その部分にフォーカスを当てる
					else if (this.BasePanel.Month.Bounds.Contains(e.Location))
					{
						this.TextMonth.Focus();
					}
					// 日部分をクリックされたのであれば、その部分にフォーカスを当てる
					else if (this.BasePanel.Day.Bounds.Contains(e.Location))
					{
						this.TextDay.Focus();
					}
					else
					{
						// 最後の入力欄より右をクリックしたのであれば、そこにフォーカスを当てる
						Control last = this.FindLastControl();
						if (last != null && last.Right < e.X)
						{
							last.Focus();
						}
					}
				}
				else
				{
					// With a configured first item and focus still outside, the click goes through
					// SetFirstFocus instead of picking the clicked part.
					this.SetFirstFocus();
				}
			}
			else
			{
				// While no date is entered the fields are hidden, so the check box takes focus.
				this.CheckInput.Focus();
			}
		}

		private void BasePanel_MouseClick(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// WindowProc
		/// </summary>
		/// <param name="m">メッセージ情報</param>
		protected override void WndProc(ref Message m)
		{
			// When the UserControl itself receives focus with no usable active child, focus is
			// moved to a field at once; otherwise typing would go nowhere.
			switch (m.Msg)
			{
				case WM_SETFOCUS:
					base.WndProc(ref m);

					// フォーカスが設定されていないのはおかしいので、フォーカスを設定する
					if ((this.ActiveControl == null) || !this.ActiveControl.CanFocus)
					{
						this.SetFirstFocusSync();
					}

					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// Handles the four-digit and two-digit year fields. F8 opens the calendar; Oemtilde
		/// toggles Western and era form; in Seireki an era-letter key switches to Wareki with that
		/// era. Keys are cast to char because letter key codes equal their upper-case character
		/// codes.
		/// </summary>
		private void TextYear_KeyDown(object sender, KeyEventArgs e)
		{
			// カレンダーからの入力優先
			Keys modifiers = e.KeyData & Keys.Modifiers;
			if (e.KeyCode == Keys.F8 && modifiers == Keys.None && !this.SuppressF8Key)
			{
				this.ShowCalendarDialog(false);
				return;
			}

			string wareki;
			// Style switching needs CalendarStyleSwitchEnabled (see that property) and no modifier
			// keys.
			if (this.CalendarStyleSwitchEnabled && modifiers == Keys.None)
			{
				switch (this.CalendarStyle)
				{
					case CalendarStyle.Seireki:
						switch (e.KeyCode)
						{
							case Keys.Oemtilde:
								this.SwitchCalendarStyle();
								e.Handled = true;
								return;
							default:
								wareki = WarekiDateInfo.Instance.GetName((char)e.KeyCode);
								if (!string.IsNullOrEmpty(wareki))
								{
									this.SwitchCalendarStyleToWareki(wareki);
									e.Handled = true;
									return;
								}
								break;
						}
						break;
					case CalendarStyle.Wareki:
						switch (e.KeyCode)
						{
							case Keys.Oemtilde:
								this.SwitchCalendarStyle();
								e.Handled = true;
								return;
						}
						break;
				}
			}

			// Runs when no switch happened: an era-letter key rewrites the era text, but only with
			// DirectInput and GengoEnabled.
			wareki = WarekiDateInfo.Instance.GetName((char)e.KeyCode);
			if (!string.IsNullOrEmpty(wareki) && modifiers == Keys.None)
			{
				// 直接入力可能なときのみ
				string input = (this.DirectInput) ? wareki : string.Empty;

				// 元号を切り替える。
				if (input != string.Empty && this.GengoEnabled)
				{
					this.TextGengo.Text = input;
					e.Handled = true;
				}
			}
		}

		private void TextMonth_KeyDown(object sender, KeyEventArgs e)
		{
			Keys modifiers = e.KeyData & Keys.Modifiers;
			// Month and day fields only open the calendar; other keys go to the number box.
			if (e.KeyCode == Keys.F8 && modifiers == Keys.None)
			{
				if (!this.SuppressF8Key)
				{
					this.ShowCalendarDialog(false);
				}
			}
		}

		private void TextDay_KeyDown(object sender, KeyEventArgs e)
		{
			Keys modifiers = e.KeyData & Keys.Modifiers;
			if (e.KeyCode == Keys.F8 && modifiers == Keys.None)
			{
				if (!this.SuppressF8Key)
				{
					this.ShowCalendarDialog(false);
				}
			}
		}

		private void CheckInput_KeyDown(object sender, KeyEventArgs e)
		{
			Keys modifiers = e.KeyData & Keys.Modifiers;
			// F8 on the check box opens the calendar; ShowCalendarDialog still requires
			// ShowCalendar and a visible, enabled drop-down button.
			if (e.KeyCode == Keys.F8 && modifiers == Keys.None)
			{
				this.ShowCalendarDialog(false);
			}
		}

		private void TextGengo_Enter(object sender, EventArgs e)
		{
			// Enter can fire while focus is elsewhere; the highlight is drawn only when the era
			// field or this control is really focused.
			if (!this.TextGengo.Focused && !this.Focused)
			{
				return;
			}
			this.SelectGengoText();
		}

		private void TextGengo_Leave(object sender, EventArgs e)
		{
			// Leaving the era field commits like the other fields, then restores its normal
			// colors.
			this.CompleteDate(sender);
			this.UnselectGengoText();
		}

		private void TextGengo_GotFocus(object sender, EventArgs e)
		{
			// キャレットを隠す（user32 のない環境（Mono）では隠さない）
			try
			{
				HideCaret(this.TextGengo.Handle);
			}
			catch (EntryPointNotFoundException)
			{
			}
		}

		/// <summary>
		/// F8 is matched here regardless of modifiers, unlike the number fields. Up and Down step
		/// through the era list, Right and Left move focus, and era-letter keys pick an era by
		/// name.
		/// </summary>
		private void TextGengo_KeyDown(object sender, KeyEventArgs e)
		{
			Keys modifiers = e.KeyData & Keys.Modifiers;
			if (e.KeyCode == Keys.F8 && !this.SuppressF8Key)
			{
				this.ShowCalendarDialog(false);
				return;
			}

			if (this.CalendarStyleSwitchEnabled && modifiers == Keys.None)
			{
				switch (e.KeyCode)
				{
					case Keys.Oemtilde:
						this.SwitchCalendarStyle();
						e.Handled = true;
						return;
				}
			}

			if (modifiers == Keys.None)
			{
				string input = string.Empty;
				// currentEra is the 0-based era list index: for era text at index 2,
				// CurrentInputEra returns 3 and currentEra is 2, so Up picks index 3 if 2 <
				// LatestIndex and Down picks index 1.
				int currentEra = this.CurrentInputEra - 1;

				switch (e.KeyCode)
				{
					case Keys.Up:
						//元号が最新元号ではない場合現在より新しい元号に変更する
						if (currentEra < WarekiDateInfo.Instance.LatestIndex)
						{
							input = WarekiDateInfo.Instance.GetName(currentEra + 1);
						}
						break;
					case Keys.Down:
						//最も古い元号でない場合は以前の元号に変更する
						if (0 < currentEra)
						{
							input = WarekiDateInfo.Instance.GetName(currentEra - 1);
						}
						break;
					case Keys.Right:
						// 右ならば、次コントロールへ移行する
						this.SelectNextControl(this.TextGengo, true, true, true, true);
						break;
					case Keys.Left:
						// 未入力が許可されていれば、かつ左ならば、前コントロールへ移行する
						if (this.AllowEmpty)
						{
							// 前コントロールへ移行する
							this.SelectNextControl(this.TextGengo, false, true, true, true);
						}
						break;
					default:
						string wareki = WarekiDateInfo.Instance.GetName((char)e.KeyCode);
						if (!string.IsNullOrEmpty(wareki))
						{
							input = wareki;
						}
						break;
				}

				// 直接入力可能なときのみ
				if (this.DirectInput)
				{
					if (input != string.Empty)
					{
						this.TextGengo.Text = input;
						this.SelectGengoText();
						e.Handled = true;
					}
				}
			}
		}

		private void ChangeInputCheckedWithoutEvent(bool checkedValue)
		{
			// The flag is set only around the assignment: CheckInput_CheckedChanged still runs
			// VisibleControls and DisplayDate; only its DateChanged is dropped.
			this.m_SuspendDateChangedEvent = true;
			this.CheckInput.Checked = checkedValue;
			this.m_SuspendDateChangedEvent = false;
		}

		/// <summary>
		/// DateChangedイベント発行
		/// </summary>
		/// <remarks>継承クラスで仕様を変更する場合にオーバーライドする。</remarks>
		/// <param name="args">EventArgsのインスタンス</param>
		protected virtual void OnDateChanged(EventArgs args)
		{
			//抑制されている場合は、DateChangedイベントを発行しない
			if (this.m_SuspendDateChangedEvent)
			{
				// Callers suppress the event when they raise DateChanged themselves, to avoid a
				// duplicate.
				return;
			}

			if (this.DateChanged != null)
			{
				this.DateChanged(this, args);
			}
		}

		private void CheckInput_CheckedChanged(object sender, EventArgs e)
		{
			// Checking or clearing the box shows or hides the fields, refills them from m_Date and
			// notifies listeners.
			this.VisibleControls();
			this.DisplayDate();
			this.OnDateChanged(EventArgs.Empty);
		}

		private void CheckInput_Paint(object sender, PaintEventArgs e)
		{
			// A dotted focus rectangle is drawn only while the check box is focused.
			if (!this.CheckInput.Focused)
			{
				return;
			}

			using (Pen penfig = new Pen(Color.Black))
			{
				Rectangle rc = this.CheckInput.ClientRectangle;
				penfig.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				e.Graphics.DrawRectangle(penfig, 0, 0, rc.Width - 2, rc.Height - 2);
			}
		}

		private void DropDownButton_MouseDown(object sender, MouseEventArgs e)
		{
			// Focus is moved into a field before the click opens the calendar, so focus has a
			// place to return to when it closes.
			if (!this.ContainsFocus)
			{
				this.SetFirstFocusSync();
			}
		}

		private void DropDownButton_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Left clicks go through the dummy Button, whose Click handler opens the calendar.
				this.DropDownButtonDummy.PerformClick();
			}
		}

		private void DropDownButtonDummy_Click(object sender, EventArgs e)
		{
			this.ShowCalendarDialog(false);
		}

		#endregion

		#region プライベートメソッド

		private void InitSettings()
		{
			// The year field takes 4 digits in Western form and 2 in era form.
			this.TextYear.MaxTextLength = (this.CalendarStyle == CalendarStyle.Seireki) ? 4 : 2;
			this.TextYear.MinLimit = 0;
			this.TextYear.MaxLimit = 9999;
			this.TextYear.IntegerDigit = (this.CalendarStyle == CalendarStyle.Seireki) ? (short)4 : (short)2;

			this.TextMonth.MaxTextLength = 2;
			this.TextMonth.MinLimit = 0;
			this.TextMonth.MaxLimit = TormetoDate.WarekiMaxYear;
			this.TextMonth.IntegerDigit = 2;

			this.TextDay.MaxTextLength = 2;
			this.TextDay.MinLimit = 0;
			this.TextDay.MaxLimit = TormetoDate.WarekiMaxYear;
			this.TextDay.IntegerDigit = 2;

			if (this.CalendarStyle == CalendarStyle.Seireki)
			{
				// m_Calendar is what every year, month and day conversion for display uses; it is
				// replaced whenever the style changes.
				this.m_Calendar = new GregorianCalendar();
			}
			else if (this.m_CalendarStyle == CalendarStyle.Wareki)
			{
				this.m_Calendar = new JapaneseCalendar();

				// The era text is set from m_Date so CurrentInputEra matches the stored date right
				// after switching to Wareki.
				if (this.m_Date != (IntDate)0)
				{
					this.TextGengo.Text = WarekiDateInfo.Instance.GetName(TempDateTime);
				}
			}
			// Field text is cleared; callers refill it through DisplayDate or the year refill in
			// the CalendarStyle setter. TextDoubleYear is not cleared here.
			this.TextYear.Text = string.Empty;
			this.TextMonth.Text = string.Empty;
			this.TextDay.Text = string.Empty;

			// The UserControl's own border is turned off because OnPaint draws the border chosen
			// by BorderStyle.
			base.BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// 元号を反転させる。
		/// </summary>
		private void SelectGengoText()
		{
			// The era field has a hidden caret and no real selection, so "selected" is shown by
			// swapping to highlight colors.
			this.TextGengo.SelectionStart = 0;
			this.TextGengo.SelectionLength = 0;
			this.TextGengo.BackColor = SystemColors.Highlight;
			this.TextGengo.ForeColor = SystemColors.HighlightText;
		}

		/// <summary>
		/// 元号を反転を戻す
		/// </summary>
		private void UnselectGengoText()
		{
			// The read-only background is used when direct input is off, matching
			// SetTextBoxBackColor.
			this.TextGengo.BackColor = (this.DirectInput) ? this.BackColor : this.BasePanel.BackColor;
			this.TextGengo.ForeColor = this.ForeColor;
		}

		/// <summary>
		/// 構成する入力欄のうち、一番最初のものを探す。
		/// </summary>
		/// <returns>一番最初のもの。該当がなければ null.</returns>
		private Control FindFirstControl()
		{
			// Order matches the left-to-right layout: era, the year box in use, month, day.
			// CanFocus is false for hidden or disabled fields.
			if (this.TextGengo.CanFocus)
			{
				return this.TextGengo;
			}

			if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
			{
				if (this.TextDoubleYear.CanFocus)
				{
					return this.TextDoubleYear;
				}
			}
			else
			{
				if (this.TextYear.CanFocus)
				{
					return this.TextYear;
				}
			}

			if (this.TextMonth.CanFocus)
			{
				return this.TextMonth;
			}

			if (this.TextDay.CanFocus)
			{
				return this.TextDay;
			}

			return null;
		}

		/// <summary>
		/// 構成する入力欄のうち、一番最後のものを探す。
		/// </summary>
		/// <returns>一番最後のもの。該当がなければ null.</returns>
		private Control FindLastControl()
		{
			// Reverse of FindFirstControl: day, month, year, era.
			if (this.TextDay.CanFocus)
			{
				return this.TextDay;
			}

			if (this.TextMonth.CanFocus)
			{
				return this.TextMonth;
			}

			if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
			{
				if (this.TextDoubleYear.CanFocus)
				{
					return this.TextDoubleYear;
				}
			}
			else
			{
				if (this.TextYear.CanFocus)
				{
					return this.TextYear;
				}
			}

			if (this.TextGengo.CanFocus)
			{
				return this.TextGengo;
			}

			return null;
		}

		/// <summary>
		/// 日付を補正し、補正された場合は通知する。
		/// </summary>
		private void FixDateWithPopup()
		{
			// FixDate commits first; CheckInputDateCorrected then compares the stored date with
			// the raw input recorded in m_InputDate.
			this.FixDate();
			// ShowPopup returns at once while m_PopupByUserOperation is true, so the flag is
			// lowered only around the notice and raised again afterwards.
			if (this.CheckInputDateCorrected())
			{
				//ユーザー入力契機のポップアップではない
				this.m_PopupByUserOperation = false;

				// アプリケーション利用設定で通知方法を振り分ける
				if (this.ShowPopupInternal)
				{
					this.ShowPopup();
				}
				else if (this.InputDateCorrected != null)
				{
					this.InputDateCorrected(this, new InputDateCorrectedEventArgs(string.Empty));
				}

				//ユーザー入力契機のポップアップに戻す
				this.m_PopupByUserOperation = true;
			}
		}

		/// <summary>
		/// 入力値に基づいて日付を補正する。
		/// </summary>
		private void FixDate()
		{
			// Nothing to correct when no date is stored or none is entered; DisplayDate still
			// refreshes the fields.
			if (this.m_Date == (IntDate)0 || !this.CheckInput.Checked)
			{
				this.DisplayDate();
				return;
			}

			this.m_Date = this.GetFixedDate();
			this.DisplayDate();
		}

		private IntDate GetFixedDate()
		{
			// Starts from m_Date's year in the current calendar and its stored month and day; each
			// part is then overridden by non-zero field text and clamped. Example: month "2" and
			// day "31" in a non-leap Western year Y give day 28 and the value Y * 10000 + 228.
			int currentEra = this.CurrentInputEra;
			int year = this.m_Calendar.GetYearEx(this.TempDateTime);
			int month = this.m_Date.Month;
			int day = this.m_Date.Day;

			// 年入力されていたら、それを採用する。
			if (0 < this.CurrentInputYear)
			{
				year = this.CurrentInputYear;
			}

			// m_InputDate keeps the raw, unclamped values so CheckInputDateCorrected can later
			// tell whether clamping changed what was typed.
			this.m_InputDate.Year = year;

			// 年
			if (year < this.InputMinYear)
			{
				year = this.InputMinYear;
			}
			else if (this.InputMaxYear < year)
			{
				year = this.InputMaxYear;
			}

			// Era years are converted after clamping: era year 5 in an era whose first Western
			// year is S becomes S + 4.
			if (this.CalendarStyle == CalendarStyle.Wareki)
			{
				year = this.ConvertSerirekiYear(year, currentEra);
				this.m_InputDate.Year = year;
			}

			// 月
			if (this.TextMonth.Text != string.Empty)
			{
				// Text "0" leaves the stored month in place, while larger values replace it and
				// are clamped below.
				int newMonth = int.Parse(this.TextMonth.Text);
				if (0 < newMonth)
				{
					month = newMonth;
				}
			}

			this.m_InputDate.Month = month;
			// Month is clamped to at least 1 and at most m_Calendar.GetMonthsInYear(year).
			if (month < 1)
			{
				month = 1;
			}
			else if (this.m_Calendar.GetMonthsInYear(year) < month)
			{
				month = this.m_Calendar.GetMonthsInYear(year);
			}

			// 日
			if (this.TextDay.Text != string.Empty)
			{
				int newDay = int.Parse(this.TextDay.Text);
				if (0 < newDay)
				{
					day = newDay;
				}
			}

			this.m_InputDate.Day = day;

			// year is a Western year at this point in both styles, so days per month come from a
			// Gregorian calendar: day 31 in a 30-day month becomes 30.
			GregorianCalendar gregorian = new GregorianCalendar();
			if (day < 1)
			{
				day = 1;
			}
			else if (gregorian.GetDaysInMonth(year, month) < day)
			{
				day = gregorian.GetDaysInMonth(year, month);
			}

			// 未入力可であっても、入力欄がなければ 0 を使用しない。
			// 日付を構成する日
			int cDay = (this.m_Date.Day == 0) ? 0 : day;

			// 日付を構成する月
			int cMonth = (this.m_Date.Month == 0) ? 0 : month;

			// The stored date keeps 0 for month or day when m_Date had 0 there, so year-only and
			// year-month values keep their shape; a stored value with month and day 0 yields year
			// * 10000.
			IntDate fix = new IntDate(year * 10000 + cMonth * 100 + cDay);

			// The supported range is applied first and the input range last, so the input range
			// wins when the two disagree.
			if (fix < SupportMinDate)
			{
				fix = SupportMinDate;
			}

			if (SupportMaxDate < fix)
			{
				fix = SupportMaxDate;
			}

			if (fix < this.InputMinDate)
			{
				fix = this.InputMinDate;
			}
			else if (this.InputMaxDate < fix)
			{
				fix = this.InputMaxDate;
			}

			return fix;
		}

		/// <summary>
		/// 和暦年と元号種別から、西暦年を求める。
		/// </summary>
		/// <param name="era">元号種別</param>
		/// <param name="warekiYear">変換する和暦年</param>
		/// <returns>変換後の西暦年</returns>
		private int ConvertSerirekiYear(int warekiYear, int era)
		{
			IList<WarekiEntry> entries = WarekiDateInfo.Instance.Entries;
			// era is 1-based. entries[era - 1].Year is the Western year in which that era starts,
			// so era year 1 maps to that year exactly.
			int index = era - 1;
			if (index < 0 || entries.Count <= index)
			{
				throw new InvalidOperationException(string.Format("想定していない元号 '{0}' が指定されました。", era));
			}
			return warekiYear + entries[index].Year - 1;
		}

		/// <summary>
		/// 内部で管理している日付を表示する。
		/// </summary>
		private void DisplayDate()
		{
			// In Wareki the era name comes from the stored date; it is copied to BasePanel too,
			// because the era may be drawn as a label rather than in the text box.
			if (this.CalendarStyle == CalendarStyle.Wareki && this.m_Date != (IntDate)0)
			{
				this.TextGengo.Text = WarekiDateInfo.Instance.GetName(this.TempDateTime);
				this.BasePanel.Gengo.Label = this.TextGengo.Text;
				this.BasePanel.Invalidate();
			}

			// Only one year box is filled: the two-digit one in Seireki with AllowCentury,
			// otherwise TextYear.
			Control yearControl = this.TextYear;
			if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
			{
				yearControl = this.TextDoubleYear;
			}

			if ((IntDate)0 != this.m_Date && this.CheckInput.Checked)
			{
				// 内部で保持している日付があり（0以外）、かつ日付入力可能な場合のみ表示
				this.CheckInput.Checked = true;

				// TempDateTime stands in for 0 month or day, so those parts are blanked right
				// after.
				yearControl.Text = this.m_Calendar.GetYearEx(this.TempDateTime).ToString();
				this.TextMonth.Text = this.m_Calendar.GetMonth(this.TempDateTime).ToString();
				this.TextDay.Text = this.m_Calendar.GetDayOfMonth(this.TempDateTime).ToString();

				if (this.m_Date.Month == 0)
				{
					this.TextMonth.Text = string.Empty;
				}
				if (this.m_Date.Day == 0)
				{
					this.TextDay.Text = string.Empty;
				}
			}
			else
			{
				// Reached with m_Date 0 while checked, this unchecks the box;
				// CheckInput_CheckedChanged then runs DisplayDate again (same branch, no further
				// change) and raises DateChanged.
				this.CheckInput.Checked = false;
				yearControl.Text = string.Empty;
				this.TextMonth.Text = string.Empty;
				this.TextDay.Text = string.Empty;
			}
		}

		/// <summary>
		/// 必要なコントロールのみを表示する
		/// </summary>
		private void VisibleControls()
		{
			// 無効状態の場合は、日付を消す。
			if (this.EmptyIfDisabled && !this.Enabled)
			{
				// With EmptyIfDisabled a disabled control shows nothing, not even the check box.
				this.DisableControls();
				this.CheckInput.Visible = false;
				return;
			}

			// 未入力状態の場合は、入力欄を表示しない。
			if (this.AllowEmpty && !this.CheckInput.Checked)
			{
				// An entry left unchecked under AllowEmpty shows only the check box and possibly
				// the drop-down button.
				this.DisableControls();
				return;
			}

			// 表示する項目を選択する（年、月、日）
			bool year = false,
				month = false,
				day = false;

			// Maps each display style to the parts shown; the era field follows the year.
			switch (this.DisplayStyle)
			{
				case DateDisplayStyle.YearMonthDay:
					year = month = day = true;
					break;
				case DateDisplayStyle.YearMonth:
					year = month = true;
					break;
				case DateDisplayStyle.MonthDay:
					month = day = true;
					break;
				case DateDisplayStyle.Month:
					month = true;
					break;
				case DateDisplayStyle.Year:
					year = true;
					break;
			}

			// In Wareki the era is either the editable TextGengo (GengoEnabled) or a label painted
			// by BasePanel.
			bool displayOriginalYear = false;
			bool displayCenturyYear = false;
			bool displayGengo = false;
			bool displayGengoOfBasePanel = false;

			if (year)
			{
				switch (this.CalendarStyle)
				{
					case CalendarStyle.Seireki:
						if (this.AllowCentury)
						{
							displayCenturyYear = true;
						}
						else
						{
							displayOriginalYear = true;
						}
						break;
					case CalendarStyle.Wareki:
						displayOriginalYear = true;
						if (this.GengoVisible)
						{
							if (this.GengoEnabled)
							{
								displayGengo = true;
							}
							else
							{
								displayGengoOfBasePanel = true;
							}
						}
						break;
				}
			}

			// BasePanel's era label is refreshed from TextGengo even when the text box itself is
			// hidden.
			this.TextGengo.Visible = displayGengo;
			this.BasePanel.Gengo.Label = this.TextGengo.Text;
			this.BasePanel.GengoVisible = displayGengoOfBasePanel;
			this.TextYear.Visible = displayOriginalYear;
			this.TextDoubleYear.Visible = displayCenturyYear;
			this.TextMonth.Visible = month;
			this.TextDay.Visible = day;
			this.BasePanel.Redraw(true);

			// The drop-down button needs a shown day part, ShowCalendar, and either direct input
			// or ReadOnlyButtonVisble.
			this.DropDownButton.Visible = day && this.ShowCalendar && (this.DirectInput || this.ReadOnlyButtonVisble);
			this.CheckInput.Visible = this.AllowEmpty;
		}

		/// <summary>
		/// 入力可能なコントロールをすべて無効にする。
		/// </summary>
		private void DisableControls()
		{
			// Hides every input field but keeps the drop-down button for day styles, so the
			// calendar can still fill an empty entry.
			this.TextGengo.Visible = false;
			this.TextYear.Visible = false;
			this.TextDoubleYear.Visible = false;
			this.TextMonth.Visible = false;
			this.TextDay.Visible = false;
			this.BasePanel.Redraw(false);

			bool hasDay = (this.DisplayStyle == DateDisplayStyle.MonthDay || this.DisplayStyle == DateDisplayStyle.YearMonthDay);
			bool showDropDown = (this.DirectInput || this.ReadOnlyButtonVisble);
			this.DropDownButton.Visible = hasDay && this.ShowCalendar && showDropDown;
			this.CheckInput.Visible = this.AllowEmpty;
		}

		/// <summary>
		/// 入力可能なコントロールを有効にする。
		/// </summary>
		private void EnableContorls()
		{
			// Recomputes the era field's visibility with the same rules as VisibleControls and
			// overwrites what VisibleControls set, so both agree on the era field.
			bool enableGengo = false;
			bool enableGengoOfBasePanel = false;

			if (!this.EmptyIfDisabled || this.Enabled)
			{
				if (!this.AllowEmpty || this.CheckInput.Checked)
				{
					if (this.CalendarStyle == CalendarStyle.Wareki && this.GengoVisible)
					{
						if (this.DisplayStyle == DateDisplayStyle.YearMonthDay
							|| this.DisplayStyle == DateDisplayStyle.YearMonth
							|| this.DisplayStyle == DateDisplayStyle.Year)
						{
							enableGengo = this.GengoEnabled;
							enableGengoOfBasePanel = (!enableGengo);
						}
					}
				}
			}

			this.TextGengo.Visible = enableGengo;
			this.BasePanel.Gengo.Label = this.TextGengo.Text;
			this.BasePanel.GengoVisible = enableGengoOfBasePanel;

			// YearEnabled applies to both year boxes and to BasePanel's drawing of the year label.
			this.BasePanel.YearEnabled = this.YearEnabled;
			this.TextYear.Enabled = this.YearEnabled;
			this.TextDoubleYear.Enabled = this.YearEnabled;
			// Era editing is turned off while YearEnabled is false. The GengoEnabled setter runs
			// this method again only when the value actually changes.
			this.GengoEnabled = this.GengoEnabled && this.YearEnabled;
			this.TextMonth.Enabled = this.MonthEnabled;
			this.TextDay.Enabled = this.DayEnabled;
			bool hasDay = (this.DisplayStyle == DateDisplayStyle.MonthDay || this.DisplayStyle == DateDisplayStyle.YearMonthDay);
			// The button is enabled only with direct input, so with ReadOnlyButtonVisble and no
			// direct input it is shown but disabled, and ShowCalendarDialog returns without
			// opening.
			this.DropDownButton.Enabled = hasDay && this.DirectInput;

			this.SetTextBoxBackColor();
		}

		private void SetTextBoxBackColor()
		{
			// Colors are rebuilt from red, green and blue only, giving an opaque color even if
			// BackColor carries alpha.
			Color disableBackColor = this.DirectInput ? this.BackColor : this.BasePanel.BackColor;

			Color c = Color.FromArgb(disableBackColor.R, disableBackColor.G, disableBackColor.B);

			this.TextGengo.BackColor = c;
			this.TextYear.BackColor = c;
			this.TextDoubleYear.BackColor = c;
			this.TextMonth.BackColor = c;
			this.TextDay.BackColor = c;
		}

		/// <summary>
		/// コントロールの自動レイアウトを行う。
		/// </summary>
		private void LayoutControls()
		{
			// Needs m_SizeUnit, which exists only after the handle is created; earlier calls do
			// nothing.
			if (this.m_SizeUnit == null)
			{
				return;
			}

			// 枠線の幅
			int borderWidth = 0;

			if (this.m_BorderStyle == BorderStyle.Fixed3D)
			{
				borderWidth = 1;
			}
			else if (this.m_BorderStyle == BorderStyle.FixedSingle)
			{
				borderWidth = 1;
			}

			// With AutoTextSize the height comes from m_SizeUnit, and a non-zero MaxTextLength
			// fixes the width before fields are placed.
			if (this.AutoTextSize)
			{
				// 高さの自動調整
				this.Height = this.m_SizeUnit.ControlHeight;

				// テキスト長に基づいて、横幅を決める。
				if (this.MaxTextLength > 0)
				{
					this.Width = this.m_SizeUnit.GetTextBoxWidth(this.MaxTextLength);
				}
			}

			// 枠線の内側に入力欄を配置する
			this.BasePanel.Location = new Point(borderWidth, borderWidth);
			// BasePanel fills the area inside the border, so its coordinates are what the field
			// layout and mouse hit tests use.
			this.BasePanel.Size = new Size(this.Width - borderWidth * 2, this.Height - borderWidth * 2);

			this.BasePanel.Clear();

			// Each layout step takes the next free x and returns the next one after its field and
			// label. Example: starting at 3, an 18-pixel check box returns 3 + 18 + 2 = 23 for the
			// era or year field.
			int offsetX = 3;
			offsetX = LayoutCheckInput(offsetX);

			// 計算用の Graphics
			using (Graphics g = this.CreateGraphics())
			{
				// 各表示形式（年/月/日）にあわせて、描画対象を計算する。
				switch (this.DisplayStyle)
				{
					case DateDisplayStyle.YearMonthDay:
						offsetX = LayoutGengo(g, offsetX);
						offsetX = LayoutYear(g, offsetX);
						offsetX = LayoutMonth(g, offsetX);
						offsetX = LayoutDay(g, offsetX);
						offsetX = LayoutDropdownButton(g, offsetX);
						break;
					case DateDisplayStyle.YearMonth:
						offsetX = LayoutGengo(g, offsetX);
						offsetX = LayoutYear(g, offsetX);
						offsetX = LayoutMonth(g, offsetX);
						break;
					case DateDisplayStyle.MonthDay:
						offsetX = LayoutMonth(g, offsetX);
						offsetX = LayoutDay(g, offsetX);
						offsetX = LayoutDropdownButton(g, offsetX);
						break;
					case DateDisplayStyle.Month:
						offsetX = LayoutMonth(g, offsetX);
						break;
					case DateDisplayStyle.Year:
						offsetX = LayoutGengo(g, offsetX);
						offsetX = LayoutYear(g, offsetX);
						break;
				}
			}

			// With AutoTextSize and no MaxTextLength, the control shrinks or grows to end where
			// the last element ended.
			if (this.AutoTextSize && this.MaxTextLength == 0)
			{
				this.Width = offsetX;
				this.BasePanel.Width = this.Width - borderWidth * 2;
			}

			// Separator lines are drawn for every part only while fields are shown; in the empty
			// or disabled-blank state BasePanel redraws without them.
			bool redrawLineDrawnAll = true;

			if (this.AllowEmpty && !this.CheckInput.Checked)
			{
				redrawLineDrawnAll = false;
			}
			else if (this.EmptyIfDisabled && !this.Enabled)
			{
				redrawLineDrawnAll = false;
			}

			this.BasePanel.Redraw(redrawLineDrawnAll);
		}

		/// <summary>
		/// Without AllowEmpty the check box takes no space.
		/// </summary>
		private int LayoutCheckInput(int offsetX)
		{
			if (this.AllowEmpty == false)
			{
				return offsetX;
			}

			float dpiRatio = Tool.GetDpiScalingFactor();
			// The box is 18 pixels scaled by the DPI factor, so a factor of 1.5 gives 27 pixels;
			// it is centred vertically in BasePanel.
			int checkBoxSize = (int)(18f * dpiRatio);
			// DPIに合わせてチェックボックスのサイズを調整する
			this.CheckInput.Size = new Size(checkBoxSize, checkBoxSize);

			this.CheckInput.Top = (this.BasePanel.Height - this.CheckInput.Height) / 2;
			this.CheckInput.Left = offsetX;

			return this.CheckInput.Right + 2;
		}

		/// <summary>
		/// 元号の配置のレイアウト
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="offsetX">offsetX</param>
		/// <returns>次に描画可能なオフセット位置。</returns>
		private int LayoutGengo(Graphics g, int offsetX)
		{
			// In Seireki, or with the era hidden, no space is reserved.
			if (this.m_CalendarStyle == CalendarStyle.Seireki || !this.GengoVisible)
			{
				return offsetX;
			}

			string testText = "平成 ";
			TextFormatFlags flags = TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
			// The width comes from measuring a fixed two-character era name plus a space in the
			// current font.
			Size gengoSize = TextRenderer.MeasureText(g, testText, this.Font, this.Size, flags);

			this.TextGengo.Top = (this.BasePanel.Height - this.Font.Height) / 2;
			this.TextGengo.Left = offsetX;
			this.TextGengo.Size = new Size(gengoSize.Width, this.Font.Height);

			this.BasePanel.Gengo.Bounds = this.TextGengo.Bounds;

			return this.TextGengo.Right;
		}

		/// <summary>
		/// 年の配置のレイアウト
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="offsetX">offsetX</param>
		/// <returns>次に描画可能なオフセット位置。</returns>
		private int LayoutYear(Graphics g, int offsetX)
		{
			// The field width comes from measuring "9999" or "99" in the current font, and the
			// label ("/" or YearLabel plus a space) sits right after it. The label rectangle is
			// kept in BasePanel.Year for painting and for BasePanel_MouseDown hit tests.
			Control yearControl;
			if (this.CalendarStyle == CalendarStyle.Seireki && this.AllowCentury)
			{
				yearControl = this.TextDoubleYear;
			}
			else
			{
				yearControl = this.TextYear;
			}

			string dummyText = (this.CalendarStyle == CalendarStyle.Seireki) ? "9999" : "99";
			string yearLabel = (this.DisplaySlash) ? "/" : this.YearLabel + " ";

			TextFormatFlags flags = TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
			// In slash mode a year-only display ends with a space rather than a trailing slash.
			if (this.DisplaySlash && this.DisplayStyle == DateDisplayStyle.Year)
			{
				yearLabel = " ";
			}

			Size yearInputSize = TextRenderer.MeasureText(g, dummyText, this.Font, this.Size, flags);
			Size yearMarkSize = TextRenderer.MeasureText(g, yearLabel, this.Font, this.Size, flags);

			yearControl.Top = (this.BasePanel.Height - this.Font.Height) / 2;
			yearControl.Left = offsetX;
			yearControl.Size = new Size(yearInputSize.Width, this.Font.Height);

			Rectangle yearMarkBounds = new Rectangle(yearControl.Right, yearControl.Top, yearMarkSize.Width, yearControl.Height);

			this.BasePanel.Year = new DateLabelInfo(yearLabel, yearMarkBounds);

			return yearMarkBounds.Right;
		}

		/// <summary>
		/// 月の配置のレイアウト
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="offsetX">offsetX</param>
		/// <returns>次に描画可能なオフセット位置。</returns>
		private int LayoutMonth(Graphics g, int offsetX)
		{
			string dummyText = "99";
			string yearLabel = (this.DisplaySlash) ? "/" : this.MonthLabel + " ";

			TextFormatFlags flags = TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
			// In slash mode the month label becomes a space when month is the last shown part
			// (YearMonth and Month).
			if (this.DisplaySlash)
			{
				if (this.DisplayStyle == DateDisplayStyle.YearMonth || this.DisplayStyle == DateDisplayStyle.Month)
				{
					yearLabel = " ";
				}
			}

			Size monthInputSize = TextRenderer.MeasureText(g, dummyText, this.Font, this.Size, flags);
			Size monthMarkSize = TextRenderer.MeasureText(g, yearLabel, this.Font, this.Size, flags);

			this.TextMonth.Top = (this.BasePanel.Height - this.Font.Height) / 2;
			this.TextMonth.Left = offsetX;
			this.TextMonth.Size = new Size(monthInputSize.Width, this.Font.Height);

			Rectangle yearMarkBounds = new Rectangle(this.TextMonth.Right, this.TextMonth.Top, monthMarkSize.Width, this.TextMonth.Height);
			this.BasePanel.Month = new DateLabelInfo(yearLabel, yearMarkBounds);

			return yearMarkBounds.Right;
		}

		/// <summary>
		/// 日の配置のレイアウト
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="offsetX">offsetX</param>
		/// <returns>次に描画可能なオフセット位置。</returns>
		private int LayoutDay(Graphics g, int offsetX)
		{
			string dummyText = "99";
			// Day is always last, so slash mode gives it a space instead of "/".
			string yearLabel = (this.DisplaySlash) ? " " : this.DayLabel + " ";

			TextFormatFlags flags = TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;

			Size monthInputSize = TextRenderer.MeasureText(g, dummyText, this.Font, this.Size, flags);
			Size monthMarkSize = TextRenderer.MeasureText(g, yearLabel, this.Font, this.Size, flags);

			this.TextDay.Top = (this.BasePanel.Height - this.Font.Height) / 2;
			this.TextDay.Left = offsetX;
			this.TextDay.Size = new Size(monthInputSize.Width, this.Font.Height);

			Rectangle yearMarkBounds = new Rectangle(this.TextDay.Right, this.TextDay.Top, monthMarkSize.Width, this.TextDay.Height);
			this.BasePanel.Day = new DateLabelInfo(yearLabel, yearMarkBounds);

			return yearMarkBounds.Right;
		}

		/// <summary>
		/// ドロップダウンボタンの配置
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="offsetX">offsetX</param>
		/// <returns>次に描画可能なオフセット位置。</returns>
		private int LayoutDropdownButton(Graphics g, int offsetX)
		{
			// 非表示
			if (!this.ShowCalendar || (!this.DirectInput && !this.ReadOnlyButtonVisble))
			{
				return offsetX;
			}

			this.DropDownButton.Width = ControlSizeUnit.DropDownButtonWidth;
			this.DropDownButton.Top = 0;
			this.DropDownButton.Height = this.BasePanel.Height;

			// With auto width the button follows the last label; otherwise it is pinned to
			// BasePanel's right edge, as the hit test in PerformActionOnClick expects.
			if (this.AutoTextSize && this.MaxTextLength == 0)
			{
				this.DropDownButton.Left = offsetX;
			}
			else
			{
				this.DropDownButton.Left = this.BasePanel.Width - this.DropDownButton.Width;
			}

			return this.DropDownButton.Right + 2;
		}

		private void ChangeBackColorOfChildControls(Color color)
		{
			foreach (Control control in GetAllControl(this))
			{
				control.BackColor = color;
			}
		}

		private void ChangeForeColorOfChildControls(Color color)
		{
			foreach (Control control in GetAllControl(this))
			{
				control.ForeColor = color;
			}
		}

		/// <summary>
		/// Returns every descendant depth-first, not including top itself.
		/// </summary>
		private Control[] GetAllControl(Control top)
		{
			List<Control> all = new List<Control>();

			foreach (Control child in top.Controls)
			{
				all.Add(child);
				all.AddRange(this.GetAllControl(child));
			}
			return all.ToArray();
		}

		/// <summary>
		/// 入力完了後、補正処理を行う日付部分。
		/// </summary>
		/// <param name="sender">呼出し元。</param>
		private void CompleteDate(object sender)
		{
			FixDateEventArgs args = null;
			// FixInputDate handlers are consulted only when a date is entered. Otherwise, or with
			// no handlers, args stays null and the normal FixDateWithPopup path runs.
			if (!this.AllowEmpty || this.CheckInput.Checked)
			{
				// 外側で補正したがっているときは、処理を起動する。
				if (this.FixInputDate != null)
				{
					// 初期化
					int currentEra = this.CurrentInputEra;
					// The candidate parts start from m_Date: year in the current calendar (era
					// year in Wareki), plus the stored month and day.
					int year = this.m_Calendar.GetYearEx(this.TempDateTime);
					int month = this.m_Date.Month;
					int day = this.m_Date.Day;

					// m_InputDate is first filled from the stored date, so parts the user leaves
					// empty compare as unchanged later.
					if (this.CalendarStyle == CalendarStyle.Wareki)
					{
						// 和暦から西暦へ変換する。
						this.m_InputDate.Year = this.ConvertSerirekiYear(year, currentEra);
					}
					else
					{
						this.m_InputDate.Year = year;
					}
					this.m_InputDate.Month = month;
					this.m_InputDate.Day = day;

					// A typed year wins over the stored one; 0 means the field is empty.
					if (0 < this.CurrentInputYear)
					{
						year = this.CurrentInputYear;
					}

					if (this.CalendarStyle == CalendarStyle.Wareki)
					{
						// An empty year after SwitchCalendarStyleToWareki means the user typed an
						// era letter but no year, so the cached era text is restored and the
						// stored date's era is used for conversion.
						if (this.CurrentInputYear == 0 && !string.IsNullOrEmpty(this.GengoTextCache))
						{
							this.TextGengo.Text = this.GengoTextCache;
							currentEra = this.CurrentInputEra;
						}

						// 和暦から西暦へ変換する。
						year = this.ConvertSerirekiYear(year, currentEra);
					}

					this.m_InputDate.Year = year;
					this.GengoTextCache = null;

					// 月
					if (this.TextMonth.Text != string.Empty)
					{
						// The raw month goes to m_InputDate, while the value handed to handlers is
						// only kept within 1..12 (13 becomes 12); month text "0" leaves the stored
						// month.
						int newMonth = int.Parse(this.TextMonth.Text);
						if (0 < newMonth)
						{
							this.m_InputDate.Month = newMonth;
						}

						if (1 <= newMonth && newMonth <= 12)
						{
							month = newMonth;
						}
						else if (12 < newMonth)
						{
							month = 12;
						}
					}

					// 日
					if (this.TextDay.Text != string.Empty)
					{
						// Same rule for the day, kept within 1..31 and not checked against the
						// month; handlers must do any finer check.
						int newDay = int.Parse(this.TextDay.Text);
						if (0 < newDay)
						{
							this.m_InputDate.Day = newDay;
						}

						if (1 <= newDay && newDay <= 31)
						{
							day = newDay;
						}
						else if (31 < newDay)
						{
							day = 31;
						}
					}

					// 抜けた先のフォーカスを定める。
					DateItemType nextFocusType = DateItemType.None;
					// Handlers learn which part was left, so they can decide where focus should
					// go; any other sender gives None.
					if (sender == this.TextDoubleYear || sender == this.TextYear || sender == this.TextGengo)
					{
						nextFocusType = DateItemType.Year;
					}
					else if (sender == this.TextMonth)
					{
						nextFocusType = DateItemType.Month;
					}
					else if (sender == this.TextDay)
					{
						nextFocusType = DateItemType.Day;
					}

					// イベント引数
					args = new FixDateEventArgs(year, month, day, nextFocusType);

					// Handlers may rewrite the date through args, mark it dirty, supply popup text
					// or suppress the popup.
					this.FixInputDate(this, args);
				}
			}

			IntDate original = this.m_Date;

			// A dirty result is stored as given, without GetFixedDate's clamping or the IntDate
			// setter's checks; the popup appears only when it differs from the raw input and was
			// not suppressed.
			if (args != null && args.IsDirty)
			{
				this.m_Date = args.FixedDate;
				if (!args.PopupSuppression && this.CheckInputDateCorrected())
				{
					//ユーザー入力契機のポップアップではない
					this.m_PopupByUserOperation = false;

					// アプリケーション利用設定で通知方法を振り分ける
					if (this.ShowPopupInternal)
					{
						this.ShowPopup(args.PopupText);
					}
					else if (this.InputDateCorrected != null)
					{
						this.InputDateCorrected(this, new InputDateCorrectedEventArgs(args.PopupText));
					}

					//ユーザー入力契機のポップアップに戻す
					this.m_PopupByUserOperation = true;
				}

				this.DisplayDate();
			}
			else
			{
				this.FixDateWithPopup();
			}

			// DateChanged is raised once for the whole completion, and only if the stored date
			// moved.
			if (this.m_Date != original)
			{
				this.OnDateChanged(EventArgs.Empty);
			}
		}

		private bool ValidateDisplayStyle(IntDate date, DateDisplayStyle displayStyle)
		{
			// Allowed shapes: day 0 and month 0 only for Year style; day 0 with a month is
			// rejected for styles that show a day; any value with a day fits every style.
			if (date.Day == 0)
			{
				// 月日ともに未入力状態の場合、
				if (date.Month == 0)
				{
					// 年表示の場合のみ許容できる
					return (displayStyle == DateDisplayStyle.Year);
				}

				// 日のみ未入力状態の場合、
				if (displayStyle == DateDisplayStyle.YearMonthDay || displayStyle == DateDisplayStyle.MonthDay)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Keeps only the parts the style shows, packed as year * 10000 + month * 100 + day. For
		/// MonthDay with month 3 and day 15 the value is 315.
		/// </summary>
		internal int GetDisplayValue()
		{
			// 表示している構成物を使い、表示用の値を組み立てる
			int displayYear = 0;
			int displayMonth = 0;
			int displayDay = 0;

			switch (this.DisplayStyle)
			{
				case DateDisplayStyle.YearMonthDay:
					displayYear = this.m_Date.Year * 10000;
					displayMonth = this.m_Date.Month * 100;
					displayDay = this.m_Date.Day;
					break;
				case DateDisplayStyle.YearMonth:
					displayYear = this.m_Date.Year * 10000;
					displayMonth = this.m_Date.Month * 100;
					break;
				case DateDisplayStyle.MonthDay:
					displayMonth = this.m_Date.Month * 100;
					displayDay = this.m_Date.Day;
					break;
				case DateDisplayStyle.Month:
					displayMonth = this.m_Date.Month * 100;
					break;
				case DateDisplayStyle.Year:
					displayYear = this.m_Date.Year * 10000;
					break;
			}

			return (displayYear + displayMonth + displayDay);
		}

		#region カレンダー

		private void ShowCalendarDialog(bool clientCall)
		{
			// PerformDropDown passes true to bypass ShowCalendar, but a hidden or disabled
			// drop-down button still blocks the calendar.
			if (!clientCall && !this.m_ShowCalendar)
			{
				return;
			}

			if (!this.DropDownButton.Visible || !this.DropDownButton.Enabled)
			{
				return;
			}

			// カレンダーが未生成であれば生成する。
			if (this.Calendar == null)
			{
				// The form is created once and reused; closing only hides it (see
				// Calendar_FormClosing).
				this.Calendar = new TormetoCalendar();

				// 所有者を設定する。
				if (this.OwnerForm != null)
				{
					this.Calendar.Owner = this.OwnerForm;
				}

				// フォント指定を引き継ぐ
				this.Calendar.Font = this.Font;

				// イベントを登録する。
				this.Calendar.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Calendar_FormClosing);
				this.Calendar.Deactivate += new EventHandler(this.Calendar_Deactivate);
			}

			// 表示する。
			Rectangle clientRectangle = this.RectangleToScreen(this.ClientRectangle);
			this.Calendar.PanelCalendarStyle = this.CalendarStyle;
			this.Calendar.StartPosition = FormStartPosition.Manual;
			this.Calendar.Location = new Point(clientRectangle.Left, clientRectangle.Bottom);
			// With two-digit years the selectable window is the overlap of 1980-01-01..2079-12-31
			// and InputMinDate..InputMaxDate. A maximum later than 2079 keeps 2079-12-31; an
			// earlier one is taken part by part (year, then month, then day).
			if (this.AllowCentury)
			{
				int maxYear = TormetoDate.SeirekiMaxYearForDobuleDigit;
				int maxMonth = 12;
				int maxDay = 31;
				if (this.InputMaxDate.Year < maxYear)
				{
					maxYear = this.InputMaxDate.Year;
				}

				if (this.InputMaxDate.Year == maxYear)
				{
					if (this.InputMaxDate.Month < maxMonth)
					{
						maxMonth = this.InputMaxDate.Month;
					}
				}

				if (this.InputMaxDate.Year == maxYear)
				{
					if (this.InputMaxDate.Month == maxMonth)
					{
						if (this.InputMaxDate.Day < maxDay)
						{
							maxDay = this.InputMaxDate.Day;
						}
					}
				}

				this.Calendar.MaxLimitDate = new DateTime(maxYear, maxMonth, maxDay);

				int minYear = TormetoDate.SeirekiMinYearForDobuleDigit;
				int minMonth = 1;
				int minDay = 1;
				if (minYear < this.InputMinDate.Year)
				{
					minYear = this.InputMinDate.Year;
				}

				if (this.InputMinDate.Year == minYear)
				{
					if (minMonth < this.InputMinDate.Month)
					{
						minMonth = this.InputMinDate.Month;
					}
				}

				if (this.InputMinDate.Year == minYear)
				{
					if (this.InputMinDate.Month == minMonth)
					{
						if (minDay < this.InputMinDate.Day)
						{
							minDay = this.InputMinDate.Day;
						}
					}
				}

				this.Calendar.MinimumLimitDate = new DateTime(minYear, minMonth, minDay);
			}
			else
			{
				// Without two-digit years the calendar limits are simply the input range.
				this.Calendar.MaxLimitDate = (DateTime)this.InputMaxDate;
				this.Calendar.MinimumLimitDate = (DateTime)this.InputMinDate;
			}

			// 入力途中の値を補正しておく。
			// 補正しないと、選択日付が不正な値を拾う
			this.FixDateWithPopup();

			// 未入力の場合は当日を選択する。
			this.Calendar.SelectedDateTime = (!this.CheckInput.Checked || (IntDate)0 == this.m_Date) ? DateTime.Today : (DateTime)this.m_Date;

			// An entry with no date opens on today; the selected date is clamped into the limits
			// so it is always selectable.
			if (this.Calendar.SelectedDateTime.CompareTo(this.Calendar.MinimumLimitDate) < 0)
			{
				this.Calendar.SelectedDateTime = this.Calendar.MinimumLimitDate;
			}
			else if (this.Calendar.SelectedDateTime.CompareTo(this.Calendar.MaxLimitDate) > 0)
			{
				this.Calendar.SelectedDateTime = this.Calendar.MaxLimitDate;
			}

			// 休日設定
			this.Calendar.HolidayCollection = this.m_Holidays;

			// Shown modeless and owned by this control; an already visible calendar is only
			// activated again.
			if (!this.Calendar.Visible)
			{
				this.Cursor = Cursors.WaitCursor;
				this.Calendar.Show(this);
				this.Cursor = Cursors.Default;
			}
			else
			{
				this.Calendar.Activate();
			}
		}

		private void Calendar_Deactivate(object sender, EventArgs e)
		{
			// Clicking away from the calendar hides it through the timer tick.
			this.m_CalendarTimer.Start();

			// If the drop-down was opened by a click while focus was held back, focus returns
			// asynchronously now that the calendar is gone.
			if (this.m_PriventSetFocus)
			{
				this.m_PriventSetFocus = false;
				this.SetFirstFocus();
			}
			else if (this.m_NeedFocusOnCalendarClosing)
			{
				this.m_NeedFocusOnCalendarClosing = false;
				this.SetFirstFocusSync();
			}
		}

		private void CalendarTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first so the tick runs once per Start; the owner form is activated before
			// hiding so focus does not move to another application.
			this.m_CalendarTimer.Stop();

			if (this.Calendar.Owner != null)
			{
				this.Calendar.Owner.Activate();
			}

			this.Calendar.Hide();
		}

		/// <summary>
		/// Dates picked in the calendar go through the same FixInputDate handlers as typed input,
		/// with no field named.
		/// </summary>
		private void FireFixInputDatebyCalender(int year, int month, int day)
		{
			var args = new FixDateEventArgs(year, month, day, DateItemType.None);
			if (this.FixInputDate != null)
			{
				this.FixInputDate(this, args);
			}
			// newDate is the picked date packed as year * 10000 + month * 100 + day, the value
			// stored when no handler marks the args dirty.
			IntDate newDate = (IntDate) (year * 10000 + month * 100 + day);

			if (args != null && args.IsDirty)
			{
				// The correction notice is shown only when a handler changed the picked date and
				// did not suppress the popup.
				if (!args.PopupSuppression && args.FixedDate != newDate)
				{
					//ユーザー入力契機のポップアップではない
					this.m_PopupByUserOperation = false;

					// アプリケーション利用設定で通知方法を振り分ける
					if (this.ShowPopupInternal)
					{
						this.ShowPopup(args.PopupText);
					}
					else if (this.InputDateCorrected != null)
					{
						this.InputDateCorrected(this, new InputDateCorrectedEventArgs(args.PopupText));
					}

					//ユーザー入力契機のポップアップに戻す
					this.m_PopupByUserOperation = true;
				}
				// Goes through the Date setter, which throws TormetoArgumentException when the
				// date lies outside InputMinDate..InputMaxDate.
				this.Date = (DateTime)args.FixedDate;
			}
			else
			{
				// Without handler changes, the picked date goes through the Date setter, which
				// also re-checks the box.
				this.Date = (DateTime)newDate;
			}
		}

		private void Calendar_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A user close only hides the form and cancels the close, so the same instance is
			// reused next time.
			TormetoCalendar calendar = (TormetoCalendar)sender;
			if (e.CloseReason == CloseReason.UserClosing)
			{
				// 選択不備で閉じる可能性があるので、
				// 閉じずに隠す。
				calendar.Hide();
				e.Cancel = true;

				// 選択された日付を採用する（その前に補正する）
				if (this.Calendar.DialogResult == DialogResult.OK)
				{
					IntDate selectedDate = (IntDate)this.Calendar.SelectedDateTime;
					this.FireFixInputDatebyCalender(selectedDate.Year, selectedDate.Month, selectedDate.Day);
				}
			}
			else if (e.CloseReason == CloseReason.FormOwnerClosing)
			{
				// 所有者が閉じる場合は何もしない
				return;
			}

			// Focus is returned here as in Calendar_Deactivate, for closes that arrive without a
			// deactivation.
			if (this.m_PriventSetFocus)
			{
				this.m_PriventSetFocus = false;
				this.SetFirstFocus();
			}
			else if (this.m_NeedFocusOnCalendarClosing)
			{
				this.m_NeedFocusOnCalendarClosing = false;
				this.SetFirstFocusSync();
			}

			// After an accepted pick, FocusNextControl moves focus on to the next control on the
			// form.
			if (this.Calendar.DialogResult == DialogResult.OK && this.FocusNextControl)
			{
				ControlTool.SelectNextControl(this, true);
			}
		}

		#endregion

		#region ポップアップ関係

		/// <summary>
		/// ユーザー入力契機のポップアップかどうか
		/// </summary>
		internal bool PopupByUserOperation
		{
			get { return this.m_PopupByUserOperation; }
		}

		/// <summary>
		/// ユーザー操作により、日付が補正された場合に表示するポップアップを可能にする。
		/// </summary>
		public void ShowPopup()
		{
			ShowPopup(string.Empty);
		}

		/// <summary>
		/// ユーザー操作により、日付が補正された場合に表示するポップアップを可能にする。
		/// </summary>
		public void ShowPopup(string popupText)
		{
			// ユーザー入力契機の場合は表示しない
			if (m_PopupByUserOperation)
			{
				return;
			}

			if (this.m_IsPopupShown)
			{
				this.HidePopup();
			}

			// Active and IsBalloon are toggled off and on before each showing, and the title is
			// set every time.
			this.ToolTip.Active = false;
			this.ToolTip.Active = true;
			this.ToolTip.IsBalloon = false;
			this.ToolTip.IsBalloon = true;
			this.ToolTip.ToolTipTitle = "日付の補正";

			string popupTextBuffer = string.Empty;

			// Without custom text the message names the corrected parts, built by
			// GetCorrectedInputDateElement from m_InputDate.
			if (string.IsNullOrEmpty(popupText))
			{
				StringBuilder text = new StringBuilder();
				text.Append("入力可能な範囲外の日付が入力されたため、");
				text.AppendFormat("{0}が補正されました", this.GetCorrectedInputDateElement());

				popupTextBuffer = text.ToString();
			}
			else
			{
				popupTextBuffer = popupText;
			}

			// The balloon points at the horizontal centre just below BasePanel.
			this.ToolTip.Show(popupTextBuffer, this, this.Width / 2, this.BasePanel.Bottom);

			// The raw input is cleared after showing, so the next comparison starts fresh.
			this.m_InputDate.Clear();
		}

		/// <summary>
		/// ポップアップする必要性を確認する。
		/// </summary>
		/// <returns>入力が補正された場合は真</returns>
		private bool CheckInputDateCorrected()
		{
			// No date entered means nothing to report.
			if (this.AllowEmpty && !this.CheckInput.Checked)
			{
				return false;
			}

			// Both sides are compared in yyyymmdd packing; equal values mean nothing was clamped.
			// Example: day 31 typed in a 30-day month stores day 30 while m_InputDate.Day stays
			// 31, so the packed values differ.
			if ((int)this.m_Date == this.m_InputDate.ToInt())
			{
				return false;
			}

			// 表示方式にあった要素に関する補正有無を判定する。
			switch (this.DisplayStyle)
			{
				case DateDisplayStyle.YearMonthDay:
					if (this.IsInputYearCorrected() || this.IsInputMonthCorrected() || this.IsInputDayCorrected())
					{
						return true;
					}
					break;
				case DateDisplayStyle.YearMonth:
					if (this.IsInputYearCorrected() || this.IsInputMonthCorrected())
					{
						return true;
					}
					break;
				case DateDisplayStyle.MonthDay:
					if (this.IsInputMonthCorrected() || this.IsInputDayCorrected())
					{
						return true;
					}
					break;
				case DateDisplayStyle.Month:
					if (this.IsInputMonthCorrected())
					{
						return true;
					}
					break;
				case DateDisplayStyle.Year:
					if (this.IsInputYearCorrected())
					{
						return true;
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// 年の入力補正を判定する。
		/// </summary>
		/// <returns>年が補正された場合は真</returns>
		private bool IsInputYearCorrected()
		{
			// A disabled part cannot be typed, so it never counts as corrected.
			if (!this.YearEnabled)
			{
				return false;
			}

			return !(this.m_Date.Year == this.m_InputDate.Year);
		}

		/// <summary>
		/// 月の入力補正を判定する。
		/// </summary>
		/// <returns>月が補正された場合は真</returns>
		private bool IsInputMonthCorrected()
		{
			if (!this.MonthEnabled)
			{
				return false;
			}

			return !(this.m_Date.Month == this.m_InputDate.Month);
		}

		/// <summary>
		/// 日の入力補正を判定する。
		/// </summary>
		/// <returns>日が補正された場合は真</returns>
		private bool IsInputDayCorrected()
		{
			if (!this.DayEnabled)
			{
				return false;
			}

			return !(this.m_Date.Day == this.m_InputDate.Day);
		}

		/// <summary>
		/// 入力日付で補正された要素を返す。
		/// </summary>
		/// <returns>補正された要素を表す文字列</returns>
		private string GetCorrectedInputDateElement()
		{
			// Builds the part names in year, month, day order, each bracketed; month is left out
			// only in Year style.
			StringBuilder text = new StringBuilder();

			// 年の補正を判定する。
			if (this.IsInputYearCorrected())
			{
				if (this.DisplayStyle == DateDisplayStyle.YearMonthDay ||
					this.DisplayStyle == DateDisplayStyle.YearMonth || this.DisplayStyle == DateDisplayStyle.Year)
				{
					text.Append("「年」");
				}
			}

			// 月の補正を判定する。
			if (this.IsInputMonthCorrected() && this.DisplayStyle != DateDisplayStyle.Year)
			{
				text.Append("「月」");
			}

			// 日の補正を判定する。
			if (this.IsInputDayCorrected())
			{
				if (this.DisplayStyle == DateDisplayStyle.YearMonthDay || this.DisplayStyle == DateDisplayStyle.MonthDay)
				{
					text.Append("「日」");
				}
			}

			return text.ToString();
		}

		/// <summary>
		/// 表示中のポップアップを隠す。
		/// </summary>
		private void HidePopup()
		{
			// The tooltip is touched only while the control is alive; the counters and flags reset
			// in every case.
			if (!this.IsDisposed)
			{
				this.ToolTip.Hide(this);
				this.ToolTip.Active = false;
				this.Timer.Stop();
			}

			this.m_PopupElapsedTime = 0;
			this.m_IsPopupShown = false;
			this.m_PopupByUserOperation = false;
		}

		/// <summary>
		/// タイマーイベントハンドラ
		/// </summary>
		/// <param name="sender">呼出し先オブジェクト</param>
		/// <param name="e">イベント発生パラメータ</param>
		private void Timer_Tick(object sender, EventArgs e)
		{
			// 指定した時間以上経過していればポップアップを消す
			this.m_PopupElapsedTime += this.Timer.Interval;
			if (this.ToolTip.AutoPopDelay <= this.m_PopupElapsedTime)
			{
				this.HidePopup();
			}
		}

		/// <summary>
		/// ポップアップの描画時に、ポップアップ中時間を管理するための
		/// タイマーを開始する。
		/// </summary>
		/// <param name="sender">呼出し先オブジェクト</param>
		/// <param name="e">イベント発生パラメータ</param>
		private void ToolTip_Popup(object sender, PopupEventArgs e)
		{
			// ポップアップ表示
			this.Timer.Start();
			this.m_IsPopupShown = true;
		}

		#endregion

		#region 暦（西暦和暦）切り替え

		/// <summary>
		/// この環境で 暦切り替えが有効かどうか。
		/// </summary>
		private bool CalendarStyleSwitchEnabled
		{
			get
			{
				// Switching needs the global ControlSettings flag, a visible and editable era, no
				// two-digit years and direct input; every key path checks this before toggling.
				if (!ControlSettings.CalendarStyleSwitchEnabled)
				{
					return false;
				}

				// 元号を表示状態でなければ不可。
				if (!this.GengoVisible)
				{
					return false;
				}

				// 編集可能ではなければ不可。
				if (!this.GengoEnabled)
				{
					return false;
				}

				// 西暦下二桁入力の場合は不可。
				if (this.AllowCentury)
				{
					return false;
				}

				if (!this.DirectInput)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// LostFocus時の戻して良い暦。
		/// </summary>
		private CalendarStyle? CalendarStyleCache { get; set; }

		/// <summary>
		/// 和暦入力中の元号テキストキャッシュ
		/// </summary>
		private string GengoTextCache { get; set; }

		/// <summary>
		/// After the switch, the year text is selected in Western form and focus goes to the era
		/// field in era form.
		/// </summary>
		private void SwitchCalendarStyle()
		{
			this.SwitchCalendarStyleCore();

			switch (this.CalendarStyle)
			{
				case CalendarStyle.Seireki:
					this.TextYear.SelectAll();
					break;
				case CalendarStyle.Wareki:
					this.TextGengo.Select();
					break;
			}
		}

		private void SwitchCalendarStyleToWareki(string gengoText)
		{
			// An era letter switches only from Western form; in era form it is handled by the
			// era-text path of TextYear_KeyDown.
			if (this.CalendarStyle != CalendarStyle.Seireki)
			{
				return;
			}

			this.SwitchCalendarStyleCore();

			// 切り替え後の元号が指定された元号と異なる場合は、
			// 元号を退避して、指定された元号で上書きする
			if (this.TextGengo.Text != gengoText)
			{
				// 元号を退避
				this.GengoTextCache = this.TextGengo.Text;

				this.TextGengo.Text = gengoText;

				// 年もクリアする。
				this.TextYear.Text = string.Empty;
			}

			this.TextYear.SelectAll();
		}

		private void SwitchCalendarStyleCore()
		{
			if (!this.CalendarStyleSwitchEnabled)
			{
				return;
			}

			// 暦の切り換えを行う時は、一応入力済みの内容を補正しておく。
			this.Complete();

			var eventargs = new CalendarStyleSwitchedEventArgs();
			// The size is captured before switching, since the relayout of the new style may
			// resize the control.
			eventargs.SizeCache = this.Size;

			// The cache makes each switch a toggle: the first call stores the original style and
			// flips it, and the next call (a second keystroke or ChangeBackCalendarStyle on leave)
			// restores it and clears the cache.
			if (this.CalendarStyleCache != null)
			{
				// LostFocus で戻された場合は戻す
				this.CalendarStyle = this.CalendarStyleCache.Value;
				this.CalendarStyleCache = null;
			}
			else
			{
				// ユーザー操作により切り替えた場合は、記憶しておく。
				this.CalendarStyleCache = this.CalendarStyle;

				// 切り替える。
				this.CalendarStyle = (this.CalendarStyle == CalendarStyle.Seireki
					? CalendarStyle.Wareki : CalendarStyle.Seireki);
			}

			if (this.CalendarStyleSwitched != null)
			{
				this.CalendarStyleSwitched(this, eventargs);
			}
		}

		private void ChangeBackCalendarStyle()
		{
			// LostFocus時に処理
			if (this.CalendarStyleCache != null)
			{
				this.SwitchCalendarStyleCore();
			}
		}

		#endregion

		#endregion

		#region フィールド

		/// <summary>
		/// The child fields and helpers created in InitializeComponent and the constructor.
		/// </summary>
		private TormetoNumberBox TextYear;
		private TormetoNumberBox TextMonth;
		private TormetoNumberBox TextDay;
		private TormetoCheckBox CheckInput;
		private DoubleDigitYear TextDoubleYear;
		private DatePanel BasePanel;
		private TormetoTextBox TextGengo;
		private TormetoCalendar Calendar;
		private DropDownButtonLabel DropDownButton;
		private Button DropDownButtonDummy;
		private ToolTip ToolTip;
		private System.Windows.Forms.Timer Timer;
		private System.ComponentModel.Container components;

		private bool m_ReadOnlyButtonVisble;
		private bool m_EmptyIfDisabled;
		private DateDisplayStyle m_DisplayStyle;
		private CalendarStyle m_CalendarStyle;
		private bool m_AllowEmpty;
		private bool m_AllowCentury;
		private bool m_DisplaySlash;
		private int m_MaxTextLength;
		private BEHolidayCollection m_Holidays;
		private ControlSizeUnit m_SizeUnit;
		private bool m_SuppressF8Key;
		private bool m_NeedFocusOnCalendarClosing;
		private Keys m_LastProcessKey;
		/// <summary>
		/// Set only inside ChangeInputCheckedWithoutEvent.
		/// </summary>
		private bool m_SuspendDateChangedEvent;
		/// <summary>
		/// While true, queued and synchronous focus changes do nothing; set when the drop-down
		/// opens and cleared when the calendar deactivates or closes.
		/// </summary>
		private bool m_PriventSetFocus;
		private bool m_IsPopupShown;
		private int m_PopupElapsedTime;
		/// <summary>
		/// Guards ShowPopup: true blocks the balloon, and the correction paths lower it only around
		/// their own call.
		/// </summary>
		private bool m_PopupByUserOperation;

		private bool m_AutoTextSize = true;
		private bool m_DirectInput = true;
		private bool m_GengoVisible = true;
		private bool m_GengoEnabled = true;
		private bool m_YearEnabled = true;
		private bool m_MonthEnabled = true;
		private bool m_DayEnabled = true;
		/// <summary>
		/// The committed date: 0 means none, and month or day 0 mean a year-only or year-month
		/// value. It is kept while the check box is cleared.
		/// </summary>
		private IntDate m_Date = IntDate.Today;
		private IntDate m_InputMinDate = SupportMinDate;
		private IntDate m_InputMaxDate = SupportMaxDate;
		private DateItemType m_FirstFocusItem = DateItemType.None;
		/// <summary>
		/// Replaced by InitSettings whenever CalendarStyle changes; used for all year, month and
		/// day display conversions.
		/// </summary>
		private System.Globalization.Calendar m_Calendar = new GregorianCalendar();
		private bool m_ShowCalendar = true;
		private BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
		private string m_YearLabel = "年";
		private string m_MonthLabel = "月";
		private string m_DayLabel = "日";
		private bool m_FocusNextControl = true;
		/// <summary>
		/// Created outside the components container; its 1 ms tick hides the calendar after
		/// deactivation.
		/// </summary>
		private System.Windows.Forms.Timer m_CalendarTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Raw typed values, before clamping, used only to detect and describe corrections.
		/// </summary>
		private InputDate m_InputDate = new InputDate();

		#endregion

		#region 宣言

		/// <summary>
		/// 入力された日付
		/// </summary>
		private class InputDate
		{
			/// <summary>
			/// 入力した年
			/// </summary>
			public int Year
			{
				get { return this.m_inputYear; }
				set { this.m_inputYear = value; }
			}
			private int m_inputYear = 0;

			/// <summary>
			/// 入力した月
			/// </summary>
			public int Month
			{
				get { return this.m_inputMonth; }
				set { this.m_inputMonth = value; }
			}
			private int m_inputMonth = 0;

			/// <summary>
			/// 入力した日
			/// </summary>
			public int Day
			{
				get { return this.m_inputDay; }
				set { this.m_inputDay = value; }
			}
			private int m_inputDay = 0;

			public void Clear()
			{
				this.Year = 0;
				this.Month = 0;
				this.Day = 0;
			}

			public int ToInt()
			{
				// Packs the parts without validation, for comparison only: Year 2000, Month 13,
				// Day 40 gives 20001340.
				return this.Year * 10000 + this.Month * 100 + this.Day;
			}
		}

		/// <summary>
		/// サポートする西暦の最小値です。
		/// </summary>
		private static readonly int SeirekiMinYear = WarekiDateInfo.Instance.MinYear;

		/// <summary>
		/// サポートする西暦の最大値です。
		/// </summary>
		private static readonly int SeirekiMaxYear = WarekiDateInfo.Instance.MaxYear;

		/// <summary>
		/// サポートする日付の最小値
		/// </summary>
		public static readonly IntDate SupportMinDate = (IntDate)WarekiDateInfo.Instance.MinDate;

		/// <summary>
		/// サポートする日付の最大値
		/// </summary>
		public static readonly IntDate SupportMaxDate = (IntDate)WarekiDateInfo.Instance.MaxDate;

		#endregion

		#endregion
	}
}
