/*
 * A WinForms text box that filters typed, pasted, dropped and assigned text through a StringFilter
 * and caps it at LimitLength units as counted by StringTool/Tool.GetStringLength. It can also trim
 * leading and trailing white space and zero-pad numeric input when the value is committed. A typed
 * character passes WmChar (length check), then OnKeyPress (filter and length check), then
 * OnTextChanged, which re-filters the whole text and puts the caret back; with a limit set, a
 * paste goes through PasteTextByLimitLength instead. The m_FixNotTrimMode flag is raised around
 * base.Text writes so the Text getter returns raw text while they run. The box also copies IME
 * composition into a KanaPartner box, shows a balloon listing characters forbidden in user IDs,
 * can replace the edit control's word-break procedure, and builds status-bar hint text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.PInvoke;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;

namespace TORMETO.Controls
{
    /// <summary>
    /// Text input cell that serves table grids through ITableControl and ITableValueCompletion,
    /// where CellValue hands out the zero-padded text, and status bars through
    /// ISupportStatusMessage.
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class TormetoTextBox
        : TormetoTextBoxBase
        , ITableControl
        , ITableValueCompletion
        , ISupportStatusMessage
    {
        #region プロパティ用フィールド

        /// <summary>
        /// Input limit in the units counted by StringTool.GetStringLength; 0 means no limit. The
        /// setter keeps it within 0 to 4096, and WmChar, OnKeyPress, OnTextChanged and the paste
        /// path all read it.
        /// </summary>
        private int m_LimitLength;

        /// <summary>
        /// Zero詰めする長さです
        /// </summary>
        private int m_FillZeroLength = 0;

        /// <summary>
        /// 0詰めするか
        /// </summary>
        private bool m_FillZeroFlag = false;

        /// <summary>
        /// 後方の空白を削除するかのフラグです。
        /// </summary>
        private bool m_TrimEndMode = false;
        /// <summary>
        /// 先頭の空白を削除するかのフラグです。
        /// </summary>
        private bool m_TrimStartMode = false;

        /// <summary>
        /// While true, the Text getter returns base.Text untrimmed. OverwriteBaseText and the
        /// WM_PASTE branch raise it for the length of a base.Text write, so code running during
        /// that write sees the raw text.
        /// </summary>
        private bool m_FixNotTrimMode;

        /// <summary>
        /// IME mode that OnGotFocus restores each time the box gains focus, unless
        /// m_SuspendSetImeMode is set.
        /// </summary>
        private ImeMode m_ImeDefault;
        /// <summary>
        /// Set after the first runtime ImeMode assignment, so only that first value is copied into
        /// ImeDefault.
        /// </summary>
        private bool m_ImeInitFlag = false;

        /// <summary>
        /// Box that receives the reading text built from IME composition; only a TormetoTextBox or
        /// TormetoLabeledTextBox is accepted.
        /// </summary>
        private Control m_KanaPartner = null;
        /// <summary>
        /// Reading text built from composition strings in WndProc or copied from the partner's
        /// TextChanged; ConnectKana pushes it to the partner. It stays null until one of those sets
        /// it.
        /// </summary>
        private string m_KanaString;
        /// <summary>
        /// True from an accepted keystroke until the end of the next OnTextChanged. It tells
        /// OnTextChanged that an over-limit text came from typing, so the cached text is restored
        /// instead of being cut.
        /// </summary>
        private bool m_IsKeyPressProcess;

        /// <summary>
        /// While true, OnGotFocus leaves the IME state as it is and does not apply ImeDefault.
        /// </summary>
        private bool m_SuspendSetImeMode;

        #endregion

        /// <summary>
        /// Raised from WndProc on WM_IME_COMPOSITION with the strings read through Imm32Wrapper.
        /// </summary>
        [Category("TORMETO")]
        [Description("IMEが確定したことを通知するイベントです。")]
        public event ImeComposedEventHandler ImeComposed;

        /// <summary>
        /// 入力文字列をフィルターするクラスです。
        /// </summary>
        private StringFilter m_StringFilter = new StringFilter();

        /// <summary>
        /// base.Text as it stood at the end of the last OnTextChanged; GetDisplayCacheText rebuilds
        /// the revert text from it.
        /// </summary>
        private string m_TextCache = String.Empty;

        /// <summary>
        /// When true, CustomWordBreakProc is installed as the edit control's word-break procedure.
        /// </summary>
        private bool m_WordWrapAsWin32 = false;

        /// <summary>
        /// Balloon that lists the characters a user ID may not contain; it is shown by ShowPopup
        /// and hidden by HidePopup.
        /// </summary>
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Counts the time since the balloon appeared, so the balloon is hidden once AutoPopDelay
        /// has passed.
        /// </summary>
        private Timer m_Timer = new Timer();
        /// <summary>
        /// True from the ToolTip Popup event until HidePopup; ShowPopup returns early while it is
        /// set.
        /// </summary>
        private bool m_PopupShown;
        /// <summary>
        /// Milliseconds summed from timer ticks since the balloon appeared.
        /// </summary>
        private int m_PopupErapsedTime;

        /// <summary>
        /// Edit-control messages that set and read the procedure the control calls to find word
        /// breaks when wrapping.
        /// </summary>
        private const int EM_SETWORDBREAKPROC = 0x00D0;
        private const int EM_GETWORDBREAKPROC = 0x00D1;

        /// <summary>
        /// Procedure that was in place before SetCustomWordWrap ran; UnsetCustomWordWrap sends it
        /// back to the control.
        /// </summary>
        private EditWordBreakProc m_PrevWordBreakProc;
        /// <summary>
        /// Kept in a field so the delegate given to native code is not garbage collected while the
        /// edit control can still call it.
        /// </summary>
        private EditWordBreakProc m_EditWordBreakProc;

        public TormetoTextBox()
        {
            this.InitializeComponent();

            // Wires the tooltip and timer once per instance; their handlers stay attached for the
            // control's lifetime.
            this.InitializePopup();
        }

        private void InitializeComponent()
        {
        }

        private void InitializePopup()
        {
            // The control is registered with the tooltip, and then the tooltip is deactivated, so
            // nothing shows on hover; ShowPopup turns it on only when it needs to.
            m_ToolTip.IsBalloon = true;
            m_ToolTip.SetToolTip(this, "バグ回避");
            m_ToolTip.Active = false;
            m_ToolTip.Popup += new PopupEventHandler(ToolTip_Popup);

            m_Timer.Tick += new EventHandler(Timer_TimerTick);
        }

        /// <summary>
        /// Disposes the tooltip and timer and nulls the fields. HidePopup and Timer_TimerTick check
        /// IsDisposed before they touch them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ToolTip != null)
                {
                    m_ToolTip.Dispose();
                    m_ToolTip = null;
                }
                if (m_Timer != null)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Passes through to the filter; the box keeps no copy, so OnKeyPress, OnTextChanged and
        /// pastes always use the current value.
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowTextFlags
        {
            get
            {
                return this.m_StringFilter.AllowTextFlags;
            }
            set
            {
                this.m_StringFilter.AllowTextFlags = value;
            }
        }

        [Category("PCA動作")]
        [Description("フィルター文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterTextFlags
        {
            get
            {
                return this.m_StringFilter.FilterTextFlags;
            }
            set
            {
                this.m_StringFilter.FilterTextFlags = value;
            }
        }

        /// <summary>
        /// Stored in the filter, where IsAllowChar and GetAllowText read it.
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定よりDenyCharsプロパティが優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] AllowChars
        {
            get
            {
                return this.m_StringFilter.AllowChars;
            }
            set
            {
                this.m_StringFilter.AllowChars = value;
            }
        }

        [Category("PCA動作")]
        [Description("入力不可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定はAllowCharsプロパティより優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] DenyChars
        {
            get
            {
                return this.m_StringFilter.DenyChars;
            }
            set
            {
                this.m_StringFilter.DenyChars = value;
            }
        }



        /// <summary>
        /// Setting a smaller limit does not cut the current text here; the new limit applies from
        /// the next text change.
        /// </summary>
        [Category("PCA動作")]
        [Description("入力制限バイト数")]
        [DefaultValue(typeof(int), "0")]
        public int LimitLength
        {
            get
            {
                return this.m_LimitLength;
            }
            set
            {
                //プロパティで取れる範囲以外の場合は、パフォーマンスの問題からここで例外。
                if (value < 0 || 4096 < value)
                {
                    throw new TormetoArgumentException();
                }

                // 値が同一の場合、操作不要
                if (this.m_LimitLength == value)
                {
                    return;
                }

                this.m_LimitLength = value;
            }
        }

        /// <summary>
        /// 0 means pad to LimitLength. A non-zero value is used only when it is smaller than
        /// LimitLength; see FillZeroHelper.
        /// </summary>
        [Category("PCA動作")]
        [Description("０詰めする桁数です。")]
        [DefaultValue(typeof(int), "0")]
        public int FillZeroLength
        {
            get
            {
                return m_FillZeroLength;
            }
            set
            {
                //プロパティで取れる範囲以外の場合は、パフォーマンスの問題からここで例外。
                if (value < 0 || 4096 < value)
                {
                    throw new TormetoArgumentException();
                }

                // 値が同一の場合、操作不要
                if (m_FillZeroLength == value)
                {
                    return;
                }

                m_FillZeroLength = value;
            }
        }

        /// <summary>
        /// Only read by FillZeroHelper and by the status message, which switches to the digit
        /// wording.
        /// </summary>
        [Category("PCA動作")]
        [Description("０詰めするかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool FillZeroFlag
        {
            get
            {
                return m_FillZeroFlag;
            }
            set
            {
                m_FillZeroFlag = value;
            }
        }


        /// <summary>
        /// Applied by the Text getter and setter, SelectedText and TrimText; base.Text may still
        /// hold the trailing white space while the user types.
        /// </summary>
        [Category("PCA動作")]
        [Description("末尾の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimEndMode
        {
            get
            {
                return m_TrimEndMode;
            }
            set
            {
                m_TrimEndMode = value;
            }
        }

        [Category("PCA動作")]
        [Description("先頭の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimStartMode
        {
            get
            {
                return m_TrimStartMode;
            }
            set
            {
                m_TrimStartMode = value;
            }
        }

        /// <summary>
        /// Changes which characters TrimText removes; it has no effect unless TrimStartMode or
        /// TrimEndMode is on.
        /// </summary>
        [Category("PCA動作")]
        [Description("TrimStartMode、TrimEndModeによるトリム動作をパス入力用のトリム動作で行います。")]
        [DefaultValue(typeof(bool), "false")]
        public bool PathTrimMode { get; set; }

        /// <summary>
        /// 入力コンポーネントにかかる文字列です。
        /// フィルターをかけます。
        /// </summary>
        [Category("PCA表示")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("コントロールに関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public override string Text
        {
            // Returns the trimmed text, except during an OverwriteBaseText or limited paste, when
            // m_FixNotTrimMode makes it return base.Text as is.
            get
            {
                string result = base.Text;
                if (m_FixNotTrimMode == false)
                {
                    result = TrimText(result, TrimStartMode, TrimEndMode);
                }
                return result;
            }
            // Trims before storing and writes only when the result differs from base.Text, so
            // assigning the same value raises no TextChanged. The write still runs through
            // OnTextChanged, which filters and limits again.
            set
            {
                string newText = value;
                newText = TrimText(newText, this.TrimStartMode, this.TrimEndMode);
                if (base.Text != newText)
                {
                    this.OverwriteBaseText(newText);
                }
            }
        }

        /// <summary>
        /// With trimming on, white space is dropped only where the selection runs into trimmed
        /// text. For example, with base.Text "ab  ", TrimEndMode on and a selection starting at 1
        /// with length 3, the substring is "b  "; TrimEnd gives length 2, which is less than 4, so
        /// "b" is returned.
        /// </summary>
        public override string SelectedText
        {
            get
            {
                if (TrimEndMode == false && TrimStartMode == false || base.Text == null)
                {
                    return base.SelectedText;
                }

                int start = this.SelectionStart;
                int length = this.SelectionLength;
                string selectedText = base.Text.Substring(start, length);
                if (this.TrimEndMode && base.Text.TrimEnd().Length < (start + length))
                {
                    selectedText = selectedText.TrimEnd();
                }
                // The selection starts inside the leading white space. For example, with "  ab",
                // start 0 and length 3, TrimStart gives length 2, which is less than 4, so "  a"
                // becomes "a".
                if (this.TrimStartMode && base.Text.TrimStart().Length < (base.Text.Length - start))
                {
                    selectedText = selectedText.TrimStart();
                }
                return selectedText;
            }
            // The setter is not trimmed; OnTextChanged filters whatever is inserted.
            set
            {
                base.SelectedText = value;
            }
        }

        /// <summary>
        /// IMEモードプロパティの拡張
        /// </summary>
        [Category("PCA動作")]
        [Description("選択されたときのオブジェクトの IME 状態を決定します。")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [Browsable(true)]
        public new ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            // In the designer, each assignment also sets ImeDefault. At run time only the first
            // does, so later assignments change the current IME state only until OnGotFocus
            // restores ImeDefault.
            set
            {
                base.ImeMode = value;
                if (this.DesignMode || m_ImeInitFlag == false)
                {
                    //IMEデフォルト値設定
                    ImeDefault = value;
                    //デフォルト値設定うんぬんは最初の一回のみ。
                    m_ImeInitFlag = true;
                }
            }
        }

        /// <summary>
        /// デフォルト時のIMEモードプロパティの拡張
        /// </summary>
        [Category("PCA動作")]
        [Description("デフォルトとなるIMEモード")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [ReadOnly(true)]
        public ImeMode ImeDefault
        {
            get
            {
                return this.m_ImeDefault;
            }
            set
            {
                this.m_ImeDefault = value;
            }
        }

        /// <summary>
        /// Accepting a partner sets its FilterTextFlags to Hankaku and its AllowTextFlags to All,
        /// and hooks its TextChanged so edits typed there become the base that later composition
        /// strings extend.
        /// </summary>
        [Category("PCA動作")]
        [Description("連携するカナ入力コントロール")]
        [DefaultValue(typeof(Control), "")]
        public Control KanaPartner
        {
            get
            {
                return this.m_KanaPartner;
            }
            set
            {
                // Clearing leaves the old partner's flags and handler as they are; the handler
                // checks m_KanaPartner and stops copying text.
                if (value == null)
                {
                    this.m_KanaPartner = null;
                    return;
                }

                //自分は設定できない。
                if (this.Equals(value))
                {
                    throw new TormetoException("自分自身を設定することはできません。");
                }
                //適合する型のみ受け付ける。
                if (value is TormetoTextBox || value is TormetoLabeledTextBox)
                {
                    this.m_KanaPartner = value;
                    //全角のみ受け付ける。
                    if (this.m_KanaPartner is TormetoTextBox)
                    {
                        ((TormetoTextBox)this.m_KanaPartner).FilterTextFlags = AllowTextFlags.Hankaku;
                        ((TormetoTextBox)this.m_KanaPartner).AllowTextFlags = AllowTextFlags.All;
                        //TextChageイベントにて、その時のコントロールのInnerText(理想は未確定文字さえも含んだ文字列)を取得する。
                        ((TormetoTextBox)this.m_KanaPartner).TextChanged += (sender, e) =>
                        {
                            // Copies the partner's text so the next appended composition string
                            // continues from what the partner now shows.
                            if (this.m_KanaPartner != null)
                            {
                                this.m_KanaString = this.m_KanaPartner.Text;
                            }
                        };
                    }
                    else if (this.m_KanaPartner is TormetoLabeledTextBox)
                    {
                        ((TormetoLabeledTextBox)this.m_KanaPartner).FilterTextFlags = AllowTextFlags.Hankaku;
                        ((TormetoLabeledTextBox)this.m_KanaPartner).AllowTextFlags = AllowTextFlags.All;
                        //TextChageイベントにて、その時のコントロールのInnerText(理想は未確定文字さえも含んだ文字列)を取得する。
                        ((TormetoLabeledTextBox)this.m_KanaPartner).TextChanged += (sender, e) =>
                        {
                            if (this.m_KanaPartner != null)
                            {
                                this.m_KanaString = this.m_KanaPartner.Text;
                            }
                        };
                    }
                }
                else
                {
                    throw new TormetoException("サポート対象外のコントロールが設定されました。");
                }

            }
        }

        /// <summary>
        /// Stored in the filter; ContainsUserIdDenyChar and UserIdLimitedChars, used by OnKeyPress
        /// and ShowPopup, depend on it.
        /// </summary>
        [Category("PCA動作")]
        [Description("ユーザーID入力時の特殊入力制限を設定します。")]
        [DefaultValue(typeof(ApplicationCertifyType?), "null")]
        public ApplicationCertifyType? UserIdLimited
        {
            get
            {
                return this.m_StringFilter.UserIdLimited;
            }
            set
            {
                this.m_StringFilter.UserIdLimited = value;
            }
        }

        [Category("PCA動作")]
        [Description("WordWrap動作をPcaTextBox独自の動作にするかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool WordWrapAsWin32
        {
            get
            {
                return m_WordWrapAsWin32;
            }
            // Reading Handle inside Set/UnsetCustomWordWrap creates the window handle if it does
            // not exist yet.
            set
            {
                if (value == m_WordWrapAsWin32)
                {
                    return;
                }
                m_WordWrapAsWin32 = value;
                if (m_WordWrapAsWin32)
                {
                    SetCustomWordWrap();
                }
                else
                {
                    UnsetCustomWordWrap();
                }
            }
        }

        /// <summary>
        /// Multiline の拡張
        /// </summary>
        public override bool Multiline
        {
            get
            {
                return base.Multiline;
            }
            // Each Multiline change sends the word-break procedure that matches WordWrapAsWin32
            // again.
            set
            {
                base.Multiline = value;
                if (WordWrapAsWin32)
                {
                    SetCustomWordWrap();
                }
                else
                {
                    UnsetCustomWordWrap();
                }
            }
        }

        /// <summary>
        /// The getter pads a copy and leaves Text unchanged. The setter uses ToString, with null
        /// becoming empty, and assigns through Text, so trimming, filtering and the limit all
        /// apply.
        /// </summary>
        [Browsable(false)]
        public override object CellValue
        {
            //保持値を取得
            get
            {
                return this.FillZeroHelper(this.Text);
            }

            set
            {
                if (value != null)
                {
                    //保持値を設定
                    this.Text = (value.ToString());
                }
                else
                {
                    this.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// まだ完了しない補助データを取得できるように
        /// </summary>
        public override object UncompletedCellValue
        {
            get
            {
                return FillZeroHelper(Text);
            }
        }

        //外部から強制的に入力コントロール値を確定する
        public void Complete()
        {
            //完了イベント
            this.CompleteText(this);
            //EventUnFocusの時、カナ入力コントロールにデータを渡す。
            this.ConnectKana();
        }

        /// <summary>
        /// コントロールにフォーカスがあたるとき
        /// 指定したIMEモードにします。
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // 単純にEnterイベントを受け、IME状態を変更する勘違い実装がまかり通っているので
            // OnGotFocusをオーバーライドして対処
            base.OnGotFocus(e);

            if (m_SuspendSetImeMode)
            {
                // フォーカスが当たる直前にImeModeが設定され(TormetoFunctionCommandから操作される等)、
                // 操作を抑止したいときは以下を呼び出して抑止する
                return;
            }
            // デフォルトのIMEモードにする
            base.ImeMode = ImeDefault;
        }

        /// <summary>
        /// 入力コントロールが一番始めにフォーカスを受け取るとき。
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (this.PreEnter != null)
            {
                this.PreEnter(this, EventArgs.Empty);
            }
            base.OnEnter(e);
        }

        public event EventHandler PreEnter;

        /// <summary>
        /// 入力コントロールからフォーカスが去る時、入力値の保持領域に入力値を保存。
        ///  基本コンポーネントの入力値を、入力値保持領域(custom)に保存。
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            //完了イベント
            this.CompleteText(this);
            base.OnLeave(e);
            //EventUnFocusの時、カナ入力コントロールにデータを渡す。
            this.ConnectKana();
        }

        /// <summary>
        /// キープレス時にイベントを止める。
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool isCommit = false;
            if (e.KeyChar == '\b')
            {
                // BackSpaceは簡単に
                isCommit = true;
            }
            else if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                isCommit = this.Multiline;
            }
            else if (Char.IsControl(e.KeyChar))
            {
                // BackSpaceは簡単に
                isCommit = true;
            }
            else if (Char.IsSurrogate(e.KeyChar))
            {
                // サロゲートはそのまま受け付ける
                isCommit = true;
            }
            else
            {
                isCommit = m_StringFilter.IsAllowChar(e.KeyChar);
                // The balloon depends on the character alone, not on whether the character was
                // accepted, and never appears in a read-only box.
                if (this.ReadOnly == false &&
                    m_StringFilter.ContainsUserIdDenyChar(e.KeyChar))
                {
                    ShowPopup();
                }

                // The new length is the current length, minus the selection it replaces, plus the
                // typed character. For example, LimitLength 10 with 9 units present, no selection
                // and a character counted as 2 gives 11, so it is rejected; replacing a 1-unit
                // selection gives 10, so it is accepted.
                if ((isCommit) && (0 < LimitLength))
                {
                    int textLenByteLength = Tool.GetStringLength(base.Text);
                    int removeTextLenByteLength = Tool.GetStringLength(base.Text.Substring(this.SelectionStart, base.SelectionLength));
                    int addTextLenByteLength = StringTool.GetStringLength(e.KeyChar.ToString());
                    if ((LimitLength < (textLenByteLength - removeTextLenByteLength) + addTextLenByteLength))
                    {
                        isCommit = false;
                    }
                }
            }
            // Handled stops the base box from inserting the character, and the flag is cleared so
            // OnTextChanged does not treat a later change as typing.
            if (!isCommit)
            {
                e.Handled = true;
                m_IsKeyPressProcess = false;
            }
            else
            {
                // Any accepted key dismisses an open user ID balloon.
                if (m_PopupShown)
                {
                    HidePopup();
                }
                m_IsKeyPressProcess = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Runs after every change of base.Text. It re-filters the whole text, drops tabs unless
        /// AcceptsTab, applies the limit, writes back if anything changed, moves the caret, updates
        /// the cache and only then raises TextChanged.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            string popText = m_StringFilter.GetAllowText(base.Text);

            if (AcceptsTab == false)
            {
                popText = RemoveTabText(popText);
            }

            int selectionStart = this.SelectionStart;

            if (m_LimitLength > 0)
            {
                // Over the limit after a keystroke: restore the previous text. Any other change,
                // such as an assignment or drop, is cut to the first LimitLength units.
                if (m_IsKeyPressProcess == true && m_LimitLength < StringTool.GetStringLength(popText))
                {
                    popText = GetDisplayCacheText();
                }
                else
                {
                    popText = StringTool.GetStartSubString(popText, m_LimitLength);
                }
            }

            // OverwriteBaseText re-enters this method; the inner pass finds the text unchanged and
            // makes no further write.
            if (base.Text != popText)
            {
                string before = base.Text;
                // 貼付操作したことによって制限数未満になっただけの場合などを呼ぶので少しでも差異が出た場合には上書きする
                OverwriteBaseText(popText);

                // 70259のように手入力中にペーストされている場合などのためにBackSpace等行われていた場合にはそれを考慮して位置補正
                // 貼付時には-0を受けとて以前の位置補正のみ行う
                // ただしBaseText設定時にはカーソルが先頭に行ってしまっているのでおかしい。
                if (0 <= selectionStart)
                {
                    // The caret moves back by the number of characters removed, then snaps to a
                    // text-element boundary. For example, with "abcXd", the caret at 4 and X
                    // removed, popText is "abcd" and correct is 3; the enumeration sums 1, 2, 3
                    // and stops, so the caret goes to 3. If correct is past the end, the loop runs
                    // out and the caret lands at the text length.
                    int correct = selectionStart - ((before.Length - popText.Length));
                    if (0 <= correct)
                    {
                        int correcting = 0;
                        TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(base.Text);
                        while (enumerator.MoveNext())
                        {
                            correcting += enumerator.GetTextElement().Length;
                            if (correct <= correcting)
                            {
                                break;
                            }
                        }
                        this.SelectionStart = correcting;
                    }
                }
            }

            //未入力かでIME言語変更でデフォルトを判定できるように
            if (base.Text.Length == 0)
            {
                this.m_KanaString = string.Empty;
                this.ConnectKana();

            }

            // Stored after all corrections, so a later rejected keystroke reverts to this text.
            this.m_TextCache = base.Text;

            //文字列最後まで表示
            this.ScrollToCaret();

            // Subscribers run with the final text; the keystroke flag is cleared only after they
            // return.
            base.OnTextChanged(e);
            m_IsKeyPressProcess = false;
        }

        /// <summary>
        /// Rebuilds m_TextCache element by element and keeps every element except one made of a
        /// single surrogate. So "a" + a lone high surrogate + "b" becomes "ab", while a full
        /// surrogate pair, two chars long, is kept.
        /// </summary>
        private string GetDisplayCacheText()
        {
            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(m_TextCache);
            StringBuilder disp = new StringBuilder();
            while (enumerator.MoveNext())
            {
                string textElement = enumerator.Current.ToString();
                if (StringTool.ExistsSurrogateChar(textElement) == false || textElement.Length >= 2)
                {
                    disp.Append(textElement);
                }
            }
            return disp.ToString();
        }

        /// <summary>
        /// Only file drops are accepted, shown as Copy; any other drag gets the None effect.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// The first dropped path goes through the Text setter, so trimming, filtering and the
        /// limit apply. The containing form is then activated.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] sFiles = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
                if (0 < sFiles.Length)
                {
                    this.Text = sFiles[0];
                    Form form = FindForm();
                    if (form != null)
                    {
                        form.Activate();
                    }
                }
            }
            base.OnDragDrop(drgevent);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // Keeps the filter informed of the enabled state; the box does not read it back.
            this.m_StringFilter.ControlEnabled = this.Enabled;
        }

        private const int WM_CHAR = 0x0102;
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int WM_PASTE = 0x0302;

        /// <summary>
        /// OSからのマネージされていないメッセージを受信する。
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            if (msg == WM_CHAR)
            {
                WmChar(ref m);
                return;
            }
            else if (m.Msg == WM_IME_COMPOSITION)
            {
                // Composition is read only if someone uses it: an ImeComposed handler or a
                // partner.
                if (ImeComposed != null || KanaPartner != null)
                {
                    // Two bit masks tested against lParam. When either is set, the matching string
                    // is read and both strings go to ImeComposed; only the second string feeds the
                    // reading.
                    int isGCSResultStr = 0x0800;
                    int isGCSCompositionStr = 0x0200;
                    if (((int)m.LParam & isGCSResultStr) > 0 || ((int)m.LParam & isGCSCompositionStr) > 0)
                    {
                        string composed = string.Empty;
                        string comp = string.Empty;
                        using (Imm32Wrapper imm32 = new Imm32Wrapper(this.Handle))
                        {
                            if (((int)m.LParam & isGCSResultStr) > 0)
                            {
                                // 確定文字列を取得
                                composed = imm32.GetResultString();
                            }

                            if (((int)m.LParam & isGCSCompositionStr) > 0)
                            {
                                // コンポジション文字列を取得
                                comp = imm32.GetCompositionString();
                            }

                        }
                        if (this.ImeComposed != null)
                        {
                            this.ImeComposed(this, new ImeComposedEventArgs(composed, comp));
                        }

                        // When the whole text is selected, and that includes an empty box with no
                        // selection (0 == 0), the reading starts over; otherwise the composition
                        // string is appended.
                        if (KanaPartner != null)
                        {
                            if (SelectionLength == this.Text.Length)
                            {
                                m_KanaString = comp;
                            }
                            else
                            {
                                m_KanaString += comp;
                            }
                        }
                    }
                }
            }
            else if (m.Msg == WM_PASTE)
            {
                // With a limit, the paste is done in managed code and the message is not passed
                // on, so the default paste never inserts the full clipboard text.
                if (LimitLength > 0)
                {
                    m_FixNotTrimMode = true;
                    PasteTextByLimitLength();
                    m_FixNotTrimMode = false;
                    return;
                }
            }
            //他の処理は標準に任せる。
            base.WndProc(ref m);
        }

        /// <summary>
        /// Checks only the length, at message level; a character rejected here is dropped before
        /// any KeyPress is raised, and the filter check is left to OnKeyPress.
        /// </summary>
        private void WmChar(ref Message m)
        {
            char keyChar = (char)m.WParam.ToInt32();
            bool passChar = false;
            if (keyChar == '\b')
            {
                // BackSpaceは簡単に
                passChar = true;
            }
            else if (keyChar == '\r' || keyChar == '\n')
            {
                passChar = this.Multiline;
            }
            else if (Char.IsControl(keyChar))
            {
                // BackSpaceは簡単に
                passChar = true;
            }
            else if (Char.IsSurrogate(keyChar))
            {
                // サロゲートはそのまま受け付ける
                passChar = true;
            }
            else
            {
                passChar = true;

                // Same arithmetic as in OnKeyPress: current length, minus the replaced selection,
                // plus the character, compared with LimitLength.
                if ((passChar) && (0 < LimitLength))
                {
                    int textLenByteLength = Tool.GetStringLength(base.Text);
                    int removeTextLenByteLength = Tool.GetStringLength(base.Text.Substring(this.SelectionStart, base.SelectionLength));
                    int addTextLenByteLength = StringTool.GetStringLength(keyChar.ToString());
                    if ((LimitLength < (textLenByteLength - removeTextLenByteLength) + addTextLenByteLength))
                    {
                        passChar = false;
                    }
                }
            }
            if (passChar == false)
            {
                m_IsKeyPressProcess = false;
                return;
            }
            //他の処理は標準に任せる。
            base.WndProc(ref m);
        }

        /// <summary>
        /// 文字列を代入します。
        /// フィルターをかけます。
        /// </summary>
        internal void SetFilterText(string text)
        {
            // Null is ignored. Text is filtered with this box's own StringFilter and then assigned
            // through Text, so trimming and OnTextChanged apply on top.
            if (text == null)
            {
                return;
            }
            var allowText = m_StringFilter.GetAllowText(text);
            Text = allowText;
        }

        /// <summary>
        /// Returns only the first line when the text contains Environment.NewLine; otherwise
        /// returns the text whole.
        /// </summary>
        private string GetLine(string pasteText)
        {
            string line = pasteText;
            if (pasteText.Contains(Environment.NewLine))
            {
                using (StringReader reader = new StringReader(pasteText))
                {
                    line = reader.ReadLine();
                }
            }
            return line;
        }

        /// <summary>
        /// Inserts as much of the clipboard text as fits. For example, with LimitLength 10,
        /// "abcdef" and "cd" selected, the remaining "abef" is 4 units; pasting "123456789" keeps
        /// elements while 4 + n is at most 10, giving "123456". The box becomes "ab123456ef" and
        /// the caret goes to 2 + 6 = 8.
        /// </summary>
        private void PasteTextByLimitLength()
        {
            if (this.ReadOnly)
            {
                // 読み取り専用のコントロールにはペーストできない
                return;
            }
            System.Windows.Forms.IDataObject clipboardData = ClipboardHelper.GetDataObject();
            if (clipboardData == null || !clipboardData.GetDataPresent(System.Windows.Forms.DataFormats.UnicodeText))
            {
                return;
            }
            string pasteText = (string)clipboardData.GetData(System.Windows.Forms.DataFormats.UnicodeText);
            if (string.IsNullOrEmpty(pasteText))
            {
                return;
            }

            string text = base.Text;
            text = text.Remove(this.SelectionStart, this.SelectionLength);
            int strLen = StringTool.GetStringLength(text);

            // A single-line box takes only the first line of the clipboard.
            if (!Multiline)
            {
                pasteText = GetLine(pasteText);
            }

            pasteText = m_StringFilter.GetAllowText(pasteText);

            // 1文字ずつにポインタをズラして貼付可能文字数に達したら終了する
            StringInfo info = new StringInfo(pasteText);
            string slicedText = string.Empty;
            // Grows the prefix one text element at a time, so a surrogate pair or combining
            // sequence is never split at the limit.
            for (int i = 0; i < info.LengthInTextElements; i++)
            {
                string forCalc = info.SubstringByTextElements(0, i + 1);
                if (LimitLength < (strLen + StringTool.GetStringLength(forCalc)))
                {
                    break;
                }
                slicedText = forCalc;
            }
            var selectedStart = this.SelectionStart;
            //貼り付け制限文字計算で使用したString以外のオーバーロードを使用する場合、追加の制限分のフィルター処理を行う必要あり。
            var pasted = text.Insert(selectedStart, slicedText);

            this.OverwriteBaseText(pasted);
            var slicedTextLength = slicedText.Length;
            // If OnTextChanged shortened the written text further, the caret moves back by the
            // characters it removed, with a floor of 0.
            var correct = pasted.Length - base.Text.Length;
            if (correct < 0)
            {
                correct = 0;
            }
            var newSelectedStart = selectedStart + slicedTextLength - correct;
            if (newSelectedStart < 0)
            {
                newSelectedStart = 0;
            }
            this.SelectionLength = 0;
            this.SelectionStart = newSelectedStart;
            this.ScrollToCaret();
        }

        /// <summary>
        /// テキスト内のタブを除去する
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string RemoveTabText(string text)
        {
            // Each backslash-separated piece loses its tabs and the pieces are joined with
            // backslashes again, so the result is the input without any tab.
            string[] targets = text.Split(new string[] { "\\" }, StringSplitOptions.None);
            targets = targets.Select(e => e.Replace("\t", "")).ToArray();

            return string.Join("\\", targets);
        }

        /// <summary>
        /// TrimText などを考慮しながらも標準のText代入処理を呼び出す。
        /// </summary>
        /// <param name="text"></param>
        private void OverwriteBaseText(string text)
        {
            m_FixNotTrimMode = true;
            base.Text = text;
            m_FixNotTrimMode = false;
        }

        /// <summary>
        /// Null or empty gives empty. Without PathTrimMode, null trim arrays make TrimStart/TrimEnd
        /// remove all white space. With PathTrimMode, the end loses only spaces. The start loses
        /// only spaces when Path.GetPathRoot of the trimmed text is empty; when a root is found or
        /// the call throws, the array stays null and all leading white space goes.
        /// </summary>
        private string TrimText(string text, bool startTrim, bool endTrim)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            if (startTrim)
            {
                char[] trimmingWords = null;
                if (this.PathTrimMode == true)
                {
                    if (string.IsNullOrEmpty(text) == false)
                    {
                        // パス入力
                        // パスルートが取得できないときのみスペースを削除
                        try
                        {
                            string root = Path.GetPathRoot(text.Trim());
                            if (string.IsNullOrEmpty(root))
                            {
                                trimmingWords = new char[] { ' ' };
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                text = text.TrimStart(trimmingWords);
            }
            if (endTrim)
            {
                char[] trimmingWords = null;
                if (this.PathTrimMode == true)
                {
                    // パス入力 空白文字を削除する
                    trimmingWords = new char[] { ' ' };
                }
                text = text.TrimEnd(trimmingWords);
            }

            return text;
        }

        /// <summary>
        /// Zero詰めする
        /// </summary>
        protected override void FillZero()
        {
            this.Text = FillZeroHelper(this.Text);
        }

        /// <summary>
        /// Pads only when FillZeroFlag is on, a limit is set, and the text is non-empty and all
        /// digits. For example, with LimitLength 5 and "42": FillZeroLength 0 gives "00042", 3
        /// gives "042", and 8 (not below 5) gives "00042". PadLeft never shortens longer text.
        /// </summary>
        private string FillZeroHelper(string target)
        {
            // Zero詰めしないならなにもしない
            if (this.FillZeroFlag == false)
            {
                return target;
            }

            if (this.LimitLength == 0)
            {
                return target;
            }

            if (target == string.Empty)
            {
                return target;
            }

            string tmptxt = target;
            // 入力値が数値以外はなにもしない
            for (int i = 0; i < tmptxt.Length; i++)
            {
                if (StringFilter.IsNumber(tmptxt[i]) == false)
                {
                    return target;
                }
            }

            // ０詰め文字数が入力制限文字数より小さいならば、０詰め処理を行う
            if (this.m_FillZeroLength != 0 &&
                this.FillZeroLength < this.LimitLength)
            {
                return target.PadLeft(FillZeroLength, '0');
            }

            // 入力制限文字数でゼロ埋めをします
            return target.PadLeft(LimitLength, '0');
        }

        /// <summary>
        /// Pushes m_KanaString through the partner's SetFilterText, which ignores null and filters
        /// the text with the partner's own flags.
        /// </summary>
        private void ConnectKana()
        {
            if (this.KanaPartner != null)
            {
                if (this.KanaPartner is TormetoTextBox)
                {
                    ((TormetoTextBox)this.KanaPartner).SetFilterText(this.m_KanaString);
                }
                else if (this.KanaPartner is TormetoLabeledTextBox)
                {
                    ((TormetoLabeledTextBox)this.KanaPartner).SetFilterText(this.m_KanaString);
                }
            }
        }

        /// <summary>
        /// Writes the trimmed Text into base.Text when trimming would drop characters, then pads;
        /// OnLeave and Complete both rely on this order.
        /// </summary>
        private void CompleteText(object sender)
        {
            //外部から手込みの時は処理しない。
            if (base.Text != this.Text)
            {
                OverwriteBaseText(this.Text);
            }

            //Zero詰め処理
            this.FillZero();
        }

        /// <summary>
        /// ImeModeの設定抑止
        /// SuspendSetImeModeを呼び出した後はリセットを呼び出すまで
        /// ImeModeの設定が抑止されます。
        /// </summary>
        public void SuspendSetImeMode()
        {
            this.m_SuspendSetImeMode = true;
        }

        /// <summary>
        /// ImeModeの設定抑止の解除
        /// SuspendSetImeModeを呼び出した後でもResumeSetImeModeを呼んだ後のOnGotFocusでImeModeが適用されます。
        /// </summary>
        public void ResumeSetImeMode()
        {
            this.m_SuspendSetImeMode = false;
        }

        /// <summary>
        /// ユーザーIDに使用できない文字をバルーンで表示する。
        /// </summary>
        private void ShowPopup()
        {
            if (m_PopupShown)
            {
                return;
            }
            if (m_StringFilter.UserIdLimitedChars == null)
            {
                return;
            }

            int isLeft = this.Width / 2;

            m_ToolTip.ToolTipTitle = "ユーザーIDに以下の文字は使用できません。";
            string disp = string.Join(" ", m_StringFilter.UserIdLimitedChars.Select(ch => ch.ToString()).ToArray());
            m_ToolTip.Active = true;
            m_ToolTip.Show(disp, this, isLeft, this.Height, m_ToolTip.AutoPopDelay);
        }

        /// <summary>
        /// Always resets the elapsed time and the shown flag, even on a disposed control whose
        /// tooltip is gone.
        /// </summary>
        private void HidePopup()
        {
            if (this.IsDisposed == false)
            {
                m_ToolTip.Hide(this);
                m_ToolTip.Active = false;
                m_Timer.Stop();
            }
            m_PopupErapsedTime = 0;
            m_PopupShown = false;
        }

        /// <summary>
        /// m_PopupShown is set here, when the tooltip actually pops up, not in ShowPopup; the timer
        /// starts counting from this point.
        /// </summary>
        void ToolTip_Popup(object sender, PopupEventArgs e)
        {
            this.m_Timer.Start();
            this.m_PopupShown = true;
        }

        /// <summary>
        /// Adds the interval on each tick. With the default 100 ms Interval and 5000 ms
        /// AutoPopDelay, the balloon is hidden on the 50th tick.
        /// </summary>
        private void Timer_TimerTick(object sender, EventArgs e)
        {
            m_PopupErapsedTime += m_Timer.Interval;
            if (this.IsDisposed == false)
            {
                if (m_ToolTip.AutoPopDelay <= m_PopupErapsedTime)
                {
                    HidePopup();
                }
            }
        }

        /// <summary>
        /// Signature of a native edit-control word-break callback: text pointer, current index,
        /// length and action code.
        /// </summary>
        private delegate int EditWordBreakProc(IntPtr lpch, int ichCurrent, int cch, int code);

        #region WordWrap
        /// <summary>
        /// Two SendMessage overloads: one passes a managed callback as lParam, the other returns
        /// the control's current callback as a delegate.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(
            IntPtr hWndControl, int msgId, IntPtr wParam, EditWordBreakProc lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern EditWordBreakProc SendMessage(
            IntPtr hWndControl, int msgId, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// userを通した改行位位置の取得を全て排除
        /// </summary>
        private int CustomWordBreakProc(IntPtr lpch, int ichCurrent, int cch, int code)
        {
            return ichCurrent;
        }

        /// <summary>
        /// EM_SETWORDBREAKPROC
        /// </summary>
        private void SetCustomWordWrap()
        {
            m_PrevWordBreakProc = SendMessage(this.Handle, EM_GETWORDBREAKPROC, IntPtr.Zero, IntPtr.Zero);
            m_EditWordBreakProc = new EditWordBreakProc(this.CustomWordBreakProc);
            SendMessage(this.Handle, EM_SETWORDBREAKPROC, IntPtr.Zero, m_EditWordBreakProc);
        }

        /// <summary>
        /// EM_SETWORDBREAKPROCの解除
        /// </summary>
        private void UnsetCustomWordWrap()
        {
            SendMessage(this.Handle, EM_SETWORDBREAKPROC, IntPtr.Zero, m_PrevWordBreakProc);
        }

        #endregion



        #region ISupportStatusMessage メンバ

        /// <summary>
        /// Returns a single space when no limit is known, the box is read-only, or the flags match
        /// none of the listed values. Flags are compared for exact equality, so any other
        /// combination also gets the space. Hankaku in either flag property is checked first, and
        /// FillZeroFlag then selects the digit wording.
        /// </summary>
        public string GetStandardMessage()
        {
            if (this.LimitLength == 0 && this.MaxLength == 0)
            {
                //制限文字数の取得ができない。
                return " ";
            }
            if (this.ReadOnly)
            {
                return " ";
            }

            if (this.AllowTextFlags == AllowTextFlags.Hankaku || this.FilterTextFlags == AllowTextFlags.Hankaku)
            {
                if (FillZeroFlag)
                {
                    return CreateStatusMessage(AllowType.Digit);
                }
                else
                {
                    return CreateStatusMessage(AllowType.Hankaku);
                }
            }
            else if (this.AllowTextFlags == AllowTextFlags.Number)
            {
                return CreateStatusMessage(AllowType.Number);
            }
            else if (this.AllowTextFlags == AllowTextFlags.Zenkaku)
            {
                return CreateStatusMessage(AllowType.Zenkaku);
            }
            else if (this.AllowTextFlags == AllowTextFlags.Hiragana)
            {
                return CreateStatusMessage(AllowType.Zenkaku);
            }
            else if (this.AllowTextFlags == AllowTextFlags.Katakana)
            {
                return CreateStatusMessage(AllowType.Both);
            }
            else if (this.AllowTextFlags == AllowTextFlags.LowerLetter || this.AllowTextFlags == AllowTextFlags.UpperLetter)
            {
                return CreateStatusMessage(AllowType.Hankaku);
            }
            else if (this.AllowTextFlags == (AllowTextFlags.LowerLetter | AllowTextFlags.UpperLetter))
            {
                return CreateStatusMessage(AllowType.Hankaku);
            }
            else if (this.AllowTextFlags == (AllowTextFlags.Number | AllowTextFlags.LowerLetter | AllowTextFlags.UpperLetter))
            {
                return CreateStatusMessage(AllowType.NumberLetter);
            }
            else if (this.AllowTextFlags == AllowTextFlags.EDI)
            {
                return CreateStatusMessage(AllowType.EDI);
            }
            else if (this.AllowTextFlags == AllowTextFlags.All)
            {
                return CreateStatusMessage(AllowType.Both);
            }
            else
            {
                return " ";
            }
        }

        /// <summary>
        /// With a LimitLength, full-width characters are allowed half of it and half-width
        /// characters all of it; otherwise MaxLength serves as both. For example, LimitLength 20
        /// with Both gives 10 full-width (20 half-width) characters.
        /// </summary>
        private string CreateStatusMessage(AllowType type)
        {
            string message = " ";
            int zenkakuLimit = 0;
            int hankakuLimit = 0;
            if (0 < this.LimitLength)
            {
                zenkakuLimit = this.LimitLength / 2;
                hankakuLimit = this.LimitLength;
            }
            else
            {
                zenkakuLimit = this.MaxLength;
                hankakuLimit = this.MaxLength;
            }

            if (type == AllowType.Both)
            {
                if (0 < this.LimitLength)
                {
                    message = string.Format("全角{0}文字（半角{1}文字）以内で入力してください。", this.LimitLength / 2, this.LimitLength);
                }
                else
                {
                    message = string.Format("全角半角{0}文字以内で入力してください。", this.MaxLength);
                }
            }
            else if (type == AllowType.Hankaku)
            {
                message = string.Format("半角{0}文字以内で入力してください。", hankakuLimit);
            }
            else if (type == AllowType.Zenkaku)
            {
                message = string.Format("全角{0}文字以内で入力してください。", zenkakuLimit);
            }
            else if (type == AllowType.Number)
            {
                if (this.FillZeroFlag)
                {
                    message = string.Format("半角数字{0}桁で入力してください。", hankakuLimit);
                }
                else
                {
                    message = string.Format("半角数字{0}文字以内で入力してください。", hankakuLimit);
                }
            }
            else if (type == AllowType.Digit)
            {
                message = string.Format("半角{0}桁で入力してください。", hankakuLimit);
            }
            else if (type == AllowType.EDI)
            {
                message = string.Format("EDIで使用可能な文字{0}文字以内で入力してください。", hankakuLimit);
            }
            else if (type == AllowType.NumberLetter)
            {
                message = string.Format("半角英数字{0}文字以内で入力してください。", hankakuLimit);
            }
            return message;
        }

        /// <summary>
        /// Selects one of the message templates in CreateStatusMessage.
        /// </summary>
        private enum AllowType
        {
            Zenkaku = 0,
            Hankaku = 1,
            Both = 2,
            Number = 3,
            Digit = 4,
            EDI = 5,
            NumberLetter = 6,
        }

        /// <summary>
        /// Returns whichever of LimitLength and MaxLength is set, or the smaller when both are;
        /// LimitLength 30 and MaxLength 20 give 20.
        /// </summary>
        private int GetHankakuLimitLength()
        {
            int hankakuLimit = 0;

            if (LimitLength == 0)
            {
                hankakuLimit = this.MaxLength;
            }
            else if (MaxLength == 0)
            {
                hankakuLimit = this.LimitLength;
            }
            else if (LimitLength <= MaxLength)
            {
                hankakuLimit = this.LimitLength;
            }
            else
            {
                hankakuLimit = this.MaxLength;
            }
            return hankakuLimit;
        }

        /// <summary>
        /// Like the half-width version but uses LimitLength / 2; LimitLength 30 and MaxLength 20
        /// compare 15 with 20, giving 15.
        /// </summary>
        private int GetZenkakuLimitLength()
        {
            int zenkakuLimit = 0;

            if (LimitLength == 0)
            {
                zenkakuLimit = this.MaxLength;
            }
            else if (this.MaxLength == 0)
            {
                zenkakuLimit = LimitLength / 2;
            }
            else if (LimitLength / 2 <= MaxLength)
            {
                zenkakuLimit = this.LimitLength / 2;
            }
            else
            {
                zenkakuLimit = this.MaxLength;
            }

            return zenkakuLimit;
        }


        #endregion
    }
}
