/*
 * Provides a time entry control made of two numeric boxes, one for hours and one for minutes,
 * placed on a panel that draws the separator marks between them. The current value lives in
 * m_IntTime. Hours and minutes that come from the boxes, from TimeString, HourTime or MinuteTime,
 * or from a new LimitTime pass through CalcIntTime, which carries excess minutes into hours and
 * clamps them to the limits. The IntTime setter stores its value as given. After a change,
 * DisplayTime rewrites the box texts, and most paths raise TimeChanged. UpdateLayout sizes the
 * control and places the boxes by measuring sample strings of nines, but it does nothing until
 * OnHandleCreated has created m_SizeUnit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCA時間入力ボックス
    /// </summary>
    [ToolboxBitmap(typeof(DateTimePicker))]
    public class TormetoTime : UserControl, ITableControl, ITableValueCompletion, ITableProcessKey
    {
        /// <summary>
        /// Hour entry box; its MaxLimit is what HourMaxLimit reads and writes.
        /// </summary>
        private TormetoNumberBox tormetoNumberBox1;
        /// <summary>
        /// Minute entry box; its MaxLimit backs MinuteMaxLimit and its FormatInteger backs
        /// FillZeroFlag.
        /// </summary>
        private TormetoNumberBox tormetoNumberBox2;
        /// <summary>
        /// Inner panel that holds both boxes and draws the colon, or the Japanese hour and minute
        /// marks, at the points UpdateLayout passes to RedrawColon.
        /// </summary>
        private TimePanel timePanel1;

        /// <summary>
        /// 時の規定値
        /// </summary>
        public const Int16 DefaultHourMaxLimit = 999;

        /// <summary>
        /// 分の規定値
        /// </summary>
        public const Int16 DefaultMinuteMaxLimit = 9999;

        #region private override 変数

        /// <summary>
        /// 表示可能な文字数（半角ベース）
        /// </summary>
        private int m_MaxTextLength = 0;

        /// <summary>
        /// Key recorded by ProcessDialogKey and exposed through ITableProcessKey.LastProcessKey and
        /// the internal LastProcessKey property.
        /// </summary>
        private Keys m_LastProcessKey = Keys.None;

        /// <summary>
        /// Stays null until OnHandleCreated runs; UpdateLayout returns early while it is null, and
        /// the Size and Height overrides only force the height once it exists.
        /// </summary>
        private ControlSizeUnit m_SizeUnit = null;

        /// <summary>
        /// When true, the separator is "時", "分" is drawn after the minutes, and both marks are
        /// counted in the measured widths.
        /// </summary>
        private bool m_IsJapaneseDisplay = false;

        /// <summary>
        /// When true, UpdateLayout computes the width from the digit counts and fixes the height at
        /// m_SizeUnit.ControlHeight.
        /// </summary>
        private bool m_AutoTextSize = true;

        /// <summary>
        /// When false, both boxes become read-only and take the SystemColors.Control background.
        /// </summary>
        private bool m_DirectInput = true;

        /// <summary>
        /// 時可
        /// </summary>
        private bool m_HourEnabled = true;

        /// <summary>
        /// 分可
        /// </summary>
        private bool m_MinuteEnabled = true;

        /// <summary>
        /// Stored time; GetIntTime builds such values as hours*10000 + minutes*100, so 1:30 is
        /// 13000.
        /// </summary>
        private IntTime m_IntTime = (IntTime)0;

        /// <summary>
        /// Upper bound for the total time; a value of 0 means no cap, because CalcIntTime only caps
        /// when the limit converts to more than 0 minutes.
        /// </summary>
        private IntTime m_LimitTime = (IntTime)0;

        /// <summary>
        /// Border drawn by OnPaint; the base border is kept at None, so this field alone decides
        /// what is drawn.
        /// </summary>
        private BorderStyle m_BorderStyle = BorderStyle.Fixed3D;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoTime()
        {
            // The boxes must exist before the Enabled flags and colours below are applied to them.
            InitializeComponent();

            // Both parts start enabled or disabled together with the control itself.
            this.HourEnabled = this.Enabled;
            this.MinuteEnabled = this.Enabled;

            // Matches the DefaultValue declared on the Margin override, so the designer treats 0
            // as the default.
            this.Margin = new Padding(0);

            this.BackColor = System.Drawing.SystemColors.Window;

            //ちらつき防止
            this.DoubleBuffered = true;

            // Has no effect here unless a handle already exists, because m_SizeUnit is only
            // created in OnHandleCreated.
            this.UpdateLayout();
        }
        #endregion

        #region ITableControl メンバ

        /// <summary>
        /// The getter reads whatever is currently typed, stores it in m_IntTime without raising
        /// TimeChanged or rewriting the boxes, and returns it.
        /// </summary>
        object ITableControl.CellValue
        {
            get
            {
                this.m_IntTime = this.GetInputTime();
                return this.m_IntTime;
            }
            // Accepts an IntTime directly, otherwise parses the value's text as an int and casts
            // it. For example, "93000" equals GetIntTime(570), which is 9:30. Null or unparsable
            // input resets the time to 0.
            set
            {
                if (value != null)
                {
                    if (value is IntTime)
                    {
                        this.IntTime = (IntTime)value;
                    }
                    else
                    {
                        int v;
                        if (Int32.TryParse(value.ToString(), out v))
                        {
                            this.IntTime = (IntTime)v;
                        }
                        else
                        {
                            this.IntTime = (IntTime)0;
                        }
                    }
                }
                else
                {
                    this.IntTime = (IntTime)0;
                }

                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Same reading as the CellValue getter, but the stored value is left untouched.
        /// </summary>
        object ITableControl.UncompletedCellValue
        {
            get { return this.GetInputTime(); }
        }

        /// <summary>
        /// An empty box counts as 0. With controlValueUpdate false the boxes are not rewritten, so
        /// the user's text stays as typed while the result is still clamped and capped.
        /// </summary>
        private IntTime GetInputTime()
        {
            var hour = tormetoNumberBox1.Text == string.Empty ? 0 : int.Parse(tormetoNumberBox1.Text);
            var mniute = tormetoNumberBox2.Text == string.Empty ? 0 : int.Parse(tormetoNumberBox2.Text);

            var t = this.CalcIntTime(hour, mniute, false);
            return t;
        }

        /// <summary>
        /// Finalises only the box that currently has focus, the same way leaving that box does; if
        /// neither box is active, nothing happens.
        /// </summary>
        public void Complete()
        {
            if (this.ActiveControl == tormetoNumberBox1)
            {
                this.CompleteHour();
                return;
            }
            if (this.ActiveControl == tormetoNumberBox2)
            {
                this.CompleteMinute();
                return;
            }
        }

        /// <summary>
        /// Reports the key captured by ProcessDialogKey, which is the focused box's own last key
        /// when a box had focus.
        /// </summary>
        Keys ITableProcessKey.LastProcessKey
        {
            get { return m_LastProcessKey; }
        }
        #endregion

        /// <summary>
        /// コンポーネント デザイナで必要です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// Designer layout; the positions and sizes set here are replaced by UpdateLayout once a
        /// handle exists. The limits 999 and 9999 match DefaultHourMaxLimit and
        /// DefaultMinuteMaxLimit, and tab order runs from the hour box (0) to the minute box (2).
        /// </summary>
        private void InitializeComponent()
        {
            this.timePanel1 = new TimePanel();
            this.tormetoNumberBox1 = new TormetoNumberBox();
            this.tormetoNumberBox2 = new TormetoNumberBox();
            this.timePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timePanel1
            // 
            this.timePanel1.BackColor = System.Drawing.SystemColors.Window;
            this.timePanel1.Controls.Add(this.tormetoNumberBox1);
            this.timePanel1.Controls.Add(this.tormetoNumberBox2);
            this.timePanel1.Location = new System.Drawing.Point(55, 20);
            this.timePanel1.Name = "timePanel1";
            this.timePanel1.Size = new System.Drawing.Size(94, 35);
            this.timePanel1.TabIndex = 3;
            this.timePanel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.timePanel1_MouseClick);
            // 
            // tormetoNumberBox1
            // 
            this.tormetoNumberBox1.AutoTextSize = false;
            this.tormetoNumberBox1.BackColor = System.Drawing.SystemColors.Window;
            this.tormetoNumberBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tormetoNumberBox1.CellValue = "0";
            this.tormetoNumberBox1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.tormetoNumberBox1.IntegerDigit = 3;
            this.tormetoNumberBox1.Location = new System.Drawing.Point(0, 13);
            this.tormetoNumberBox1.MaxLimit = new decimal(new int[] { 999, 0, 0, 0 });
            this.tormetoNumberBox1.MaxTextLength = 3;
            this.tormetoNumberBox1.Name = "tormetoNumberBox1";
            this.tormetoNumberBox1.Size = new System.Drawing.Size(36, 19);
            this.tormetoNumberBox1.TabIndex = 0;
            this.tormetoNumberBox1.TableType = typeof(string);
            this.tormetoNumberBox1.Text = "0";
            this.tormetoNumberBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tormetoNumberBox1.Leave += new System.EventHandler(this.tormetoNumberBox1_Leave);
            this.tormetoNumberBox1.Enter += new System.EventHandler(this.tormetoNumberBox1_Enter);
            this.tormetoNumberBox1.TextChanged += new System.EventHandler(this.tormetoNumberBox1_TextChanged);
            this.tormetoNumberBox1.ShowCalculator = false;
            // 
            // tormetoNumberBox2
            // 
            this.tormetoNumberBox2.AutoTextSize = false;
            this.tormetoNumberBox2.BackColor = System.Drawing.SystemColors.Window;
            this.tormetoNumberBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tormetoNumberBox2.CellValue = "0";
            this.tormetoNumberBox2.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.tormetoNumberBox2.IntegerDigit = 4;
            this.tormetoNumberBox2.Location = new System.Drawing.Point(34, 13);
            this.tormetoNumberBox2.MaxLimit = new decimal(new int[] { 9999, 0, 0, 0 });
            this.tormetoNumberBox2.MaxTextLength = 4;
            this.tormetoNumberBox2.Name = "tormetoNumberBox2";
            this.tormetoNumberBox2.Size = new System.Drawing.Size(40, 19);
            this.tormetoNumberBox2.TabIndex = 2;
            this.tormetoNumberBox2.TableType = typeof(string);
            this.tormetoNumberBox2.Text = "0";
            this.tormetoNumberBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tormetoNumberBox2.Leave += new System.EventHandler(this.tormetoNumberBox2_Leave);
            this.tormetoNumberBox2.Enter += new System.EventHandler(this.tormetoNumberBox2_Enter);
            this.tormetoNumberBox2.TextChanged += new System.EventHandler(this.tormetoNumberBox2_TextChanged);
            this.tormetoNumberBox2.ShowCalculator = false;
            // 
            // TormetoTime
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.timePanel1);
            this.Name = "TormetoTime";
            this.Size = new System.Drawing.Size(165, 94);
            this.timePanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit Dispose; child controls are
            // released by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region public プロパティ

        /// <summary>
        /// Toggling this re-runs UpdateLayout, which then either computes the width and height or
        /// keeps the size that was set.
        /// </summary>
        [
        Category("PCA配置"),
        Description("このコントロールのサイズを自動的に調整するかどうか"),
        DefaultValue(true)]
        public bool AutoTextSize
        {
            get { return this.m_AutoTextSize; }
            set
            {
                if (this.m_AutoTextSize != value)
                {
                    this.m_AutoTextSize = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The UserControl itself never holds focus for typing, so it counts as focused when either
        /// box on the panel is focused.
        /// </summary>
        public override bool Focused
        {
            get
            {
                foreach (Control control in this.timePanel1.Controls)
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
        /// Besides toggling ReadOnly, this recolours every child: the control's BackColor when
        /// editable, SystemColors.Control when not.
        /// </summary>
        [
        Category("PCA動作"),
        Description("時分の直接入力を許可するかどうか"),
        DefaultValue(true)]
        public bool DirectInput
        {
            get { return this.m_DirectInput; }
            set
            {
                if (this.m_DirectInput != value)
                {
                    this.m_DirectInput = value;
                    this.tormetoNumberBox1.ReadOnly = !m_DirectInput;
                    this.tormetoNumberBox2.ReadOnly = !m_DirectInput;
                    if (m_DirectInput)
                    {
                        this.ChangeBackColorOfChildControls(this.BackColor);
                    }
                    else
                    {
                        this.ChangeBackColorOfChildControls(SystemColors.Control);
                    }
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 時間が入力可能かどうか
        /// </summary>
        [
        Category("PCA動作"),
        Description("時間が入力可能かどうか"),
        DefaultValue(true)]
        public bool HourEnabled
        {
            // Applied to the hour box's Enabled state inside UpdateLayout, not here.
            get { return this.m_HourEnabled; }
            set
            {
                if (this.m_HourEnabled != value)
                {
                    this.m_HourEnabled = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 分が入力可能かどうか
        /// </summary>
        [
        Category("PCA動作"),
        Description("分が入力可能かどうか"),
        DefaultValue(true)]
        public bool MinuteEnabled
        {
            // Applied to the minute box's Enabled state inside UpdateLayout, not here.
            get { return this.m_MinuteEnabled; }
            set
            {
                if (this.m_MinuteEnabled != value)
                {
                    this.m_MinuteEnabled = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な最大時間の値
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力可能な最大時間の値"),
        DefaultValue(DefaultHourMaxLimit)]
        public Int16 HourMaxLimit
        {
            // Read straight from the hour box, so there is no separate field to keep in sync.
            get { return Convert.ToInt16(this.tormetoNumberBox1.MaxLimit); }
            set
            {
                // The box's digit count and text length follow the number of digits in the limit;
                // for example, 23 gives IntegerDigit 2 and MaxTextLength 2, which also narrows the
                // measured width.
                var limit = Convert.ToDecimal(value);

                if (this.tormetoNumberBox1.MaxLimit != limit)
                {
                    this.tormetoNumberBox1.MaxLimit = limit;
                    this.tormetoNumberBox1.IntegerDigit = (Int16)this.tormetoNumberBox1.MaxLimit.ToString().Length;
                    this.tormetoNumberBox1.MaxTextLength = this.tormetoNumberBox1.IntegerDigit;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な最大分の値
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力可能な最大分の値"),
        DefaultValue(DefaultMinuteMaxLimit)]
        public Int16 MinuteMaxLimit
        {
            get { return Convert.ToInt16(this.tormetoNumberBox2.MaxLimit); }
            set
            {
                // IntegerDigit becomes 2 when zero filling or when the limit is above 1, and 1
                // otherwise. MaxTextLength takes the digit count of the limit, for example 59
                // gives 2 and 9999 gives 4.
                var limit = Convert.ToDecimal(value);

                if (this.tormetoNumberBox2.MaxLimit != limit)
                {
                    this.tormetoNumberBox2.MaxLimit = limit;
                    if (this.FillZeroFlag)
                    {
                        this.tormetoNumberBox2.IntegerDigit = 2;
                    }
                    else
                    {
                        if (this.tormetoNumberBox2.MaxLimit > 1)
                        {
                            this.tormetoNumberBox2.IntegerDigit = 2;
                        }
                        else
                        {
                            this.tormetoNumberBox2.IntegerDigit = 1;
                        }
                    }
                    this.tormetoNumberBox2.MaxTextLength = (Int16)this.tormetoNumberBox2.MaxLimit.ToString().Length;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 時間
        /// </summary>
        [
        Category("PCAデータ"),
        Description("時間(IntTime)"),
        DefaultValue(typeof(IntTime), "0"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntTime IntTime
        {
            // Returns the stored value; it does not re-read the boxes, so text typed but not yet
            // completed is not included.
            get
            {
                return this.m_IntTime;
            }
            set
            {
                // Stores the value as given, without clamping through CalcIntTime, and raises
                // TimeChanged only when it differs; the layout is refreshed either way.
                if (this.m_IntTime != value)
                {
                    this.m_IntTime = value;
                    this.DisplayTime();
                    this.OnTimeChanged();
                }
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// 時間
        /// </summary>
        [
        Category("PCA表示"),
        Description("時間(文字列)"),
        DefaultValue("0:0")]
        public string TimeString
        {
            get
            {
                // Joins the raw box texts, so zero filling shows up here, for example "1:05".
                return this.tormetoNumberBox1.Text + ":" + this.tormetoNumberBox2.Text;
            }
            set
            {
                // An empty string is ignored and leaves the current time unchanged.
                if (string.Empty != value)
                {
                    var isMinute = false;
                    string hourString = string.Empty;
                    string minuteString = string.Empty;
                    // Everything before the first ':' is the hour and everything after it is the
                    // minute. For example, "1:30" gives 1 and 30, while "90" has no colon and
                    // gives hour 90 and minute 0.
                    for (var i = 0; i < value.Length; i++)
                    {
                        if (isMinute)
                        {
                            minuteString += value.Substring(i, 1);
                        }
                        else if (value.Substring(i, 1) == ":")
                        {
                            isMinute = true;
                        }
                        else
                        {
                            hourString += value.Substring(i, 1);
                        }
                    }

                    // A missing part counts as 0, so ":45" is 0 hours and 45 minutes.
                    var h = hourString.Length > 0 ? int.Parse(hourString) : 0;
                    var m = minuteString.Length > 0 ? int.Parse(minuteString) : 0;
                    // Out-of-range input is dropped silently instead of being clamped, and the
                    // control keeps its previous time.
                    if (h > HourMaxLimit)
                    {
                        return;
                    }
                    if (m > MinuteMaxLimit)
                    {
                        return;
                    }

                    // Passes true, so the boxes are rewritten with the normalised hour and minute,
                    // for example "0:90" becomes 1 and 30.
                    IntTime t = CalcIntTime(h, m, true);
                    if (this.m_IntTime != t)
                    {
                        this.m_IntTime = t;
                        this.DisplayTime();
                        this.OnTimeChanged();
                    }
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な時
        /// </summary>
        [
        Category("PCAデータ"),
        Description("時"),
        DefaultValue(typeof(Int16), "0")]
        public Int16 HourTime
        {
            get
            {
                // Taken from the stored value rather than from the hour box text.
                return Convert.ToInt16(this.m_IntTime.Hour);
            }

            set
            {
                //入力可能な時間を超える場合
                if (value > this.HourMaxLimit)
                {
                    return;
                }
                if (this.m_IntTime.Hour != value)
                {
                    // Recombines with the stored minute, so the total may still be reduced by
                    // LimitTime.
                    this.m_IntTime = this.CalcIntTime(value, this.m_IntTime.Minute, true);
                    this.DisplayTime();
                    this.OnTimeChanged();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力可能な分
        /// </summary>
        [
        Category("PCAデータ"),
        Description("分"),
        DefaultValue(typeof(Int16), "0")]
        public Int16 MinuteTime
        {
            get
            {
                // Taken from the stored value rather than from the minute box text.
                return Convert.ToInt16(this.m_IntTime.Minute);
            }
            set
            {
                //入力可能な分を超える場合
                if (value > this.MinuteMaxLimit)
                {
                    return;
                }
                if (this.m_IntTime.Minute != value)
                {
                    this.m_IntTime = this.CalcIntTime(this.m_IntTime.Hour, value, true);
                    this.DisplayTime();
                    this.OnTimeChanged();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 入力最大時間
        /// </summary>
        [
        Category("PCAデータ"),
        Description("入力最大時間"),
        DefaultValue(typeof(IntTime), "0"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntTime LimitTime
        {
            // Returns the configured cap; 0 means CalcIntTime applies no cap.
            get
            {
                return this.m_LimitTime;
            }
            set
            {
                // Only positive values are accepted, so once a cap is set it cannot be set back to
                // 0 through this setter.
                if (value > (IntTime)0 && this.m_LimitTime != value)
                {
                    this.m_LimitTime = value;
                    // Re-applies the new cap to the current time right away. For example, a cap of
                    // 2:00 turns 3:15 into 2:00. TimeChanged is not raised here.
                    this.m_IntTime = this.CalcIntTime(this.m_IntTime.Hour, this.m_IntTime.Minute, true);

                    this.tormetoNumberBox1.Text = this.m_IntTime.Hour.ToString();
                    // Zero filling pads the minute text to two digits, for example 5 becomes "05".
                    if (this.tormetoNumberBox2.FormatInteger)
                    {
                        this.tormetoNumberBox2.Text = this.m_IntTime.Minute.ToString().PadLeft(2, '0');
                    }
                    else
                    {
                        this.tormetoNumberBox2.Text = this.m_IntTime.Minute.ToString();
                    }

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 表示可能な文字数（半角ベース）
        /// </summary>
        [
        Category("PCA動作"),
        Description("表示可能な文字数（半角ベース）"),
        DefaultValue(0)]
        public Int32 MaxTextLength
        {
            // When above 0, this fixed count replaces the width computed from the digit counts in
            // UpdateLayout.
            get
            {
                return this.m_MaxTextLength;
            }
            set
            {
                // The accepted range is 0 through 260; anything else throws before the field
                // changes.
                if (0 > value || value > 260)
                {
                    throw new TormetoArgumentException();
                }

                if (this.m_MaxTextLength != value)
                {
                    this.m_MaxTextLength = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 0詰め表示をするかどうか
        /// </summary>
        [
        Category("PCA動作"),
        Description("分の前0詰め表示をするかどうか"),
        DefaultValue(false)]
        public bool FillZeroFlag
        {
            // Stored on the minute box itself, so the flag and the box formatting cannot disagree.
            get { return this.tormetoNumberBox2.FormatInteger; }
            set
            {
                if (this.tormetoNumberBox2.FormatInteger != value)
                {
                    this.tormetoNumberBox2.FormatInteger = value;
                    if (this.tormetoNumberBox2.FormatInteger)
                    {
                        // Pads the current text right away, for example "5" becomes "05".
                        this.tormetoNumberBox2.Text = this.tormetoNumberBox2.Text.PadLeft(2, '0');
                    }
                    else
                    {
                        // Converting to an int drops the leading zero again, for example "05"
                        // becomes "5".
                        this.tormetoNumberBox2.Text = Convert.ToInt32(this.tormetoNumberBox2.Text).ToString();
                    }
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 最終押下キー
        /// </summary>
        internal Keys LastProcessKey
        {
            // Same value that ITableProcessKey.LastProcessKey reports, available inside the
            // assembly.
            get { return this.m_LastProcessKey; }
        }

        /// <summary>
        /// Re-declared only to attach the 0 default that the constructor sets.
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// サイズを強制的にけいさんします。
        /// </summary>
        [
        Category("PCA配置"),
        Browsable(true),
        Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。"),
        DefaultValue(typeof(Size), "56, 20")]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                // With AutoTextSize on and a size unit available, only the width is taken from the
                // caller; the height is forced to the measured control height.
                var size = value;
                if (this.AutoTextSize && this.m_SizeUnit != null)
                {
                    size.Height = this.m_SizeUnit.ControlHeight;
                }

                base.Size = size;
            }
        }

        /// <summary>
        /// サイズを強制的に計算します。
        /// </summary>
        [DefaultValue(typeof(int), "20")]
        public new int Height
        {
            get { return base.Height; }
            set
            {
                // Same rule as Size: once m_SizeUnit exists, AutoTextSize overrides any requested
                // height.
                var height = value;
                if (this.AutoTextSize && this.m_SizeUnit != null)
                {
                    height = this.m_SizeUnit.ControlHeight;
                }

                base.Height = height;
            }
        }

        /// <summary>
        /// コントロールの背景色
        /// </summary>
        [DefaultValue(typeof(Color), "Window")]
        [Category("PCA表示")]
        [Browsable(true)]
        [Description("コントロールの背景色です。")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Pushed down recursively because the panel and the boxes each have their own
                // background.
                base.BackColor = value;
                this.ChangeBackColorOfChildControls(value);
            }
        }

        /// <summary>
        /// コントロールの前景色
        /// </summary>
        [DefaultValue(typeof(Color), "ControlText")]
        [Category("PCA表示")]
        [Browsable(true)]
        [Description("コントロールの前景色です。")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                // Pushed down recursively so the box texts and the panel's marks follow the
                // control's colour.
                base.ForeColor = value;
                this.ChangeForeColorOfChildControls(value);
            }
        }

        /// <summary>
        /// コントロールの表示方法
        /// true: 0時0分 false: 0:00
        /// </summary>
        [
        DefaultValue(false),
        Category("PCA表示"),
        Description("日本語表示かどうかです。\ntrue: 0時0分 false: 0:00"),
        ]
        public bool IsJapaneseDisplay
        {
            // Affects both the drawn marks and the measured width, so a change re-runs
            // UpdateLayout.
            get { return this.m_IsJapaneseDisplay; }
            set
            {
                if (this.m_IsJapaneseDisplay != value)
                {
                    this.m_IsJapaneseDisplay = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 境界線のスタイル
        /// </summary>
        [
        DefaultValue(BorderStyle.Fixed3D),
        Category("PCA表示"),
        Description("境界線のスタイルです。"),
        ]
        public BorderStyle BorderStyle
        {
            get { return this.m_BorderStyle; }
            set
            {
                // The base border is kept at None so that only OnPaint draws an outline, based on
                // m_BorderStyle. The control is invalidated even when the value is unchanged.
                base.BorderStyle = BorderStyle.None;
                this.m_BorderStyle = value;
                this.Invalidate();
                this.UpdateLayout();
            }
        }
        #endregion

        #region public イベント

        /// <summary>
        /// 入力時間が変更された時に発行されます。
        /// </summary>
        [Category("TORMETO")]
        [Description("時間が変更された時に発行されます。")]
        public event EventHandler TimeChanged;

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// Box heights and all measured widths depend on the font, so the layout is recomputed.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // None draws nothing. Fixed3D uses the theme border colour when visual styles are
            // available and the control is enabled, and the themed disabled text box when it is
            // disabled. FixedSingle draws a black outline.
            switch (this.m_BorderStyle)
            {
                case BorderStyle.Fixed3D:
                    {
                        if (TextBoxRenderer.IsSupported)
                        {
                            if (this.Enabled)
                            {
                                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, VisualStyleInformation.TextControlBorder, ButtonBorderStyle.Solid);
                            }
                            else
                            {
                                TextBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, TextBoxState.Disabled);
                            }
                        }
                        else
                        {
                            // Without visual styles, Fixed3D falls back to a flat ControlDark
                            // outline.
                            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                        }
                        break;
                    }
                case BorderStyle.FixedSingle:
                    {
                        ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
                        break;
                    }
            }
        }

        /// <summary>
        /// This is the first point where layout can run, because ControlSizeUnit is created only
        /// here and UpdateLayout needs it.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.m_SizeUnit = new ControlSizeUnit(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// Runs layout again once the control is loaded, when font and size have settled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// コントロールサイズ変更
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Repositions the panel and boxes inside the new client size.
            base.OnSizeChanged(e);
            this.UpdateLayout();
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Refreshes the box backgrounds, which depend on DirectInput and BackColor.
            base.OnEnabledChanged(e);
            this.SetNumberBoxBackColor();
        }

        #endregion

        #region 独自イベント

        /// <summary>
        /// Leaving the hour box commits its text, so tabbing to the minute box already holds a
        /// normalised hour.
        /// </summary>
        private void tormetoNumberBox1_Leave(object sender, EventArgs e)
        {
            this.CompleteHour();
        }

        /// <summary>
        /// Leaving the minute box commits its text, carrying any excess minutes into the hour.
        /// </summary>
        private void tormetoNumberBox2_Leave(object sender, EventArgs e)
        {
            this.CompleteMinute();
        }

        private void tormetoNumberBox1_Enter(object sender, EventArgs e)
        {
            // On entering either box, the minute box's IntegerDigit is reset to the digit count of
            // its limit, for example 4 for 9999; DisplayTime may set it back to 2 when zero
            // filling.
            this.tormetoNumberBox2.IntegerDigit = (Int16)this.tormetoNumberBox2.MaxLimit.ToString().Length;
        }

        private void tormetoNumberBox2_Enter(object sender, EventArgs e)
        {
            this.tormetoNumberBox2.IntegerDigit = (Int16)this.tormetoNumberBox2.MaxLimit.ToString().Length;
        }

        private void tormetoNumberBox1_TextChanged(object sender, EventArgs e)
        {
        }

        private void tormetoNumberBox2_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only clicks left of the hour box are handled: they focus the hour box if it is enabled,
        /// otherwise the minute box if it is enabled.
        /// </summary>
        private void timePanel1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.X < this.tormetoNumberBox1.Left)
            {
                if (this.HourEnabled)
                {
                    this.tormetoNumberBox1.Focus();
                    return;
                }
                if (this.MinuteEnabled)
                {
                    this.tormetoNumberBox2.Focus();
                    return;
                }
            }
        }
        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Records the key the control sees, but when a box has focus the box's own last key
            // replaces it, so table code sees what the box processed.
            this.m_LastProcessKey = keyData;

            if (this.tormetoNumberBox1.Focused)
            {
                this.m_LastProcessKey = this.tormetoNumberBox1.LastProcessKey;
            }

            if (this.tormetoNumberBox2.Focused)
            {
                this.m_LastProcessKey = this.tormetoNumberBox2.LastProcessKey;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Puts the caret in the hour box, which comes first in the tab order.
        /// </summary>
        public void FocusFirst()
        {
            this.tormetoNumberBox1.Focus();
        }

        #region イベント ハンドラ

        /// <summary>
        /// TimeChangedイベントを発行します。
        /// </summary>
        protected virtual void OnTimeChanged()
        {
            // Handlers receive this control as sender and null as the event arguments.
            if (this.TimeChanged != null)
            {
                this.TimeChanged(this, null);
            }
        }
        #endregion

        #region プライベート処理

        /// <summary>
        /// テキストボックスのサイズを更新する
        /// </summary>
        private void UpdateLayout()
        {
            // No measuring is possible before the handle exists, so every earlier call is a no-op;
            // OnHandleCreated and OnLoad run it again later.
            if (this.m_SizeUnit == null)
            {
                return;
            }

            //ボーダー幅
            var borderSize = Size.Empty;
            // Only Fixed3D and FixedSingle reserve the system border width on each side; None
            // leaves the panel at the full client size.
            if (this.m_BorderStyle == BorderStyle.Fixed3D || this.m_BorderStyle == BorderStyle.FixedSingle)
            {
                borderSize = SystemInformation.BorderSize;
            }
            // Each box is one font line high and is centred vertically further down.
            this.tormetoNumberBox1.Height = this.Font.Height;
            this.tormetoNumberBox2.Height = this.Font.Height;

            var personalSize = Size.Empty;
            var hourSize = Size.Empty;
            var hourTimeSize = Size.Empty;
            var colonSize = Size.Empty;

            // All widths come from strings of nines sized by the limits. For example, the defaults
            // give "999:9999" for All, "999:" for HourColon and "999" for Hour.
            using (var graphics = this.CreateGraphics())
            {
                personalSize = TextRenderer.MeasureText(graphics
                    , this.GetTimeString(StringTimeType.All)
                    , this.Font
                    , new Size(this.timePanel1.Width, this.timePanel1.Height)
                    , TextFormatFlags.Right | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);

                hourSize = TextRenderer.MeasureText(graphics
                    , this.GetTimeString(StringTimeType.HourColon)
                    , this.Font
                    , new Size(this.Width, this.Height)
                    , TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);

                hourTimeSize = TextRenderer.MeasureText(graphics
                    , this.GetTimeString(StringTimeType.Hour)
                    , this.Font
                    , new Size(this.Width, this.Height)
                    , TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);

                var colon = ":";
                if (this.IsJapaneseDisplay)
                {
                    colon = "時";
                }
                colonSize = TextRenderer.MeasureText(graphics
                    , colon
                    , this.Font
                    , new Size(this.Width, this.Height)
                    , TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
            }


            // Width is the text box width for hour digits plus minute digits plus one separator,
            // plus border and separator widths. With the defaults this is GetTextBoxWidth(3+4+1).
            // The Japanese form adds a second mark width for "分".
            if (this.AutoTextSize)
            {
                var minuteMaxTextLength = 0;
                // A one-digit minute limit with zero filling still needs room for two digits.
                if (this.tormetoNumberBox2.MaxTextLength < 2 && this.tormetoNumberBox2.FormatInteger)
                {
                    minuteMaxTextLength = 2;
                }
                else
                {
                    minuteMaxTextLength = this.tormetoNumberBox2.MaxTextLength;
                }

                if (this.MaxTextLength > 0)
                {
                    this.Width = this.m_SizeUnit.GetTextBoxWidth(this.MaxTextLength);
                }
                else
                {
                    if (this.IsJapaneseDisplay)
                    {
                        this.Width = this.m_SizeUnit.GetTextBoxWidth(
                            this.tormetoNumberBox1.MaxTextLength + minuteMaxTextLength + 1
                            ) + borderSize.Width + colonSize.Width + colonSize.Width;
                    }
                    else
                    {
                        this.Width = this.m_SizeUnit.GetTextBoxWidth(this.tormetoNumberBox1.MaxTextLength + minuteMaxTextLength + 1) + borderSize.Width + colonSize.Width;
                    }
                }

                // base.Height is used so that the Height override is not re-entered.
                base.Height = this.m_SizeUnit.ControlHeight;
            }

            // The panel sits inside the border on all sides.
            this.timePanel1.Location = new Point(borderSize.Width, borderSize.Height);
            this.timePanel1.Size = new Size(this.Width - borderSize.Width * 2, this.Height - borderSize.Height * 2);

            // A negative value means the full sample text does not fit in the panel.
            var showWidth = this.timePanel1.Width - personalSize.Width;
            var colonPoint = Point.Empty;
            var japanesePoint = Point.Empty;

            var controlTop = (this.timePanel1.Height - this.Font.Height) / 2;
            // The hour box is exactly as wide as the hour digits. The minute box gets the
            // remaining width of the full sample, minus the "分" allowance in Japanese display.
            this.tormetoNumberBox1.Width = hourTimeSize.Width;
            if (this.IsJapaneseDisplay)
            {
                this.tormetoNumberBox2.Width = personalSize.Width - hourSize.Width - colonSize.Width;
            }
            else
            {
                this.tormetoNumberBox2.Width = personalSize.Width - hourSize.Width;
            }


            // When the text fits, both boxes are right-aligned to end 1 pixel before the panel's
            // right edge. Otherwise they start at x=1 and overflow to the right.
            if (showWidth >= 0)
            {
                this.tormetoNumberBox1.Location = new Point(this.timePanel1.Width - personalSize.Width - 1, controlTop);
                // The minute box starts after the hour digits plus the separator, and the
                // separator is drawn right after the hour digits.
                this.tormetoNumberBox2.Location = new Point(this.tormetoNumberBox1.Location.X + hourSize.Width, controlTop);

                colonPoint = new Point(this.tormetoNumberBox1.Location.X + hourTimeSize.Width, controlTop);
                if (this.IsJapaneseDisplay)
                {
                    // In Japanese display, "分" goes 1 pixel after the end of the minute box.
                    japanesePoint = new Point(this.tormetoNumberBox2.Location.X + this.tormetoNumberBox2.Width + 1, colonPoint.Y);
                    this.timePanel1.RedrawColon(colonPoint, japanesePoint);
                }
                else
                {
                    this.timePanel1.RedrawColon(colonPoint);
                }
            }
            else
            {
                // Narrow layout: same spacing as above, but anchored at the left edge.
                this.tormetoNumberBox1.Location = new Point(1, controlTop);
                this.tormetoNumberBox2.Location = new Point(this.tormetoNumberBox1.Location.X + hourSize.Width, controlTop);

                colonPoint = new Point(this.tormetoNumberBox1.Location.X + hourTimeSize.Width, controlTop);
                if (this.IsJapaneseDisplay)
                {
                    japanesePoint = new Point(this.tormetoNumberBox2.Location.X + this.tormetoNumberBox2.Width + 1, colonPoint.Y);
                    this.timePanel1.RedrawColon(colonPoint, japanesePoint);
                }
                else
                {
                    this.timePanel1.RedrawColon(colonPoint);
                }
            }

            // The enable flags take effect here, so a change to HourEnabled or MinuteEnabled needs
            // a layout pass.
            this.tormetoNumberBox1.Enabled = this.m_HourEnabled;
            this.tormetoNumberBox2.Enabled = this.m_MinuteEnabled;

            //背景色
            this.SetNumberBoxBackColor();

            this.Invalidate();
        }

        /// <summary>
        /// テキストエリアの背景色をセットする
        /// </summary>
        private void SetNumberBoxBackColor()
        {
            // Editable boxes match the control's background; read-only boxes match the panel,
            // which DirectInput has set to SystemColors.Control.
            var numberBoxBackColor = this.DirectInput ? this.BackColor : this.timePanel1.BackColor;
            // Rebuilding from R, G and B drops the alpha channel, so the boxes always get a fully
            // opaque colour even if BackColor is translucent.
            numberBoxBackColor = Color.FromArgb(numberBoxBackColor.R, numberBoxBackColor.G, numberBoxBackColor.B);
            this.tormetoNumberBox1.BackColor = numberBoxBackColor;
            this.tormetoNumberBox2.BackColor = numberBoxBackColor;
        }

        /// <summary>
        /// Builds a sample string of nines used only for measuring. The hour part has as many nines
        /// as HourMaxLimit has digits. Hour stops there; HourColon adds ":" or "時"; All also adds
        /// the minute digits and, in Japanese display, "分".
        /// </summary>
        private string GetTimeString(StringTimeType type)
        {
            StringBuilder builder = new StringBuilder();

            // Append(9) adds the digit character '9', and nine is used as the sample digit.
            for (int i = 0; i < this.HourMaxLimit.ToString().Length; i++)
            {
                builder.Append(9);
            }

            if (type == StringTimeType.Hour)
            {
                return builder.ToString();
            }

            if (this.IsJapaneseDisplay)
            {
                builder.Append("時");
            }
            else
            {
                builder.Append(":");
            }

            var minuteLen = 0;
            switch (type)
            {
                case StringTimeType.HourColon:
                    return builder.ToString();
                case StringTimeType.All:
                    {
                        // Zero filling with a one-digit minute limit still shows two digits, for
                        // example a limit of 5 with zero filling gives "99".
                        if (this.MinuteMaxLimit.ToString().Length < 2 && this.FillZeroFlag)
                        {
                            minuteLen = 2;
                        }
                        else
                        {
                            minuteLen = this.MinuteMaxLimit.ToString().Length;
                        }
                        break;
                    }
            }


            for (int i = 0; i < minuteLen; i++)
            {
                builder.Append(9);
            }
            if (this.IsJapaneseDisplay)
            {
                builder.Append("分");
            }


            return builder.ToString();
        }

        /// <summary>
        /// 時分から時間を計算する
        /// </summary>
        private IntTime CalcIntTime(int hours, int minutes, bool controlValueUpdate)
        {
            // Normalises and clamps a time. With default limits, 1 h 135 min becomes 2 carried
            // hours and 15 minutes, so 3:15 or 195 minutes, which gives 31500. With
            // controlValueUpdate true, the clamped hour and minute are also written back to the
            // boxes.
            var overHour = 0;

            //分を超える場合は時分を加算する
            if (minutes >= 60)
            {
                overHour = minutes / 60;
                // The remainder is at most 59, so the next clamp only matters when MinuteMaxLimit
                // is below 59; for example, a limit of 30 turns 45 into 30.
                minutes = minutes % 60;
            }

            //分が最大を超える場合
            if (minutes > this.MinuteMaxLimit)
            {
                minutes = this.MinuteMaxLimit;
            }

            hours += overHour;

            //入力可能な時間を超える場合
            if (hours > this.HourMaxLimit)
            {
                // With the default hour limit of 999, 1000 hours become 999.
                hours = this.HourMaxLimit;
            }

            if (controlValueUpdate)
            {
                this.tormetoNumberBox1.Text = hours.ToString();
                if (this.tormetoNumberBox2.FormatInteger)
                {
                    this.tormetoNumberBox2.Text = minutes.ToString().PadLeft(2, '0');
                }
                else
                {
                    this.tormetoNumberBox2.Text = minutes.ToString();
                }
            }

            //入力可能な時間を超える場合
            if (hours > this.HourMaxLimit)
            {
                hours = this.HourMaxLimit;
            }

            //入力可能最大時間を超える場合
            var minute = hours * 60 + minutes;
            var limitMinutes = this.GetMinutes(this.m_LimitTime);
            if (limitMinutes > 0 && minute > limitMinutes)
            {
                minute = limitMinutes;
            }

            return this.GetIntTime(minute);
        }

        /// <summary>
        /// 分数を取得します。
        /// </summary>
        private int GetMinutes(IntTime time)
        {
            // Converts an IntTime to total minutes using its Hour and Minute parts, for example
            // 1:30 gives 90.
            return (time.Hour * 60) + time.Minute;
        }

        /// <summary>
        /// 時間を取得します。
        /// </summary>
        private IntTime GetIntTime(int minutes)
        {
            // Builds the stored layout from total minutes: hours go in the ten-thousands and
            // minutes in the hundreds, so 195 minutes gives 3*10000 + 15*100 = 31500.
            return (IntTime)(((minutes / 60) * 10000) + (minutes % 60 * 100));
        }

        /// <summary>
        /// 子コントロールすべての背景色を変更します。
        /// </summary>
        private void ChangeBackColorOfChildControls(Color color)
        {
            // Reaches nested children as well, so both the panel and the boxes inside it are
            // recoloured.
            foreach (Control control in this.GetAllControl(this))
            {
                control.BackColor = color;
            }
        }

        /// <summary>
        /// 子コントロールすべての前景色を変更します。
        /// </summary>
        private void ChangeForeColorOfChildControls(Color color)
        {
            // Same recursive walk as the background change, applied to the text colour.
            foreach (Control control in this.GetAllControl(this))
            {
                control.ForeColor = color;
            }
        }

        /// <summary>
        /// Depth-first walk that lists each control before its own children; the starting control
        /// itself is not included.
        /// </summary>
        private Control[] GetAllControl(Control top)
        {
            List<Control> list = new List<Control>();
            foreach (Control control in top.Controls)
            {
                list.Add(control);

                list.AddRange(this.GetAllControl(control));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Combines the hour box text with the stored minute, not the minute box text. When the
        /// result is unchanged, the boxes are still rewritten so that clamped or padded text is
        /// shown normalised. For example, with a limit of 23, typing 30 shows "23".
        /// </summary>
        private void CompleteHour()
        {
            var hour = this.tormetoNumberBox1.Text == string.Empty ? 0 : int.Parse(this.tormetoNumberBox1.Text);
            var mniute = this.m_IntTime.Minute;

            var t = this.CalcIntTime(hour, mniute, false);
            if (this.m_IntTime != t)
            {
                this.m_IntTime = t;
                this.DisplayTime();
                this.OnTimeChanged();
            }
            else
            {
                this.DisplayTime();
            }
        }

        /// <summary>
        /// Combines the stored hour with the minute box text, so typing 90 after 1 h becomes 2:30,
        /// and TimeChanged fires if that differs from the stored value.
        /// </summary>
        private void CompleteMinute()
        {
            var hour = this.m_IntTime.Hour;
            var mniute = this.tormetoNumberBox2.Text == string.Empty ? 0 : int.Parse(this.tormetoNumberBox2.Text);

            var t = this.CalcIntTime(hour, mniute, false);
            if (this.m_IntTime != t)
            {
                this.m_IntTime = t;
                this.DisplayTime();
                this.OnTimeChanged();
            }
            else
            {
                this.DisplayTime();
            }
        }

        /// <summary>
        /// Writes the stored value back to the boxes. Zero filling pads the minute to two digits
        /// with IntegerDigit 2; otherwise IntegerDigit returns to the digit count of the minute
        /// limit.
        /// </summary>
        private void DisplayTime()
        {
            this.tormetoNumberBox1.Text = this.m_IntTime.Hour.ToString();
            if (this.tormetoNumberBox2.FormatInteger)
            {
                this.tormetoNumberBox2.IntegerDigit = 2;
                this.tormetoNumberBox2.Text = this.m_IntTime.Minute.ToString().PadLeft(2, '0');
            }
            else
            {
                this.tormetoNumberBox2.IntegerDigit = (Int16)this.tormetoNumberBox2.MaxLimit.ToString().Length;
                this.tormetoNumberBox2.Text = this.m_IntTime.Minute.ToString();
            }
        }
        #endregion

        /// <summary>
        /// 表示時間
        /// </summary>
        private enum StringTimeType
        {
            /// <summary>
            /// 時
            /// </summary>
            Hour = 0,
            /// <summary>
            /// 時コロン
            /// </summary>
            HourColon = 1,
            /// <summary>
            /// すべて
            /// </summary>
            All = 2,
        }
    }
}
