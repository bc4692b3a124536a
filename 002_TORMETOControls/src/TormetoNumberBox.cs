/*
 * Numeric text box that keeps its text a valid number within per-part digit limits, with optional
 * comma grouping, zero padding, value clamping, a popup calculator and a masked locked state.
 * OnKeyPress screens each key by building the text the key would produce and checking it against
 * the limits. OnTextChanged then cleans whatever text results, whether typed, assigned or produced
 * by the comma shortcut: it strips and re-adds commas, empties invalid text, restores the caret
 * and stores the result in m_CacheText for the next backspace check. WM_PASTE goes to WmPaste and
 * the CreatePasteText family, which cut clipboard digits to fit before inserting them.
 * FormatNumber does the full clamp, pad and truncate pass on every assignment through the Text
 * property, on Leave and in CompleteValue and CellValue, while the calculator form is created
 * lazily, reconfigured on each show and hidden rather than closed so one instance is reused.
 */
namespace TORMETO.Controls
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Drawing;
    using System.Windows.Forms;
    using BaseFramework;

    /// <summary>
    /// クラス ： PCAオリジナル テキストボックスコントロール
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class TormetoNumberBox : TormetoTextBoxBase, ITableControl, ITableValueCompletion, IReferableControl
    {
        #region メンバ変数
        /// <summary>
        /// Mask used when LockText is null or empty; GetLockString repeats a single-element mask
        /// once per digit.
        /// </summary>
        private const string DefaultLockText = "*";
        /// <summary>
        /// Application setting key read once by the static constructor; it decides whether typing
        /// '-' over a fully selected value opens the calculator instead of entering a sign.
        /// </summary>
        private const string CalculatorOnMinusIfAllSelectedConfigKey = "TormetoNumberBox.CalculatorOnMinusIfAllSelected";

        /// <summary>
        /// 電卓Form
        /// </summary>
        private TormetoCalculator Calculator;
        /// <summary>
        /// Maximum integer digits; 0 means no integer limit in the keystroke, text-change and paste
        /// checks.
        /// </summary>
        private short m_IntegerDigit;
        /// <summary>
        /// Integer digit limit for negative values; when 0, the keystroke and text-change checks
        /// fall back to IntegerDigit and the paste checks use GetMinusIntegerDigit.
        /// </summary>
        private short m_MinusIntegerDigit;
        /// <summary>
        /// Maximum fraction digits; 0 also makes IsAllowChar reject '.' and CheckNumberFormat
        /// reject any text containing a point.
        /// </summary>
        private short m_DecimalDigit;
        private bool m_AllowMinus;
        /// <summary>
        /// Set by OnKeyPress when a typed '-' removes an existing leading sign; OnTextChanged reads
        /// it to strip '-' characters instead of emptying text that fails CheckNumberFormat.
        /// </summary>
        private bool m_IsMinus;
        private bool m_FormatInteger;
        private bool m_FormatDecimal = true;
        private bool m_FormatComma;

        /// <summary>
        /// Type CellValue converts the text to; string means the formatted text is returned as is.
        /// </summary>
        private Type m_TableType = typeof(string);

        /// <summary>
        /// Upper clamp applied only by FormatNumber; 0 disables it, so an upper limit of exactly
        /// zero cannot be expressed.
        /// </summary>
        private decimal m_MaxLimit;
        /// <summary>
        /// Lower clamp applied only by FormatNumber, with 0 disabling it; it is also the fallback
        /// value when the text does not parse.
        /// </summary>
        private decimal m_MinLimit;
        private bool m_ShowCalculator;
        private bool m_ValueLocked;
        private string m_LockText = DefaultLockText;
        /// <summary>
        /// Cached mask built by GetLockString and painted over the control by WmPaint while
        /// ValueLocked is true.
        /// </summary>
        private string m_LockString;
        /// <summary>
        /// When true, OnKeyDown no longer opens the calculator on F8, although the operator keys
        /// and PerformRefer still can.
        /// </summary>
        private bool m_SuppressF8Key;

        /// <summary>テキストボックスに入っている可能性があるテキスト
        /// KeyPressをFilterするだけだとコピペなどをFilterしきれないので
        /// TextChangedでValidateして不正な値はこのテキストに差し戻す</summary>
        private string m_CacheText = string.Empty;

        /// <summary>
        /// キー押下がバックスペースキーのときに、TextChangeイベントで削除キー押下された場合は真
        /// </summary>
        private bool m_IsBackSpaceKeyPress;
        #endregion

        /// <summary>
        /// Static, so every instance in the process shares the one value read from configuration;
        /// it stays false when the key is absent.
        /// </summary>
        private static bool CalculatorOnMinusIfAllSelected { get; set; }

        #region 生成・破棄
        /// <summary>
        /// PCAオリジナル テキストボックスコントロール クラスの新しいインスタンスを初期化します
        /// </summary>
        public TormetoNumberBox()
        {
            // InitializeComponent is empty, so construction only sets the IME mode.
            InitializeComponent();

            // Win32APIを呼び出してIMEモードを切り替えるのは重いため、
            // このクラスのメソッドがIMEモードの切り替えを行うように設定します
            ImeMode = ImeMode.Disable;
        }

        /// <summary>
        /// Runs once per application domain before first use of the type, so changes to the setting
        /// after that are not picked up.
        /// </summary>
        static TormetoNumberBox()
        {
            // The key is looked up first so a missing setting leaves the property false instead of
            // comparing against a null value.
            if (Array.Exists(ConfigurationManager.AppSettings.AllKeys, key => (key == CalculatorOnMinusIfAllSelectedConfigKey)))
            {
                // Case-insensitive comparison: "True" or "TRUE" enable the behaviour, and any
                // other text, including "1", disables it.
                CalculatorOnMinusIfAllSelected = (0 == string.Compare(ConfigurationManager.AppSettings[CalculatorOnMinusIfAllSelectedConfigKey], "true", true));
            }
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The handlers are detached before disposal so the calculator form no longer refers
            // back to this control's methods once it is gone.
            if (disposing && this.Calculator != null)
            {
                this.Calculator.Deactivate -= this.Calculator_Deactivate;
                this.Calculator.FormClosing -= this.Calculator_FormClosing;
                this.Calculator.Dispose();
                this.Calculator = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 整数部に対する最大桁数
        /// </summary>
        [Category("PCAデータ")]
        [Description("整数部に対する最大桁数")]
        [DefaultValue(typeof(short), "0")]
        public short IntegerDigit
        {
            get
            {
                return this.m_IntegerDigit;
            }

            set
            {
                // Negative values are clamped to 0, which turns the integer limit off rather than
                // rejecting the assignment.
                if (value < 0)
                {
                    this.m_IntegerDigit = 0;
                }
                else
                {
                    this.m_IntegerDigit = value;
                }

                // The mask depends on the integer digit count; UpdateLockText() repaints only
                // while locked, so the new mask shows at once only when it is visible.
                this.UpdateLockText();
            }
        }

        /// <summary>
        /// マイナス整数部に対する最大桁数
        /// </summary>
        [Category("PCAデータ")]
        [Description("マイナス整数部に対する最大桁数")]
        [DefaultValue(typeof(short), "0")]
        public short MinusIntegerDigit
        {
            get
            {
                return this.m_MinusIntegerDigit;
            }

            set
            {
                // Clamped like IntegerDigit, but the lock string is not refreshed because
                // GetLockString does not use this limit.
                if (value < 0)
                {
                    this.m_MinusIntegerDigit = 0;
                    return;
                }

                this.m_MinusIntegerDigit = value;
            }
        }

        /// <summary>
        /// 小数部に対する最大桁数
        /// </summary>
        [Category("PCAデータ")]
        [Description("小数部に対する最大桁数")]
        [DefaultValue(typeof(short), "0")]
        public short DecimalDigit
        {
            get
            {
                return this.m_DecimalDigit;
            }

            set
            {
                if (value < 0)
                {
                    this.m_DecimalDigit = 0;
                }
                else
                {
                    this.m_DecimalDigit = value;
                }

                // The mask's fraction part has one mask element per decimal digit, so it is
                // rebuilt here.
                this.UpdateLockText();
            }
        }

        /// <summary>
        /// マイナス値の入力のが可能かどうか
        /// </summary>
        [Category("PCA動作")]
        [Description("マイナス値の入力のが可能かどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowMinus
        {
            get
            {
                return this.m_AllowMinus;
            }

            set
            {
                // Read by IsAllowChar, CheckNumberFormat, the paste helpers and the minus-specific
                // digit checks; clearing it makes any text holding '-' fail CheckNumberFormat in
                // OnTextChanged.
                this.m_AllowMinus = value;
            }
        }

        /// <summary>
        /// 整数部に対する整形をするかどうか
        /// </summary>
        [Category("PCAデータ")]
        [Description("整数部に対する整形をするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FormatInteger
        {
            get
            {
                return this.m_FormatInteger;
            }

            set
            {
                // Only FormatNumber reads this: when true the integer part is left-padded with
                // zeros to IntegerDigit, or to MinusIntegerDigit for negatives when that applies.
                this.m_FormatInteger = value;
            }
        }

        /// <summary>
        /// 小数部に対する整形をするかどうか
        /// </summary>
        [Category("PCAデータ")]
        [Description("小数部に対する整形をするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool FormatDecimal
        {
            get
            {
                return this.m_FormatDecimal;
            }

            set
            {
                // When true FormatNumber pads the fraction with zeros to DecimalDigit, e.g. "3.1"
                // with DecimalDigit 2 becomes "3.10"; GetCorrectCount also switches its caret
                // correction on this flag.
                this.m_FormatDecimal = value;
            }
        }

        /// <summary>
        /// ３桁ごとにカンマを表示するように整形するかどうか
        /// </summary>
        /// <remarks>入力時の３桁毎のカンマは入力完了時に補完処理を行います</remarks>
        [Category("PCAデータ")]
        [Description("３桁ごとにカンマを表示するように整形するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FormatComma
        {
            get
            {
                return this.m_FormatComma;
            }

            set
            {
                // The AddComma and RemoveComma overrides are no-ops while this is false, which
                // affects typing, text-change cleanup, FormatNumber and the mask.
                this.m_FormatComma = value;
                // GetLockString passes the repeated mask through AddComma, so the mask changes
                // with this flag.
                this.UpdateLockText();
            }
        }

        /// <summary>
        /// 入力可能な最大値
        /// </summary>
        [Category("PCAデータ")]
        [Description("入力可能な最大値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MaxLimit
        {
            get
            {
                return this.m_MaxLimit;
            }

            set
            {
                // Not enforced while typing; a larger value is only pulled down to the limit when
                // FormatNumber runs, for example on Leave.
                this.m_MaxLimit = value;
            }
        }

        /// <summary>
        /// 入力可能な最小値
        /// </summary>
        [Category("PCAデータ")]
        [Description("入力可能な最小値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MinLimit
        {
            get
            {
                return this.m_MinLimit;
            }

            set
            {
                this.m_MinLimit = value;
            }
        }

        /// <summary>
        /// テキストボックスに表示する文字
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスに表示する文字です。")]
        [DefaultValue(typeof(string), "")]
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            // Every assignment is passed through FormatNumber before reaching the base class, so
            // assigned text is clamped, padded and truncated; unparsable text such as "abc"
            // becomes Math.Max(MinLimit, 0). The base assignment then raises OnTextChanged, which
            // cleans the text again.
            set
            {
                // 一度、入力して他のコントロールにフォーカスを移すタイミングでのみ整形処理が
                // 走るように修正していたが、特定のタイミングで整形処理が走らない空のとき処理へ
                base.Text = this.FormatNumber(value);
            }
        }

        /// <summary>
        /// テーブルコントロールでの値のタイプ
        /// </summary>
        /// <remarks>文字列、実値（float）、金額（decimal）、整数（int）の何れかでCellValueのタイプを変更します。</remarks>
        [Category("TORMETO")]
        [Description("テーブルコントロールでの値のタイプ")]
        [Browsable(false)]
        public Type TableType
        {
            get
            {
                return this.m_TableType;
            }

            set
            {
                // Only string, float, decimal and int are accepted, because the CellValue getter
                // converts to exactly these four types.
                if (value != typeof(string) &&
                    value != typeof(float) &&
                    value != typeof(decimal) &&
                    value != typeof(int))
                {
                    throw new TormetoException("サポートしていないTypeが指定されました。");
                }

                this.m_TableType = value;
            }
        }

        /// <summary>
        /// F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("F8キーまたは演算子キー押下で電卓を表示させるかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ShowCalculator
        {
            get
            {
                return this.m_ShowCalculator;
            }

            set
            {
                // Besides F8 and the operator keys, this flag changes how '-' is handled in
                // OnKeyPress and IsAllowChar, and gates CanRefer and ShowCalculatorDialog.
                this.m_ShowCalculator = value;
            }
        }

        /// <summary>
        /// ロック状況
        /// </summary>
        [Category("PCA動作")]
        [Description("ロック状況")]
        [DefaultValue(typeof(bool), "false")]
        public bool ValueLocked
        {
            get
            {
                return this.m_ValueLocked;
            }

            set
            {
                this.m_ValueLocked = value;
                // Clearing the Selectable style keeps the locked box from taking focus the way a
                // selectable control does; WndProc also drops mouse button messages while locked.
                this.SetStyle(ControlStyles.Selectable, !value);
                this.Cursor = value ? System.Windows.Forms.Cursors.Default : System.Windows.Forms.Cursors.IBeam;
                // Passes true so the control is repainted on both locking and unlocking, showing
                // or removing the mask painted by WmPaint.
                this.UpdateLockText(true);
            }
        }

        /// <summary>
        /// ロック文字列
        /// </summary>
        [Category("PCA動作")]
        [Description("ロック文字列")]
        [DefaultValue(typeof(string), DefaultLockText)]
        public string LockText
        {
            get
            {
                return m_LockText;
            }

            set
            {
                // Null or empty is accepted here; GetLockString falls back to DefaultLockText in
                // that case.
                m_LockText = value;
                this.UpdateLockText();
            }
        }

        internal bool SuppressF8Key
        {
            // Plain accessor for m_SuppressF8Key, visible only inside this assembly.
            get { return m_SuppressF8Key; }
            set { m_SuppressF8Key = value; }
        }

        #endregion

        #region ITableControl メンバ

        /// <summary>
        /// コントロールの値
        /// </summary>
        [Browsable(false)]
        public override object CellValue
        {
            get
            {
                // A numeric TableType with an empty box returns null here rather than zero.
                object retValue = null;
                // The value is formatted first, so a clamped, padded or truncated value is
                // converted rather than the raw text the user typed.
                string text = this.FormatNumber(this.Text);

                if (this.TableType == typeof(float) ||
                    this.TableType == typeof(decimal) ||
                    this.TableType == typeof(int))
                {
                    // The emptiness test uses the current text, not the formatted copy;
                    // FormatNumber returns empty only for empty input, so the two agree.
                    if (0 < this.TextLength)
                    {
                        if (this.TableType == typeof(float))
                        {
                            // float.Parse and decimal.Parse with their default styles accept
                            // thousands separators, so a comma-formatted value converts directly.
                            retValue = float.Parse(text);
                        }
                        else if (this.TableType == typeof(decimal))
                        {
                            retValue = decimal.Parse(text);
                        }
                        else
                        {
                            // The int path allows a leading sign and thousands separators but not
                            // a decimal point, so formatted text such as "5.00" does not parse as
                            // int.
                            System.Globalization.NumberStyles numberStyles =
                                        System.Globalization.NumberStyles.AllowLeadingSign |
                                        System.Globalization.NumberStyles.AllowThousands;

                            retValue = int.Parse(text, numberStyles);
                        }
                    }
                }
                else
                {
                    retValue = text;
                }

                return retValue;
            }

            set
            {
                // A null value clears the box instead of being formatted.
                string strVal = string.Empty;

                if (value != null)
                {
                    // The value is formatted here and again by the Text setter; the second pass
                    // works on text FormatNumber has already produced.
                    strVal = this.FormatNumber(value.ToString());
                }

                this.Text = strVal;
            }
        }

        /// <summary>
        /// コントロールの値のうち、フォーマットを行う前の値
        /// </summary>
        [Browsable(false)]
        public override object UncompletedCellValue
        {
            get
            {
                // Returns the same formatted value as CellValue, so no unformatted form of the
                // value is exposed.
                return this.CellValue;
            }
        }

        #endregion

        #region ITableValueCompletion メンバー

        /// <summary>
        /// テーブルセルに値を入力中に非アクティブになったとき、値を入力完了させます
        /// </summary>
        public void Complete()
        {
            // Lets a table cell force the same formatting pass that leaving the control performs.
            this.CompleteValue();
        }

        #endregion

        #region IReferableControl メンバー

        bool IReferableControl.CanRefer
        {
            get
            {
                // Referral is offered only while focus is inside this control and the calculator
                // is enabled; ShowCalculatorDialog still checks ReadOnly and ValueLocked itself.
                if (this.ContainsFocus && this.ShowCalculator)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        void IReferableControl.PerformRefer()
        {
            // Opens the calculator without an initial operator, like F8.
            this.ShowCalculatorDialog();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 金額を整形する
        /// </summary>
        public void CompleteValue()
        {
            // The Text setter formats again after this call, so the value goes through
            // FormatNumber twice.
            this.Text = this.FormatNumber(this.Text);
        }

        /// <summary>
        /// Key押下イベント
        /// </summary>
        /// <param name="e"> KeyEventArgs </param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While locked, every key is marked handled but base.OnKeyDown still runs so KeyDown
            // subscribers are notified.
            if (this.ValueLocked)
            {
                e.Handled = true;
                base.OnKeyDown(e);
                return;
            }

            // Only the modifier bits are kept so that F8 opens the calculator only when no Shift,
            // Ctrl or Alt key is held.
            Keys keys = e.KeyData & Keys.Modifiers;
            // F8 is ignored in read-only mode and when suppressed; other keys pass straight to the
            // base class.
            if (this.ShowCalculator && !this.ReadOnly)
            {
                if (!this.m_SuppressF8Key)
                {
                    if (e.KeyCode == Keys.F8 && keys == 0)
                    {
                        this.ShowCalculatorDialog();
                        e.Handled = true;
                    }
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// KeyPress
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <remarks>現状のテキストボックス上のカーソル位置を考慮して、入力、削除、ペイストする</remarks>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Locked controls swallow all characters while still raising KeyPress to subscribers.
            if (this.ValueLocked)
            {
                e.Handled = true;
                base.OnKeyPress(e);
                return;
            }

            /* キーが入力禁止文字で無いかチェック開始
             * （規約違反、システムキー、数値、小数点）*/
            bool handled = false;
            // The local flag has the opposite meaning of e.Handled: true means the character may
            // go into the box, and if it stays false the key is suppressed at the end. The
            // operator keys leave it false, so '*', '+' and '/' open the calculator but never
            // reach the text.
            switch (e.KeyChar)
            {
                case '*':
                case '+':
                case '/':
                    if (this.ShowCalculator)
                    {
                        this.ShowCalculatorDialog(e.KeyChar);
                        handled = false;
                    }

                    break;

                // With AllowMinus off and the calculator on, '-' is read as subtraction and opens
                // the calculator.
                case '-':
                    if (!this.AllowMinus && this.ShowCalculator)
                    {
                        this.ShowCalculatorDialog(e.KeyChar);
                        handled = false;
                    }
                    else
                    {
                        // The inner checks act only when ShowCalculator is true, and in that case
                        // AllowMinus is also true. The key is then read as subtraction unless the
                        // caret is at the start, where it becomes a sign unless the setting is on
                        // and the whole text is selected. E.g. "123" fully selected with the
                        // setting on opens the calculator; with the setting off the key continues
                        // below as a sign.
                        if (!this.AllowMinus || this.Text.StartsWith("-") || this.ShowCalculator)
                        {
                            if (this.ShowCalculator)
                            {
                                if (this.SelectionStart != 0)
                                {
                                    // 先頭位置ではなく値のない状態でマイナス入力した場合
                                    this.ShowCalculatorDialog(e.KeyChar);
                                    handled = false;
                                }
                                else
                                {
                                    if (CalculatorOnMinusIfAllSelected
                                     && this.SelectionStart == 0
                                     && 0 < this.SelectionLength
                                     && this.SelectionLength == this.Text.Length)
                                    {
                                        this.ShowCalculatorDialog(e.KeyChar);
                                        handled = false;
                                    }
                                }
                            }
                        }
                    }

                    break;

                default:
                    break;
            }

            // Enter and line feed skip every check, so the flag stays false and the box never
            // receives them.
            if (e.KeyChar != '\r' && e.KeyChar != '\n')
            {
                // Comma shortcut: with comma formatting on, ',' inserts "000" at the caret,
                // replacing any selection. It does not apply when the text starts with '0', which
                // includes 0 and 0.x values; the ',' itself is suppressed because the flag stays
                // false.
                if (e.KeyChar == ',' && this.FormatComma && !string.IsNullOrEmpty(this.Text) && this.Text.Substring(0, 1) != "0")
                {
                    // Caret distance from the end is kept because reformatting adds commas in
                    // front of the caret. E.g. "12" with the caret at the end gives 0, so after
                    // "12000" is formatted the caret stays at the end.
                    int caretPosFromBack = this.TextLength - this.SelectionStart - this.SelectionLength;

                    string text = this.Text;
                    if (!string.IsNullOrEmpty(this.SelectedText))
                    {
                        text = this.Text.Remove(this.SelectionStart, this.SelectionLength);
                    }

                    // Assigned through the Text property, so FormatNumber clamps and pads the
                    // result before OnTextChanged runs.
                    this.Text = text.Insert(this.SelectionStart, "000");
                    this.SelectionStart = this.TextLength >= caretPosFromBack ? this.TextLength - caretPosFromBack : this.TextLength;
                    this.SelectionLength = 0;
                }
                else if (char.IsControl(e.KeyChar) && e.KeyChar != '\b')
                {
                    // Other control characters, such as those produced by Ctrl+C, Ctrl+V or
                    // Ctrl+A, are let through to the base text box; backspace goes on to the
                    // length checks below.
                    handled = true;
                }
                else if (IsAllowChar(e.KeyChar))
                {
                    // Further rules for sign and point follow, then the text the key would produce
                    // is built and measured against the digit limits.
                    bool allowInput = true;

                    // 入力不可文字
                    switch (e.KeyChar)
                    {
                        case '-':
                            if (this.ShowCalculator)
                            {
                                // With the calculator on, a second '-' is refused unless the
                                // existing '-' is inside the selection and will be replaced.
                                if (!this.IsAllowMinus(this.Text))
                                {
                                    allowInput = false;
                                }
                            }

                            break;

                        case '.':
                            // IsAllowPeriod refuses a second point and a point that would leave
                            // more than DecimalDigit characters after it.
                            if (!this.IsAllowPeriod(this.Text))
                            {
                                allowInput = false;
                            }

                            break;

                        default:
                            break;
                    }

                    if (allowInput)
                    {
                        // 入力文字列作成
                        string text = this.Text;
                        // caretPos follows the edit so the length checks below can tell whether
                        // the caret is in the integer or fraction part.
                        int caretPos = this.SelectionStart;
                        if (e.KeyChar == '\b')
                        {
                            // Backspace removes the selection when there is one, otherwise the
                            // character before the caret; at position 0 with no selection the text
                            // is unchanged.
                            if (0 < this.SelectionLength)
                            {
                                // テキストボックスに削除対象の文字列が選択されている場合
                                text = this.Text.Remove(this.SelectionStart, this.SelectionLength);
                            }
                            else
                            {
                                // 削除対象の文字列がない場合は、選択位置の前の文字を削除する
                                if (0 < this.SelectionStart)
                                {
                                    text = this.Text.Remove(this.SelectionStart - 1, 1);
                                    caretPos = this.SelectionStart - 1;
                                }
                            }

                            // Tells OnTextChanged that a backspace caused the coming change, so it
                            // can recognise a comma being deleted.
                            this.m_IsBackSpaceKeyPress = true;
                        }
                        else
                        {
                            // A typed character first replaces any selection, as the base text box
                            // will do.
                            text = this.Text.Remove(this.SelectionStart, this.SelectionLength);
                            if (e.KeyChar == '-')
                            {
                                // '-' toggles the sign at the front whatever the caret position:
                                // "123" becomes "-123" and "-123" becomes "123".
                                if (!text.StartsWith("-"))
                                {
                                    text = text.Insert(0, e.KeyChar.ToString());
                                }
                                else
                                {
                                    text = text.Remove(0, 1);

                                    /* ここに処理が流れてくるときはINSERTではなくREPLACEだから、-を挿入して文字がズレることはあり得ない。
                                     * そこにキャレットをずらす処理があると、BackSpaceで"-2147483648"が"2147483648"になった時に
                                     * キャレットが1つ右にずれた状態になってしまう。*/
                                    // マイナスが削除された場合マイナスフラグ処理中断
                                    this.m_IsMinus = true;
                                }
                            }
                            else
                            {
                                // Digits and the point are inserted at the caret into the text
                                // with the selection removed.
                                text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, e.KeyChar.ToString());
                            }
                        }

                        // 入力された文字列より、各変数に値を代入します。
                        string integer = string.Empty;
                        string dec = string.Empty;
                        bool minus = false;

                        // カンマを削除して、小数点文字列作成
                        int oldCount = text.Length;
                        text = this.RemoveComma(text);
                        caretPos -= oldCount - text.Length;
                        SplitNumberString(text, out integer, out dec, out minus);
                        int dotIndex = text.IndexOf('.');

                        // 整数部と小数部に分けてチェックする
                        if (0 <= dotIndex)
                        {
                            // The negative limit applies only when minus is allowed, the value is
                            // negative and MinusIntegerDigit is set; otherwise IntegerDigit
                            // applies, with 0 meaning no limit. E.g. IntegerDigit 3 and "123" with
                            // '4' typed at the end gives integer "1234", 4 > 3, so the key is
                            // refused.
                            if (caretPos <= dotIndex)
                            {
                                // 入力位置が小数点以前（整数部入力）だった場合
                                // マイナス入力可能か、マイナス値であり、マイナス
                                // 整数部最長桁数が入力可能であれば、マイナス
                                // 整数部最長桁数制限チェック
                                if (this.m_AllowMinus
                                     && minus
                                     && 0 < this.MinusIntegerDigit)
                                {
                                    if (this.MinusIntegerDigit < integer.Length)
                                    {
                                        allowInput = false;
                                    }
                                }
                                else
                                {
                                    // 通常処理整数部最長桁数制限チェック
                                    if (0 < this.IntegerDigit && this.IntegerDigit < integer.Length)
                                    {
                                        allowInput = false;
                                    }
                                }
                            }
                            else
                            {
                                // 入力位置が小数点以降（小数部入力）だった場合
                                // 小数部最長桁数制限チェック
                                if (this.DecimalDigit < dec.Length)
                                {
                                    allowInput = false;
                                }
                            }
                        }
                        else
                        {
                            // 小数点が入力されていない場合

                            // マイナス入力可能か、マイナス値であり、マイナス
                            // 整数部最長桁数が入力可能であれば、マイナス
                            // 整数部最長桁数制限チェック
                            if (this.m_AllowMinus
                                 && minus
                                 && 0 < this.MinusIntegerDigit)
                            {
                                if (this.MinusIntegerDigit < integer.Length)
                                {
                                    allowInput = false;
                                }
                            }
                            else
                            {
                                // 通常処理整数部最長桁数制限チェック
                                if (0 < this.IntegerDigit && this.IntegerDigit < integer.Length)
                                {
                                    allowInput = false;
                                }
                            }
                        }

                        // The key may go into the box only when every limit check passed.
                        handled = allowInput;
                    }
                }
            }

            /* 規約チェック終了 */
            if (!handled)
            {
                // キーが入力出来ない、もしくは禁止文字なら抑制
                e.Handled = true;
                // The flag is cleared because a suppressed key produces no TextChanged that would
                // clear it.
                this.m_IsBackSpaceKeyPress = false;
            }

            // The base handler always runs so KeyPress subscribers see the key, with e.Handled
            // already set for refused keys.
            base.OnKeyPress(e);
        }

        /// <summary>
        /// TextChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Runs for every text change, including typing, programmatic assignment and the
            // assignment made by this method below. It is the net that catches text OnKeyPress
            // could not screen.
            string text = this.Text;
            int caretPos = this.SelectionStart;

            // 3桁ごとのカンマが入れられている状態でBackSpaceの押下判定
            if (0 < caretPos && this.m_IsBackSpaceKeyPress && this.IsDeleteComma(text))
            {
                text = this.CreateBackSpaceText(text, caretPos);
            }

            // 貼り付け制御
            text = this.RemoveComma(text);
            // NomalizeNumber trims, drops a leading backslash and rewrites exponent or
            // parenthesised forms, e.g. "(5)" becomes "-5", before validation.
            text = this.NomalizeNumber(text);
            // Valid text has any '-' moved to the front. Invalid text loses its '-' characters
            // when m_IsMinus is set, and is otherwise replaced by an empty string.
            if (this.CheckNumberFormat(text))
            {
                text = FormatMinus(text);
            }
            else if (this.m_IsMinus)
            {
                text = text.Replace("-", string.Empty);
            }
            else
            {
                text = string.Empty;
            }

            // 整数部と小数部に分けて整形処理をする
            string integer = string.Empty;
            string dec = string.Empty;
            bool minus = false;

            SplitNumberString(text, out integer, out dec, out minus);

            // With comma formatting on, leading zeros are dropped so they are not grouped, keeping
            // a single "0": "007" becomes "7" and "000" becomes "0".
            if (this.FormatComma && 0 < integer.Length)
            {
                integer = integer.TrimStart('0');
                if (integer.Length == 0)
                {
                    integer = "0";
                }
            }

            // 整数部と小数部に分けてチェックする
            if (this.DecimalDigit < dec.Length)
            {
                // 小数部入力桁数オーバー
                text = string.Empty;
            }
            else
            {
                // Same choice of integer limit as in OnKeyPress: the negative limit when it
                // applies, otherwise IntegerDigit with 0 meaning no limit; an overlong integer
                // part also empties the text.
                if (this.m_AllowMinus
                     && minus
                     && 0 < this.MinusIntegerDigit)
                {
                    if (this.MinusIntegerDigit < integer.Length)
                    {
                        // マイナス入力可能 and マイナス値であり、マイナス整数部入力桁数オーバー
                        text = string.Empty;
                    }
                    else
                    {
                        int dotIndex = text.IndexOf('.');

                        integer = this.AddComma(integer);
                        text = BuildNumberString(minus, integer, dec);

                        // A trailing point is put back so the user can continue typing the
                        // fraction: "12." splits into "12" and an empty fraction, rebuilds as
                        // "12", and gets its "." back.
                        if (dec.Length == 0 && dotIndex != -1)
                        {
                            text += ".";
                        }
                    }
                }
                else
                {
                    if (0 < this.IntegerDigit && this.IntegerDigit < integer.Length)
                    {
                        // 整数部入力桁数オーバー
                        text = string.Empty;
                    }
                    else
                    {
                        int dotIndex = text.IndexOf('.');

                        integer = this.AddComma(integer);
                        text = BuildNumberString(minus, integer, dec);

                        if (dec.Length == 0 && dotIndex != -1)
                        {
                            text += ".";
                        }
                    }
                }
            }

            // The text is written back only when cleaning changed it. Writing it back raises this
            // method again, and that pass finds nothing more to change when the cleaned text is
            // stable.
            if (this.Text != text)
            {
                string bfText = this.Text;

                // コンストラクタ、プロパティ変更等で整形し直された値の場合には、
                // 置き換える前の文字列と正規表現での置き換えを行った文字数に応じて
                // 挿入挿入ポイント位置も足し引きします
                base.Text = text;
                if (0 <= caretPos)
                {
                    // The caret moves by the change in length. E.g. "1234" with the caret at 4
                    // cleaned to "1,234" gives 4 - (4 - 5) = 5, the end of the new text.
                    int retCaretPos = caretPos - (bfText.Length - text.Length);
                    // A negative result leaves the caret wherever the base assignment put it.
                    if (0 <= retCaretPos)
                    {
                        this.SelectionStart = retCaretPos;
                    }
                }
            }

            // Subscribers are notified only after the text has been cleaned and written back.
            base.OnTextChanged(e);

            // The cleaned text becomes the baseline IsDeleteComma and CreateBackSpaceText compare
            // against on the next change.
            this.m_CacheText = this.Text;
            this.m_IsBackSpaceKeyPress = false;
        }

        /// <summary>
        /// ポイント脱出
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLeave(EventArgs e)
        {
            // Formatting on exit pads, clamps and truncates the value the user typed; the Text
            // setter applies FormatNumber a second time.
            this.Text = this.FormatNumber(this.Text);

            base.OnLeave(e);
        }

        /// <summary>
        /// Winフォームのメッセージ処理
        /// </summary>
        /// <param name="message">Win32メッセージ</param>
        protected override void WndProc(ref Message message)
        {
            /* WM_LBUTTONDOWN = 0x201,WM_LBUTTONDBLCLK = 0x203,
             * WM_RBUTTONDOWN = 0x204,WM_MBUTTONDOWN = 0x207,
             * WM_MBUTTONDBLCLK = 0x209 */
            if (this.ValueLocked)
            {
                // While locked, the mouse button messages listed above are dropped before the base
                // class sees them, so clicks cannot place a caret or select text.
                switch (message.Msg)
                {
                    case 0x0201:
                    case 0x0203:
                    case 0x0204:
                    case 0x0207:
                    case 0x0209:
                        return;

                    default:
                        break;
                }
            }

            switch (message.Msg)
            {
                // Both client and non-client paint go through WmPaint so the lock mask can be
                // drawn after normal painting.
                case 0x0F: // WM_PAINT
                case 0x0085: // WM_NCPAINT
                    this.WmPaint(ref message);
                    break;

                case 0x0302: // WM_PASTE
                    // Paste is never passed to the base class here; WmPaste inserts the clipboard
                    // text itself.
                    this.WmPaste(ref message);
                    break;
                default:
                    base.WndProc(ref message);
                    break;
            }
        }

        private void WmPaint(ref Message message)
        {
            // Default painting runs first so the mask drawn next ends up on top of the text.
            base.WndProc(ref message);

            if (this.ValueLocked)
            {
                // The cached mask is passed to OverWriteString; it is rebuilt by UpdateLockText
                // whenever digit counts, comma formatting or the mask text change.
                this.OverWriteString(this.m_LockString);
            }
        }

        /// <summary>
        /// Win32メッセージ WM_PASTE に関する処理
        /// </summary>
        /// <param name="message">Win32メッセージ</param>
        private void WmPaste(ref Message message)
        {
            // In read-only mode the message goes to the base class unchanged.
            if (this.ReadOnly)
            {
                base.WndProc(ref message);
                return;
            }

            // クリップボードから有効な値を取得する
            IDataObject pasted = ClipboardHelper.GetDataObject();
            // Only Unicode text on the clipboard is used; any other content makes the paste do
            // nothing.
            if ((pasted == null) || !pasted.GetDataPresent(DataFormats.UnicodeText))
            {
                return;
            }

            string pasteData = (string)pasted.GetData(DataFormats.UnicodeText);
            if (string.IsNullOrEmpty(pasteData))
            {
                return;
            }

            // Clipboard text is normalized and has every comma removed, whatever FormatComma is,
            // and a paste that is not a decimal number is dropped.
            pasteData = this.FormatNumberString(pasteData);
            decimal dmWk;
            if (!decimal.TryParse(pasteData, out dmWk))
            {
                return;
            }

            // The current text is brought into the same comma-free form so positions can be
            // compared with the pasted text.
            string beforeText = this.FormatNumberString(this.Text);

            // Selection start and length are converted from displayed positions, which include
            // commas, into positions in the comma-free text. E.g. caret 3 in "1,234" has one comma
            // before it, so it becomes 2.
            int commaCount = this.GetCommaCount(this.Text, this.SelectionStart, false);
            int selectionStart = this.SelectionStart - commaCount;
            int selectionLength = this.SelectionLength - this.GetCommaCount(this.SelectedText);

            string removeText;
            // When the box holds just "0" and the caret is after it, the paste replaces the zero
            // instead of appending to it, so pasting "5" gives "5" rather than "05".
            if (string.Compare(beforeText, "0", true) == 0 && 0 < selectionStart)
            {
                removeText = string.Empty;
                selectionStart = 0;
            }
            else
            {
                removeText = beforeText.Remove(selectionStart, selectionLength);
            }

            // CreatePasteText cuts the clipboard digits to fit the digit limits; an empty result
            // means nothing may be pasted.
            string pasteText = this.CreatePasteText(removeText, pasteData, selectionStart);
            if (string.IsNullOrEmpty(pasteText))
            {
                return;
            }

            // The combined text must still parse as a decimal; otherwise the paste is silently
            // dropped.
            string changeText = removeText.Insert(selectionStart, pasteText);
            if (decimal.TryParse(changeText, out dmWk))
            {
                // Assigned through the Text property, so FormatNumber may pad or trim digits and
                // add commas; the caret calculation below corrects for that.
                this.Text = changeText;
                // The caret goes after the pasted digits, shifted by the digits formatting added
                // or removed in the integer part, then by the commas in front of that position in
                // the new text. E.g. pasting "1234" into an empty box that formats to "1,234"
                // gives caret 4 plus one comma, 5, the end.
                int correctCount = this.GetCorrectCount(changeText);
                int caretPos = selectionStart + pasteText.Length + correctCount;
                int commaCountAfter = this.GetCommaCount(this.Text, caretPos, true);
                this.SelectionLength = 0;
                this.SelectionStart = (caretPos + commaCountAfter) < 0 ? 0 : caretPos + commaCountAfter;
            }
        }

        private int GetCorrectCount(string targetText)
        {
            // The current Text has already been formatted by the paste's assignment; commas are
            // removed with the base method so they are stripped whatever FormatComma is.
            string beforeText = base.RemoveComma(this.Text);

            // With fraction formatting on, only the integer parts are compared, because padding
            // the fraction does not move a caret in the integer part. E.g. IntegerDigit 5 with
            // FormatInteger turns "12" into "00012", giving 5 - 2 = 3.
            if (this.FormatDecimal)
            {
                string newInteger = string.Empty;
                string newDec = string.Empty;
                bool newMinus = false;

                SplitNumberString(beforeText, out newInteger, out newDec, out newMinus);

                string integer = string.Empty;
                string dec = string.Empty;
                bool minus = false;

                SplitNumberString(targetText, out integer, out dec, out minus);

                return newInteger.Length - integer.Length;
            }
            else
            {
                // Without fraction formatting, the difference in whole length is used.
                return beforeText.Length - targetText.Length;
            }
        }

        private string FormatNumberString(string text)
        {
            // Paste comparison needs both sides in the same form, so commas are always removed
            // here, unlike the RemoveComma override.
            text = this.NomalizeNumber(text);
            text = base.RemoveComma(text);
            return text;
        }

        /// <summary>
        /// Counts commas among the first length positions of text, walking text elements. With
        /// ignoreComma false, commas take up positions, so length is an index in the displayed
        /// text; with ignoreComma true, only non-comma elements count, so length is a digit count.
        /// E.g. "1,234" with length 1 and ignoreComma true returns 0, because the loop stops before
        /// the comma that follows the first digit.
        /// </summary>
        private int GetCommaCount(string text, int length, bool ignoreComma)
        {
            // Empty text or zero length means there are no commas before the position.
            if (string.IsNullOrEmpty(text) || length == 0)
            {
                return 0;
            }

            int commaCount = 0;
            int wkCnt = 0;
            System.Globalization.TextElementEnumerator enumerator = System.Globalization.StringInfo.GetTextElementEnumerator(text);
            while (enumerator.MoveNext())
            {
                if (wkCnt == length)
                {
                    break;
                }

                if (string.Compare(enumerator.Current.ToString(), ",", true) == 0)
                {
                    commaCount++;

                    if (!ignoreComma)
                    {
                        wkCnt++;
                    }
                }
                else
                {
                    wkCnt++;
                }
            }

            return commaCount;
        }

        private int GetCommaCount(string text)
        {
            // Comma count is the difference in text-element length before and after removing every
            // ','.
            System.Globalization.StringInfo beforeInfo = new System.Globalization.StringInfo(text);
            System.Globalization.StringInfo afterInfo = new System.Globalization.StringInfo(text.Replace(",", string.Empty));
            return beforeInfo.LengthInTextElements - afterInfo.LengthInTextElements;
        }

        private bool IsDeleteComma(string text)
        {
            int beforeCnt = this.GetCommaCount(this.m_CacheText);
            int afterCnt = this.GetCommaCount(text);

            // True when the current text has fewer commas than the last cleaned text, which
            // OnTextChanged reads as a backspace that removed a comma.
            return afterCnt < beforeCnt;
        }

        private string CreateBackSpaceText(string text, int caretPos)
        {
            System.Globalization.StringInfo beforeInfo = new System.Globalization.StringInfo(this.m_CacheText);
            System.Globalization.StringInfo afterInfo = new System.Globalization.StringInfo(text);

            string result = text;
            // The extra character is removed only when the text shrank by exactly one element, so
            // a backspace over a selection containing a comma is left alone.
            if (beforeInfo.LengthInTextElements - afterInfo.LengthInTextElements == 1)
            {
                result = text.Remove(caretPos - 1, 1);
            }

            return result;
        }

        private string CreatePasteText(string beforeText, string pasteData, int selectionStart)
        {
            // beforeText is the comma-free current text with the selection already removed, and
            // selectionStart is an index into it; an empty return rejects the paste.
            if (string.IsNullOrEmpty(pasteData))
            {
                return string.Empty;
            }

            // A sign is refused outright when negative values are not allowed.
            if (!this.AllowMinus && pasteData.Contains("-"))
            {
                return string.Empty;
            }

            string integer;
            // With no fraction digits allowed, any fraction in the clipboard is dropped: "12.5"
            // pastes as "12".
            if (this.DecimalDigit <= 0)
            {
                // 小数入力不可では、整数入力のみなので小数はなし
                integer = this.GetIntegerText(pasteData);
                return this.CreateIntegerPasteText(beforeText, integer, selectionStart);
            }

            int result = beforeText.IndexOf('.');

            // The case is chosen by the current text: empty, no point, caret in the integer part
            // (pasting at or before the point), or caret in the fraction part.
            if (string.IsNullOrEmpty(beforeText))
            {
                return this.CreatePasteTextForStringEmpty(beforeText, pasteData, selectionStart);
            }
            else if (result < 0)
            {
                return this.CreatePasteTextForNoPeriod(beforeText, pasteData, selectionStart);
            }
            else if (selectionStart <= result)
            {
                // 改めてペースト処理をする
                return this.CreateIntegerPasteText(beforeText, pasteData, selectionStart);
            }
            else
            {
                return this.CreateDecPasteText(beforeText, pasteData);
            }
        }

        private string GetIntegerText(string text)
        {
            // Returns the text before the first point: "12.5" gives "12" and ".5" gives an empty
            // string.
            if (!text.Contains("."))
            {
                return text;
            }

            string[] array = text.Split('.');
            if (array.Length != 0)
            {
                return array[0];
            }

            return string.Empty;
        }

        private string CreatePasteTextForStringEmpty(string beforeText, string pasteText, int selectionStart)
        {
            short intDigit = this.IntegerDigit;
            // GetMinusIntegerDigit is used so a negative value falls back to IntegerDigit when no
            // separate negative limit is set.
            int minusIntegerDigit = this.GetMinusIntegerDigit();

            string integerBfText = string.Empty;
            string decBfText = string.Empty;
            bool minusBfText = false;
            SplitNumberString(pasteText, out integerBfText, out decBfText, out minusBfText);

            System.Globalization.StringInfo integerInfo = new System.Globalization.StringInfo(integerBfText);
            System.Globalization.StringInfo decInfo = new System.Globalization.StringInfo(decBfText);

            // With a fraction, an integer part over the sign-appropriate limit rejects the paste,
            // while the fraction is cut to DecimalDigit. E.g. DecimalDigit 2 and "3.14159" give
            // "3.14".
            if (0 < decInfo.LengthInTextElements)
            {
                // 小数点以下の値がある場合
                if (minusBfText)
                {
                    // マイナス値あり
                    if (0 < minusIntegerDigit && minusIntegerDigit < integerInfo.LengthInTextElements)
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    if (0 < intDigit && intDigit < integerInfo.LengthInTextElements)
                    {
                        return string.Empty;
                    }
                }

                if (0 < this.DecimalDigit)
                {
                    int decLength = this.DecimalDigit;
                    if (decInfo.LengthInTextElements < decLength)
                    {
                        decLength = decInfo.LengthInTextElements;
                    }

                    string resultDec = decInfo.SubstringByTextElements(0, decLength);

                    string resultInteger = integerBfText;
                    if (minusBfText)
                    {
                        resultInteger = "-" + resultInteger;
                    }

                    return !string.IsNullOrEmpty(resultDec) ?
                            string.Join(".", new[] { resultInteger, resultDec }) : resultInteger;
                }
                else
                {
                    return pasteText;
                }
            }
            else
            {
                // 小数点以下の値が無い場合は整数部として
                if (minusBfText)
                {
                    integerBfText = "-" + integerBfText;
                }

                return this.CreateIntegerPasteText(beforeText, integerBfText, selectionStart);
            }
        }

        private string CreatePasteTextForNoPeriod(string beforeText, string pasteText, int selectionStart)
        {
            string integerBfText;
            string decBfText;
            bool minusBfText;
            SplitNumberString(pasteText, out integerBfText, out decBfText, out minusBfText);

            // ペーストするのがマイナス値で、挿入位置が0より大きければ、空を返却
            if (minusBfText && 0 < selectionStart)
            {
                return string.Empty;
            }

            // 小数点より後ろが無い場合は整数部として処理を行う
            if (string.IsNullOrEmpty(decBfText))
            {
                if (minusBfText)
                {
                    integerBfText = "-" + integerBfText;
                }

                return this.CreateIntegerPasteText(beforeText, integerBfText, selectionStart);
            }

            // A paste with a fraction is tried in place, and the combined integer and fraction
            // lengths are checked; too many digits reject the paste instead of cutting it. E.g.
            // IntegerDigit 3, DecimalDigit 2, "12" with caret 2: "3.5" gives "123.5" and is
            // accepted, while "34.5" gives "1234.5" and is rejected.
            string change = beforeText.Insert(selectionStart, pasteText);

            string integer = string.Empty;
            string dec = string.Empty;
            bool minus = false;
            SplitNumberString(change, out integer, out dec, out minus);

            short intDigit = this.IntegerDigit;
            int minusIntegerDigit = this.GetMinusIntegerDigit();
            if (minusBfText)
            {
                // マイナス値をペーストする場合
                // マイナス整数部最長桁数制限チェック
                if (0 < minusIntegerDigit && minusIntegerDigit < integer.Length)
                {
                    return string.Empty;
                }

                // 小数部最長桁数制限チェック
                if (0 < this.DecimalDigit && this.DecimalDigit < dec.Length)
                {
                    return string.Empty;
                }
            }
            else
            {
                // 整数部最長桁数制限チェック
                if (0 < intDigit && intDigit < integer.Length)
                {
                    return string.Empty;
                }

                // 小数部最長桁数制限チェック
                if (0 < this.DecimalDigit && this.DecimalDigit < dec.Length)
                {
                    return string.Empty;
                }
            }

            return pasteText;
        }

        private string CreateIntegerPasteText(string beforeText, string pasteText, int selectionStart)
        {
            short intDig = this.IntegerDigit;
            int minusIntegerDig = this.GetMinusIntegerDigit();

            string integerBfText = string.Empty;
            string decBfText = string.Empty;
            bool minusBfText = false;
            // The integer part of the current text is measured so the paste is cut to the room
            // left under the limit.
            SplitNumberString(beforeText, out integerBfText, out decBfText, out minusBfText);
            System.Globalization.StringInfo integerBfInfo = new System.Globalization.StringInfo(integerBfText);

            bool minusAfText = false;
            // The sign is taken off the paste so only digits are counted, and added back on
            // return.
            if (pasteText.StartsWith("-"))
            {
                minusAfText = true;
                pasteText = pasteText.Replace("-", string.Empty);
            }

            System.Globalization.StringInfo pasteInfo = new System.Globalization.StringInfo(pasteText);

            // When the current value is negative, a paste before the sign or a second sign is
            // refused; otherwise the paste is cut to the negative limit.
            if (minusBfText)
            {
                if (selectionStart <= 0)
                {
                    return string.Empty;
                }

                if (minusAfText)
                {
                    return string.Empty;
                }

                if (0 < minusIntegerDig)
                {
                    return this.SubStringPasteText(minusIntegerDig, integerBfInfo, pasteInfo, minusAfText);
                }
            }
            else
            {
                // A non-negative value takes a negative paste only at the start, cut to the
                // negative limit; positive pastes are cut to IntegerDigit. E.g. IntegerDigit 5,
                // "123" with caret 3 and paste "45678": 5 - 3 = 2 digits fit, giving "45" and
                // "12345".
                if (selectionStart <= 0)
                {
                    if (minusAfText)
                    {
                        if (0 < minusIntegerDig)
                        {
                            return this.SubStringPasteText(minusIntegerDig, integerBfInfo, pasteInfo, minusAfText);
                        }
                    }
                    else
                    {
                        if (0 < intDig)
                        {
                            return this.SubStringPasteText(intDig, integerBfInfo, pasteInfo, minusAfText);
                        }
                    }
                }
                else
                {
                    if (minusAfText)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        if (0 < intDig)
                        {
                            return this.SubStringPasteText(intDig, integerBfInfo, pasteInfo, minusAfText);
                        }
                    }
                }
            }

            // When the applicable limit is 0, the whole paste is returned with its sign restored.
            if (minusAfText)
            {
                pasteText = "-" + pasteText;
            }

            return pasteText;
        }

        private string CreateDecPasteText(string beforeText, string pasteText)
        {
            bool minusAfText = false;
            if (pasteText.StartsWith("-"))
            {
                minusAfText = true;
                pasteText = pasteText.Replace("-", string.Empty);
            }

            System.Globalization.StringInfo pasteInfo = new System.Globalization.StringInfo(pasteText);

            // A sign cannot be pasted into the fraction part.
            if (minusAfText)
            {
                return string.Empty;
            }

            string integerBfText = string.Empty;
            string decBfText = string.Empty;
            bool minusBfText = false;

            SplitNumberString(beforeText, out integerBfText, out decBfText, out minusBfText);
            System.Globalization.StringInfo decBfInfo = new System.Globalization.StringInfo(decBfText);

            // The paste is cut to the fraction digits still free. E.g. DecimalDigit 3, "1.2" and
            // paste "3456": 3 - 1 = 2 digits fit, giving "1.234".
            if (0 < this.DecimalDigit)
            {
                return this.SubStringPasteText(this.DecimalDigit, decBfInfo, pasteInfo, minusAfText);
            }
            else
            {
                return pasteText;
            }
        }

        private int GetMinusIntegerDigit()
        {
            // E.g. IntegerDigit 5 with MinusIntegerDigit 0 gives 5, with MinusIntegerDigit 3 gives
            // 3, and both 0 gives 0, meaning no limit.
            if (this.IntegerDigit != 0 && this.MinusIntegerDigit == 0)
            {
                return this.IntegerDigit;
            }

            return this.MinusIntegerDigit;
        }

        private string SubStringPasteText(int limitLength, System.Globalization.StringInfo beforeInfo, System.Globalization.StringInfo pasteInfo, bool pasteMinus)
        {
            // Room left is the limit minus existing digits, clamped between 0 and the paste
            // length, and taken by text elements. E.g. limit 5, 3 existing and "45678" give "45";
            // 6 existing gives an empty string, or just "-" for a negative paste.
            int pasteLength = limitLength - beforeInfo.LengthInTextElements;

            if (pasteLength < 0)
            {
                pasteLength = 0;
            }
            else if (pasteInfo.LengthInTextElements < pasteLength)
            {
                pasteLength = pasteInfo.LengthInTextElements;
            }

            string result = pasteInfo.SubstringByTextElements(0, pasteLength);

            if (pasteMinus)
            {
                result = "-" + result;
            }

            return result;
        }

        /// <summary>文字列をフォーマットする</summary>
        /// <param name="targetNumber">文字列</param>
        /// <returns>フォーマットされたデータ</returns>
        private string FormatNumber(string targetNumber)
        {
            // Empty text stays empty, so an empty box is never turned into 0.
            if (string.IsNullOrEmpty(targetNumber))
            {
                return string.Empty;
            }

            decimal num = 0;
            try
            {
                // decimal.Parse with its default style accepts a sign, a point and thousands
                // separators, so comma-grouped text parses.
                num = decimal.Parse(targetNumber);
            }
            catch (System.Exception)
            {
                // Unparsable text becomes the lower limit when it is positive, otherwise 0:
                // MinLimit 10 gives 10, and MinLimit -5 gives 0.
                num = Math.Max(this.MinLimit, 0);
            }

            // Each limit is applied only when it is non-zero; e.g. MaxLimit 999 pulls 1500 down to
            // 999.
            if (this.MaxLimit != 0 && this.MaxLimit < num)
            {
                num = this.MaxLimit;
            }

            if (this.MinLimit != 0 && num < this.MinLimit)
            {
                num = this.MinLimit;
            }

            bool minus = false;
            string integer = string.Empty;
            string dec = string.Empty;
            // The decimal keeps its scale when converted to text, so "1.50" yields fraction "50",
            // which is trimmed and padded again below.
            SplitNumberString(num.ToString(), out integer, out dec, out minus);
            // Leading zeros are dropped, with "0" kept for a zero integer part, so "0.5" keeps its
            // "0".
            integer = integer.TrimStart('0');

            if (integer.Length == 0)
            {
                integer = "0";
            }

            /* フォーマット処理開始 */

            if (this.FormatInteger)
            {
                // 整数部整形処理
                if (this.m_AllowMinus && minus && 0 < this.MinusIntegerDigit)
                {
                    // マイナス入力可能 and マイナス値であり、整数部入力桁数が規定未満の場合
                    if (integer.Length < this.MinusIntegerDigit)
                    {
                        integer = integer.PadLeft(this.MinusIntegerDigit, '0');
                    }
                }
                else
                {
                    // 整数部入力桁数が規定未満の場合
                    if (0 < this.IntegerDigit && integer.Length < this.IntegerDigit)
                    {
                        integer = integer.PadLeft(this.IntegerDigit, '0');
                    }
                }
            }

            integer = this.AddComma(integer);

            // 小数部整形処理
            dec = dec.TrimEnd('0');
            if (dec.Length < this.DecimalDigit && this.FormatDecimal)
            {
                // 小数部入力桁数が規定未満の場合
                dec = dec.PadRight(this.DecimalDigit, '0');
            }

            // Excess fraction digits are cut, not rounded: DecimalDigit 2 turns "1.239" into
            // "1.23", and DecimalDigit 0 drops the fraction entirely.
            if (this.DecimalDigit < dec.Length)
            {
                // 小数部入力桁数が規定を超える場合
                dec = dec.Substring(0, this.DecimalDigit);
            }

            /* フォーマット処理終了 */
            // 整数部、小数部、マイナスフラグより文字列を作って返す
            return BuildNumberString(minus, integer, dec);
        }

        private bool IsAllowChar(char ch)
        {
            // Digits and backspace always pass here; the digit limits are checked later by
            // OnKeyPress.
            if (char.IsDigit(ch) || ch == '\b')
            {
                return true;
            }
            else if (0 < this.DecimalDigit && ch == '.')
            {
                return true;
            }
            else if (this.AllowMinus && ch == '-')
            {
                if (!this.ShowCalculator)
                {
                    return true;
                }
                else if (this.ShowCalculator && this.SelectionStart == 0)
                {
                    if (CalculatorOnMinusIfAllSelected
                     && 0 < this.SelectionLength
                     && this.SelectionLength == this.Text.Length)
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>数値のチェック</summary>
        /// <param name="text">テキスト</param>
        /// <returns>true:正しい false:正しくない</returns>
        private bool CheckNumberFormat(string text)
        {
            // Accepts only characters of length one as measured by Tool.GetStringLength that are
            // digits, '-' or '.'. Any other character, full-width digits included, fails the whole
            // text; an empty string passes.
            int minusCount = 0;
            int dotCount = 0;
            foreach (char item in text)
            {
                // 全角文字が入っている場合には入力不可
                if (BaseFramework.Tool.GetStringLength(item.ToString()) != 1)
                {
                    return false;
                }

                if (!char.IsDigit(item))
                {
                    if (item == '-')
                    {
                        minusCount++;
                    }
                    else if (item == '.')
                    {
                        dotCount++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Points are refused when no fraction digits are allowed and signs when negatives are
            // not; the position of '-' is not checked here, since FormatMinus moves it to the
            // front.
            if (this.DecimalDigit <= 0 && 0 < dotCount)
            {
                // 小数桁数入力不可
                return false;
            }

            if (!this.AllowMinus && 0 < minusCount)
            {
                // マイナス入力不可
                return false;
            }

            // マイナスと小数点の数が1個以下であれば正しいとする
            return (0 <= minusCount && minusCount <= 1) && ((0 <= dotCount) && dotCount <= 1);
        }

        private static string FormatMinus(string text)
        {
            string strRes = text;

            // "12-3" becomes "-123"; text with a leading '-' or none is returned unchanged.
            int minusIndex = text.IndexOf('-');

            if (0 < minusIndex)
            {
                // 先頭以外に「-」がついてる場合は先頭に「-」を持ってくる
                strRes = "-";
                strRes += text.Remove(minusIndex, 1);
            }

            return strRes;
        }

        private bool IsAllowMinus(string text)
        {
            // TableControlで利用時に不具合があったため、このクラスのみの処理に変更
            if (text.IndexOf('-') == -1)
            {
                return true;
            }

            return this.SelectedText.IndexOf('-') >= 0;
        }

        private bool IsAllowPeriod(string text)
        {
            // A point is allowed only when there is none yet or the existing one is selected. The
            // characters after the selection become the fraction, so they may not exceed
            // DecimalDigit. E.g. DecimalDigit 2 and "12345": caret 3 leaves 2 characters and is
            // allowed, while caret 2 leaves 3 and is refused.
            if (text.IndexOf('.') == -1 || 0 <= this.SelectedText.IndexOf('.'))
            {
                int afText = text.Length - (this.SelectionStart + this.SelectionLength);
                if (afText <= this.DecimalDigit)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>数値文字列を整数部、小数部、マイナスフラグに分割する</summary>
        /// <param name="number">数値文字列</param>
        /// <param name="integer">返却用整数値文字列</param>
        /// <param name="dec">返却用小数部文字列</param>
        /// <param name="minus">返却用マイナスフラグ</param>
        private static void SplitNumberString(string number, out string integer, out string dec, out bool minus)
        {
            // "-12.34" gives minus true, "12" and "34"; the split stops at the first point, so
            // "1.2.3" gives "1" and "2.3".
            minus = number.StartsWith("-") ? true : false;

            string[] works = (minus ?
                    number.Substring(1) : number).Split(new[] { '.' }, 2);

            if (works.Length == 2)
            {
                integer = works[0];
                dec = works[1];
            }
            else if (works.Length == 1)
            {
                integer = works[0];
                dec = string.Empty;
            }
            else
            {
                integer = string.Empty;
                dec = string.Empty;
            }
        }

        /// <summary>入力値の取得</summary>
        /// <param name="minus">マイナスフラグ</param>
        /// <param name="integer">整数値</param>
        /// <param name="dec">少数部</param>
        /// <returns>入力値</returns>
        private static string BuildNumberString(bool minus, string integer, string dec)
        {
            string ret = string.Empty;

            // Reverses SplitNumberString: an empty fraction produces no point, so a trailing point
            // the user typed must be added back by the caller.
            ret = minus ? "-" : string.Empty;

            ret += integer;
            if (0 < dec.Length)
            {
                ret += ".";
                ret += dec;
            }

            return ret;
        }

        /// <summary>カンマ追加処理</summary>
        /// <param name="text">文字列</param>
        /// <returns>カンマを挿入した文字列</returns>
        protected override string AddComma(string text)
        {
            // Comma insertion is skipped entirely when comma formatting is off, for every caller
            // that goes through this override.
            if (!this.FormatComma)
            {
                return text;
            }

            return base.AddComma(text);
        }

        /// <summary>カンマ削除処理</summary>
        /// <param name="text">文字列</param>
        /// <returns>カンマを削除した文字列</returns>
        protected override string RemoveComma(string text)
        {
            // When comma formatting is off, commas are left in place; the paste path calls the
            // base method directly to strip them anyway.
            if (!this.FormatComma)
            {
                return text;
            }

            return base.RemoveComma(text);
        }
        #endregion

        /// <summary>
        /// 強制的にロック表示の状態を取得した値に更新します。
        /// </summary>
        private void UpdateLockText()
        {
            // Repaints only while locked, because the mask is drawn only in that state.
            this.UpdateLockText(this.ValueLocked);
        }

        /// <summary>
        /// ロック表示の状態を取得した値に更新します。
        /// </summary>
        /// <param name="redraw">true　再描画をする。false　しない。</param>
        private void UpdateLockText(bool redraw)
        {
            // The mask is rebuilt every time, but the control is repainted only when asked.
            this.m_LockString = this.GetLockString();
            if (redraw)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// 与えられたロック表示の文字列から桁数を考慮したロック表示のための、文字列を取得します。
        /// </summary>
        /// <returns>桁数を考慮したロック表示のための、文字列。</returns>
        private string GetLockString()
        {
            // A mask of two or more text elements is shown as is; a single element is repeated to
            // match the digit layout.
            string lstr = string.IsNullOrEmpty(this.LockText) ? DefaultLockText : this.LockText;
            System.Globalization.StringInfo li = new System.Globalization.StringInfo(lstr);
            if (li.LengthInTextElements >= 2)
            {
                return lstr;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Five mask elements stand in for the integer part when no integer limit is set,
            // grouped by AddComma when comma formatting is on.
            int ii = this.IntegerDigit <= 0 ? 5 : this.IntegerDigit;
            for (int i = 0; i < ii; i++)
            {
                sb.Append(lstr);
            }

            string ls2 = this.AddComma(sb.ToString());
            sb = new System.Text.StringBuilder();
            sb.Append(ls2);
            // The fraction part gets one mask element per allowed digit. E.g. IntegerDigit 0,
            // DecimalDigit 2 and "*" with comma formatting off give "*****.**".
            if (0 < this.DecimalDigit)
            {
                sb.Append(".");
                for (int i = 0; i < this.DecimalDigit; i++)
                {
                    sb.Append(lstr);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// ユニコード [S] をトリムして返す
        /// </summary>
        /// <param name="text">処理対象文字列</param>
        /// <returns>ユニコード [S] をトリムして返す</returns>
        private string NomalizeNumber(string text)
        {
            // Text is trimmed and a leading backslash is removed without further checks on the
            // rest.
            text = text.Trim();
            if (text.StartsWith(@"\"))
            {
                return text.Remove(0, 1);
            }

            System.Globalization.NumberStyles numberStyles;
            decimal dmWk;
            // Text that already parses with the default style is returned unchanged, commas
            // included.
            if (decimal.TryParse(text, out dmWk))
            {
                return text;
            }

            // Exponent forms are rewritten as plain numbers, e.g. "1E3" becomes "1000".
            numberStyles = System.Globalization.NumberStyles.AllowLeadingSign |
                            System.Globalization.NumberStyles.AllowDecimalPoint |
                            System.Globalization.NumberStyles.AllowExponent;
            if (decimal.TryParse(text, numberStyles, null, out dmWk))
            {
                return dmWk.ToString();
            }

            // Parenthesised negatives are rewritten with a sign, e.g. "(5)" becomes "-5"; anything
            // else is returned for CheckNumberFormat to judge.
            numberStyles = System.Globalization.NumberStyles.AllowLeadingSign |
                            System.Globalization.NumberStyles.AllowParentheses |
                            System.Globalization.NumberStyles.AllowDecimalPoint;
            if (decimal.TryParse(text, numberStyles, null, out dmWk))
            {
                return dmWk.ToString();
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// 電卓(Form)を初期化し、値の設定を行います
        /// </summary>
        private void InitializeCalculator()
        {
            // The form is created once and its handlers attached once; later calls only copy the
            // settings again.
            if (this.Calculator == null)
            {
                this.Calculator = new TormetoCalculator();
                this.Calculator.Deactivate += this.Calculator_Deactivate;
                this.Calculator.FormClosing += this.Calculator_FormClosing;
            }

            // Settings are copied on every show so changes to this control's limits since the last
            // show reach the calculator.
            this.Calculator.IntegerDigit = this.IntegerDigit;
            this.Calculator.DecimalDigit = this.DecimalDigit;
            this.Calculator.MinusDigit = this.MinusIntegerDigit;
            this.Calculator.AllowMinus = this.AllowMinus;
            this.Calculator.FormatCamma = this.FormatComma;
            this.Calculator.MaxLimit = this.MaxLimit;
            this.Calculator.MinLimit = this.MinLimit;

            // The client rectangle in screen coordinates places the form just below the box, left
            // edges aligned.
            Rectangle rect = this.RectangleToScreen(this.ClientRectangle);
            this.Calculator.StartPosition = FormStartPosition.Manual;

            if (this.BorderStyle == BorderStyle.Fixed3D)
            {
                // 描画が少しずれていたので、実際のControlの表示位置より、少しずらした位置に電卓を表示するように調整
                this.Calculator.Location = new Point(rect.Left - 2, rect.Bottom + 2);
            }
            else
            {
                // 画面上に、現在のコントロールの位置を左下に合わせて表示する
                this.Calculator.Location = new Point(rect.Left, rect.Bottom);
            }
        }

        /// <summary>
        /// 電卓表示
        /// </summary>
        internal void ShowCalculatorDialog()
        {
            // Callers may come from key handlers or PerformRefer, so the enabled, read-only and
            // locked states are all checked again here.
            if (this.ShowCalculator && !this.ReadOnly && !this.ValueLocked)
            {
                this.InitializeCalculator();
                // The displayed text is passed as the starting value, comma grouping included.
                this.Calculator.ShowCalculator(this.Text);
            }
        }

        /// <summary>
        /// 電卓表示
        /// </summary>
        /// <param name="op">演算文字列</param>
        internal void ShowCalculatorDialog(char op)
        {
            if (this.ShowCalculator && !this.ReadOnly && !this.ValueLocked)
            {
                this.InitializeCalculator();
                // The typed operator is passed along so the calculator starts with that operation
                // on the current value.
                this.Calculator.ShowCalculator(this.Text, op);
            }
        }

        /// <summary>
        /// 電卓を非表示にします。
        /// </summary>
        /// <param name="sender">イベント ソース</param>
        /// <param name="e">イベント引数</param>
        private void Calculator_Deactivate(object sender, EventArgs e)
        {
            // 非アクティブになった時に、テキストを選択状態に
            ((TormetoCalculator)sender).Hide();
            // Hiding on deactivation means clicking elsewhere dismisses the calculator without
            // applying a result, and the box's text is left selected.
            this.SelectAll();
        }

        /// <summary>
        /// 電卓を非表示にします。
        /// </summary>
        /// <param name="sender">イベント ソース</param>
        /// <param name="e">イベント引数</param>
        private void Calculator_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The result is taken only when the user closed the form with an OK dialog result, and
            // it goes through the Text setter so the limits and formatting apply.
            TormetoCalculator calc = (TormetoCalculator)sender;

            // キャンセル以外なら「=」を押したのと同じ扱い
            if (e.CloseReason == CloseReason.UserClosing
             && this.Calculator.DialogResult == DialogResult.OK)
            {
                this.Text = this.Calculator.Result.ToString();
                this.SelectAll();
            }

            // The form is hidden whatever the outcome; for a user close the close is then
            // cancelled.
            calc.Hide();
            // A user close is cancelled and the form is hidden, so the same calculator instance can
            // be shown again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
        }
    }
}
