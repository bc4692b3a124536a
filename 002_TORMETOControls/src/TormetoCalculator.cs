/*
 * Provides a small always-on-top calculator window that a caller opens with ShowCalculator,
 * optionally with a starting number and operator, and reads back through Result and DialogResult
 * once it closes. Digits, signs and operators arrive from the buttons and from KeyPress on
 * CalcTextBox_Main. TextChanged then copies the displayed text into Num1 or Num2, depending on
 * whether an operator is pending. Calculate combines Num1 (or the previous Result), the Operator
 * and Num2, shows the outcome and resets the operands. Layout switches between a full keypad and a
 * single-row display, following the static ControlSettings.CalculatorStyle. The form subscribes to
 * its change event at construction and unsubscribes in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 電卓
    /// </summary>
    public class TormetoCalculator : Form
    {
        #region variables
        /// <summary>
        /// 演算子列挙型
        /// </summary>
        private enum Operators
        {
            /// <summary>
            /// NoSelected means the next typed text belongs to the first operand; any other value
            /// routes typed text to the second operand.
            /// </summary>
            NoSelected,     // 演算子未選択状態
            Add,            // 加算
            Subtract,       // 減算
            Multiply,       // 乗算
            Divide          // 除算
        }

        /// <summary>
        /// 被演算１
        /// </summary>
        private string m_Num1;

        /// <summary>
        /// 被演算２
        /// </summary>
        private string m_Num2;

        /// <summary>
        /// 演算子
        /// </summary>
        private Operators m_Operator;

        /// <summary>
        /// 演算結果
        /// </summary>
        private decimal m_Result;

        /// <summary>
        /// 加算演算子ビットマップ名
        /// </summary>
        private readonly string BmpPath_Add = string.Empty;

        /// <summary>
        /// 減算演算子ビットマップ名
        /// </summary>
        private readonly string BmpPath_Subtract = string.Empty;

        /// <summary>
        /// 乗算演算子ビットマップ名
        /// </summary>
        private readonly string BmpPath_Multiply = string.Empty;

        /// <summary>
        /// 除算演算子ビットマップ名
        /// </summary>
        private readonly string BmpPath_Divide = string.Empty;

        /// <summary>
        /// These margins feed UpdateLayoutCore and the size formulas in UpdateNormalLayout and
        /// UpdateSimpleLayout.
        /// </summary>
        private const int BaseMargin = 12;      // 基本の余白
        private const int SimpleMargin = 3;    // スタイル別の余白
        private const int AdjustMargin = 2;     // ClientSize取得時に発生するサイズ減分を補正
#pragma warning restore
        #endregion

        #region constructors

        /// <summary>
        /// InitializeComponent must run first, because the style handler lays out controls that it
        /// creates.
        /// </summary>
        public TormetoCalculator()
        {
            InitializeComponent();

            // CalculatorStyleChanged is a static event, so this subscription keeps the form
            // reachable until Dispose removes it.
            ControlSettings.CalculatorStyleChanged += this.ControlSettings_CalculatorStyleChanged;
        }

        /// <summary>
        /// 表示スタイル変更時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlSettings_CalculatorStyleChanged(object sender, EventArgs e)
        {
            // Runs for every style change, including the ones this form causes through
            // ButtonExpanded_Click.
            this.UpdateLayout();
        }
        #endregion

        #region プロポティ
        /// <summary>
        /// 演算結果
        /// </summary>
        public decimal Result
        {
            // Besides being the value handed back to the caller, Result is the left operand
            // Calculate falls back to when Num1 is empty, which is what lets operations chain.
            get { return m_Result; }
            private set { m_Result = value; }
        }

        /// <summary>
        /// 整数部桁数
        /// </summary>
        public int IntegerDigit
        {
            // These settings are not stored here; they pass straight through to CalcTextBox_Main,
            // whose designer defaults are 12 integer digits, 5 decimal digits, MinusDigit 0, minus
            // allowed and comma grouping on.
            get { return CalcTextBox_Main.IntegerDigit; }
            set { CalcTextBox_Main.IntegerDigit = value; }
        }

        /// <summary>
        /// 小数桁数
        /// </summary>
        public int DecimalDigit
        {
            get { return CalcTextBox_Main.DecimalDigit; }
            set { CalcTextBox_Main.DecimalDigit = value; }
        }

        /// <summary>
        /// マイナス桁数
        /// </summary>
        public int MinusDigit
        {
            get { return CalcTextBox_Main.MinusDigit; }
            set { CalcTextBox_Main.MinusDigit = value; }
        }

        /// <summary>
        /// マイナス許可
        /// </summary>
        public bool AllowMinus
        {
            get { return CalcTextBox_Main.AllowMinus; }
            set { CalcTextBox_Main.AllowMinus = value; }
        }

        /// <summary>
        /// 桁区切り
        /// </summary>
        public bool FormatCamma
        {
            // The property name is spelled FormatCamma, but it maps to the text box's FormatComma.
            get { return CalcTextBox_Main.FormatComma; }
            set { CalcTextBox_Main.FormatComma = value; }
        }

        /// <summary>
        /// 上限値
        /// </summary>
        public decimal MaxLimit
        {
            // MaxLimit and MinLimit are forwarded as is; this form does no range check of its own
            // in Calculate.
            get { return CalcTextBox_Main.MaxLimit; }
            set { CalcTextBox_Main.MaxLimit = value; }
        }

        /// <summary>
        /// 下限値
        /// </summary>
        public decimal MinLimit
        {
            get { return CalcTextBox_Main.MinLimit; }
            set { CalcTextBox_Main.MinLimit = value; }
        }

        /// <summary>
        /// 被演算１
        /// </summary>
        private string Num1
        {
            // Null means no text has arrived for the first operand since the last Clear or
            // Calculate. AddChar and InsertCharCaretPos test for that to decide whether to wipe
            // the display first.
            get { return m_Num1; }
            set { m_Num1 = value; }
        }

        /// <summary>
        /// 被演算２
        /// </summary>
        private string Num2
        {
            // Null means the second operand has not started. It becomes non-null on the first text
            // change after an operator is chosen, and that is what makes InputOperator evaluate
            // the pending operation.
            get { return m_Num2; }
            set { m_Num2 = value; }
        }

        /// <summary>
        /// 演算子
        /// </summary>
        private Operators Operator
        {
            get { return m_Operator; }
            set
            {
                // Choosing the same operator again is a no-op, so the label is not repainted or
                // reloaded.
                if (m_Operator != value)
                {
                    m_Operator = value;

                    // The label shows either a bitmap loaded from the matching path, when that
                    // file exists, or a plain symbol character.
                    switch (value)
                    {
                        case Operators.NoSelected:
                            // NoSelected clears both image and text, so an empty label tells the
                            // user no operation is pending.
                            Lbl_Operator.Image = null;
                            Lbl_Operator.Text = string.Empty;
                            break;

                        case Operators.Add:
                            // The image is read from disk each time the operator changes to Add.
                            if (File.Exists(this.BmpPath_Add))
                            {
                                Lbl_Operator.Image = Image.FromFile(this.BmpPath_Add);
                            }
                            else
                            {
                                // The fallback removes any previous image before showing the
                                // symbol text.
                                Lbl_Operator.Image = null;
                                Lbl_Operator.Text = "+";
                            }
                            break;

                        case Operators.Subtract:
                            if (File.Exists(this.BmpPath_Subtract))
                            {
                                Lbl_Operator.Image = Image.FromFile(this.BmpPath_Subtract);
                            }
                            else
                            {
                                Lbl_Operator.Image = null;
                                Lbl_Operator.Text = "-";
                            }
                            break;

                        case Operators.Multiply:
                            if (File.Exists(this.BmpPath_Multiply))
                            {
                                Lbl_Operator.Image = Image.FromFile(this.BmpPath_Multiply);
                            }
                            else
                            {
                                Lbl_Operator.Image = null;
                                Lbl_Operator.Text = "*";
                            }
                            break;

                        case Operators.Divide:
                            if (File.Exists(this.BmpPath_Divide))
                            {
                                Lbl_Operator.Image = Image.FromFile(this.BmpPath_Divide);
                            }
                            else
                            {
                                Lbl_Operator.Image = null;
                                Lbl_Operator.Text = "/";
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Always builds "0.#####", independent of DecimalDigit: at least one integer digit, up to
        /// five fraction digits, trailing zeros dropped. For example, 12.50m gives "12.5", 3m gives
        /// "3" and 1m/3 gives "0.33333".
        /// </summary>
        private string DecimalDigitFormat { get { return new StringBuilder("0.").Append(new String('#', 5)).ToString(); } }
        #endregion

        #region 画面処理
        /// <summary>
        /// 電卓起動
        /// </summary>
        /// <param name="numString">初期表示値</param>
        public void ShowCalculator(string numString)
        {
            // Clear must run before ShowInitString, so that Num1 is null and the first fed
            // character resets the display.
            this.Clear();
            this.ShowInitString(numString);

            // DialogResult is preset to Cancel; only ExitCalculator sets OK. Show is modeless and
            // returns at once, so the caller must read Result after the window closes.
            DialogResult = DialogResult.Cancel;
            Show();
        }

        /// <summary>
        /// 電卓起動
        /// </summary>
        /// <param name="numString">初期表示値</param>
        /// <param name="operatorChar">入力演算子</param>
        public void ShowCalculator(string numString, char operatorChar)
        {
            this.Clear();
            this.ShowInitString(numString);
            // The operator is applied after the start value, so the next digit begins the second
            // operand. An unrecognised character leaves no operator selected.
            this.InputOperator(operatorChar);

            DialogResult = DialogResult.Cancel;
            Show();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="numString"></param>
        private void ShowInitString(string numString)
        {
            // Parses with the current culture and reformats, then feeds every character through
            // AddChar so that the text box's own input handling applies. For example, "1.50" is
            // reformatted to "1.5" and fed as '1', '.', '5'.
            decimal dVal = 0m;
            if (!string.IsNullOrEmpty(numString) && Decimal.TryParse(numString, out dVal))
            {
                string formatedString = dVal.ToString(this.DecimalDigitFormat);
                for (int i = 0; i < formatedString.Length; i++)
                {
                    var item = formatedString[i];
                    this.AddChar(item);
                }
                // When the input starts with '-', ChangeSign toggles the sign of whatever the
                // display holds after the characters have been added.
                if (numString.StartsWith("-"))
                    this.ChangeSign();
            }
            else
            {
                // Null, empty or unparsable input starts the calculator at 0.
                this.AddChar('0');
            }         
        }
        #endregion

        #region 電卓制御
        /// <summary>
        /// 電卓を終了する
        /// </summary>
        private void ExitCalculator()
        {
            // 計算結果を保持
            this.Result = decimal.Parse(this.CalcTextBox_Main.GetFormatNumberReflectSetting(this.Result));
            // DialogResult must be OK before Close, because OnClosing turns any other value into
            // Cancel.
            DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// キーボードから入力した一文字を電卓テキストボックスに設定する
        /// </summary>
        /// <param name="ch"></param>
        private void AddChar(char ch)
        {
            // 入力対象がNum1或いあNum2かどうかで分岐
            switch (this.Operator)
            {
                // The first character of a new operand replaces the display instead of appending
                // to it. After "12 +", pressing 3 wipes "12" and shows "3", and TextChanged then
                // sets Num2 to "3".
                case Operators.NoSelected:
                    // 被演算項が何も入力されていない状態で数値キーが押下された場合
                    // テキストを初期化してから押下されたキーを入力する
                    if (this.Num1 == null)
                    {
                        this.CalcTextBox_Main.InitializeText();
                    }
                    break;

                default:
                    // 演算子が選択済みの場合は被演算項2を処理する
                    if (this.Num2 == null)
                    {
                        // 被演算項2が何も入力されていない状態で数値キーが押下された場合
                        // テキストを初期化してから押下されたキーを入力する
                        this.CalcTextBox_Main.InitializeText();
                    }
                    break;
            }

            // Appends at the end of the text; TextChanged then copies the new text into Num1 or
            // Num2.
            this.CalcTextBox_Main.AddChar(ch);
        }

        /// <summary>
        /// キーボードから入力した一文字をキャレット位置にを挿入する
        /// </summary>
        /// <param name="ch"></param>
        private void InsertCharCaretPos(char ch)
        {
            // Applies the same new-operand reset as AddChar, but inserts at the caret; keyboard
            // input uses this path.
            switch (this.Operator)
            {
                case Operators.NoSelected:
                    if (this.Num1 == null)
                    {
                        this.CalcTextBox_Main.InitializeText();
                    }
                    break;

                default:
                    if (this.Num2 == null)
                    {
                        this.CalcTextBox_Main.InitializeText();
                    }
                    break;
            }

            this.CalcTextBox_Main.InsertCharCaretPos(ch);
        }

        /// <summary>
        /// 表示数値のマイナス符号を反転する
        /// </summary>
        private void ChangeSign()
        {
            // Works on the text, not on a number: "12" becomes "-12", and "-12" becomes "12", with
            // TrimStart removing every leading '-'. The resulting text change flows into the
            // current operand through TextChanged.
            if (CalcTextBox_Main.Text.StartsWith("-"))
            {
                CalcTextBox_Main.Text = CalcTextBox_Main.Text.TrimStart(new char[] { '-' });
            }
            else
            {
                CalcTextBox_Main.Text = "-" + CalcTextBox_Main.Text;
            }

            // The caret is moved to the end, so later caret inserts land after the number.
            CalcTextBox_Main.Select(CalcTextBox_Main.Text.Length, 0);
        }

        /// <summary>
        /// 演算子の入力
        /// </summary>
        /// <param name="operatorChar">演算子文字</param>
        private void InputOperator(char operatorChar)
        {
            // Chains operations. With "2 + 3" entered, pressing '*' first evaluates to 5, which
            // resets Num1, Num2 and the operator. Then Multiply is selected, and the next operand
            // is combined with Result.
            if (this.Num2 != null)
            {
                // 被演算2の入力済後に演算子が入力された場合は、
                // 直前までの値で演算を行い表示する
                this.Calculate();
            }

            switch (operatorChar)
            {
                case '/':
                    this.Operator = Operators.Divide;
                    break;

                case '*':
                    this.Operator = Operators.Multiply;
                    break;

                case '-':
                    this.Operator = Operators.Subtract;
                    break;

                case '+':
                    this.Operator = Operators.Add;
                    break;

                // Any other character clears the pending operator.
                default:
                    this.Operator = Operators.NoSelected;
                    break;
            }
        }

        /// <summary>
        /// 演算の実行
        /// </summary>
        private void Calculate()
        {
            // The left operand is Num1 when it holds text, otherwise the previous Result.
            // decimal.Parse uses NumberStyles.Number, so grouped text such as "1,234" is accepted
            // in cultures that use ',' as the separator.
            var result = 0m;
            var num1 = string.IsNullOrEmpty(Num1) ? Result : decimal.Parse(Num1);

            // Without a second operand no arithmetic happens; the lines below still reset state
            // and set Result from the display.
            if (Num2 != null)
            {
                // +-*/　演算の実行
                var num2 = string.IsNullOrEmpty(Num2) ? num1 : decimal.Parse(Num2);
                // An empty Num2 reuses the left operand, so 5 * with an empty second operand gives
                // 25. decimal.Add and decimal.Multiply throw OverflowException when the result is
                // out of decimal range.
                switch (Operator)
                {
                    case Operators.Add:
                        result = decimal.Add(num1, num2);
                        break;

                    case Operators.Subtract:
                        result = decimal.Subtract(num1, num2);
                        break;

                    case Operators.Multiply:
                        result = decimal.Multiply(num1, num2);
                        break;

                    case Operators.Divide:
                        // Division by zero yields 0 instead of throwing DivideByZeroException.
                        if (num2 == 0)
                        {
                            result = 0;
                        }
                        else
                        {
                            result = decimal.Divide(num1, num2);
                        }
                        break;

                    // With no operator, the previous Result is kept.
                    case Operators.NoSelected:
                        result = Result;
                        break;
                }

                // 演算結果をテキストボックスに表示する
                this.CalcTextBox_Main.Text = result.ToString(this.DecimalDigitFormat);
            }

            // 演算メンバのクリア
            Num1 = null;
            Num2 = null;
            // Resetting Operator through the property also clears the operator label.
            Operator = Operators.NoSelected;
            // Result is reparsed from the displayed text, so it matches the five-decimal display:
            // 1/3 shows "0.33333" and Result becomes 0.33333m. The display must hold parseable
            // number text at this point. Tracing 5, then '*', then 4, then '=': Num1 is null, so
            // the left operand is Result 5 and the result is 20.
            Result = decimal.Parse(this.CalcTextBox_Main.Text);

            // 表示テキストの末尾にキャレットを移動
            this.CalcTextBox_Main.Select(this.CalcTextBox_Main.Text.Length, 0);
        }

        /// <summary>
        /// 表示数値のクリア
        /// </summary>
        private void Clear()
        {
            // 変数クリア
            this.CalcTextBox_Main.InitializeText();
            // InitializeText runs before the operands are nulled, so any TextChanged it raises
            // writes into an operand that is then discarded.
            Num1 = null;
            Num2 = null;
            Operator = Operators.NoSelected;
            Result = decimal.Zero;
        }
        #endregion

        #region Windows上イベントハンドラ
        /// <summary>
        /// 電卓表示直後に呼ばれるメソッド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // 初期表示位置がWindowsデスクトップ終端下部からはみ出す場合はずらす
            if (Screen.PrimaryScreen.WorkingArea.Bottom < Bottom)
            {
                // Shifts the window up by its overhang below the primary screen's working area.
                // With Bottom 1100 and a working-area bottom of 1040, Top drops by 60. This check
                // runs on every activation.
                Location = new Point(Left, Top - (Bottom - Screen.PrimaryScreen.WorkingArea.Bottom));
            }

            // 初期表示位置がWindowsデスクトップ終端右部からはみ出す場合はずらす
            if (Screen.PrimaryScreen.WorkingArea.Right < Right)
            {
                // Shifts left by the overhang past the right edge. The else branch moves the
                // window to x = 0 when its left edge is left of the working area.
                Location = new Point(Left - (Right - Screen.PrimaryScreen.WorkingArea.Right), Top);

            }
            // 初期表示位置がWindowsデスクトップ終端左部よりも手前の場合
            else if (Screen.PrimaryScreen.WorkingArea.Left > Left)
            {
                Location = new Point(0, Top);
            }

            // The adjusted location is applied before the base activation handling runs.
            base.OnActivated(e);
        }

        /// <summary>
        /// 画面終了時に呼ばれるメソッド
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing by the title bar or Escape ends as Cancel; Result itself is not changed
            // here.
            if (DialogResult != DialogResult.OK)
            {
                // OKボタンを通さずに終了した場合は、Result＝0として戻る
                DialogResult = DialogResult.Cancel;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// 表示直後のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Runs after the base handler so the window handle exists before its size is
            // recalculated.
            base.OnHandleCreated(e);
            // 表示時に状態に合わせてレイアウトを調整する
            this.UpdateLayout();
        }
        #endregion

        #region コントロールのイベントハンドラ
        /// <summary>
        /// 表示部テキストボックスにフォーカスが出ないようにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalcTextBox_Main_Leave(object sender, EventArgs e)
        {
            // Returning focus to the text box keeps all keyboard input flowing through
            // CalcTextBox_Main_KeyPress.
            CalcTextBox_Main.Focus();
        }

        /// <summary>
        /// 表示部テキストボックスでキーが押下されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalcTextBox_Main_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace returns before Handled is set, so the text box still deletes the character
            // itself.
            if (e.KeyChar == 0x08)
            {
                // BackSpaceキーは何もしない。テキストボックスデフォルト動作を妨げない
                return;
            }
            else if (e.KeyChar == '/' || e.KeyChar == '*' || e.KeyChar == '-' || e.KeyChar == '+')
            {
                this.InputOperator(e.KeyChar);
            }
            else if (e.KeyChar == 'C' || e.KeyChar == 'c')
            {
                this.Clear();
            }
            else if (e.KeyChar == 'A' || e.KeyChar == 'a')
            {
                this.ChangeSign();
            }
            else if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                // EnterキーはOKボタンが押下された前提で処理が終了する
                if (this.Num2 != null)
                {
                    // 演算途中でもOK終了とする場合は、被演算2に文字が入力されていない状態で
                    // ここの処理が走るので最新値で更新しておく
                    this.Num2 = this.CalcTextBox_Main.Text;
                }
                // 演算してからOK扱いで終了
                this.Calculate();
                // Calculate runs before ExitCalculator, so Result holds the evaluated value that
                // ExitCalculator reformats.
                this.ExitCalculator();
            }
            else if (e.KeyChar == 0x1b)
            {
                // ESCキーは保持前のResult値で終了
                Close();
            }
            else if (e.KeyChar == ',')
            {
                // The comma key inserts three zeros at the caret. With the caret after "12", the
                // display becomes "12000".
                this.InsertCharCaretPos('0');
                this.InsertCharCaretPos('0');
                this.InsertCharCaretPos('0');
            }

            // Digits and '.' from the keyboard are inserted at the caret, unlike the on-screen
            // buttons, which append.
            if ((e.KeyChar == '.' || char.IsDigit(e.KeyChar)))
            {
                this.InsertCharCaretPos(e.KeyChar);
            }

            // Every other key is swallowed, so the text box never receives raw characters; for
            // example, '-' acts only as an operator.
            e.Handled = true;
        }

        /// <summary>
        /// 電卓テキストの変更を被演算項にセットする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalcTextBox_Main_TextChanged(object sender, EventArgs e)
        {
            // 入力中かどうかで判定
            switch (this.Operator)
            {
                // Whichever operand is being entered mirrors the display. This includes changes
                // made in code by ChangeSign, Calculate and InitializeText.
                case Operators.NoSelected:
                    if (this.Num1 != this.CalcTextBox_Main.Text)
                    {
                        this.Num1 = this.CalcTextBox_Main.Text;
                    }
                    break;

                default:
                    // The inequality check avoids reassigning Num2 when the text is unchanged.
                    if (this.Num2 != this.CalcTextBox_Main.Text)
                    {
                        this.Num2 = this.CalcTextBox_Main.Text;
                    }
                    break;
            }
        }

        /// <summary>
        /// 選択演算子を扱うテキストボックスのPaintイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_Operator_Paint(object sender, PaintEventArgs e)
        {
            // テキストボックスの枠線と色合いを合わせる
            var borderColor = System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported
                                  ? System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder
                                  : SystemColors.ControlDark;

            // Draws a one-pixel border in the text box border color when visual styles are
            // supported, and in ControlDark otherwise.
            ControlPaint.DrawBorder(e.Graphics, Lbl_Operator.ClientRectangle,
                borderColor, ButtonBorderStyle.Solid);
        }
        #endregion

        #region 電卓ボタンのイベントハンドラ

        /// <summary>
        /// [1]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num1_Click(object sender, EventArgs e)
        {
            // Keypad digits append at the end through AddChar, so they start a fresh operand after
            // an operator or a completed calculation.
            this.AddChar('1');
        }

        /// <summary>
        /// [2]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num2_Click(object sender, EventArgs e)
        {
            this.AddChar('2');
        }

        /// <summary>
        /// [3]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num3_Click(object sender, EventArgs e)
        {
            this.AddChar('3');
        }

        /// <summary>
        /// [4]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num4_Click(object sender, EventArgs e)
        {
            this.AddChar('4');
        }

        /// <summary>
        /// [5]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num5_Click(object sender, EventArgs e)
        {
            this.AddChar('5');
        }

        /// <summary>
        /// [6]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num6_Click(object sender, EventArgs e)
        {
            this.AddChar('6');
        }

        /// <summary>
        /// [7]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num7_Click(object sender, EventArgs e)
        {
            this.AddChar('7');
        }

        /// <summary>
        /// [8]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num8_Click(object sender, EventArgs e)
        {
            this.AddChar('8');
        }

        /// <summary>
        /// [9]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num9_Click(object sender, EventArgs e)
        {
            this.AddChar('9');
        }

        /// <summary>
        /// [0]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Num0_Click(object sender, EventArgs e)
        {
            // The 0 button uses the same AddChar path as the other digits.
            this.AddChar('0');
        }

        /// <summary>
        /// [.]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Dot_Click(object sender, EventArgs e)
        {
            // The decimal point also goes through AddChar, so it too can start a new operand.
            this.AddChar('.');
        }

        /// <summary>
        /// [+/-]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ChangeSign_Click(object sender, EventArgs e)
        {
            // Toggles the sign of the number currently displayed, whichever operand it belongs to.
            this.ChangeSign();
        }

        /// <summary>
        /// [/]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Op_Divide_Click(object sender, EventArgs e)
        {
            // Operator buttons share InputOperator with the keyboard, so they chain in the same
            // way.
            this.InputOperator('/');
        }

        /// <summary>
        /// [*]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Op_Multiply_Click(object sender, EventArgs e)
        {
            this.InputOperator('*');
        }

        /// <summary>
        /// [-]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Op_Subtract_Click(object sender, EventArgs e)
        {
            this.InputOperator('-');
        }

        /// <summary>
        /// [+]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Op_Add_Click(object sender, EventArgs e)
        {
            this.InputOperator('+');
        }

        /// <summary>
        /// [C]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Clear_Click(object sender, EventArgs e)
        {
            // Clears the display and all state, including Result, but the window stays open.
            this.Clear();
        }

        /// <summary>
        /// [=]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Equal_Click(object sender, EventArgs e)
        {
            // 演算モードで終了をすると一旦演算結果で値が代入される
            // ダイアログを閉じる際に、そのまま電卓モードで終了すると、
            // 演算結果の値でダイアログを閉じるように、演算を行う
            this.Calculate();
            // Unlike Enter, this path does not copy the display into Num2 before evaluating.
            this.ExitCalculator();
        }
        #endregion

        /// <summary>
        /// 表示スタイルに合わせてレイアウトを更新する
        /// </summary>
        private void UpdateLayout()
        {
            // Any style value other than Standard or Simple throws ArgumentException.
            switch (ControlSettings.CalculatorStyle)
            {
                case CalculatorStyle.Standard:
                    this.UpdateNormalLayout();
                    break;

                case CalculatorStyle.Simple:
                    this.UpdateSimpleLayout();
                    break;

                default:
                    throw new ArgumentException("ControlSettings.CalculatorStyle が不正です。");
            }

            // The expand button's state follows the style, so the next click toggles to the other
            // layout.
            this.ButtonExpanded.Expanded = ControlSettings.CalculatorStyle == CalculatorStyle.Standard;
        }

        /// <summary>
        /// 標準モードのレイアウトにする
        /// </summary>
        private void UpdateNormalLayout()
        {
            // Measures how much the outer size changes when ControlBox is turned on, and adds that
            // change to the final size.
            ControlBox = false;
            var oldHeight = this.Height;
            var oldWidth = this.Width;
            this.ControlBox = true; // ControlBoxがtrueなのがStandard時の状態である
            var deltaHeight = this.Height - oldHeight;
            var deltaWidth = this.Width - oldWidth;

            // コントロール配置を更新
            this.UpdateLayoutCore(BaseMargin);

            // 新しいサイズを適用
            this.Width = this.Btn_Clear.Right + BaseMargin + deltaWidth + AdjustMargin;
            // With the designer positions, Btn_Clear.Right is 204 and Btn_Num0.Bottom is 156. With
            // zero deltas, the width is 204+12+0+2 = 218 and the height is 156+12+0+2 = 170.
            this.Height = this.Btn_Num0.Bottom + BaseMargin + deltaHeight + AdjustMargin;
        }

        /// <summary>
        /// 簡易モードのレイアウトにする
        /// </summary>
        private void UpdateSimpleLayout()
        {
            // Only the top row remains in view. With the switch enabled, the text box spans x 48
            // to 204, giving a width of 204+3+2 = 209. With the designer height of 19, the height
            // is 3+19+3+2 = 27.
            ControlBox = false;

            // コントロール配置を更新
            this.UpdateLayoutCore(SimpleMargin);

            // 新しいサイズを適用
            this.Width = this.CalcTextBox_Main.Right + SimpleMargin + AdjustMargin;
            this.Height = this.CalcTextBox_Main.Bottom + SimpleMargin + AdjustMargin;
        }

        /// <summary>
        /// 電卓コントロールの配置を指定の余白幅で行う
        /// </summary>
        /// <param name="margin">余白幅</param>
        private void UpdateLayoutCore(int margin)
        {
            // x is where the operator label starts: after the expand button when it is shown,
            // otherwise at the margin.
            var x = 0;

            if (ControlSettings.CalculatorSwitchEnabled)
            {
                this.ButtonExpanded.Visible = true;
                this.ButtonExpanded.Enabled = true;
                this.ButtonExpanded.Left = margin;
                // In Standard layout, margin 12 puts the expand button's Top at 10.
                this.ButtonExpanded.Top = margin - AdjustMargin; // ButtonExpandedだけ同じ余白で配置するとレイアウトが崩れるので補正
                x = this.ButtonExpanded.Right;
            }
            else
            {
                this.ButtonExpanded.Visible = false;
                this.ButtonExpanded.Enabled = false;
                x = margin;
            }

            this.Lbl_Operator.Left = x;
            this.Lbl_Operator.Top = margin;

            // The text box's right edge is pinned to Btn_Clear.Right, so it always lines up with
            // the keypad. In Standard with the switch, the label spans 36 to 55, the text box
            // starts at 57 and its width is 147.
            this.CalcTextBox_Main.Left = this.Lbl_Operator.Right + this.CalcTextBox_Main.Margin.Left;
            this.CalcTextBox_Main.Top = margin;
            this.CalcTextBox_Main.Width = this.Btn_Clear.Right - this.CalcTextBox_Main.Left;
        }

        /// <summary>
        /// 折り畳みボタンクリック時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonExpanded_Click(object sender, EventArgs e)
        {
            // Only the shared style is changed; UpdateLayout is not called directly but runs when
            // ControlSettings raises CalculatorStyleChanged.
            if (this.ButtonExpanded.Expanded)
            {
                ControlSettings.CalculatorStyle = CalculatorStyle.Simple;
            }
            else
            {
                ControlSettings.CalculatorStyle = CalculatorStyle.Standard;
            }
        }

        #region Windows フォーム デザイナーで生成されたコード
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when disposing is true and it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Removing the static event handler lets a disposed form be collected and stops it
                // reacting to later style changes.
                ControlSettings.CalculatorStyleChanged -= this.ControlSettings_CalculatorStyleChanged;
            }
            // The base class disposes the form's remaining resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Btn_Num0 = new System.Windows.Forms.Button();
            this.Btn_Num1 = new System.Windows.Forms.Button();
            this.Btn_Num2 = new System.Windows.Forms.Button();
            this.Btn_Num3 = new System.Windows.Forms.Button();
            this.Btn_Dot = new System.Windows.Forms.Button();
            this.Btn_Op_Add = new System.Windows.Forms.Button();
            this.Btn_Num4 = new System.Windows.Forms.Button();
            this.Btn_Num5 = new System.Windows.Forms.Button();
            this.Btn_Num6 = new System.Windows.Forms.Button();
            this.Btn_Num7 = new System.Windows.Forms.Button();
            this.Btn_Num8 = new System.Windows.Forms.Button();
            this.Btn_Num9 = new System.Windows.Forms.Button();
            this.Btn_Op_Subtract = new System.Windows.Forms.Button();
            this.Btn_Op_Multiply = new System.Windows.Forms.Button();
            this.Btn_Op_Divide = new System.Windows.Forms.Button();
            this.Btn_Equal = new System.Windows.Forms.Button();
            this.Btn_Clear = new System.Windows.Forms.Button();
            this.Btn_ChangeSign = new System.Windows.Forms.Button();
            this.Lbl_Operator = new System.Windows.Forms.Label();
            this.ButtonExpanded = new TORMETO.Controls.TormetoAccordionButton(this.components);
            this.CalcTextBox_Main = new TORMETO.Controls.TormetoCalcTextBox();
            this.SuspendLayout();
            // 
            // Btn_Num0
            // 
            this.Btn_Num0.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num0.Location = new System.Drawing.Point(12, 131);
            this.Btn_Num0.Name = "Btn_Num0";
            this.Btn_Num0.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num0.TabIndex = 1;
            this.Btn_Num0.TabStop = false;
            this.Btn_Num0.Text = "0";
            this.Btn_Num0.UseVisualStyleBackColor = true;
            this.Btn_Num0.Click += new System.EventHandler(this.Btn_Num0_Click);
            // 
            // Btn_Num1
            // 
            this.Btn_Num1.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num1.Location = new System.Drawing.Point(12, 103);
            this.Btn_Num1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Btn_Num1.Name = "Btn_Num1";
            this.Btn_Num1.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num1.TabIndex = 1;
            this.Btn_Num1.TabStop = false;
            this.Btn_Num1.Text = "1";
            this.Btn_Num1.UseVisualStyleBackColor = true;
            this.Btn_Num1.Click += new System.EventHandler(this.Btn_Num1_Click);
            // 
            // Btn_Num2
            // 
            this.Btn_Num2.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num2.Location = new System.Drawing.Point(50, 103);
            this.Btn_Num2.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Num2.Name = "Btn_Num2";
            this.Btn_Num2.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num2.TabIndex = 1;
            this.Btn_Num2.TabStop = false;
            this.Btn_Num2.Text = "2";
            this.Btn_Num2.UseVisualStyleBackColor = true;
            this.Btn_Num2.Click += new System.EventHandler(this.Btn_Num2_Click);
            // 
            // Btn_Num3
            // 
            this.Btn_Num3.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num3.Location = new System.Drawing.Point(88, 103);
            this.Btn_Num3.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.Btn_Num3.Name = "Btn_Num3";
            this.Btn_Num3.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num3.TabIndex = 1;
            this.Btn_Num3.TabStop = false;
            this.Btn_Num3.Text = "3";
            this.Btn_Num3.UseVisualStyleBackColor = true;
            this.Btn_Num3.Click += new System.EventHandler(this.Btn_Num3_Click);
            // 
            // Btn_Dot
            // 
            this.Btn_Dot.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Dot.Location = new System.Drawing.Point(88, 131);
            this.Btn_Dot.Margin = new System.Windows.Forms.Padding(0, 0, 8, 3);
            this.Btn_Dot.Name = "Btn_Dot";
            this.Btn_Dot.Size = new System.Drawing.Size(35, 25);
            this.Btn_Dot.TabIndex = 1;
            this.Btn_Dot.TabStop = false;
            this.Btn_Dot.Text = ".";
            this.Btn_Dot.UseVisualStyleBackColor = true;
            this.Btn_Dot.Click += new System.EventHandler(this.Btn_Dot_Click);
            // 
            // Btn_Op_Add
            // 
            this.Btn_Op_Add.ForeColor = System.Drawing.Color.Red;
            this.Btn_Op_Add.Location = new System.Drawing.Point(131, 131);
            this.Btn_Op_Add.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.Btn_Op_Add.Name = "Btn_Op_Add";
            this.Btn_Op_Add.Size = new System.Drawing.Size(35, 25);
            this.Btn_Op_Add.TabIndex = 1;
            this.Btn_Op_Add.TabStop = false;
            this.Btn_Op_Add.Text = "+";
            this.Btn_Op_Add.UseVisualStyleBackColor = true;
            this.Btn_Op_Add.Click += new System.EventHandler(this.Btn_Op_Add_Click);
            // 
            // Btn_Num4
            // 
            this.Btn_Num4.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num4.Location = new System.Drawing.Point(12, 75);
            this.Btn_Num4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Btn_Num4.Name = "Btn_Num4";
            this.Btn_Num4.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num4.TabIndex = 1;
            this.Btn_Num4.TabStop = false;
            this.Btn_Num4.Text = "4";
            this.Btn_Num4.UseVisualStyleBackColor = true;
            this.Btn_Num4.Click += new System.EventHandler(this.Btn_Num4_Click);
            // 
            // Btn_Num5
            // 
            this.Btn_Num5.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num5.Location = new System.Drawing.Point(50, 75);
            this.Btn_Num5.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Num5.Name = "Btn_Num5";
            this.Btn_Num5.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num5.TabIndex = 1;
            this.Btn_Num5.TabStop = false;
            this.Btn_Num5.Text = "5";
            this.Btn_Num5.UseVisualStyleBackColor = true;
            this.Btn_Num5.Click += new System.EventHandler(this.Btn_Num5_Click);
            // 
            // Btn_Num6
            // 
            this.Btn_Num6.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num6.Location = new System.Drawing.Point(88, 75);
            this.Btn_Num6.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.Btn_Num6.Name = "Btn_Num6";
            this.Btn_Num6.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num6.TabIndex = 1;
            this.Btn_Num6.TabStop = false;
            this.Btn_Num6.Text = "6";
            this.Btn_Num6.UseVisualStyleBackColor = true;
            this.Btn_Num6.Click += new System.EventHandler(this.Btn_Num6_Click);
            // 
            // Btn_Num7
            // 
            this.Btn_Num7.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num7.Location = new System.Drawing.Point(12, 47);
            this.Btn_Num7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.Btn_Num7.Name = "Btn_Num7";
            this.Btn_Num7.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num7.TabIndex = 1;
            this.Btn_Num7.TabStop = false;
            this.Btn_Num7.Text = "7";
            this.Btn_Num7.UseVisualStyleBackColor = true;
            this.Btn_Num7.Click += new System.EventHandler(this.Btn_Num7_Click);
            // 
            // Btn_Num8
            // 
            this.Btn_Num8.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num8.Location = new System.Drawing.Point(50, 47);
            this.Btn_Num8.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Num8.Name = "Btn_Num8";
            this.Btn_Num8.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num8.TabIndex = 1;
            this.Btn_Num8.TabStop = false;
            this.Btn_Num8.Text = "8";
            this.Btn_Num8.UseVisualStyleBackColor = true;
            this.Btn_Num8.Click += new System.EventHandler(this.Btn_Num8_Click);
            // 
            // Btn_Num9
            // 
            this.Btn_Num9.ForeColor = System.Drawing.Color.Blue;
            this.Btn_Num9.Location = new System.Drawing.Point(88, 47);
            this.Btn_Num9.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.Btn_Num9.Name = "Btn_Num9";
            this.Btn_Num9.Size = new System.Drawing.Size(35, 25);
            this.Btn_Num9.TabIndex = 1;
            this.Btn_Num9.TabStop = false;
            this.Btn_Num9.Text = "9";
            this.Btn_Num9.UseVisualStyleBackColor = true;
            this.Btn_Num9.Click += new System.EventHandler(this.Btn_Num9_Click);
            // 
            // Btn_Op_Subtract
            // 
            this.Btn_Op_Subtract.ForeColor = System.Drawing.Color.Red;
            this.Btn_Op_Subtract.Location = new System.Drawing.Point(131, 103);
            this.Btn_Op_Subtract.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Op_Subtract.Name = "Btn_Op_Subtract";
            this.Btn_Op_Subtract.Size = new System.Drawing.Size(35, 25);
            this.Btn_Op_Subtract.TabIndex = 1;
            this.Btn_Op_Subtract.TabStop = false;
            this.Btn_Op_Subtract.Text = "-";
            this.Btn_Op_Subtract.UseVisualStyleBackColor = true;
            this.Btn_Op_Subtract.Click += new System.EventHandler(this.Btn_Op_Subtract_Click);
            // 
            // Btn_Op_Multiply
            // 
            this.Btn_Op_Multiply.ForeColor = System.Drawing.Color.Red;
            this.Btn_Op_Multiply.Location = new System.Drawing.Point(131, 75);
            this.Btn_Op_Multiply.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Op_Multiply.Name = "Btn_Op_Multiply";
            this.Btn_Op_Multiply.Size = new System.Drawing.Size(35, 25);
            this.Btn_Op_Multiply.TabIndex = 1;
            this.Btn_Op_Multiply.TabStop = false;
            this.Btn_Op_Multiply.Text = "*";
            this.Btn_Op_Multiply.UseVisualStyleBackColor = true;
            this.Btn_Op_Multiply.Click += new System.EventHandler(this.Btn_Op_Multiply_Click);
            // 
            // Btn_Op_Divide
            // 
            this.Btn_Op_Divide.ForeColor = System.Drawing.Color.Red;
            this.Btn_Op_Divide.Location = new System.Drawing.Point(131, 47);
            this.Btn_Op_Divide.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Op_Divide.Name = "Btn_Op_Divide";
            this.Btn_Op_Divide.Size = new System.Drawing.Size(35, 25);
            this.Btn_Op_Divide.TabIndex = 1;
            this.Btn_Op_Divide.TabStop = false;
            this.Btn_Op_Divide.Text = "/";
            this.Btn_Op_Divide.UseVisualStyleBackColor = true;
            this.Btn_Op_Divide.Click += new System.EventHandler(this.Btn_Op_Divide_Click);
            // 
            // Btn_Equal
            // 
            this.Btn_Equal.ForeColor = System.Drawing.Color.Red;
            this.Btn_Equal.Location = new System.Drawing.Point(169, 103);
            this.Btn_Equal.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.Btn_Equal.Name = "Btn_Equal";
            this.Btn_Equal.Size = new System.Drawing.Size(35, 53);
            this.Btn_Equal.TabIndex = 1;
            this.Btn_Equal.TabStop = false;
            this.Btn_Equal.Text = "=";
            this.Btn_Equal.UseVisualStyleBackColor = true;
            this.Btn_Equal.Click += new System.EventHandler(this.Btn_Equal_Click);
            // 
            // Btn_Clear
            // 
            this.Btn_Clear.ForeColor = System.Drawing.Color.Red;
            this.Btn_Clear.Location = new System.Drawing.Point(169, 47);
            this.Btn_Clear.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Btn_Clear.Name = "Btn_Clear";
            this.Btn_Clear.Size = new System.Drawing.Size(35, 53);
            this.Btn_Clear.TabIndex = 1;
            this.Btn_Clear.TabStop = false;
            this.Btn_Clear.Text = "C";
            this.Btn_Clear.UseVisualStyleBackColor = true;
            this.Btn_Clear.Click += new System.EventHandler(this.Btn_Clear_Click);
            // 
            // Btn_ChangeSign
            // 
            this.Btn_ChangeSign.ForeColor = System.Drawing.Color.Blue;
            this.Btn_ChangeSign.Location = new System.Drawing.Point(50, 131);
            this.Btn_ChangeSign.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.Btn_ChangeSign.Name = "Btn_ChangeSign";
            this.Btn_ChangeSign.Size = new System.Drawing.Size(35, 25);
            this.Btn_ChangeSign.TabIndex = 1;
            this.Btn_ChangeSign.TabStop = false;
            this.Btn_ChangeSign.Text = "+/-";
            this.Btn_ChangeSign.UseVisualStyleBackColor = true;
            this.Btn_ChangeSign.Click += new System.EventHandler(this.Btn_ChangeSign_Click);
            // 
            // Lbl_Operator
            // 
            this.Lbl_Operator.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_Operator.Location = new System.Drawing.Point(48, 12);
            this.Lbl_Operator.Margin = new System.Windows.Forms.Padding(3, 3, 0, 12);
            this.Lbl_Operator.Name = "Lbl_Operator";
            this.Lbl_Operator.Size = new System.Drawing.Size(19, 19);
            this.Lbl_Operator.TabIndex = 0;
            this.Lbl_Operator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Lbl_Operator.Paint += new System.Windows.Forms.PaintEventHandler(this.Lbl_Operator_Paint);
            // 
            // ButtonExpanded
            // 
            this.ButtonExpanded.Expanded = true;
            this.ButtonExpanded.Location = new System.Drawing.Point(12, 8);
            this.ButtonExpanded.MaxTextLength = 4;
            this.ButtonExpanded.Name = "ButtonExpanded";
            this.ButtonExpanded.Size = new System.Drawing.Size(24, 22);
            this.ButtonExpanded.TabIndex = 3;
            this.ButtonExpanded.Text = " ";
            this.ButtonExpanded.UseVisualStyleBackColor = true;
            this.ButtonExpanded.Click += new System.EventHandler(this.ButtonExpanded_Click);
            // 
            // CalcTextBox_Main
            // 
            this.CalcTextBox_Main.AllowMinus = true;
            this.CalcTextBox_Main.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.CalcTextBox_Main.DecimalDigit = 5;
            this.CalcTextBox_Main.FormatComma = true;
            this.CalcTextBox_Main.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.CalcTextBox_Main.IntegerDigit = 12;
            this.CalcTextBox_Main.Location = new System.Drawing.Point(69, 12);
            this.CalcTextBox_Main.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.CalcTextBox_Main.MinusDigit = 0;
            this.CalcTextBox_Main.Name = "CalcTextBox_Main";
            this.CalcTextBox_Main.Size = new System.Drawing.Size(135, 19);
            this.CalcTextBox_Main.TabIndex = 2;
            this.CalcTextBox_Main.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CalcTextBox_Main.TextChanged += new System.EventHandler(this.CalcTextBox_Main_TextChanged);
            this.CalcTextBox_Main.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CalcTextBox_Main_KeyPress);
            this.CalcTextBox_Main.Leave += new System.EventHandler(this.CalcTextBox_Main_Leave);
            // 
            // TormetoCalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(216, 168);
            this.Controls.Add(this.ButtonExpanded);
            this.Controls.Add(this.CalcTextBox_Main);
            this.Controls.Add(this.Btn_Num9);
            this.Controls.Add(this.Btn_Num6);
            this.Controls.Add(this.Btn_Op_Divide);
            this.Controls.Add(this.Btn_Op_Multiply);
            this.Controls.Add(this.Btn_Op_Subtract);
            this.Controls.Add(this.Btn_Clear);
            this.Controls.Add(this.Btn_Equal);
            this.Controls.Add(this.Btn_Op_Add);
            this.Controls.Add(this.Btn_Num2);
            this.Controls.Add(this.Btn_Num8);
            this.Controls.Add(this.Btn_Num5);
            this.Controls.Add(this.Btn_Dot);
            this.Controls.Add(this.Btn_Num1);
            this.Controls.Add(this.Btn_Num7);
            this.Controls.Add(this.Btn_Num4);
            this.Controls.Add(this.Btn_Num3);
            this.Controls.Add(this.Btn_ChangeSign);
            this.Controls.Add(this.Btn_Num0);
            this.Controls.Add(this.Lbl_Operator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TormetoCalculator";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The layout code relies on Btn_Clear.Right and Btn_Num0.Bottom, so moving these buttons
        /// in the designer changes the computed window size.
        /// </summary>
        private System.Windows.Forms.Button Btn_Num0;
        private System.Windows.Forms.Button Btn_Num1;
        private System.Windows.Forms.Button Btn_Num2;
        private System.Windows.Forms.Button Btn_Num3;
        private System.Windows.Forms.Button Btn_Dot;
        private System.Windows.Forms.Button Btn_Op_Add;
        private System.Windows.Forms.Button Btn_Num4;
        private System.Windows.Forms.Button Btn_Num5;
        private System.Windows.Forms.Button Btn_Num6;
        private System.Windows.Forms.Button Btn_Num7;
        private System.Windows.Forms.Button Btn_Num8;
        private System.Windows.Forms.Button Btn_Num9;
        private System.Windows.Forms.Button Btn_Op_Subtract;
        private System.Windows.Forms.Button Btn_Op_Multiply;
        private System.Windows.Forms.Button Btn_Op_Divide;
        private System.Windows.Forms.Button Btn_Equal;
        private System.Windows.Forms.Button Btn_Clear;
        private System.Windows.Forms.Button Btn_ChangeSign;
        private System.Windows.Forms.Label Lbl_Operator;
        /// <summary>
        /// Holds the display text that Num1 and Num2 mirror, and applies the digit and limit
        /// settings exposed by this form.
        /// </summary>
        private TormetoCalcTextBox CalcTextBox_Main;
        /// <summary>
        /// Shown and enabled only when ControlSettings.CalculatorSwitchEnabled is true.
        /// </summary>
        private TormetoAccordionButton ButtonExpanded;
        #endregion
    }
}
