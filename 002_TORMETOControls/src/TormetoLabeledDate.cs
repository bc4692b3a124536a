/*
 * Combines a caption label, a date entry control and an optional check box into one composite
 * control, and passes most date, calendar and range properties straight on to the inner date
 * control. Layout is computed by UpdateLayout, which property setters and load, font and size
 * changes all call. It does nothing until the handle exists and a ControlSizeUnit has been
 * created. With AutoTextSize on, it places the check box at the origin, the label after it and the
 * date beside or below the label, then sizes the whole control to fit and fits the help button
 * inside the label. The check box and help button are created when switched on and disposed when
 * switched off. Events from the inner controls are raised again with this control as the sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 和暦、西暦対応の入力、表示を行えるコントロールです。<para />
    /// テキストボックスの前面にラベルを表示することが出来ます。<para />
    /// チェックボックスで選択状態‐非選択状態の切り替えをおこなうことができます。
    /// </summary>
    [ToolboxBitmap(typeof(DateTimePicker))]  // DateTimePickerのBitmapを代用
    public class TormetoLabeledDate : UserControl
    {
        /// <summary>
        /// autoTextSizeプロパティの値
        /// </summary>
        private bool m_AutoTextSize = true;

        /// <summary>
        /// コントロールのサイズ単位
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        #region CheckVisibleプロパティで公開しているフィールド

        /// <summary>
        /// ラベルの配置を内容の上に変更するかどうか。
        /// </summary>
        private bool m_LabelTopAlign;

        /// <summary>
        /// チェックボックスを表示するかどうか
        /// </summary>
        private bool m_CheckVisible;

        #endregion

        #region Checkedプロパティで公開しているフィールド

        /// <summary>
        /// チェックボックスコントロール
        /// </summary>
        private TormetoCheckBox CheckInput;

        #endregion

        #region Checkedプロパティで公開しているフィールド

        /// <summary>
        /// チェックボックスのチェック状態
        /// </summary>
        private bool m_Checked;

        #endregion

        #region ErrorEnabledプロパティで公開しているフィールド

        /// <summary>
        /// エラー設定
        /// </summary>
        private bool m_ErrorEnabled;

        /// <summary>
        /// エラーアイコン
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();

        /// <summary>
        /// エラーテキスト
        /// </summary>
        private string m_ErrorText = string.Empty;

        #endregion

        #region HelpEnabledプロパティで公開しているフィールド

        /// <summary>
        /// ヘルプボタン設定
        /// </summary>
        private bool m_HelpEnabled;

        /// <summary>
        /// ヘルプボタンコントロール
        /// </summary>
        private TormetoHelpButton m_HelpButton;

        /// <summary>
        /// ヘルプ文書Id
        /// </summary>
        private string m_HelpContentsId = string.Empty;

        #endregion

        #region ClientProcessプロパティで公開しているフィールド

        /// <summary>
        /// クライアントプロセス
        /// </summary>
        private IClientProcess m_ClientProcess;

        #endregion

        #region コンポーネント

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 見出しラベル
        /// </summary>
        private TormetoLabel LabelTitle;

        /// <summary>
        /// 日付入力コントロール
        /// </summary>
        private TormetoDate DateInput;

        #endregion

        /// <summary>
        /// TormetoLabeledDate のコンストラクタです。
        /// </summary>
        public TormetoLabeledDate()
        {
            // Builds the label and date children first, because the lines that follow dereference
            // LabelTitle.
            this.InitializeComponent();

            // Label colours, border and gradient come from the shared DefaultLabelStyle rather
            // than from designer values, so every instance starts with the same caption look.
            this.LabelTitle.ForeColor = DefaultLabelStyle.ForeColor;
            this.LabelTitle.BackColor = DefaultLabelStyle.BackColor;
            this.LabelTitle.BorderStyle = DefaultLabelStyle.BorderStyle;
            this.LabelTitle.GradientMode = DefaultLabelStyle.GradientMode;
            // LabelTopAlign still holds its field default of false here, so the label starts in
            // the side-by-side arrangement; the LabelTopAlign setter keeps the two in step
            // afterwards.
            this.LabelTitle.TopAlign = this.LabelTopAlign;
            // A zero margin matches the DefaultValue declared on the Margin property, so the
            // designer has nothing to serialize for it.
            this.Margin = new Padding();
        }

        #region PCA配置

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうか<para />
        /// falseの場合は、Height変更が無視されます。
        /// </summary>
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [Category("PCA配置")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return this.m_AutoTextSize; }
            set
            {
                // The guard skips the layout pass when nothing changes; otherwise both children
                // adopt the new setting before UpdateLayout runs, and UpdateLayout reads
                // AutoTextSize to decide whether to reposition anything.
                if(this.m_AutoTextSize != value)
                {
                    this.m_AutoTextSize = value;
                    this.DateInput.AutoTextSize = value;
                    this.LabelTitle.AutoTextSize = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コントロールのサイズを取得または設定します。<para />
        /// AutoTextSizeをtrueに設定しているシングルラインの場合は、Height変更が無視されます。
        /// </summary>
        [Description("コントロールの高さと幅を取得または設定します。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、Height変更が無視されます。")]
        [Category("PCA配置")]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                // With AutoTextSize on, only the width is taken, because UpdateLayout recomputes
                // the height from the children; with it off, the full size goes to the base. As a
                // new member, this only applies when called through a TormetoLabeledDate
                // reference.
                if(AutoTextSize)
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
        /// 外側の余白を取得します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// コントロールの高さを取得または設定します。<para />
        /// AutoTextSizeがfalseの場合は、Height変更が無視されます。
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
                // Heights get through only while AutoTextSize is true, which is always the case
                // when UpdateUserControl assigns them, so computed heights always land. Callers
                // holding a Control reference reach base.Height directly and skip this check.
                if(AutoTextSize == false)
                {
                    return;
                }

                base.Height = value;
            }
        }

        #endregion

        #region PCA表示

        /// <summary>
        /// コントロールのラベル配置
        /// </summary>
        [Description("ラベルの配置をテキストボックスの上に表示")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabelTopAlign
        {
            get { return this.m_LabelTopAlign; }
            set
            {
                // Besides flipping the label's own TopAlign, this triggers a relayout that moves
                // the date below or beside the label.
                if(this.m_LabelTopAlign != value)
                {
                    this.m_LabelTopAlign = value;
                    this.LabelTitle.TopAlign = this.m_LabelTopAlign;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 年ラベル テキスト(初期値：年)
        /// </summary>
        [Description("年ラベルに関連付けられたテキストです。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "年")]
        public string YearLabel
        {
            get { return this.DateInput.YearLabel; }
            set
            {
                // The suffix text can change the date control's width, so the layout is
                // recalculated to move the date and the control's right edge.
                this.DateInput.YearLabel = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 月ラベル　テキスト (初期値：月)
        /// </summary>
        [Description("月ラベルに関連付けられたテキストです。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "月")]
        public string MonthLabel
        {
            get { return this.DateInput.MonthLabel; }
            set
            {
                this.DateInput.MonthLabel = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 日ラベル　テキスト　(初期値：日)
        /// </summary>
        [Description("日ラベルに関連付けられたテキストです。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "日")]
        public string DayLabel
        {
            get { return this.DateInput.DayLabel; }
            set
            {
                this.DateInput.DayLabel = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// チェックボックスを表示するかどうかを示す。
        /// </summary>
        [Description("このコントロールにチェックボックスを表示するかどうか")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get { return this.m_CheckVisible; }
            set
            {
                // Only a real change acts, so switching on twice never adds a second check box.
                if(this.m_CheckVisible != value)
                {
                    this.m_CheckVisible = value;
                    if(this.m_CheckVisible)
                    {
                        this.SuspendLayout();
                        // A fresh check box is built each time the option turns on; the one from
                        // an earlier on-period was disposed when it was turned off.
                        this.CheckInput = new TormetoCheckBox();
                        this.CheckInput.Location = new System.Drawing.Point(0, 0);
                        this.CheckInput.MaxTextLength = 3;
                        this.CheckInput.Name = "m_CheckBox";
                        // This width of 21 becomes the label's left offset in UpdateLayout, so the
                        // label and the date shift right by that amount.
                        this.CheckInput.Size = new System.Drawing.Size(21, 20);
                        this.CheckInput.TabIndex = 0;
                        // Kept out of the tab order, so keyboard navigation goes to the date input
                        // rather than the box.
                        this.CheckInput.TabStop = false;
                        this.CheckInput.Text = "";
                        this.CheckInput.UseVisualStyleBackColor = true;
                        this.CheckInput.CheckedChanged += new System.EventHandler(this.CheckInput_CheckedChanged);

                        // The stored Checked value is copied to the new box only before the handle
                        // exists, which covers designer code that sets Checked ahead of
                        // CheckVisible; a box created after the handle exists does not receive
                        // m_Checked.
                        if(this.IsHandleCreated == false)
                        {
                            this.CheckInput.Checked = this.m_Checked;
                        }

                        this.Controls.Add(this.CheckInput);
                        this.ResumeLayout(false);
                    }
                    else if(this.CheckInput != null)
                    {
                        // Setting the field to null afterwards makes the Checked getter return
                        // false and stops CheckInput_CheckedChanged from raising anything.
                        this.SuspendLayout();
                        this.Controls.Remove(this.CheckInput);
                        this.CheckInput.Dispose();
                        this.CheckInput = null;
                        this.ResumeLayout(false);
                    }

                    // Runs in both branches so the label and date move over to take up, or give
                    // back, the check box's width.
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ヘルプボタン表示状態
        /// </summary>
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get { return this.m_HelpEnabled; }
            set
            {
                if(this.m_HelpEnabled != value)
                {
                    this.m_HelpEnabled = value;
                    if(this.m_HelpEnabled)
                    {
                        if(this.m_HelpButton == null)
                        {
                            this.m_HelpButton = new TormetoHelpButton();
                        }

                        // The button is disposed whenever help is switched off, so the current
                        // help id and client process are copied again on each enable; values set
                        // while help was off are kept only in the fields until then.
                        this.m_HelpButton.ContentsId = this.HelpContentsId;
                        this.m_HelpButton.ClientProcess = this.ClientProcess;

                        // The button is parented to the label, not to this control, so the
                        // coordinates set in UpdateHelpButton are relative to the label.
                        this.LabelTitle.Controls.Add(this.m_HelpButton);

                        // Places the button immediately; before the handle exists this returns
                        // early and a later UpdateLayout places it.
                        this.UpdateHelpButton();
                    }
                    else
                    {
                        this.LabelTitle.Controls.Remove(this.m_HelpButton);
                        this.m_HelpButton.Dispose();
                        this.m_HelpButton = null;
                    }
                }
            }
        }

        #endregion

        #region PCA動作

        /// <summary>
        /// 年入力許可
        /// </summary>
        [Description("「年」の入力が有効かどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool YearEnabled
        {
            get { return this.DateInput.YearEnabled; }
            set
            {
                // Unlike the label-text and style setters, the year, month and day enable flags
                // are passed on without calling UpdateLayout.
                if(this.DateInput.YearEnabled != value)
                {
                    this.DateInput.YearEnabled = value;
                }
            }
        }

        /// <summary>
        /// 月入力許可
        /// </summary>
        [Description("月」の入力が有効かどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool MonthEnabled
        {
            get { return this.DateInput.MonthEnabled; }
            set
            {
                if(this.DateInput.MonthEnabled != value)
                {
                    this.DateInput.MonthEnabled = value;
                }
            }
        }

        /// <summary>
        /// 日入力許可
        /// </summary>
        [Description("「日」の入力が有効かどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool DayEnabled
        {
            get { return this.DateInput.DayEnabled; }
            set
            {
                if(this.DateInput.DayEnabled != value)
                {
                    this.DateInput.DayEnabled = value;
                }
            }
        }

        /// <summary>
        /// エラー設定の有効を取得または設定します。
        /// </summary>
        [Description("エラー状態が有効かどうかを示します。")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabled
        {
            get { return this.m_ErrorEnabled; }
            set
            {
                // There is no change guard, so assigning true again is how a new ErrorText reaches
                // the error icon; the ErrorText setter only stores the string.
                this.m_ErrorEnabled = value;
                if(this.m_ErrorEnabled == true)
                {
                    // A padding of -18 pulls the ErrorProvider icon back over the right part of
                    // the caption label instead of placing it outside the label's bounds.
                    this.m_ErrorProvider.SetIconPadding(this.LabelTitle, -18);
                    this.m_ErrorProvider.SetError(this.LabelTitle, this.ErrorText);
                }
                else
                {
                    // An empty message makes the ErrorProvider remove the icon from the label.
                    this.m_ErrorProvider.SetError(this.LabelTitle, "");
                }
            }
        }

        /// <summary>
        /// 未入力状態を許可するかどうか
        /// </summary>
        [Description("未入力状態を許可するかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowEmpty
        {
            get { return this.DateInput.AllowEmpty; }
            set
            {
                this.DateInput.AllowEmpty = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 西暦下二桁入力を許可するかどうか
        /// </summary>
        [Description("西暦下二桁入力を許可するかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowCentury
        {
            get { return this.DateInput.AllowCentury; }
            set { this.DateInput.AllowCentury = value; }
        }

        /// <summary>
        /// スラッシュ( / )で表示するかどうか
        /// </summary>
        [Description("スラッシュ( / )で表示するかどうか")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool DisplaySlash
        {
            get { return this.DateInput.DisplaySlash; }
            set { this.DateInput.DisplaySlash = value; }
        }

        /// <summary>
        /// 表示可能な文字数（半角ベース）
        /// </summary>
        [Description("表示可能な文字数（半角ベース）")]
        [Category("PCA動作")]
        [DefaultValue(typeof(int), "0")]
        public int MaxTextLength
        {
            get { return this.DateInput.MaxTextLength; }
            set
            {
                this.DateInput.MaxTextLength = value;
                // A non-zero length also goes to the label when the label is on top, so the
                // stacked label and date share a width. Zero leaves the label alone, and
                // UpdateLabel then copies the date's size onto it. LabelTopAlign is read only at
                // this moment, so setting it later does not resync the two lengths.
                if(value != 0)
                {
                    if(this.LabelTopAlign == true)
                    {
                        this.LabelTitle.MaxTextLength = value;
                    }
                }
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// F8キー押下でカレンダーを表示させるかどうか
        /// </summary>
        [Description("F8キー押下でカレンダーを表示させるかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool ShowCalendar
        {
            get { return this.DateInput.ShowCalendar; }
            set
            {
                this.DateInput.ShowCalendar = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 日付コントロールのテキストを表示するのに使用される背景色です。
        /// </summary>
        [Description("日付コントロールのテキストを表示するのに使用される背景色です。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            // Maps to the date control's BackColor; this control's own BackColor is left
            // unchanged.
            get { return this.DateInput.BackColor; }
            set { this.DateInput.BackColor = value; }
        }

        /// <summary>
        /// 日付コントロールのテキストを表示するのに使用される前景色です。
        /// </summary>
        [Description("日付コントロールのテキストを表示するのに使用される前景色です。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(Color), "ControlText")]
        public new Color ForeColor
        {
            // The hidden ForeColor is sent entirely to the date input; the caption colour is set
            // separately through LabelForeColor.
            get { return this.DateInput.ForeColor; }
            set { this.DateInput.ForeColor = value; }
        }

        /// <summary>
        /// 日付の直接入力を許可するかどうか
        /// </summary>
        [Description("日付の直接入力を許可するかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool DirectInput
        {
            get { return this.DateInput.DirectInput; }
            set { this.DateInput.DirectInput = value; }
        }

        /// <summary>
        /// ラベルに表示可能な文字数（半角ベース）
        /// </summary>
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）\nテキスト文字数の幅はこの文字数と現在のフォントから計算されます。 ")]
        [Category("PCA動作")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get { return this.LabelTitle.MaxTextLength; }
            set
            {
                // The accepted range is 0 to 128 inclusive; for example, 129 or -1 throws before
                // anything changes.
                if((value < 0) || (value > 128))
                {
                    throw new TormetoArgumentException();
                }

                if(this.LabelTitle.MaxTextLength != value)
                {
                    this.LabelTitle.MaxTextLength = value;
                    this.UpdateLayout();
                }
            }
        }

        #endregion

        #region PCAスタイル

        /// <summary>
        /// 暦（西暦、和暦）の表示形式を取得及設定します
        /// </summary>
        /// <remarks>暦変更時はこのプロパティにて変更を行ってください(Styleの変更はイベントを発行するため不正な動作となります)</remarks>
        [Description("暦（西暦、和暦）の表示形式を取得および設定します")]
        [Category("PCA表示")]
        [DefaultValue(typeof(CalendarStyle), "Seireki")]
        public CalendarStyle CalendarStyle
        {
            get { return this.DateInput.CalendarStyle; }
            set
            {
                // An unchanged style skips the relayout; a new calendar style can alter the date
                // control's width, and Date_CalendarStyleSwitched also adjusts the width when the
                // switch happens.
                if(this.DateInput.CalendarStyle != value)
                {
                    this.DateInput.CalendarStyle = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 日付コントロールの表示形式を文字列で直接指定します
        /// </summary>
        [Description("日付コントロールの表示形式を設定します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(DateDisplayStyle), "YearMonthDay")]
        public DateDisplayStyle DisplayStyle
        {
            get { return this.DateInput.DisplayStyle; }
            set
            {
                // Changing which date parts are shown can resize the date control, so a real
                // change triggers a relayout.
                if(this.DateInput.DisplayStyle != value)
                {
                    this.DateInput.DisplayStyle = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 暦の表示形式が「和暦」の際、元号の表示を行うかどうか
        /// </summary>
        [Description("暦の表示形式が「和暦」の際、元号の表示をおこなうかどうか")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "true")]
        public bool GengoVisible
        {
            get { return this.DateInput.GengoVisible; }
            set
            {
                if(this.DateInput.GengoVisible != value)
                {
                    this.DateInput.GengoVisible = value;
                }
            }
        }

        /// <summary>
        /// 暦の表示形式が「和暦」の際、元号の選択を行うかどうか
        /// </summary>
        [Description("暦の表示形式が「和暦」の際、元号の選択をおこなうかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        public bool GengoEnabled
        {
            get { return this.DateInput.GengoEnabled; }
            set
            {
                if(this.DateInput.GengoEnabled != value)
                {
                    this.DateInput.GengoEnabled = value;
                }
            }
        }

        /// <summary>
        /// 入力可能な休日(祝日、曜日)を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public BEHolidayCollection Holidays
        {
            get { return this.DateInput.Holidays; }
            set { this.DateInput.Holidays = value; }
        }

        #endregion

        #region TORMETO

        /// <summary>
        /// チェックボックス の CheckedChangedイベントデリゲートを、
        /// 他の公開プロパティ、イベントで利用可能な形に変更です。
        /// </summary>
        [Description("Checkedプロパティが変更されたときに発生します。")]
        [Category("TORMETO")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// 日付が入力された時のイベントを通知します
        /// 入力時点の値であり、フィルタリングされる前のイベントです
        /// 
        /// DateTimeは、範囲外の入力もありえるので使用しないこと
        /// </summary>
        [Description("日付が変更された時に発行されます。")]
        [Category("TORMETO")]
        public event EventHandler DateChanged;

        /// <summary>
        /// 入力直後の日付を調整する
        /// </summary>
        [Description("入力直後の日付を調整する時に発行されます。")]
        [Category("TORMETO")]
        public event EventHandler<FixDateEventArgs> FixInputDate;

        #endregion

        #region overid
        protected override void OnHandleCreated(EventArgs e)
        {
            // The size unit is built only once the handle exists. UpdateLayout and
            // UpdateHelpButton return early while it is null, so earlier property changes only
            // store values until OnLoad lays everything out.
            base.OnHandleCreated(e);
            this.m_SizeUnit = new ControlSizeUnit(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // First full layout pass, run after the handle-time size unit is available.
            this.UpdateLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A new font changes the text-based sizes of the label and date, so positions and the
            // overall size are recomputed.
            this.UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Any resize runs UpdateLayout again, including resizes made by UpdateUserControl or
            // Date_CalendarStyleSwitched; with AutoTextSize on, the control is set back to the
            // size its children dictate.
            this.UpdateLayout();
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 入力を完了状態とします
        /// </summary>
        public void Complete()
        {
            // Complete, SelectItem, ShowPopup and PerformDropDown act on the date input only; the
            // label and check box are untouched.
            this.DateInput.Complete();
        }

        /// <summary>
        /// 先頭の項目へ移動
        /// </summary>
        public void SelectItem()
        {
            this.DateInput.SelectItem();
        }

        /// <summary>
        /// ポップアップを表示します
        /// </summary>
        public void ShowPopup()
        {
            // Delegates with an empty text; the date control decides what the popup shows for it.
            this.ShowPopup(string.Empty);
        }

        /// <summary>
        /// ポップアップを表示します
        /// </summary>
        /// <param name="popupText">ポップアップ用のテキスト</param>
        public void ShowPopup(string popupText)
        {            
            this.DateInput.ShowPopup(popupText);
        }

        /// <summary>
        /// ドロップダウンを表示します
        /// </summary>
        public void PerformDropDown()
        {
            this.DateInput.PerformDropDown();
        }
        #endregion
        #region private

        /// <summary>
        /// コントロールのリソースを解放
        /// </summary>
        /// <param name="disposing">リソースを破棄する場合は true。それ以外の場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls in the Controls collections are disposed by base.Dispose, and the
            // help button goes with the label that contains it.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.DateInput = new TormetoDate();
            this.LabelTitle = new TormetoLabel();
            this.SuspendLayout();
            // 
            // DateInput
            // 
            this.DateInput.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateInput.Holidays = null;
            this.DateInput.Location = new System.Drawing.Point(105, 13);
            this.DateInput.Name = "DateInput";
            this.DateInput.Size = new System.Drawing.Size(118, 20);
            this.DateInput.TabIndex = 2;
            this.DateInput.FixInputDate += new System.EventHandler<FixDateEventArgs>(this.Date_FixInputDate);
            this.DateInput.DateChanged += new System.EventHandler(this.Date_DateChanged);
            this.DateInput.CalendarStyleSwitched += new System.EventHandler<CalendarStyleSwitchedEventArgs>(this.Date_CalendarStyleSwitched);
            // 
            // LabelTitle
            // 
            this.LabelTitle.Location = new System.Drawing.Point(18, 13);
            this.LabelTitle.Name = "LabelTitle";
            this.LabelTitle.Size = new System.Drawing.Size(120, 20);
            this.LabelTitle.TabIndex = 1;
            this.LabelTitle.Text = "Date";
            this.LabelTitle.UseDisabledColor = false;
            this.LabelTitle.Click += new System.EventHandler(this.LabelTitle_Click);
            // 
            // TormetoLabeledDate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DateInput);
            this.Controls.Add(this.LabelTitle);
            this.Name = "TormetoLabeledDate";
            this.Size = new System.Drawing.Size(252, 45);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Central layout pass, called from the visual property setters and from load, font and
        /// size changes.
        /// </summary>
        private void UpdateLayout()
        {
            // Without a size unit there is no handle yet, so layout is left to OnLoad.
            if(this.m_SizeUnit == null)
            {
                return;
            }

            // A size unit that reports zero for both base height and base width gives nothing to
            // measure from, so layout is skipped.
            if((this.m_SizeUnit.BaseHeight == 0) &&
                (this.m_SizeUnit.BaseWidth == 0))
            {
                return;
            }

            // With AutoTextSize off, the children keep the positions and sizes they were given,
            // and only the help button is refitted to the label.
            if(this.AutoTextSize == false)
            {
                this.UpdateHelpButton();
                return;
            }

            // Left offset for the label: 0 without a check box, or the box width (21 as created)
            // with one.
            int labelNextLeft = 0;
            if(this.CheckVisible && this.CheckInput != null)
            {
                this.CheckInput.Top = 0;
                this.CheckInput.Left = 0;
                labelNextLeft = this.CheckInput.Width;
            }

            // The order matters. The date's position reads the label's final size and position,
            // the control's size reads the date's right edge, and the help button reads the
            // label's height and width.
            this.UpdateLabel(labelNextLeft);
            this.UpdateDate(labelNextLeft);
            this.UpdateUserControl();
            this.UpdateHelpButton();
        }

        /// <summary>
        /// ラベルのレイアウトを更新
        /// </summary>
        private void UpdateLabel(int left)
        {
            // When the label sits on top and the date has no fixed length, the label stops
            // auto-sizing and copies the date's size so both rows line up; a date of 118 by 20
            // yields a label of 118 by 20.
            if((this.DateInput.MaxTextLength == 0) && (this.LabelTopAlign == true))
            {
                this.LabelTitle.AutoTextSize = false;
                this.LabelTitle.Size = this.DateInput.Size;
            }
            else
            {
                // UpdateLayout only gets here with AutoTextSize true, so this turns label
                // auto-sizing back on after a top-aligned, zero-length period.
                this.LabelTitle.AutoTextSize = this.AutoTextSize;
            }

            this.LabelTitle.Top = 0;
            this.LabelTitle.Left = left;
        }

        /// <summary>
        /// フレームワーク付属テキストボックスにレイアウトを設定します
        /// </summary>
        private void UpdateDate(int left)
        {
            if(this.LabelTopAlign)
            {
                // Stacked: the date goes directly under the label at the same left, so a label 20
                // high puts the date at Top 20.
                this.DateInput.Top = this.LabelTitle.Height;
                this.DateInput.Left = left;
            }
            else
            {
                this.DateInput.Top = 0;
                // Side by side: the date starts where the label ends, so a check box of 21 and a
                // label 120 wide give Left 141.
                this.DateInput.Left = this.LabelTitle.Left + this.LabelTitle.Width;
            }
        }

        /// <summary>
        /// このユーザーコントロールのサイズを調整します
        /// </summary>
        private void UpdateUserControl()
        {
            if(this.LabelTopAlign)
            {
                // The height stacks both rows (20 + 20 = 40). In either arrangement, the width
                // ends at the date's right edge and is not taken from the label.
                this.Height = this.LabelTitle.Height + this.DateInput.Height;
                this.Width = this.DateInput.Right;
            }
            else
            {
                // Side by side, only the date's height counts toward the control's height.
                this.Height = this.DateInput.Height;
                this.Width = this.DateInput.Right;
            }
        }

        /// <summary>
        /// ヘルプボタンのレイアウトを設定します
        /// </summary>
        private void UpdateHelpButton()
        {
            // Same early exits as UpdateLayout, because the HelpEnabled setter also calls this
            // directly, possibly before the handle exists.
            if(this.m_SizeUnit == null)
            {
                return;
            }

            if((this.m_SizeUnit.BaseHeight == 0) &&
                (this.m_SizeUnit.BaseWidth == 0))
            {
                return;
            }

            if((this.m_HelpButton != null) && this.HelpEnabled)
            {
                // The button is a square two pixels smaller than the size unit's control height; a
                // ControlHeight of 20 gives 18 by 18.
                this.m_HelpButton.Height = this.m_HelpButton.Width = this.m_SizeUnit.ControlHeight - 2;
                // Centred vertically in the label: a label 20 high and a button 18 high give Top
                // 1.
                this.m_HelpButton.Top = (this.LabelTitle.Height - this.m_HelpButton.Height) / 2;
                // The button sits 1 px in from the label's right end: a label 120 wide and a
                // button of 18 give Left 101.
                this.m_HelpButton.Left = this.LabelTitle.Width - this.m_HelpButton.Width - 1;
            }
        }

        /// <summary>
        /// フレームワーク付属のラベルクリック時にフォーカスを取得させます
        /// </summary>
        private void LabelTitle_Click(object sender, EventArgs e)
        {
            // Clicking the caption acts like clicking into the field: focus first goes to the
            // label, and it moves on to the date input only if focus actually landed inside this
            // control.
            if(this.Enabled)
            {
                this.LabelTitle.Focus();
            }
            // When the control is disabled, the label takes no focus, so the click normally ends
            // here without toggling the check box.
            if(this.ContainsFocus == false)
            {
                return;
            }
            if(this.DateInput.Focused == false)
            {
                // Moves focus into the date input unless the date input already holds it.
                this.DateInput.FocusFirst();
            }
            // m_CheckVisible being true means CheckInput exists, because the CheckVisible setter
            // creates the box in the same step; each caption click flips the check state.
            if(this.m_CheckVisible)
            {
                this.CheckInput.Checked = !this.CheckInput.Checked;
            }
        }

        private void Date_DateChanged(object sender, EventArgs e)
        {
            // Entering a date ticks an unchecked check box, so the check state is updated before
            // subscribers see DateChanged.
            if(this.m_CheckVisible && (this.CheckInput != null) && (this.CheckInput.Checked == false))
            {
                this.CheckInput.Checked = true;
            }
            if(this.DateChanged != null)
            {
                // Raised again with this control as the sender and the original EventArgs passed
                // on unchanged.
                DateChanged(this, e);
            }
        }

        private void Date_FixInputDate(object sender, FixDateEventArgs e)
        {
            // Passes the same FixDateEventArgs on, so handlers of this control's FixInputDate see
            // what the date control supplied.
            if(this.FixInputDate != null)
            {
                this.FixInputDate(this, e);
            }
        }

        /// <summary>
        /// 暦表示形式の変更に対して、標準のサイズ調整処理では、
        /// サイズが悪さをした場合にコントロールが壊れることへの対処。
        /// 
        /// 表示形式を変更することで、日付コントロールもサイズを微調整するかも知れず、
        /// 常にサイズを調整することは不可能なため。
        /// </summary>
        private void Date_CalendarStyleSwitched(object sender, CalendarStyleSwitchedEventArgs e)
        {
            // sizeSub is the date control's current width minus the width in e.SizeCache; 130 now
            // and 118 cached gives 12, and the control's Width drops by 12. That width change goes
            // through OnSizeChanged, so UpdateLayout runs again.
            int sizeSub = this.DateInput.Size.Width - e.SizeCache.Width;
            this.Width = this.Width - sizeSub;
        }

        /// <summary>
        /// フレームワークチェックボックスのチェック状態をユーザーコントロールの状態にも伝播させます
        /// </summary>
        private void CheckInput_CheckedChanged(object sender, EventArgs e)
        {
            // Nothing is raised once the check box has been removed; subscribers receive this
            // control as the sender.
            if(((this.CheckInput != null) && (this.CheckedChanged != null)))
            {
                this.CheckedChanged(this, e);
            }
        }

        #endregion

        #region CheckVisibleプロパティ関連

        #endregion

        #region Checkedプロパティ関連

        /// <summary>
        /// コンポーネントのチェックを取得または設定します。
        /// </summary>
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // Without a check box the result is false, even if true was stored in m_Checked.
                if(this.CheckInput == null)
                {
                    return false;
                }
                else
                {
                    return this.CheckInput.Checked;
                }
            }
            set
            {
                // The value is always remembered, but it reaches a check box only if one exists
                // now, or if one is created before the handle exists.
                this.m_Checked = value;
                if(this.CheckInput != null)
                {
                    this.CheckInput.Checked = value;
                }
            }
        }

        #endregion

        #region ErrorEnabledプロパティ関連

        /// <summary>
        /// エラー状態に関連付けられたテキストを取得または設定します。
        /// </summary>
        [Description("エラー状態に関連付けられたテキストです。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "")]
        public string ErrorText
        {
            get { return this.m_ErrorText; }
            set { this.m_ErrorText = value; }
        }

        #endregion

        #region HelpEnabledプロパティ関連

        /// <summary>
        /// ヘルプコンテンツのIdを取得または設定します。
        /// </summary>
        [Description("ヘルプコンテンツのIdを設定します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "")]
        public string HelpContentsId
        {
            get { return this.m_HelpContentsId; }
            set
            {
                this.m_HelpContentsId = value;
                // Applied to a live button at once; if help is off, the HelpEnabled setter copies
                // it from the field on the next enable.
                if(this.m_HelpButton != null)
                {
                    this.m_HelpButton.ContentsId = this.m_HelpContentsId;
                }
            }
        }

        #endregion

        #region ClientProcessプロパティ関連

        /// <summary>
        /// クライアントプロセスを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get { return this.m_ClientProcess; }
            set
            {
                this.m_ClientProcess = value;
                if(this.m_HelpButton != null)
                {
                    this.m_HelpButton.ClientProcess = this.m_ClientProcess;
                }
            }
        }

        #endregion

        #region LabelTextプロパティ関連

        /// <summary>
        /// ラベルに関連付けられたテキストを取得または設定します。
        /// </summary>
        [Description("ラベルに関連付けられたテキストです。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(string), "")]
        public string LabelText
        {
            get { return this.LabelTitle.Text; }
            set
            {
                // Only null is rejected with TormetoArgumentException; any other string goes to
                // the label as is.
                if(value == null)
                {
                    throw new TormetoArgumentException();
                }

                this.LabelTitle.Text = value;
            }
        }

        #endregion

        #region LabelTextAlignプロパティ関連

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Description("ラベルのテキストの配置を取得または設定します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment LabelTextAlign
        {
            get { return this.LabelTitle.TextAlign; }
            set { this.LabelTitle.TextAlign = value; }
        }

        #endregion

        #region LabelForeColorプロパティ関連

        /// <summary>
        /// ラベルの前景色を取得または設定します。
        /// </summary>
        [Description("見出しラベルのテキスト色を取得または設定します。")]
        [Category("PCA表示")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color LabelForeColor
        {
            get { return this.LabelTitle.ForeColor; }
            set
            {
                LabelTitle.ForeColor = value;
            }
        }

        #endregion

        #region Dateプロパティ

        /// <summary>
        /// 表示可能な日付を取得または設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTime Date
        {
            get
            {
                return DateInput.Date;
            }
            set
            {
                DateInput.Date = value;
            }
        }

        #endregion

        #region IntDateプロパティ

        /// <summary>
        /// 表示可能な日付を取得または設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IntDate IntDate
        {
            get
            {
                return DateInput.IntDate;
            }
            set
            {
                DateInput.IntDate = value;
            }
        }

        #endregion

        #region InputMinDateプロパティ

        /// <summary>
        /// 入力可能な最小の日付を取得または設定します。
        /// </summary>
        [Description("入力可能な最小の日付です。")]
        [Category("PCA動作")]
        [DefaultValue(typeof(IntDate), "SupportMinDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime InputMinDate
        {
            get
            {
                // Limits are stored as IntDate and converted by explicit casts, to DateTime on
                // read and back to IntDate on write, so IntDate's conversion rules decide what is
                // kept.
                return (DateTime)DateInput.InputMinDate;
            }
            set
            {
                DateInput.InputMinDate = (IntDate)value;
            }
        }

        #endregion

        #region InputMaxDateプロパティ

        /// <summary>
        /// 入力可能な最大の日付を取得または設定します。
        /// </summary>
        [Description("入力可能な最大の日付です。")]
        [Category("PCA動作")]
        [DefaultValue(typeof(IntDate), "SupportMaxDate")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime InputMaxDate
        {
            get
            {
                return (DateTime)DateInput.InputMaxDate;
            }
            set
            {
                DateInput.InputMaxDate = (IntDate)value;
            }
        }

        /// <summary>
        /// 初めてフォーカスを取得したときに入力可能となる項目
        /// </summary>
        [Description("コントロールがフォーカスを取得したときに最初に入力可能となる項目です。")]
        [Category("PCA動作")]
        [DefaultValue(typeof(DateItemType), "None")]
        public DateItemType FirstFocusItem
        {
            get { return DateInput.FirstFocusItem; }
            set { DateInput.FirstFocusItem = value; }
        }

        #endregion

        /// <summary>
        /// Hides Control.Focused, so callers holding a Control reference get the base result
        /// instead of this one.
        /// </summary>
        public Boolean Focused
        {
            get
            {
                // Only direct children are examined. Controls nested deeper, such as the help
                // button inside the label, do not count, and neither does focus on this control
                // itself.
                foreach(Control cont in Controls)
                    if(cont.Focused)
                    {
                        return true;
                    }
                return false;
            }
        }

        /// <summary>
        /// 無効状態のときに日付の表示を消すかどうか
        /// </summary>
        [Description("無効状態のときに日付の表示を消すかどうか")]
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "false")]
        public bool EmptyIfDisabled
        {
            get { return this.DateInput.EmptyIfDisabled; }
            set { this.DateInput.EmptyIfDisabled = value; }
        }

        /// <summary>
        /// フレームワーク移送時の互換性維持インターフェース
        /// IntDateフォーマットの日付で取得設定を行う
        /// 互換目的のため公開メソッドでは使用しないこと
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntDate InnerIntDate
        {
            get { return DateInput.InnerIntDate; }
            set { DateInput.InnerIntDate = value; }
        }
    }
}
