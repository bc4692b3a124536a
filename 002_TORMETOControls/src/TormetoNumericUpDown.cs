/*
 * Extends the standard numeric spinner with digit limits before and after the decimal point,
 * Return-key focus movement, select-all on click or entry, and sizing from a size unit created
 * once the handle exists. OnKeyPress filters typed characters, UpButton and DownButton check each
 * step, and OnTextChanged validates every text change. When a format or length rule fails,
 * OnTextChanged goes back to the last accepted text, kept in m_PrevText. A nested native-window
 * hook on the inner edit box sends WM_PASTE to PasteByLimitLength while a limit is set. The layout
 * code depends on m_SizeUnit, so sizing has no effect until OnHandleCreated has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using TORMETO.BaseFramework;

namespace TORMETO.Controls {

    [ToolboxBitmap(typeof(NumericUpDown))]
    public class TormetoNumericUpDown : NumericUpDown {

        #region フィールド
        private bool m_AutoMoveFocus = true;
        private bool m_AutoTextSize = true;
        private int m_MaxTextLength = 20;
        private int m_LimitLength;
        /// <summary>
        /// Last text accepted by OnTextChanged. It is written back whenever new text fails the
        /// format or length checks.
        /// </summary>
        private string m_PrevText = string.Empty;
        /// <summary>
        /// Cleared while OnTextChanged writes m_PrevText back. This stops the nested TextChanged
        /// from that write from reaching base handlers or NumericTextChanged, and from updating
        /// m_PrevText.
        /// </summary>
        private bool m_CauseTextChangedEvent = true;
        /// <summary>
        /// Set when the mouse enters while the control lacks focus, so the next click selects all
        /// text. Cleared by that click or by any key press.
        /// </summary>
        private bool m_ClickSelectAllState;
        /// <summary>
        /// Null until the handle is created. UpdateLayout, MinimumSize and SetBoundsCore ignore it
        /// while it is null.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the paste hook windows; OnHandleCreated adds one each time it runs and an edit box
        /// exists.
        /// </summary>
        private List<WmPasteHookWindow> m_WindowList = new List<WmPasteHookWindow>(); 
        #endregion

        #region プロパティ
        [Category("PCA動作")]
        [Description("リターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus {
            get { return this.m_AutoMoveFocus; }
            set { this.m_AutoMoveFocus = value; }
        }

        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize {
            get { return this.m_AutoTextSize; }
            set {
                if (this.m_AutoTextSize != value) {
                    this.m_AutoTextSize = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The key, spin, text-change and paste checks test 0 &lt; LimitLength first, so zero or
        /// less means no limit on integer digits.
        /// </summary>
        [Category("PCA動作")]
        [Description("入力文字数制限\nこの入力文字数制限は整数桁のみに適用されます。")]
        [DefaultValue(typeof(int), "0")]
        public int LimitLength {
            get { return this.m_LimitLength; }
            set { this.m_LimitLength = value; }
        }

        [Category("PCA動作")]
        [Description("表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength {
            get { return this.m_MaxTextLength; }
            set {
                // Accepts 0 to 512 inclusive. Any other value throws before the stored value or
                // the layout changes.
                if (value < 0 || value > 512) {
                    throw new TormetoArgumentException();
                }
                if (this.m_MaxTextLength != value) {
                    this.m_MaxTextLength = value;
                    this.UpdateLayout();
                }
            }
        }

        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        [Category("PCA配置")]
        public new Size Size {
            get {
                return base.Size;
            }
            set {
                // While auto sizing is on, only the width is applied; SetBoundsCore then forces
                // the height from the size unit.
                if (this.AutoTextSize) {
                    this.Width = value.Width;
                } else {
                    base.Size = value;
                }
            }
        }

        public new int Height {
            get {
                return base.Height;
            }
            set {
                // Height writes are dropped while auto sizing is on.
                if (this.AutoTextSize) {
                    return;
                }
                base.Height = value;
            }
        }

        public override Size MinimumSize {
            get {
                Size ret = base.MinimumSize;
                // サイズ単位が設定されていて、かつリサイズしない場合
                if (this.m_SizeUnit != null && this.AutoTextSize) {
                    ret = new Size(base.MinimumSize.Width, this.m_SizeUnit.ControlHeight);
                } 
                return ret;
            }
            set { base.MinimumSize = value; }
        }

        [Category("PCA表示")]
        [Description("内部のUpDownButtonの有効無効状態を取得または設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool UpDownButtonEnabled {
            get { return this.Controls[0].Enabled; }
            set { this.Controls[0].Enabled = value; }
        }

        /// <summary>
        /// Raised from OnTextChanged right after the base handlers, for empty text and for accepted
        /// changes, never for a revert to m_PrevText.
        /// </summary>
        [Category("TORMETO")]
        [Description("Valueプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler NumericTextChanged;
        #endregion

        #region パブリックメソッド
        public TormetoNumericUpDown() {
            this.InitializeComponent();
            this.AutoSize = false;
            this.Margin = new Padding();
        }
        /// <summary>
        /// Rewrites the displayed text from Value through the overridden UpdateEditText, which
        /// first replaces a lone "-" with Value.
        /// </summary>
        public void Complete() {
            this.UpdateEditText();
        }
        #endregion

        #region イベントハンドラ
        protected override void OnHandleCreated(EventArgs e) {
            // Runs before base.OnHandleCreated so that the new hook's HandleCreated subscription
            // fires in this same call and attaches it to the edit box handle.
            this.InitializeHookWindow();
            base.OnHandleCreated(e);
            // The size unit is created only here, once the handle exists. Layout is applied at
            // once because UpdateLayout returns early while the unit is null.
            this.m_SizeUnit = new ControlSizeUnit(this);
            this.UpdateLayout();
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            this.UpdateLayout();
        }

        protected override void OnValidating(CancelEventArgs e) {
            // TextChangedイベントを発生させないようにするため
            if (this.Text.Length == 0) {
                // An empty box is refilled with Value's text before base validation, so clearing
                // the field and leaving it shows the current Value again.
                this.Text = this.Value.ToString();
            }
            base.OnValidating(e);
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// ダイアログキー処理を行います。
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData) {
            // キーコードの取得
            Keys keyCode = keyData & Keys.KeyCode;
            // 修飾キーの取得
            Keys modifiers = keyData & Keys.Modifiers;
            // 自動フォーカス移動ありの場合
            if (this.AutoMoveFocus) {
                // コードがリターンキーの場合
                if (keyCode == Keys.Return) {
                    // Return and Shift+Return are turned into Tab and Shift+Tab by replacing only
                    // the key code and keeping the modifiers, so base processing moves focus
                    // forward or back. Return with Ctrl or Alt passes through unchanged.
                    if (modifiers == Keys.None || modifiers == Keys.Shift) {
                        keyData &= ~(Keys.KeyCode);
                        keyData |= Keys.Tab;
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            bool chk = false;
            // Controls[1] is taken as the inner edit box. If it is not a TextBox, chk stays false
            // and every key is marked handled.
            TextBox txtbox = this.Controls[1] as TextBox;
            if (txtbox != null)
            {
                if (e.KeyChar == (char)8) { // バックキー
                    chk = true;
                } else if (Char.IsControl(e.KeyChar)) { // コントロールキー
                    chk = true;
                } else if (!this.IsAllowChar(e.KeyChar)) { // キー未対応
                    chk = false;
                } 
                else if (e.KeyChar == '.' && this.IsAllowPeriod(this.Text)) {
                    chk = true;

                } else if (e.KeyChar == '-' && this.IsAllowMinus(this.Text) ) { // ハイフンの場合
                    chk = true;
                }

                else { // 残りのシナリオはすべてマッチ
                    chk = true;

                    string i=string.Empty;
                    string d = string.Empty;
                    bool m; 

    				// Comma group separators are stripped before counting digits; the period is
    				// found in the raw text so that it matches the caret position.
    				var test1 =  this.RemoveComma(this.Text); 
                    this.SplitNunberString(test1, ref i, ref d, out m);
                    int dotIdx = this.Text.IndexOf(".");
                    if (0 <= dotIdx) {
                        if (txtbox.SelectionStart <= dotIdx) { // 小数ではない部分
                            // Selected characters will be replaced, so they are subtracted from
                            // the count. For example, with LimitLength 3, text "123.4" and an
                            // empty selection before the period, 3 <= 3 - 0 rejects a fourth
                            // integer digit; selecting one digit gives 3 <= 2, so the key is
                            // allowed.
                            if (0 < this.LimitLength && this.LimitLength <= i.Length - txtbox.SelectionLength) {
                                // 任意の入力長以上になる場合
                                chk = false;
                            }
                        } else {
                            // Same rule for the fractional part, measured against DecimalPlaces,
                            // when the caret is after the period.
                            if (0 < this.DecimalPlaces && this.DecimalPlaces <= d.Length - txtbox.SelectionLength) {
                                // 任意の入力長以上になる場合
                                chk = false;
                            }
                        }
                    } else {
                        if (0 < this.LimitLength && this.LimitLength <= i.Length - txtbox.SelectionLength) {
                            // 任意の入力長以上になる場合
                            chk = false;
                        }
                    }

                }
            
            }
            if (!chk) {
                e.Handled = true;
            }
            // Any key press cancels a pending click-to-select-all.
            this.m_ClickSelectAllState = false;
            base.OnKeyPress(e);
        }

        protected override void OnMouseEnter(EventArgs e) {
            this.m_ClickSelectAllState = true;
            if (this.Focused) { // すでにフォーカスを持っている場合
                this.m_ClickSelectAllState = false;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            // ここで F.Focus() しないと、一部の入力エリア以外をクリックはすべて選択状態になる
            if (this.m_ClickSelectAllState) {
                // Focus is taken before the whole text is selected. Clearing the flag means only
                // the first click after the mouse enters from outside selects everything.
                this.Focus();
                this.Select(0, this.Text.Length);
                this.m_ClickSelectAllState = false;
            }
            base.OnMouseClick(e);
        }

        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            // Selects all text whenever focus arrives, including by Tab.
            this.Select(0, this.Text.Length);
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Steps only while focus is inside the control. The candidate Value - Increment is split,
        /// and its integer digit count is compared with LimitLength using a strict &lt;, unlike the
        /// &lt;= of the key check. For example, LimitLength 2, Value -95 and Increment 10 give
        /// "-105", whose integer part "105" has 3 &gt; 2 digits, so the step is skipped.
        /// </summary>
        public override void DownButton() {
            if (this.ContainsFocus) {
                //　Downした時の値が大丈夫か確認
                decimal ckN = this.Value - this.Increment;
                string chkStr = ckN.ToString();

                string intChkStr = String.Empty;
                string decChkStr = String.Empty;
                bool chkMinus;

                this.SplitNunberString(chkStr, ref intChkStr, ref decChkStr, out chkMinus);
                if (0 < this.LimitLength && this.LimitLength < intChkStr.Length) {
                    // 任意の入力長以上になる場合
                    return;
                } 

                base.DownButton();
            }
        }

        public override void UpButton() {
            if (this.ContainsFocus) {
                // Same check as DownButton, for Value + Increment. For example, LimitLength 2,
                // Value 95 and Increment 5 give 100, which has three digits, so the control does
                // not step.
                decimal ckN = this.Value + this.Increment;
                string chkStr = ckN.ToString();

                string intChkStr = String.Empty;
                string decChkStr = String.Empty;
                bool chkMinus;

                this.SplitNunberString(chkStr, ref intChkStr, ref decChkStr, out chkMinus);
                if (0 < this.LimitLength && this.LimitLength < intChkStr.Length) {
                    // 任意の入力長以上になる場合
                    return;
                } 
                base.UpButton();
            }

        }

        protected override void OnTextChanged(EventArgs e) {

            
            // Empty text skips all checks, is always reported, and is stored as m_PrevText.
            if (String.IsNullOrEmpty(this.Text)) {
                base.OnTextChanged(e);     
                if (NumericTextChanged != null) {
                    this.NumericTextChanged(this, e);
                }
                this.m_PrevText = this.Text;
                return;
            }

            // Bad characters, or too many signs or periods, bring back m_PrevText with the flag
            // cleared. Nothing is raised for the rejected text.
            if (!this.CheckNumberFormat()) {
                this.m_CauseTextChangedEvent = false;
                this.Text = this.m_PrevText;
                this.m_CauseTextChangedEvent = true;
                return;
            }
            string temp = this.RemoveComma(this.Text);

            string i = string.Empty;
            string d = string.Empty;
            bool m;
            this.SplitNunberString(temp, ref i, ref d, out m);
            // For example, with LimitLength 3 and DecimalPlaces 2, "1,234.5" becomes "1234.5" and
            // its integer part "1234" has 4 > 3 digits, so the text is reverted. The decimal part
            // is checked even when LimitLength is 0.
            if ((0 < this.LimitLength && this.LimitLength < i.Length) || this.DecimalPlaces < d.Length) {
                this.m_CauseTextChangedEvent = false;
                this.Text = this.m_PrevText;
                this.m_CauseTextChangedEvent = true;
                return;
            }

            // Only a change that is not itself a revert goes to the base handlers and
            // NumericTextChanged and is recorded as m_PrevText.
            if (this.m_CauseTextChangedEvent) {
                base.OnTextChanged(e);                
                if (NumericTextChanged != null) {
                    this.NumericTextChanged(this, e);
                }
                m_PrevText = this.Text;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            // Once the size unit exists, every bounds change with auto sizing on gets the unit's
            // height. This covers Height, Size and designer resizes alike.
            if (this.AutoTextSize && this.m_SizeUnit != null) {
                height = this.m_SizeUnit.ControlHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void UpdateEditText() {
            // コントロールの初期化の際にここに来て、この値が "" となるので、
            // "-" となっていたら value の値を入力することにする
            if (this.Text == "-") {
                this.Text = this.Value.ToString();
            }
            base.UpdateEditText();
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 本体コントロールのレイアウトを更新します。
        /// </summary>
        private void UpdateLayout() {
            // Does nothing before the size unit exists, when it reports both base dimensions as
            // zero, or when auto sizing is off. Otherwise it takes the height from the unit and
            // the width needed for MaxTextLength characters. A resulting OnSizeChanged calls back
            // in, but the nested call works from the same inputs.
            if (this.m_SizeUnit == null) {
                return;
            }
            if (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0) {
                return;
            }
            // 自動調整無しの場合は何もしない
            if (!this.AutoTextSize) {
                return;
            }
            Rectangle bound = this.Bounds;
            bound.Height = this.m_SizeUnit.ControlHeight;

            bound.Width = this.m_SizeUnit.GetTextBoxWidth(this.MaxTextLength);

            this.Bounds = bound;
        }

        /// <summary>
        /// Digits and backspace always pass. A period passes only when DecimalPlaces is above 0,
        /// and a minus only when Minimum is negative. OnKeyPress accepts backspace before calling
        /// this.
        /// </summary>
        private bool IsAllowChar(char keyChar) {
            if (Char.IsDigit(keyChar)) {
                return true;
            }

            if (keyChar == (char)8){ // バックキー
                return true;
            }

             if (this.DecimalPlaces > 0 && keyChar == '.') {
                 return true;
             }

             if (this.Minimum < 0 && keyChar == '-') {
                return true;
             }
            return false;
        }

        /// <summary>
        ///テキストを正の整数部、小数部、符号となるかを返します。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="integer"></param>
        /// <param name="dec"></param>
        /// <param name="minus"></param>
        private void SplitNunberString(string text, ref string integer, ref string dec, out bool minus) {
            // Moves one leading "-" into minus and splits at the first period only. For example,
            // "-12.34" gives integer "12", dec "34" and minus true, and "7" gives "7" and "".
            string num = string.Empty;
            minus = text.StartsWith("-");

            if (minus) {
                num = text.Substring(1);
            } else {
                num = text;
            }
            string[] numSplit = num.Split(new char[] { '.' }, 2);
            if(numSplit.Length == 2){
                integer = numSplit[0];
                dec = numSplit[1];
            }else if(numSplit.Length == 1){
                integer = numSplit[0];
                dec = string.Empty;
            }else {
                integer = string.Empty;
                dec = string.Empty;
            }
        }


        /// <summary>
        /// Drops every comma before digits are counted. For example, "1,234.5" becomes "1234.5".
        /// </summary>
        private string RemoveComma(string text) {
            var temp = string.Empty;

            foreach (var ch in text) {
                if (ch != ',') {
                    temp += ch;
                }
            }
            return temp;
        }

        /// <summary>
        /// A period is allowed when DecimalPlaces is nonzero and either the text has no period or
        /// the selection being replaced contains it. The characters after the selection must number
        /// no more than LimitLength. For example, with text "12345" and LimitLength 3, a caret
        /// after "12" leaves 3 characters and passes, while a caret after "1" leaves 4 and fails.
        /// With LimitLength 0, only a caret at the end passes.
        /// </summary>
        private bool IsAllowPeriod(string text) {
            if (this.DecimalPlaces == 0) {
                return false;
            }
            var periodIndex = text.IndexOf(".");
            var txtbox = this.Controls[1] as TextBox;
            if (txtbox != null) {
               if (periodIndex == -1 || txtbox.SelectedText.IndexOf(".") >= 0 ) { // 文字列"."が選択文字列内に存在するかどうか
                    if(text.Length - (txtbox.SelectionStart + txtbox.SelectionLength) <= this.LimitLength) {
                    return true;
                    }
               }                                                                  
            }
            return false;
        }

        /// <summary>
        /// A minus needs a negative Minimum and the caret at position 0. The text must also either
        /// have no minus yet or have a selection that contains the existing one, so that it gets
        /// replaced.
        /// </summary>
        private bool IsAllowMinus(string text) {
            if (this.Minimum >= 0) { // 負の数を許可していない
                return false;
            }
            var txtbox = this.Controls[1] as TextBox;
            if (txtbox != null) {
                // ハイフンが存在せず、先頭であればOK
                if (text.IndexOf("-") == -1 && txtbox.SelectionStart  == 0) {
                    return true;
                } else if (txtbox.SelectedText.IndexOf("-") >= 0 && txtbox.SelectionStart == 0) { // 文字列"-"が選択文字列内に存在するかどうか
                    return true;
                } else {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        ///文字列が全て半角数値または小数点で構成されているかを返す。
        /// </summary>
        /// <returns></returns>
        private bool CheckNumberFormat() {
            // Walks the comma-free text one text element at a time. It fails at once on any
            // element StringTool does not measure as width 1, and on any character other than a
            // digit, '-' or '.'. After the walk, a period requires DecimalPlaces above 0 and a
            // minus requires a negative Minimum.
            string num = this.RemoveComma(this.Text);
            int mCount = 0, pCount = 0;

            string te;

            TextElementEnumerator iterator = StringInfo.GetTextElementEnumerator(num);
            while (iterator.MoveNext()) {
                // テキスト要素の取得
                te = iterator.GetTextElement();
                // 文字の幅（半角1，全角2）の取得
                if (StringTool.GetStringWidth(te) != 1) {
                    return false;
                }
                // 文字の判定
                var ch = char.Parse(te);
                if (!Char.IsDigit(ch)) {
                    if (ch == '-') {
                        mCount++;
                    } else if (ch == '.') {
                        pCount++;
                    } else {
                        return false;
                    }
                }
            }

            // 小数桁が 0 かつ ピリオドがある場合
            if (this.DecimalPlaces <= 0 && pCount > 0) {
                return false;
            }

            // 最小値が負の数でない かつ マイナスがある場合
            if (!(this.Minimum < 0 ) && mCount > 0) {
                return false;
            }
                 
            // Both counters start at 0 and only grow, so this accepts at most one minus and at
            // most one period.
            if (mCount >= 0 && mCount <= 1 && pCount >= 0 && pCount <= 1 ) {
                return true; 
            } else {
                return false;
            }
        }
        #endregion


        #region プライベートプロパティ
        /// <summary>
        /// Returns the first TextBox among the child controls, or null. Unlike the Controls[1]
        /// lookups, it does not rely on a fixed index.
        /// </summary>
        private TextBox EditBox {
            get {
                TextBox ret = null;
                foreach (var item in this.Controls) {
                    ret = item as TextBox;
                    if (ret != null) {
                        return ret;
                    }
                }
                return null;
            }
        }
        #endregion

        #region リターンキー制御のためのメソッド等

        /// <summary>
        /// Skips hooking when no TextBox child exists. Reading EditBox.Handle creates the edit box
        /// handle if needed, and the hook attaches to it when the parent's HandleCreated fires.
        /// </summary>
        private void InitializeHookWindow() {
            if (this.EditBox == null) {
                return;
            }
            WmPasteHookWindow hookWindow = new WmPasteHookWindow(this, this.EditBox.Handle);
            this.m_WindowList.Add(hookWindow); 
        }

        /// <summary>
        /// テキストボックスのサイズより文字数を算出して、
        /// テキストボックスに入力の上、
        /// Valueの値を設定します。
        /// </summary>
        internal void PasteByLimitLength() {
            // Only Unicode text is pasted. The selection is first removed from the current text
            // and the remaining integer and decimal parts are measured. The clipboard text, with
            // commas and a leading minus stripped, is then grown one text element at a time.
            // Growth stops before the prefix whose StringTool length would push the edited part
            // past LimitLength or DecimalPlaces.
            IDataObject cd = ClipboardHelper.GetDataObject();
            if (cd == null || !cd.GetDataPresent(DataFormats.UnicodeText)) {
                return;
            }

            string rawString = (string)cd.GetData(DataFormats.UnicodeText);
            if (string.IsNullOrEmpty(rawString)) {
                return;
            }
            var baseText = this.Text.Remove(this.EditBox.SelectionStart, this.EditBox.SelectionLength );
            var baseTemp = this.RemoveComma(baseText);
            String baseInt = String.Empty;
            String baseDec = String.Empty;
            bool baseMinus;
            this.SplitNunberString(baseTemp, ref baseInt, ref baseDec, out baseMinus);
            String newstr = this.RemoveComma(rawString);
            bool isMinus = false;
            if (newstr.StartsWith("-")) {
                newstr = newstr.Remove(0, 1);
                isMinus = true;
            }

            StringInfo bi = new StringInfo(baseDec);
            StringInfo si = new StringInfo(baseInt);

            StringInfo newstrTemp = new StringInfo(newstr);
            string str = string.Empty;
            for (int i = 0; i < newstrTemp.LengthInTextElements; ++i) {
                string temp = newstrTemp.SubstringByTextElements(0, i + 1);

                // 小数があるかどうか
                if (this.DecimalPlaces > 0) { 
                        var pt = baseText.IndexOf('.');
                        int selectedStart = this.EditBox.SelectionStart;
                    // When the remaining text has no period, every prefix is kept here without a
                    // length check.
                    if (pt == -1 || String.IsNullOrEmpty(baseText)) {
                        // ピリオド無し、1文字も入力されていない
                        str = temp;
                    } else if (0 <= pt && selectedStart <= pt) {// ピリオドより前の場合
                        // For example, with one unit per digit, LimitLength 4 and remaining text
                        // "12.5" with the caret before the period, pasting "345" keeps "34", since
                        // 2 + 3 > 4 on the third element.
                        if (0 < this.LimitLength && this.LimitLength < (si.LengthInTextElements + StringTool.GetStringLength(temp))) {
                            // 任意の入力長以上になる場合
                            break;
                        } 
                    } else {
                        if (0 < this.DecimalPlaces && this.DecimalPlaces < (bi.LengthInTextElements + StringTool.GetStringLength(temp))) {
                            // 任意の入力長以上になる場合
                            break;
                        }
                    }
                } else {
                    if (0 < this.LimitLength && this.LimitLength < (si.LengthInTextElements + StringTool.GetStringLength(temp))) {
                        // 任意の入力長以上になる場合
                        break;
                    }
                }
                str = temp;
            }
            // The stripped minus is put back in front of the kept digits, so "-12" is inserted at
            // the caret as "-" followed by the kept digits.
            if (isMinus) {
                str = "-" + str;
            }
            int first = this.EditBox.SelectionStart; 
            string text = baseText.Insert(first, str);
            decimal val;
            // The combined text must parse as a decimal; otherwise the paste is dropped and the
            // text is left as it was.
            if (!Decimal.TryParse(text, out val)) {
                return;
            }
            // Setting Text runs OnTextChanged, which may go back to m_PrevText if the result
            // breaks a rule.
            this.Text = text;

            // カーソル位置を合わせる
            var current = str.Length;
            // The caret goes after the inserted text. If Text ended up shorter than what was set,
            // the caret is pulled back by the difference and clamped at 0. For example, inserting
            // "34" at 0 into "12.5" leaves the caret at 2.
            var dif = text.Length - this.Text.Length;
            if (dif < 0) {
                dif = 0;
            }
            int selectionStart = first + current - dif;
            if (selectionStart < 0) {
                selectionStart = 0;
            }
            this.EditBox.SelectionLength = 0;
            this.EditBox.SelectionStart = selectionStart;
        }
        

        
        /// <summary>
        /// ペースト機能によるイベントなどを正常化するためのフックウインドウです。
        /// </summary>
        private class WmPasteHookWindow : NativeWindow  {
            private const int WM_PASTE = 0x0302;
            private TormetoNumericUpDown m_Parent = null;
            private IntPtr m_Target;
            /// <summary>
            /// Keeps the edit box handle and subscribes to the parent's handle events. It attaches
            /// to the target when the parent handle is created and releases it when the parent
            /// handle is destroyed.
            /// </summary>
            public WmPasteHookWindow(TormetoNumericUpDown parent, IntPtr target) {
                this.m_Parent = parent;
                this.m_Target = target;
                this.m_Parent.HandleCreated += new EventHandler(m_Parent_HandleCreated);
                this.m_Parent.HandleDestroyed += new EventHandler(m_Parent_HandleDestroyed);
            }

            void m_Parent_HandleDestroyed(object sender, EventArgs e) {
                this.ReleaseHandle();
            }

            void m_Parent_HandleCreated(object sender, EventArgs e) {
                this.AssignHandle(this.m_Target);
            }

            protected override void  WndProc(ref Message m) {
                // ペースト処理のためのメッセージフック
                if (m.Msg == WM_PASTE) {
                    // Pastes go to PasteByLimitLength only when LimitLength or DecimalPlaces is
                    // above 0. Returning without base.WndProc stops the default paste from also
                    // running; all other messages pass through unchanged.
                    if (0 < this.m_Parent.LimitLength || 0 < this.m_Parent.DecimalPlaces) { 
                        this.m_Parent.PasteByLimitLength();
                        return;
                    }
                }
                    base.WndProc(ref m);
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// On explicit disposal, the designer components container is disposed before the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.components != null) {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
