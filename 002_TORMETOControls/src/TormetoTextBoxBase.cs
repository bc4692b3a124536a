/*
 * A TextBox base class that sizes itself from a character count and the font, turns arrow and
 * Return keys at the text edges into Tab moves, records how validation was triggered, backs up and
 * restores text, and paints its own border. OnHandleCreated creates the size unit that
 * UpdateLayout uses, and SetBoundsCore pins the height of a single-line box. Keys pass through
 * IsInputKey, which decides what reaches ProcessDialogKey. ProcessDialogKey raises the Return and
 * F8 events, rewrites keys to Tab and sets m_ValidatingTrigger. OnValidating passes that trigger
 * to Validating2 and can restore the text that OnEnter backed up.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.PInvoke;

namespace TORMETO.Controls
{
    #region メインロジック

    /// <summary>
    /// 基本テキストボックスクラス
    /// </summary>
    public abstract class TormetoTextBoxBase : TextBox, ITableControl
    {
        #region メンバ

        /// <summary>
        /// Full key data, modifiers included, written at the start of every ProcessDialogKey call
        /// before any rewrite to Tab, so it holds the key the user pressed.
        /// </summary>
        private Keys m_LastProcessKey;

        #endregion メンバ

        #region コンストラクタ

        /// <summary>
        /// 基本テキストボックスクラスのコンストラクタ
        /// </summary>
        protected TormetoTextBoxBase()
        {
            // Zero margin matches the DefaultValue on the Margin override below.
            this.Margin = new Padding(0);
            // AutoSize is off so the framework does not set the height; UpdateLayout and
            // SetBoundsCore decide it instead.
            this.AutoSize = false;

            // Without the visual-styles renderer the box uses FixedSingle, whose border WmPaint
            // draws; otherwise it uses Fixed3D, whose frame WmNcpaint draws with TextBoxRenderer.
            if (!TextBoxRenderer.IsSupported)
            {
                this.BorderStyle = BorderStyle.FixedSingle;
            }
            else
            {
                this.BorderStyle = BorderStyle.Fixed3D;
            }
        }

        #endregion

        #region アクセサ

        /// <summary>
        /// Read by IsInputKey and ProcessDialogKey; when false, Return and arrow keys are never
        /// rewritten to Tab, whatever AutoMoveFocusUpDown says.
        /// </summary>
        private bool m_AutoMoveFocus = true;
        /// <summary>
        /// 方向キーもしくはリターンキーで、次（又は前）のコントロールへフォーカス
        /// を移動するかどうか
        /// </summary>
        [Category("PCA動作"), Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうかです。"), DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus
        {
            get { return m_AutoMoveFocus; }
            set { m_AutoMoveFocus = value; }
        }

        /// <summary>
        /// Only narrows AutoMoveFocus: it is checked only when AutoMoveFocus is true, and when
        /// false Up/Down stay with the text box.
        /// </summary>
        private bool m_AutoMoveFocusUpDown = true;
        /// <summary>
        /// 上下方向キーで、次（又は前）のコントロールへフォーカス
        /// を移動するかどうか
        /// </summary>
        [Category("PCA動作"), Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうかです。"), DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocusUpDown
        {
            get { return m_AutoMoveFocusUpDown; }
            set { m_AutoMoveFocusUpDown = value; }
        }

        /// <summary>
        /// When true, IsInputKey decides Up, Down, Return and edge cursor keys itself before the
        /// AutoMoveFocus checks run.
        /// </summary>
        private bool m_InputKeyDelegate = false;
        /// <summary>
        /// 特殊なキーに対して、プリプロセス
        /// を処理するかどうかを示す値を取得または設定します。
        /// </summary>
        [Category("TORMETO"), Description("特殊なキーに対してプリプロセスを必要とするかどうか"), DefaultValue(typeof(bool), "false")]
        internal bool InputKeyDelegate
        {
            get { return m_InputKeyDelegate; }
            set { m_InputKeyDelegate = value; }
        }

        private bool m_ClickSelectAll = true;
        /// <summary>
        /// ClickSelectAll
        /// </summary>
        [Category("PCA動作"), Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうかです。"), DefaultValue(typeof(bool), "true")]
        public bool ClickSelectAll
        {
            get
            {
                return m_ClickSelectAll;
            }
            set
            {
                // Setting the same value does nothing. Turning it on clears CaretToEnd. That
                // setter only sets ClickSelectAll back when CaretToEnd becomes true, so the two
                // setters do not loop.
                if (m_ClickSelectAll != value)
                {
                    m_ClickSelectAll = value;

                    if (m_ClickSelectAll)
                    {
                        // CaretToEndとは排他
                        this.CaretToEnd = false;
                    }
                }
            }
        }

        private bool m_AutoTextSize = true;
        /// <summary>
        /// AutoTextSize
        /// </summary>
        [Category("PCA配置"), Description("このコントロールのサイズを自動的に調整するかどうかです。"), DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get
            {
                return m_AutoTextSize;
            }
            set
            {
                // Layout is recalculated only on an actual change.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;

                    UpdateLayout();
                }
            }
        }

        private int m_MaxTextLength = 20;
        /// <summary>
        /// TextBox表示最大Character.Length
        /// </summary>
        [Category("PCA動作"), Description("表示可能な文字数（半角ベース）\nテキストボックスの幅はこの文字数と現在のフォントから計算されます。"), DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get
            {
                return m_MaxTextLength;
            }
            set
            {
                // Accepts 1 to 260 inclusive; 0 or 261 throws before the field changes, so the old
                // width basis stays in effect.
                if (value <= 0 || 260 < value)
                {
                    throw new TormetoArgumentException();
                }

                if (m_MaxTextLength != value)
                {
                    m_MaxTextLength = value;

                    UpdateLayout();
                }
            }
        }

        private int m_MaxLine = 1;
        /// <summary>
        /// マルチライン作成時の入力、表示可能な行数
        /// </summary>
        [Category("PCA動作"), Description("テキストボックスに入力(表示)可能な行数"), DefaultValue(typeof(int), "1")]
        public int MaxLine
        {
            get { return m_MaxLine; }
            set
            {
                // Must be at least 1; each line beyond the first adds one BaseHeight to the height
                // computed in UpdateLayout.
                if (value <= 0)
                {
                    throw new TormetoArgumentException();
                }

                if (m_MaxLine != value)
                {
                    m_MaxLine = value;

                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Redeclared only to give the designer a zero default; storage stays in the base Margin.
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
        /// Size
        /// </summary>
        [Category("PCA配置"), Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。"), DefaultValue(typeof(Size), "120,20")]
		[Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                // For a single-line box with AutoTextSize only the width is taken, so assigning
                // (200, 50) sets width 200 and leaves the height to SetBoundsCore.
                if ((this.Multiline == false) && (this.AutoTextSize == true))
                {
                    this.Width = value.Width;
                    return;
                }

                base.Size = value;
            }
        }

        private int m_CorrectWidth = 0;
        /// <summary>
        /// AutoTextSizeがTrueの時にサイズ拡張する幅
        /// AutoTextSizeがFalseの時は取得すると０
        /// </summary>
        [Category("PCA配置"), Description("AutoTextSizeがTrueの時、TextBoxのサイズの幅を調整します。有効範囲(-10～10)"), DefaultValue(typeof(int), "0")]
        public int CorrectWidth
        {
            // Reports 0 whenever AutoTextSize is false, even if a nonzero value was stored
            // earlier.
            get
            {
                if (this.AutoTextSize == true)
                {
                    return this.m_CorrectWidth;
                }
                return 0;
            }
            set
            {
                // While AutoTextSize is false, assignments are ignored without a range check, so
                // even 50 does not throw.
                if (AutoTextSize == true)
                {
                    // Range -10 to 10 inclusive; the value is added to the computed width in
                    // UpdateLayout.
                    if (value < -10 || 10 < value)
                    {
                        throw new TormetoArgumentException();
                    }
                    // 差がある場合のみ調整
                    if (m_CorrectWidth != value)
                    {
                        m_CorrectWidth = value;
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// 縦のサイズ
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
                // SetBoundsCoreでサイズ調整するので無視
                if ((this.Multiline == false) && (this.AutoTextSize == true))
                {
                    // The ignored height is replaced anyway by the fixed height in SetBoundsCore,
                    // so returning here keeps the two in step.
                    return;
                }
                base.Height = value;
            }
        }

        private bool m_CaretToEnd = false;

        [Category("PCA動作"), Description("フォーカス時に末尾にキャレットを移動するかどうかです。\nClickSelectAllとは排他関係です。"), DefaultValue(false)]
        public bool CaretToEnd
        {
            get
            {
                return m_CaretToEnd;
            }
            set
            {
                // Only a real change acts; becoming true switches ClickSelectAll off, becoming
                // false leaves ClickSelectAll as it is.
                if (m_CaretToEnd != value)
                {
                    m_CaretToEnd = value;
                    if (m_CaretToEnd)
                    {
                        // ClickSelectAllとは排他
                        this.ClickSelectAll = false;
                    }
                }
            }
        }

        /// <summary>
        /// AutoRestore
        /// Validatingで例外的な処理をして、処理をキャンセルしたものの、間違ったテキストが残ってしまう場合は
        /// Trueに設定しておけば、自動的に元のテキストに戻る
        /// </summary>
        [Category("PCA動作"), Description("検証に失敗したテキストを自動的に元に戻すかどうかです。"), DefaultValue(typeof(bool), "false")]
        public bool AutoRestore { get; set; }

        /// <summary>
        /// Hidden from designer serialization, so designer code does not write this value back and
        /// the choice made in the constructor applies at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(BorderStyle.Fixed3D)]
        public new BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        /// <summary>
        /// 処理されたキーを取得します。
        /// </summary>
        internal Keys LastProcessKey
        {
            get { return m_LastProcessKey; }
        }

        /// <summary>
        /// Set from the cancel result in OnValidating and cleared by any text change; while set,
        /// OnEnter skips the backup so m_BackupText keeps the last accepted text.
        /// </summary>
        private bool m_Invalid;
        /// <summary>
        /// 不正テキストかどうか
        /// </summary>
        internal bool IsInvalid
        {
            get { return m_Invalid; }
        }

        #endregion

        #region イベント

        /// <summary>
        /// Raised only after a rewritten Return, Right or Down key has been accepted as a forward
        /// Tab by the base dialog-key handling.
        /// </summary>
        [Category("TORMETO"), Description("リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoNext;

        /// <summary>
        /// Counterpart of LeaveAutoNext for rewritten keys that end up as Shift+Tab (Shift+Return,
        /// Left, Up).
        /// </summary>
        [Category("TORMETO"), Description("リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoPrevious;

        /// <summary>
        /// Raised only when ReturnPress2 has no handlers; with both attached only ReturnPress2
        /// fires.
        /// </summary>
        [Category("TORMETO"), Description("リターンキーが押されたときに発生します。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// Setting Cancel reapplies the Enter selection rule and consumes the key, so no focus move
        /// happens.
        /// </summary>
        [Category("TORMETO"), Description("リターンキーが押されたときに発生します。（フラグ付き）")]
        public event EventHandler<CancelEventArgs> ReturnPress2;

        /// <summary>
        /// Raised only for F8 with no modifiers, after FillZero; the key still goes on to the base
        /// dialog-key handling.
        /// </summary>
        [Category("TORMETO"), Description("Ｆ８キーが押されたときに発生します。")]
        public event EventHandler F8Press;

        /// <summary>
        /// Receives the trigger recorded in m_ValidatingTrigger, so handlers can tell mouse from
        /// keyboard focus moves.
        /// </summary>
        [Category("TORMETO"), Description("テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。")]
        public event EventHandler<ValidatingEventArgs> Validating2;

        /// <summary>
        /// テキストをバックアップした時に発生するイベント
        /// </summary>
        internal event EventHandler TextBackuped;

        /// <summary>
        /// テキストを戻した時に発生するイベント
        /// </summary>
        internal event EventHandler TextRestored;

        #endregion

        #region ITableControl メンバ

        /// <summary>
        /// 値
        /// </summary>
        public abstract object CellValue { get; set; }

        /// <summary>
        /// 入力途中の値
        /// </summary>
        public abstract object UncompletedCellValue { get; }

        #endregion

        #region SetValue・GetValue

        /// <summary>
        /// Starts empty, so IsTextModified is true for any nonempty text until the first BackupText
        /// call.
        /// </summary>
        string m_BackupText = string.Empty;

        /// <summary>
        /// テキストのバックアップを作成する
        /// </summary>
        public void BackupText()
        {
            // A null Text is stored as empty so the later comparison in IsTextModified does not
            // see null.
            this.m_BackupText = this.Text ?? string.Empty;

            if (this.TextBackuped != null)
            {
                this.TextBackuped(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///  テキストのバックアップを戻す
        /// </summary>
        public void RestoreText()
        {
            // Does nothing, and raises no TextRestored, when the text already equals the backup.
            if (this.IsTextModified)
            {
                // Assigning Text runs OnTextChanged, which sets m_Dirty and clears m_Invalid.
                this.Text = this.m_BackupText;
                // An empty restored value is left unselected; SelectAll would have nothing to
                // mark.
                if (!string.IsNullOrEmpty(this.Text))
                {
                    // セットした後で全選択する
                    this.SelectAll();
                }

                if (this.TextRestored != null)
                {
                    this.TextRestored(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public bool IsTextModified
        {
            get
            {
                // String equality here is ordinal, so a change in letter case alone counts as
                // modified.
                return this.Text != this.m_BackupText;
            }
        }

        #endregion

        #region public メソッド

        /// <summary>
        /// Unknown while idle, MoveByMouse from OnEnter, MoveByKeyboard when a key moves focus,
        /// back to Unknown in OnValidated; a cancelled validation leaves it unchanged for the next
        /// attempt.
        /// </summary>
        private ValidatingTrigger m_ValidatingTrigger = ValidatingTrigger.Unknown;

        #endregion

        #region 各種イベントハンドラ

        /// <summary>
        /// 曖昧な入力を補正する
        /// </summary>
        protected virtual void FillZero()
        {
        }

        /// <summary>
        /// コントロールサイズの計算単位
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// Returns early until OnHandleCreated has created m_SizeUnit, when both base sizes are
        /// zero, or when AutoTextSize is off. Height is ControlHeight plus BaseHeight for each
        /// extra line: with ControlHeight 20, BaseHeight 12 and MaxLine 3 that is 20 + 2 × 12 = 44.
        /// Width is GetTextBoxWidth(MaxTextLength) plus CorrectWidth, so 130 with -4 gives 126.
        /// Assigning Bounds runs SetBoundsCore and then OnSizeChanged, which calls back here and
        /// computes the same rectangle.
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // AutoTextSizeでコントロールのサイズを計算する必要がない場合は何もしない
            if (this.AutoTextSize == false)
            {
                return;
            }

            var rect = this.Bounds;
            rect.Height = m_SizeUnit.ControlHeight + ((this.MaxLine - 1) * m_SizeUnit.BaseHeight);
            rect.Width = m_SizeUnit.GetTextBoxWidth(this.MaxTextLength
                ) + this.CorrectWidth;

            this.Bounds = rect;
        }

        /// <summary>
        /// コントロールのハンドル作成時に呼び出されます。
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Until now m_SizeUnit is null and every setter-triggered UpdateLayout call returned
            // early. This is the first pass that applies the computed size, and it runs again
            // whenever the handle is recreated.
            m_SizeUnit = new ControlSizeUnit(this);
            UpdateLayout();
        }

        /// <summary>
        /// フォント変更（コントロールサイズ調整を実施する）変更時に呼ばれる
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Recomputes bounds with the existing size unit after the base has applied the new
            // font.
            UpdateLayout();
        }

        /// <summary>
        /// 想定外にサイズ変更されたら描画が壊れるので、再描画する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();

            // Invalidates, erases and includes the frame, so the custom border in WmNcpaint is
            // repainted along with the client area.
            Win32Native.RedrawWindow(this.Handle, IntPtr.Zero, IntPtr.Zero, Win32Native.RDW_INVALIDATE | Win32Native.RDW_ERASE | Win32Native.RDW_FRAME);
        }

        /// <summary>
        /// Armed when the mouse enters an unfocused box, spent by the first click that selects all,
        /// and cleared in IsInputKey once a key reaches the box.
        /// </summary>
        bool m_ClickSelectAllState = false;

        protected override void OnMouseEnter(EventArgs e)
        {
            m_ClickSelectAllState = true;
            if (this.Focused)
            {
                m_ClickSelectAllState = false;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (m_ClickSelectAll == true)
            {
                // The click that gives focus can collapse the selection OnEnter made, so this
                // reselects once. Example: clicking into "123" leaves SelectionLength 0 and the
                // whole text is selected again; a later click is not affected.
                if (0 < this.Text.Length && this.SelectionLength == 0 && m_ClickSelectAllState)
                {
                    this.SelectAll();
                    m_ClickSelectAllState = false;
                }
            }
            base.OnMouseClick(e);
        }

        /// <summary>
        /// テキスト入力コントロールにフォーカスが入った時のイベント
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // 他のコントロールからフォーカスが移るときに空チェックが行われるよう、ここで設定
            this.m_ValidatingTrigger = ValidatingTrigger.MoveByMouse;

            // Skipped after a failed validation so the backup still holds the earlier valid text
            // for RestoreText.
            if (AutoRestore && this.m_Invalid == false)
            {
                this.BackupText();
            }
            SelectionSetting();
            // Reset after selection is set; IsInputKey uses this flag to tell whether the user has
            // typed since entering.
            m_Dirty = false;
        }

        /// <summary>
        /// 検証を行なう時に呼ばれる
        /// Enterイベント→Validatingイベント→Leaveイベント
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            // Runs before the base Validating handlers so they see the corrected text.
            this.FillZero();

            base.OnValidating(e);

            // Records only the base handlers' result; Validating2 below can still mark the text
            // invalid.
            this.m_Invalid = e.Cancel;

            if (this.Validating2 != null)
            {
                var e2 = new ValidatingEventArgs(m_ValidatingTrigger);
                this.Validating2.Invoke(this, e2);
                // A Validating2 cancel always marks the text invalid, but only a mouse-triggered
                // move is stopped here. For keyboard or unknown triggers, e.Cancel is left as the
                // base handlers set it.
                if (e2.Cancel == true)
                {
                    this.m_Invalid = true;
                    // マウスによる移動の場合は、AutoRestoreならテキストを戻し、フォーカスを移動させない
                    if (this.m_ValidatingTrigger == ValidatingTrigger.MoveByMouse)
                    {
                        // With AutoRestore the backup is put back and the invalid mark cleared,
                        // yet focus still stays because e.Cancel is set below.
                        if (this.AutoRestore)
                        {
                            RestoreText();
                            this.m_Invalid = false;
                        }
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// 検証が正常に終了したら呼ばれる
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            // Cleared only after a successful validation, before Validated handlers run.
            this.m_ValidatingTrigger = ValidatingTrigger.Unknown;
            base.OnValidated(e);
        }

        /// <summary>
        /// CaretToEnd wins over ClickSelectAll; the setters keep them exclusive anyway. Used on
        /// Enter and when ReturnPress2 cancels.
        /// </summary>
        private void SelectionSetting()
        {
            if (this.CaretToEnd)
            {
                this.SelectionStart = this.TextLength;
            }
            else if (this.m_ClickSelectAll)
            {
                this.SelectAll();
            }
        }

        /// <summary>
        /// テキストが変更された時に呼ばれる
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Set by every change, including programmatic ones such as RestoreText.
            m_Dirty = true;
            // 無効データをクリア
            m_Invalid = false;
        }

        bool m_Dirty = false;

        /// <summary>
        /// 任意のスペシャルキーを値が入力されているキーとして認識するか
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Modifiers are stripped so Shift+Up and Up are treated alike in the checks below.
            var key = keyData & Keys.KeyCode;

            if (this.InputKeyDelegate)
            {
                // A disabled or hidden box claims no keys, so they all go to dialog processing.
                if (!this.Enabled || !this.Visible)
                {
                    return false;
                }
                switch (key)
                {
                    case Keys.Up:
                    case Keys.Down:
                        // シングルラインでは上下を特別扱い
                        if (this.Multiline == false)
                        {
                            // For a single-line box, Up/Down belong to the box only when
                            // suggestion autocomplete is on and the text changed since Enter, so
                            // the suggestion list can use them. Otherwise they go on to
                            // ProcessDialogKey.
                            if (AutoCompleteMode == AutoCompleteMode.Suggest || AutoCompleteMode == AutoCompleteMode.SuggestAppend)
                            {
                                if (m_Dirty)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        break;
                    // Return is never an input key here, so ProcessDialogKey always gets to run
                    // its Return handling.
                    case Keys.Return:
                        // Enterを特別扱い
                        return false;
                    default:
                        break;
                }

                // Left at the start or Right at the end goes to dialog processing so it can become
                // a Tab move.
                if (this.IsMoveFocusCursor(key))
                {
                    return false;
                }
            }

            if (this.AutoMoveFocus == true)
            {
                // 上下キーを無視するかどうか
                var up_down_move = true;
                // When up/down moves are off, Up and Down skip the edge check and go to
                // base.IsInputKey like other keys.
                if (this.AutoMoveFocusUpDown == false)
                {
                    // 上下キーの場合は、無視する
                    if (key == Keys.Up || key == Keys.Down)
                    {
                        up_down_move = false;
                    }
                }

                // フォーカス移動となるカーソルキーの場合
                if (up_down_move == true && this.IsMoveFocusCursor(key))
                {
                    return false;
                }
            }

            // 状態確定
            m_ClickSelectAllState = false;

            // Keys not claimed above are decided by the base TextBox.
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// キーの入力（移動など）をチェックして進めるなら入力されたキーに対応した値を設定します。
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Split so the checks below can compare the key code and the modifiers separately.
            Keys key = keyData & Keys.KeyCode;
            Keys modifier = keyData & Keys.Modifiers;

            // 派生クラスから参照できるように更新
            m_LastProcessKey = keyData;

            // In a multiline box, Ctrl+Return with AutoMoveFocus, or any Return without it, counts
            // as an exception and skips FillZero. A plain Return in a single-line box always runs
            // FillZero first.
            if (key == Keys.Return)
            {
                // Multiline=trueの暫定処理
                bool exception = false;
                if (Multiline == true)
                {
                    if (AutoMoveFocus == true)
                    {
                        exception = modifier == Keys.Control;
                    }
                    else
                    {
                        exception = true;
                    }
                }
                if (exception == false)
                {
                    FillZero();
                }

                // Enterキーが押されたので、処理中断もあり
                if (this.ReturnPress != null && this.ReturnPress2 == null)
                {
                    this.ReturnPress(this, EventArgs.Empty);
                }
                if (this.ReturnPress2 != null)
                {
                    // Cancel keeps focus in the box and reapplies the Enter selection so the user
                    // can keep editing.
                    CancelEventArgs e = new CancelEventArgs();
                    this.ReturnPress2(this, e);
                    if (e.Cancel == true)
                    {
                        SelectionSetting();
                        return true;
                    }
                }
            }

            // F8 with any modifier skips FillZero and the event and is only passed to the base.
            if (key == Keys.F8 && this.F8Press != null && modifier == 0)
            {
                this.FillZero();

                // F8キーが押された
                this.F8Press(this, EventArgs.Empty);
            }

            // フォーカス移動のため、keyDataをTabキーに書き換える
            if (this.AutoMoveFocus == true)
            {
                bool active = false;
                switch (key)
                {
                    case Keys.Return:
                        if (modifier == Keys.None || modifier == Keys.Shift)
                        {
                            // Return and Shift+Return become Tab and Shift+Tab with the same
                            // modifiers; Ctrl+Return is left unchanged. Clearing the old key code
                            // first keeps Return's bits out of the Tab code.
                            keyData = (keyData & ~Keys.Return) | Keys.Tab;
                            active = true;
                        }
                        break;

                    case Keys.Right:
                        if (this.IsMoveFocusCursor(Keys.Right))
                        {
                            // Right moves forward, so Shift is stripped; Ctrl is kept, so
                            // Ctrl+Right at the end becomes Ctrl+Tab.
                            keyData = (keyData & ~Keys.Right) | Keys.Tab;
                            keyData &= ~Keys.Shift;
                            active = true;
                        }
                        break;

                    case Keys.Left:
                        if (this.IsMoveFocusCursor(Keys.Left))
                        {
                            // Left moves backward, so Shift is added whether or not the user held
                            // it.
                            keyData = (keyData & ~Keys.Left) | Keys.Tab;
                            keyData |= Keys.Shift;
                            active = true;
                        }
                        break;

                    case Keys.Up:
                        if (this.AutoMoveFocusUpDown &&
                            this.IsMoveFocusCursor(Keys.Up))
                        {
                            // Up becomes a backward move like Left; IsMoveFocusCursor already
                            // rules out multiline boxes.
                            keyData = (keyData & ~Keys.Up) | Keys.Tab;
                            keyData |= Keys.Shift;
                            active = true;
                        }
                        break;

                    case Keys.Down:
                        if (this.AutoMoveFocusUpDown &&
                            this.IsMoveFocusCursor(Keys.Down))
                        {
                            // Down becomes a forward move like Right, with Shift stripped.
                            keyData = (keyData & ~Keys.Down) | Keys.Tab;
                            keyData &= ~Keys.Shift;
                            active = true;
                        }
                        break;

                    default:
                        break;
                }

                // 状態確定
                if (active == true)
                {
                    // Set before the base handles the Tab, so validation started by the focus move
                    // sees the keyboard trigger.
                    m_ValidatingTrigger = ValidatingTrigger.MoveByKeyboard;
                }

                // Recomputed so the Shift test below reflects the rewritten key rather than the
                // one the user pressed.
                key = keyData & Keys.KeyCode;
                modifier = keyData & Keys.Modifiers;

                // The leave events fire only if the base accepted the rewritten Tab; otherwise the
                // rewritten key goes to the base once more at the end.
                if (active == true && base.ProcessDialogKey(keyData) == true)
                {
                    if (modifier == Keys.Shift)
                    {
                        if (this.LeaveAutoPrevious != null)
                        {
                            this.LeaveAutoPrevious(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        if (this.LeaveAutoNext != null)
                        {
                            this.LeaveAutoNext(this, EventArgs.Empty);
                        }
                    }
                    return true;
                }
            }

            if (key == Keys.Tab)
            {
                // Tabキーによる移動もキーボード移動とする
                if (modifier == Keys.None || modifier == Keys.Shift)
                {
                    m_ValidatingTrigger = ValidatingTrigger.MoveByKeyboard;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// 全選択時に左キーが押された時にはキャレットを先頭に置く
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Handlers attached to KeyDown run first; if they mark the key handled, the caret
            // adjustment is skipped.
            base.OnKeyDown(e);

            if (e.Handled)
            {
                return;
            }

            if (e.Modifiers == Keys.None)
            {
                Keys key = e.KeyCode;

                switch (key)
                {
                    case Keys.Left:
                        // With everything selected, plain Left puts the caret at position 0
                        // instead of the TextBox default; empty text also matches, which sets the
                        // caret to 0 again.
                        if (this.SelectionLength == this.TextLength)
                        {
                            // 全選択時、左は最左端にキャレットを置く
                            SelectionLength = 0;
                            SelectionStart = 0;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Character that, when typed, clears the whole text; marking it handled keeps the
        /// character itself out of the text.
        /// </summary>
        const char BACK_FLAG = (char)127;
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == BACK_FLAG)
            {
                this.Clear();
                e.Handled = true;
            }

            base.OnKeyPress(e);
        }

        #endregion

        #region ( プロテクト ) WndProc・その他

        /// <summary>
        /// Only painting messages are intercepted; all others go straight to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case Win32Native.WM_PAINT:
                    WmPaint(ref m);
                    break;

                case Win32Native.WM_NCPAINT:
                    WmNcpaint(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// For Fixed3D, an update region covering the area inside the 3D border, in screen
        /// coordinates, is passed to the default handler and deleted afterwards. The frame is then
        /// drawn through the window DC, clipped to the border ring. Example: 120×20 with a 2×2
        /// border gives an inner 116×16 at (2,2) and a 2-pixel ring.
        /// </summary>
        private void WmNcpaint(ref Message m)
        {
            // Runs first so a multiline box's formatting rectangle tracks the current client size
            // on every non-client repaint.
            InitializeRect();
            if (this.BorderStyle == BorderStyle.Fixed3D)
            {
                Point p = Parent.PointToScreen(Location);

                int borderWidth = SystemInformation.Border3DSize.Width;
                int borderHeight = SystemInformation.Border3DSize.Height;

                Rectangle bounds = new Rectangle(p.X + borderWidth, p.Y + borderHeight, Width - borderWidth * 2, this.Height - borderHeight * 2);

                IntPtr hRgn = Win32Native.CreateRectRgn(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);

                m.WParam = hRgn;
                base.WndProc(ref m);

                Win32Native.DeleteObject(hRgn);

                IntPtr hdc = Win32Native.GetWindowDC(Handle);

                using (Graphics grp = Graphics.FromHdc(hdc))
                {
                    Rectangle rect = new Rectangle(0, 0, Width, Height);
                    Region r = new Region(rect);
                    r.Xor(new Rectangle(borderWidth, borderHeight, bounds.Width, bounds.Height));
                    grp.Clip = r;
                    if (TextBoxRenderer.IsSupported == true)
                    {
                        // Themed frame drawn with a state from GetTextBoxState; the clip keeps it
                        // off the text area.
                        var state = GetTextBoxState();
                        TextBoxRenderer.DrawTextBox(grp, rect, state);
                    }
                    else
                    {
                        // Without visual styles, the ring is filled with the back color (Control
                        // when disabled) and edged with a ControlDark line.
                        using (var brush = new SolidBrush(Enabled ? BackColor : SystemColors.Control))
                        {
                            grp.FillRectangle(brush, rect);
                        }
                        // カスタマイズボーダーをかく
                        ControlPaint.DrawBorder(grp, rect, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                    }
                }
                Win32Native.ReleaseDC(Handle, hdc);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private void WmPaint(ref Message m)
        {
            // The default paint runs first so the border drawn below is not painted over.
            base.WndProc(ref m);

            // Only FixedSingle without visual styles gets the extra border; Fixed3D is handled in
            // WmNcpaint.
            if (this.BorderStyle == BorderStyle.FixedSingle
                && TextBoxRenderer.IsSupported == false)
            {
                // ビジュアルスタイル非対応の場合、カスタマイズボーダーをかく
                IntPtr hdc = Win32Native.GetWindowDC(Handle);

                using (Graphics grp = Graphics.FromHdc(hdc))
                {
                    ControlPaint.DrawBorder(grp, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }
                Win32Native.ReleaseDC(Handle, hdc);
            }
        }

        /// <summary>
        /// Multiline boxes never move focus on Up/Down. Left needs no selection and the caret at 0,
        /// and Right needs no selection and the caret at the end. Up and Down also accept a full
        /// selection. With "abc" fully selected, Up and Down return true but Left and Right false.
        /// For empty text every key returns true, because 0 equals TextLength.
        /// </summary>
        private bool IsMoveFocusCursor(Keys keyData)
        {
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                if (this.Multiline == true)
                {
                    return false;
                }
            }

            // Modifier flags are masked off so the same key with Shift or Ctrl still matches
            // the cases below.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                    if (this.SelectedText.Length == 0 && this.SelectionStart == 0)
                    {
                        return true;
                    }
                    break;

                case Keys.Right:
                    if (this.SelectedText.Length == 0 && this.SelectionStart == this.TextLength)
                    {
                        return true;
                    }
                    break;

                case Keys.Up:
                    if (this.SelectionLength == this.TextLength
                        || (this.SelectionLength == 0 && this.SelectionStart == 0))
                    {
                        return true;
                    }
                    break;

                case Keys.Down:
                    if (this.SelectionLength == this.TextLength
                        || (this.SelectionLength == 0 && this.SelectionStart == this.TextLength))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }


        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Once m_SizeUnit exists, every bounds change of a single-line box, whether from Size,
            // Height, Bounds or the designer, gets its height replaced by ControlHeight. Before
            // the handle exists the requested height passes through.
            if (this.Multiline == false && this.AutoTextSize == true)
            {
                if (m_SizeUnit != null)
                {
                    if (this.Multiline == false && this.MaxLine == 1)
                    {
                        // シングルラインの高さは計算値に固定
                        height = m_SizeUnit.ControlHeight;
                    }
                }
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// TextBoxRenderer.IsSupportedのための、TextBoxStateを取得
        /// </summary>
        /// <returns></returns>
        private TextBoxState GetTextBoxState()
        {
            // Disabled is returned only for a disabled box when IsWindowsVistaOrLater reports
            // false; otherwise the state is Normal.
            if (Enabled)
            {
                return TextBoxState.Normal;
            }
            if (Environment.OSVersion.IsWindowsVistaOrLater())
            {
                return TextBoxState.Normal;
            }

            return TextBoxState.Disabled;
        }

        #endregion

        #region 入力支援用文字置き換え

        /// <summary>
        /// 指定したテキストをコントロール上に直接描画する
        /// </summary>
        /// <param name="text"></param>
        protected void OverWriteString(string text)
        {
            // Paints straight onto the window DC. The text is not stored in Text and is painted
            // over the next time the control repaints that area.
            IntPtr hdc = Win32Native.GetWindowDC(Handle);

            using (Graphics grp = Graphics.FromHdc(hdc))
            {
                Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);
                Size borderSize = GetBorderSize(BorderStyle);
                // The fill is inset by the border and then one more pixel, so a 120×20 Fixed3D box
                // with a 2×2 border becomes 116×16 and then 114×14.
                bounds.Inflate(-borderSize.Width, -borderSize.Height);
                if (this.BorderStyle != BorderStyle.None)
                {
                    bounds.Inflate(-1, -1);
                }

                Color back = this.BackColor;
                Color fore = this.ForeColor;

                // Disabled boxes use system colors to match a disabled TextBox instead of the
                // control's own colors.
                if (!this.Enabled)
                {
                    back = SystemColors.Control;
                    fore = SystemColors.GrayText;
                }

                using (SolidBrush b = new SolidBrush(back))
                {
                    grp.FillRectangle(b, bounds);
                }

                // NoPrefix makes '&' draw as-is, and NoPadding keeps the text flush with the
                // filled area; alignment follows TextAlign.
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding | GetTextFormatFlags(this.TextAlign);

                TextRenderer.DrawText(grp, text, this.Font, bounds, fore, back, flags);
            }
            Win32Native.ReleaseDC(Handle, hdc);
        }


        /// <summary>
        /// TextBoxの枠のサイズを取得
        /// </summary>
        /// <param name="style">枠タイプ</param>
        /// <returns>サイズ</returns>
        private static Size GetBorderSize(BorderStyle style)
        {
            // Border thickness by style: system 3D border size for Fixed3D, the single border size
            // for FixedSingle, and zero for None or any other value.
            switch (style)
            {
                case BorderStyle.Fixed3D:
                    return SystemInformation.Border3DSize;
                case BorderStyle.FixedSingle:
                    return SystemInformation.BorderSize;
                case BorderStyle.None:
                default:
                    return new Size(0, 0);
            }
        }

        /// <summary>
        /// 表示制御フラグをHorizontalAlignmentにあわせて取得
        /// </summary>
        /// <param name="hAlign"></param>
        /// <returns></returns>
        private static TextFormatFlags GetTextFormatFlags(HorizontalAlignment hAlign)
        {
            // Left and any unlisted value map to Default, which draws left-aligned.
            switch (hAlign)
            {
                case HorizontalAlignment.Center:
                    return TextFormatFlags.HorizontalCenter;
                case HorizontalAlignment.Left:
                    return TextFormatFlags.Default;
                case HorizontalAlignment.Right:
                    return TextFormatFlags.Right;
                default:
                    return TextFormatFlags.Default;
            }
        }

        /// <summary>
        /// テキストをコンマ区切りで表示
        /// </summary>
        /// <remarks>
        ///テキストを3桁ごとにカンマを表示する
        /// </remarks>
        /// <param name="text">コンマを付加したいテキスト</param>
        /// <returns>コンマ付加されたテキスト</returns>
        protected virtual string AddComma(string text)
        {
            // Counts text elements instead of chars, so a surrogate pair or combining sequence
            // counts as one digit position. A comma goes before element i whenever the remaining
            // count is a multiple of 3. For "1234567" (7 elements), commas go before i = 1 and i =
            // 4, giving "1,234,567".
            StringBuilder s = new StringBuilder();
            TextElementEnumerator iTor = StringInfo.GetTextElementEnumerator(text);
            StringInfo stringInfo = new StringInfo(text);
            int count = stringInfo.LengthInTextElements;
            int i = 0;
            while (iTor.MoveNext())
            {
                if (i != 0 && (count - i) % 3 == 0)
                {
                    s.Append(",");
                }
                s.Append(iTor.Current);
                i++;
            }
            return s.ToString();
        }

        /// <summary>
        /// テキストからコンマを取り除く
        /// </summary>
        /// <param name="text">コンマのあるテキスト</param>
        /// <returns>コンマを取り除いたテキスト</returns>
        protected virtual string RemoveComma(string text)
        {
            // Removes every comma wherever it appears, not only at group boundaries.
            return text.Replace(",", string.Empty);
        }

        private void InitializeRect()
        {
            // Single-line boxes keep the default formatting rectangle.
            if (this.Multiline == false)
            {
                return;
            }
            // Rectangle covering the whole client area; EM_SETRECT makes it the area the edit
            // control lays its text out in.
            Rectangle rect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);

            // 書式設定矩形をクライアント領域に合わせる
            Win32Native.SendMessage(Handle, Win32Native.EM_SETRECT, IntPtr.Zero, ref rect);
        }

        #endregion
    }

    #endregion
}
