/*
 * Filters text down to the characters a configured rule set permits, and answers per-character
 * permission queries. GetAllowText splits the input into text elements and routes each one: single
 * code units go to IsAllowChar, surrogate pairs to IsAllowSurrogate, and other multi-unit elements
 * (a base character plus combining marks) to IsAllowCombiningCharacter; only permitted elements
 * are appended to the result. Every decision reads shared instance state: DenyChars, AllowChars,
 * AllowTextFlags, FilterTextFlags, and a user-id limit array that the UserIdLimited and
 * ControlEnabled setters rebuild from the static deny tables. Each call uses the property values
 * current at that moment, so configure them before filtering.
 */
using System;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Xml;

namespace TORMETO.Controls
{
    /// <summary>
    /// StringFilterクラス
    /// </summary>
    public class StringFilter
    {
        #region 定数
        /// <summary>
        /// 入力禁止文字の配列
        /// </summary>
        public static readonly char[] OriginalDenyChars = { 
                                '/', '[', ']', ':', '<', '>', '+', '=', ';', ',', '?', '*', '@', '\\', '"', '|' };

        /// <summary>
        /// OS既定の入力制限文字の配列
        /// </summary>
        public static readonly char[] OSDenyCharsInput = {
                                '/', '[', ']', ':', '<', '>', '+', '=', ';', ',', '?', '*', '@', '"', '|' };

        /// <summary>
        /// OS既定の参照制限文字の配列
        /// </summary>
        public static readonly char[] OSDenyCharsRefer = {
                                '/', '[', ']', ':', '<', '>', '+', '=', ';', ',', '?', '@', '"', '|' };
        #endregion

        #region プロパティ

        #region 入力許可文字列設定

        /// <summary>
        /// 入力許可文字列設定を保持し、取得や設定を行う
        /// </summary>
        private AllowTextFlags m_AllowTextFlags = AllowTextFlags.All;
        /// <summary>
        /// 入力許可文字列設定の取得、設定を行う
        /// AllowTextFlag.Allに設定すると、すべての文字列を入力可能になる
        /// </summary>
        public AllowTextFlags AllowTextFlags
        {
            // Defaults to AllowTextFlags.All; IsAllowTextFlagChar admits a character when any one
            // flag set here matches it.
            get { return this.m_AllowTextFlags; }
            // Not validated or combined with FilterTextFlags at set time; both are read on every
            // check.
            set { this.m_AllowTextFlags = value; }
        }
        #endregion

        #region フィルタ対象設定

        /// <summary>
        /// フィルタ対象設定を保持し、取得や設定を行う
        /// </summary>
        private AllowTextFlags m_FilterTextFlags;
        /// <summary>
        /// フィルタ対象設定の取得、設定を行う
        /// 許可された文字列をさらにフィルタ制限したい場合にこの設定を使用。
        /// </summary>
        public AllowTextFlags FilterTextFlags
        {
            // Left unset, this holds zero, so no flag test in IsFilterTextFlagChar succeeds and
            // the filter step rejects nothing.
            get { return this.m_FilterTextFlags; }
            // Each flag set here must match the character, so Number|LowerLetter together reject
            // every single code unit, since none is both a digit and a lowercase letter.
            set { this.m_FilterTextFlags = value; }
        }
        #endregion

        #region 入力強制許可文字設定
        /// <summary>
        /// 入力強制許可文字列を保持し、取得や設定を行う
        /// </summary>
        private char[] m_AllowChars;
        /// <summary>
        /// 入力強制許可文字列の取得、設定を行う
        /// 登録された文字列に関してはすべて入力を許可する。
        /// </summary>
        public char[] AllowChars 
        {
            // The array is stored by reference, so later edits to the caller's array change
            // filtering without going through this setter.
            get { return this.m_AllowChars; }
            // AllowChars is checked after DenyChars, so a character present in both lists is
            // rejected.
            set { this.m_AllowChars = value; }
        }

        #endregion

        #region 入力強制禁止文字設定
        /// <summary>
        /// 入力強制禁止文字列を保持し、取得や設定を行う
        /// </summary>
        private char[] m_DenyChars;
        /// <summary>
        /// 入力強制禁止文字列の取得、設定を行う
        /// 登録された文字列に関してはすべて入力を禁止する。
        /// </summary>
        public char[] DenyChars
        {
            // Like AllowChars, the reference is kept as given; a null or empty array disables the
            // deny check.
            get { return this.m_DenyChars; }
            // DenyChars is ignored by IsAllowChar while a user-id limit array is active.
            set { this.m_DenyChars = value; }
        }

        #endregion

        #region ユーザーID制限設定
        /// <summary>
        /// ユーザーID制限種別を保持し、取得や設定を行う
        /// </summary>
        private ApplicationCertifyType? m_UserIdLimited;
        /// <summary>
        /// ユーザーID制限種別の取得、設定を行う
        /// </summary>
        public ApplicationCertifyType? UserIdLimited
        {
            // Null means no user-id limit, which makes GetUserIdLimitedChars return null.
            get { return this.m_UserIdLimited;}
            set 
            { 
                // The value is stored before recomputing, because GetUserIdLimitedChars reads
                // this.UserIdLimited.
                this.m_UserIdLimited = value;
                // Recomputing here keeps m_UserIdLimitedChars in step with the type, so
                // IsAllowChar needs no lookup of its own.
                UpdateUserIdLimitedChars();
            }
        }

        /// <summary>
        /// ユーザーID制限文字を保持し、取得や設定を行う
        /// </summary>
        private char[] m_UserIdLimitedChars;
        /// <summary>
        /// ユーザーID制限文字の取得を行う
        /// </summary>
        public char[] UserIdLimitedChars
        {
            // A copy is returned because m_UserIdLimitedChars refers to one of the shared static
            // arrays, and edits by a caller would otherwise change them for every instance.
            get { return m_UserIdLimitedChars == null ? null : (char[])m_UserIdLimitedChars.Clone(); }
        }

        #endregion

        #region コントロール有効状態

        /// <summary>
        /// コントロール有効状態を保持し、取得や設定を行う
        /// </summary>
        private bool m_ControlEnabled = true;
        /// <summary>
        /// コントロールの有効状態を取得および設定する。
        /// 規定値はTrue。
        /// </summary>
        public bool ControlEnabled
        {
            // Only affects the OS limit type, where it selects between the input and reference
            // deny tables.
            get { return this.m_ControlEnabled; }
            set 
            { 
                // Stored first, since GetUserIdLimitedChars reads ControlEnabled.
                this.m_ControlEnabled = value;
                // Recomputed on every set, so UserIdLimited and ControlEnabled may be assigned in
                // either order.
                UpdateUserIdLimitedChars();
            }
        }

        #endregion

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StringFilter()
        {
        }
        #endregion

        #region 入力・出力
        /// <summary>
        /// 引数 textElementを設定した入力設定式で判別し入力可能な文字列のみで構成して返す
        /// </summary>
        /// <param name="text">入力可能な文字へ変更しようとする文字列</param>
        /// <returns>入力可能な文字列だけで構成した文字列</returns>
        public string GetAllowText(string text)
        {
            // Passing null throws from StringInfo.GetTextElementEnumerator; an empty string gives
            // an empty result.
            StringBuilder buffer = new StringBuilder();
            // Text elements keep a surrogate pair or a base character with its combining marks
            // together, so one element can be several code units and is kept or dropped as a
            // whole.
            for (TextElementEnumerator chars = StringInfo.GetTextElementEnumerator(text); chars.MoveNext(); )
            {
                // Elements are judged one at a time; a rejected element is skipped and the ones
                // after it are still examined.
                if (IsAllowTextElement(chars.Current))
                {
                    // The element is appended unchanged, so output order follows input order.
                    buffer.Append(chars.Current);
                }
            }
            // Exceptions thrown from IsAllowTextElement escape here, so no partial result is
            // returned.
            return buffer.ToString();
        }

        /// <summary>
        /// 引数 textElementが設定した入力設定式に当てはまるか判別する。
        /// </summary>
        /// <param name="textElement">判別を行いたい文字</param>
        /// <returns>入力許可の文字ならTrue、入力不許可の文字ならFalse</returns>
        private bool IsAllowTextElement(object textElement)
        {
            // Current is typed as object but holds the element string.
            string element = textElement.ToString();

            // 1文字で構成されていた場合
            if (element.Length == 1)
            {
                // A one-unit element is parsed back into a char; a lone surrogate code unit also
                // takes this path and is accepted by IsAllowChar.
                return IsAllowChar(char.Parse(element));
            }
            else if (StringTool.ExistsSurrogateChar(element))
            {
                // An element holding a surrogate that is not a proper pair throws
                // TormetoException rather than being dropped. Callers of GetAllowText therefore
                // get an exception, not filtered text, for such input.
                if (!StringTool.IsSurrogatePair(element))
                { throw new TormetoException("入力された文字列に不完全なサロゲートが含まれています。"); }

                // Surrogate pairs skip the user-id limit array and the per-character flag tests
                // and use the reduced rules in IsAllowSurrogate.
                return this.IsAllowSurrogate(element);
            }
            else
            {
                // Remaining multi-unit elements without surrogates, such as "e" followed by
                // U+0301, are judged as combining sequences.
                return this.IsAllowCombiningCharacter(element);
            }
        }

        /// <summary>
        /// 文字の入力可否を判別する
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>入力不許可ならfalse</returns>
        public bool IsAllowChar(char ch)
        {
            // This test comes before every other rule, so a single surrogate code unit passes
            // without any deny, allow or flag check.
            if (char.IsSurrogate(ch))
            {
                // Returning early also keeps XmlConvert.IsXmlChar from seeing a half of a pair,
                // which it would report as invalid.
                return true;
            }
            //XMLで使用できない文字は許可しない
            if(!XmlConvert.IsXmlChar(ch))
            {
                // Characters XML cannot carry are rejected even if AllowChars lists them, since
                // this check precedes the allow list.
                return false;
            }
            // When a user-id limit array is active, it alone decides: every XML-valid character
            // not in it is accepted, and DenyChars, AllowChars and both flag sets are not
            // consulted.
            if (this.m_UserIdLimitedChars != null && this.m_UserIdLimitedChars.Length != 0)
            {
                // Example: with UserIdLimited = OS and ControlEnabled = false, OSDenyCharsRefer
                // lacks '*', so '*' returns true here while '/' returns false.
                return !Array.Exists(this.m_UserIdLimitedChars,
                                    delegate(char limit) { return limit == ch; });
            }
            else
            {
                // Deny is checked before allow, so a character listed in both DenyChars and
                // AllowChars is rejected.
                if (this.DenyChars != null && DenyChars.Length != 0)
                {
                    // A match returns false at once; no later rule can re-admit the character.
                    if (Array.Exists(this.DenyChars,
                                    delegate(char deny) { return (ch == deny); }))
                    { return false; }
                }
                // An AllowChars match bypasses both flag sets, so a listed character passes even
                // when FilterTextFlags would reject it.
                if (this.AllowChars != null && this.AllowChars.Length != 0)
                {
                    // A character not in AllowChars falls through to the flag tests rather than
                    // being rejected.
                    if (Array.Exists(AllowChars,
                                    delegate(char allow) { return ch == allow; }))
                    { return true; }
                }
                // The character must first match at least one flag in AllowTextFlags.
                if (!this.IsAllowTextFlagChar(ch))
                { return false; }
                // It must then satisfy every flag in FilterTextFlags; with AllowTextFlags
                // Zenkaku|Hankaku and FilterTextFlags Hankaku, a character for which
                // Tool.GetStringLength returns 2 passes the first step and fails here.
                if (!this.IsFilterTextFlagChar(ch))
                { return false; }
                // Reached only after passing both flag steps.
                return true;
            }
        }

        /// <summary>
        /// トークンが入力許可設定に適合するかどうかを判定する
        /// </summary>
        /// <param name="ch">トークンつまり文字</param>
        /// <returns>入力を許可すればTrue。禁止文字ならFalse。</returns>
        private bool IsAllowTextFlagChar(char ch)
        {
            //入力許可設定に含まれる(符号なしの)数値ならTrue
            if ((AllowTextFlags & AllowTextFlags.Number) == AllowTextFlags.Number
                && IsNumber(ch))
            { return true; }
            //入力許可設定に含まれる(半角)小文字アルファベットならTrue
            if ((AllowTextFlags & AllowTextFlags.LowerLetter) == AllowTextFlags.LowerLetter
                && IsLowerLetter(ch))
            { return true; }
            //入力許可設定に含まれる(半角)大文字アルファベットならTrue
            if ((AllowTextFlags & AllowTextFlags.UpperLetter) == AllowTextFlags.UpperLetter
                && IsUpperLetter(ch))
            { return true; }
            //入力許可設定に含まれる半角スペースならTrue
            if ((AllowTextFlags & AllowTextFlags.Space) == AllowTextFlags.Space
                && IsSpace(ch))
            { return true; }
            //入力許可設定に含まれるアスタリスクならTrue
            if ((AllowTextFlags & AllowTextFlags.Asterisk) == AllowTextFlags.Asterisk
                && IsAsterisk(ch))
            { return true; }
            //入力許可設定に含まれる符号なし演算子記号ならTrue
            if ((AllowTextFlags & AllowTextFlags.Operator) == AllowTextFlags.Operator
                && IsOperator(ch))
            { return true; }
            //入力許可設定に含まれる半角文字ならTrue
            if ((AllowTextFlags & AllowTextFlags.Hankaku) == AllowTextFlags.Hankaku
                && IsHankaku(ch))
            { return true; }
            //入力許可設定に含まれる全角文字ならTrue
            if ((AllowTextFlags & AllowTextFlags.Zenkaku) == AllowTextFlags.Zenkaku
                && IsZenkaku(ch))
            { return true; }
            //入力許可設定に含まれる平仮名ならTrue
            if ((AllowTextFlags & AllowTextFlags.Hiragana) == AllowTextFlags.Hiragana
                && IsHiragana(ch))
            { return true; }
            //入力許可設定に含まれる片仮名ならTrue
            if ((AllowTextFlags & AllowTextFlags.Katakana) == AllowTextFlags.Katakana
                && IsKatakana(ch))
            { return true; }
            // 全銀協項目種別(半角カナ文字列)
            if ((AllowTextFlags & AllowTextFlags.EDI) == AllowTextFlags.EDI
                && ZenginkyoTool.ConsistsEntirelyZenginkyoChar(ch.ToString(), ZenginkyoItemType.C))
            { return true; }
            // 全銀協項目種別(半角文字列)
            if ((AllowTextFlags & AllowTextFlags.ZENGINKYO) == AllowTextFlags.ZENGINKYO
                && ZenginkyoTool.ConsistsEntirelyZenginkyoChar(ch.ToString(), ZenginkyoItemType.A))
            { return true; }
            //どの条件にも当てはまらなければ入力を許可しない。
            return false;
        }

        /// <summary>
        /// トークンが入力無効設定に適合するかどうかを判定する
        /// </summary>
        /// <param name="ch">トークンつまり文字</param>
        /// <returns>入力を許可すればTrue。禁止文字ならFalse。</returns>
        private bool IsFilterTextFlagChar(char ch)
        {
            //フィルタ対象設定に含まれ、(符号なしの)数値でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Number) == AllowTextFlags.Number
                && !IsNumber(ch))
            { return false; }
            //フィルタ対象設定に含まれ、(半角)小文字アルファベットでなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.LowerLetter) == AllowTextFlags.LowerLetter
                && !IsLowerLetter(ch))
            { return false; }
            //フィルタ対象設定に含まれ、(半角)大文字アルファベットでなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.UpperLetter) == AllowTextFlags.UpperLetter
                && !IsUpperLetter(ch))
            { return false; }
            //フィルタ対象設定に含まれ、半角スペースでなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Space) == AllowTextFlags.Space
                && !IsSpace(ch))
            { return false; }
            //フィルタ対象設定に含まれ、アスタリスクでなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Asterisk) == AllowTextFlags.Asterisk
                && !IsAsterisk(ch))
            { return false; }
            //フィルタ対象設定に含まれ、符号なし演算子記号でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Operator) == AllowTextFlags.Operator
                && !IsOperator(ch))
            { return false; }
            //フィルタ対象設定に含まれ、半角文字でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Hankaku) == AllowTextFlags.Hankaku
                && !IsHankaku(ch))
            { return false; }
            //フィルタ対象設定に含まれ、全角文字でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Zenkaku) == AllowTextFlags.Zenkaku
                && !IsZenkaku(ch))
            { return false; }
            //フィルタ対象設定に含まれ、平仮名でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Hiragana) == AllowTextFlags.Hiragana
                && !IsHiragana(ch))
            { return false; }
            //フィルタ対象設定に含まれ、片仮名でなければFalse
            if ((this.FilterTextFlags & AllowTextFlags.Katakana) == AllowTextFlags.Katakana
                && !IsKatakana(ch))
            { return false; }
            // 全銀協項目種別(半角カナ文字列)
            if ((this.FilterTextFlags & AllowTextFlags.EDI) == AllowTextFlags.EDI
                && !ZenginkyoTool.ConsistsEntirelyZenginkyoChar(ch.ToString(), ZenginkyoItemType.C))
                return false;
            //どの条件にも引っ掛からなければ入力を許可する。
            return true;
        }

        /// <summary>
        /// サロゲートペアが入力許可設定に適合するかどうかを判定する
        /// </summary>
        /// <param name="surrogate">サロゲートペア</param>
        /// <returns>入力を許可すればTrue。禁止文字ならFalse。</returns>
        private bool IsAllowSurrogate(string surrogate)
        {
            //禁止設定したか
            if (this.ExistsDenyChar(surrogate))
            { return false; }
            // 許可設定したか
            if (this.IsAllAllowChar(surrogate))
            { return true; }
            //Textに適合しているか
            if (!this.IsAllowTextFlagSurrogate(surrogate))
            { return false; }
            //Filterに適合していないか
            if (!this.IsFilterTextFlagSurrogate(surrogate))
            { return false; }
            //どの条件にも引っ掛からなければ入力を許可する。
            return true;
        }

        /// <summary>
        /// サロゲートペアが入力可能かを判定
        /// </summary>
        /// <param name="surrogate">サロゲートペア</param>
        /// <returns>入力可能な文字ならTrue</returns>
        private bool IsAllowTextFlagSurrogate(string surrogate)
        {
            // Only the Zenkaku flag admits a surrogate pair; the other allow flags, such as
            // Hiragana or Katakana, are never tested against it.
            if ((this.AllowTextFlags & AllowTextFlags.Zenkaku) == AllowTextFlags.Zenkaku)
            { return true; }
            // Without Zenkaku in AllowTextFlags, a pair is rejected unless every code unit of it
            // is in AllowChars.
            return false;
        }

        /// <summary>
        /// サロゲートペアがフィルタ対象設定に適合するかを判定
        /// </summary>
        /// <param name="surrogate">サロゲートペア</param>
        /// <returns>サロゲートペアがフィルタ対象設定に適合すればTrue</returns>
        private bool IsFilterTextFlagSurrogate(string surrogate)
        {
            //フィルタ対象設定に(符号なしの)数値が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Number) == AllowTextFlags.Number)
            { return false; }
            //フィルタ対象設定に(半角)小文字アルファベットが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.LowerLetter) == AllowTextFlags.LowerLetter)
            { return false; }
            //フィルタ対象設定に(半角)大文字アルファベットが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.UpperLetter) == AllowTextFlags.UpperLetter)
            { return false; }
            //フィルタ対象設定に半角スペースが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Space) == AllowTextFlags.Space)
            { return false; }
            //フィルタ対象設定にアスタリスクが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Asterisk) == AllowTextFlags.Asterisk)
            { return false; }
            //フィルタ対象設定に符号なし演算子記号が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Operator) == AllowTextFlags.Operator)
            { return false; }
            //フィルタ対象設定に半角文字が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Hankaku) == AllowTextFlags.Hankaku)
            { return false; }
            //フィルタ対象設定に平仮名が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Hiragana) == AllowTextFlags.Hiragana)
            { return false; }
            //フィルタ対象設定に片仮名が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Katakana) == AllowTextFlags.Katakana)
            { return false; }
            // Zenkaku and EDI are not among the tested filter flags, so a FilterTextFlags holding
            // only those lets a pair through.
            return true;
        }

        /// <summary>
        /// 結合文字が入力許可設定に適合するかどうかを判定する
        /// </summary>
        /// <param name="combiningChar">結合文字</param>
        /// <returns>入力を許可すればTrue。禁止文字ならFalse。</returns>
        private bool IsAllowCombiningCharacter(string combiningChar)
        {
            //禁止設定したか
            if (this.ExistsDenyChar(combiningChar))
            { return false; }
            // 許可設定したか
            if (this.IsAllAllowChar(combiningChar))
            { return true; }
            //Textに適合しているか
            if (!this.IsAllowTextFlagCombiningCharacter(combiningChar))
            { return false; }
            //Filterに適合していないか
            if (!this.IsFilterTextFlagCombiningCharacter(combiningChar))
            { return false; }
            //どの条件にも引っ掛からなければ入力を許可する。
            return true;
        }

        /// <summary>
        /// 結合文字が入力可能かを判定
        /// </summary>
        /// <param name="surrogate">結合文字</param>
        /// <returns>入力可能な文字ならTrue</returns>
        private bool IsAllowTextFlagCombiningCharacter(string surrogate)
        {
            // Same rule as for surrogate pairs: a combining sequence passes the allow step only
            // when Zenkaku is set.
            if ((this.AllowTextFlags & AllowTextFlags.Zenkaku) == AllowTextFlags.Zenkaku)
            { return true; }
            // Otherwise the sequence is kept only if IsAllAllowChar accepted it earlier.
            return false;
        }

        /// <summary>
        /// 結合文字がフィルタ対象設定に適合するかを判定
        /// </summary>
        /// <param name="surrogate">結合文字</param>
        /// <returns>結合文字がフィルタ対象設定に適合すればTrue</returns>
        private bool IsFilterTextFlagCombiningCharacter(string surrogate)
        {
            //フィルタ対象設定に(符号なしの)数値が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Number) == AllowTextFlags.Number)
            { return false; }
            //フィルタ対象設定に(半角)小文字アルファベットが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.LowerLetter) == AllowTextFlags.LowerLetter)
            { return false; }
            //フィルタ対象設定に(半角)大文字アルファベットが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.UpperLetter) == AllowTextFlags.UpperLetter)
            { return false; }
            //フィルタ対象設定に半角スペースが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Space) == AllowTextFlags.Space)
            { return false; }
            //フィルタ対象設定にアスタリスクが含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Asterisk) == AllowTextFlags.Asterisk)
            { return false; }
            //フィルタ対象設定に符号なし演算子記号が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Operator) == AllowTextFlags.Operator)
            { return false; }
            //フィルタ対象設定に半角文字が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Hankaku) == AllowTextFlags.Hankaku)
            { return false; }
            //フィルタ対象設定に平仮名が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Hiragana) == AllowTextFlags.Hiragana)
            { return false; }
            //フィルタ対象設定に片仮名が含まれればFalse
            if ((FilterTextFlags & AllowTextFlags.Katakana) == AllowTextFlags.Katakana)
            { return false; }
            // As with surrogates, only Zenkaku and EDI in FilterTextFlags leave combining
            // sequences unfiltered.
            return true;
        }

        /// <summary>
        /// 入力を拒否する文字列か判定する
        /// </summary>
        /// <param name="textElement">文字</param>
        /// <returns>禁止文字列ならTrue</returns>
        private bool ExistsDenyChar(string textElement)
        {
            // A null or empty deny list means no element is denied here.
            if (this.DenyChars == null || this.DenyChars.Length == 0)
            { return false; }
            // An element is denied if any of its code units equals any DenyChars entry, even a
            // combining mark in the middle.
            foreach (char deny in this.DenyChars)
            {
                // Each deny character is searched for as a one-character string within the whole
                // element.
                if (textElement.Contains(deny.ToString())) { return true; }
            }
            // No deny character was found in the element.
            return false;
        }

        /// <summary>
        /// 入力を許可する文字列のみを含んでいるか判定する
        /// </summary>
        /// <param name="textElement">文字</param>
        /// <returns>入力許可文字のみならTrue</returns>
        private bool IsAllAllowChar(string textElement)
        {
            // An empty or null allow list never force-admits, so the caller falls through to the
            // flag tests.
            if (this.AllowChars == null || this.AllowChars.Length == 0)
            { return false; }
            // Unlike ExistsDenyChar, every code unit must be listed; for "e" plus U+0301,
            // AllowChars must contain both.
            foreach (char textChar in textElement)
            {
                // The first unlisted code unit ends the check with false.
                if (!Array.Exists(this.AllowChars,
                                 delegate(char allow) { return textChar == allow; }))
                { return false; }
            }
            // True only after every code unit of the element was found in AllowChars.
            return true;
        }

        #endregion

        #region 各文字判定メソッド
        /// <summary>
        /// 引数で与えた文字が数字ならTrue、数字でなければFalseを返す。
        /// 記号付き数値の記号には対応しない。
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>数字ならTrue、数字でなければFalse</returns>
        internal static bool IsNumber(char ch)
        {
            //数字なら
            if (char.IsDigit(ch) && IsHankaku(ch))
            { return true; }
            else 
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が小文字アルファベットならTrue、小文字アルファベットでなければFalseを返す
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>小文字アルファベットならTrue、小文字アルファベットでなければFalse</returns>
        internal static bool IsLowerLetter(char ch)
        {
            //小文字アルファベットなら
            if (char.IsLower(ch) && IsHankaku(ch))
            { return true; }
            else 
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が大文字アルファベットならTrue、大文字アルファベットでなければFalseを返す
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>大文字アルファベットならTrue、大文字アルファベットでなければFalse</returns>
        internal static bool IsUpperLetter(char ch)
        {
            //大文字アルファベットなら
            if (char.IsUpper(ch) && IsHankaku(ch))
            { return true; }
            else 
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が半角スペースならTrue、半角スペースでなければFalseを返す
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>半角スペースならTrue、半角スペースでなければFalse</returns>
        internal static bool IsSpace(char ch)
        {
            //半角スペースなら
            if (char.IsWhiteSpace(ch) && IsHankaku(ch))
            { return true; }
            else 
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字がアスタリスクならTrue、アスタリスクでなければFalseを返す
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>アスタリスクならTrue、アスタリスクでなければFalse</returns>
        internal static bool IsAsterisk(char ch)
        {
            //半角アスタリスクなら
            if (ch == '*' && IsHankaku(ch))
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が演算子記号(加算記号、減算記号、乗算記号、除算記号)ならTrue、記号でなければFalseを返す
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>演算子記号ならTrue、演算子記号でなければFalse</returns>
        internal static bool IsOperator(char ch)
        {
            //半角演算子記号なら
            if ((ch == '+' || ch == '-'
                || ch == '*' || ch == '/') && IsHankaku(ch))
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が半角文字ならTrue、半角文字でなければFalseを返す
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>半角文字ならTrue、半角文字でなければFalse</returns>
        internal static bool IsHankaku(char ch)
        {
            // Half-width is defined as Tool.GetStringLength returning 1 for the single character;
            // other returned values count as neither this nor full-width.
            if(Tool.GetStringLength(ch.ToString()) == 1)
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が全角文字ならTrue、全角文字でなければFalseを返す
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>全角文字ならTrue、全角文字でなければFalse</returns>
        internal static bool IsZenkaku(char ch)
        {
            // Full-width means a length of 2 from the same Tool.GetStringLength call used by
            // IsHankaku.
            if (Tool.GetStringLength(ch.ToString()) == 2)
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 引数で与えた文字が平仮名ならTrue、平仮名でなければFalseを返す
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>平仮名ならTrue、平仮名でなければFalse</returns>
        internal static bool IsHiragana(char ch)
        {
            // \p{IsHiragana} is the .NET named block U+3040 to U+309F; the anchors require the
            // whole one-character string to match.
            return Regex.IsMatch(ch.ToString(), @"^\p{IsHiragana}$");
        }

        /// <summary>
        /// 引数で与えた文字が片仮名ならTrue、片仮名でなければFalseを返す
        /// </summary>
        /// <param name="ch">判別する文字</param>
        /// <returns>片仮名ならTrue、片仮名でなければFalse</returns>
        internal static bool IsKatakana(char ch)
        {
            // The Katakana block U+30A0 to U+30FF does not hold the half-width katakana forms, so
            // the second pattern adds the range U+FF61 to U+FF9F.
            return Regex.IsMatch(ch.ToString(), @"^\p{IsKatakana}$")
                || Regex.IsMatch(ch.ToString(), @"^[｡-ﾟ]$");
        }

        #endregion

        #region ユーザーＩＤ入力制限文字判定メソッド
        /// <summary>
        /// ユーザーID制限種別・コントロール有効状態をユーザーID制限文字に反映させます。
        /// </summary>
        private void UpdateUserIdLimitedChars()
        {
            // Replaces the field with a reference to a shared static array or with null; nothing
            // is copied here.
            this.m_UserIdLimitedChars = this.GetUserIdLimitedChars();
        }

        /// <summary>
        /// UserIdLimitedプロパティ・コントロール有効状態から制限文字を取得する
        /// </summary>
        /// <returns>制限文字配列</returns>
        private char[] GetUserIdLimitedChars()
        {
            // A null UserIdLimited falls to the default branch.
            switch (this.UserIdLimited)
            {
                // The Original type uses OriginalDenyChars for both enabled and disabled controls.
                case ApplicationCertifyType.Original:
                    // This is the only table of the three that includes a backslash.
                    return OriginalDenyChars;
                // For the OS type, the table depends on ControlEnabled.
                case ApplicationCertifyType.OS:
                    // An enabled control gets OSDenyCharsInput; a disabled one gets
                    // OSDenyCharsRefer, which differs by omitting '*'.
                    return ControlEnabled ? OSDenyCharsInput : OSDenyCharsRefer;
                // Any other value, or null, gives no limit array.
                default:
                    // A null result sends IsAllowChar back to its DenyChars, AllowChars and flag
                    // rules.
                    return null;
            }
        }

        /// <summary>
        /// ユーザーID制限対象文字を含んでいるか判定する
        /// </summary>
        /// <param name="ch">文字</param>
        /// <returns>禁止文字列ならTrue</returns>
        public bool ContainsUserIdDenyChar(char ch)
        {
            // With no limit array active, no character is reported as denied.
            if (this.m_UserIdLimitedChars == null)
            {
                // Here false means only that no limit array is in force; the character may still
                // fail IsAllowChar.
                return false;
            }

            // Checks membership only; unlike IsAllowChar, it does not reject characters that XML
            // cannot carry.
            return Array.Exists(this.m_UserIdLimitedChars, delegate(char limit) { return limit == ch; });
        }
        #endregion
    }
}
