/*
 * Method attribute holding an error code, a subject and the verb settings for the message of a
 * failed method; each constructor fills only one of them. VerbType can come from an
 * ExceptionVerbType, an ErrorVerb or a method category, while Verb is fixed at construction, and
 * the ExceptionVerb property is a second name for VerbType.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドで例外が発生したときに返すエラーコードと、メッセージに使う処理の種類を指定します。
    /// 例外は宣言された戻り値の型の結果に変換されます。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class MethodExceptionAttribute : Attribute
    {
        #region コンストラクタ

        /// <summary>
        /// 処理の種類を指定せずに作成します。
        /// </summary>
        public MethodExceptionAttribute()
        {
        }

        /// <summary>
        /// 処理の種類を指定して作成します。
        /// </summary>
        /// <param name="verbType">処理の種類</param>
        public MethodExceptionAttribute(ExceptionVerbType verbType)
        {
            VerbType = verbType;
        }

        /// <summary>
        /// メソッドの種類を指定して作成します。
        /// </summary>
        /// <param name="verb">メソッドの種類</param>
        public MethodExceptionAttribute(ErrorVerb verb)
        {
            // ErrorVerb values use the same bit values as ExceptionVerbType. Example:
            // BCInternalGet is 16, and 16 & 0xff is 16, which is Get; BCExecute and BCTransfer
            // both become Execute (32).
            VerbType = (ExceptionVerbType)((int)verb & 0xff);
        }

        /// <summary>
        /// メッセージの作り方を指定して作成します。
        /// </summary>
        /// <param name="verb">メッセージの作り方</param>
        public MethodExceptionAttribute(ExceptionVerb verb)
        {
            // Here VerbType stays Other (0), and in the other constructors Verb stays Original
            // (0).
            Verb = verb;
        }

        /// <summary>
        /// メソッドの分類を指定して作成します。
        /// </summary>
        /// <param name="category">メソッドの分類</param>
        public MethodExceptionAttribute(BCStandard.MethodCategory category)
        {
            // Only Calculate maps to Calculate; every other category becomes Find.
            VerbType = category == BCStandard.MethodCategory.Calculate ? ExceptionVerbType.Calculate : ExceptionVerbType.Find;
        }

        #endregion

        #region プロパティ

        /// <summary>例外のときに返すエラーコードを取得または設定します。</summary>
        public string ErrCode { get; set; }

        /// <summary>メッセージに使う対象の名前を取得または設定します (省略時は ExceptionContext の名前)。</summary>
        public string Subject { get; set; }

        /// <summary>メッセージに使う処理の種類を取得または設定します。</summary>
        public ExceptionVerbType VerbType { get; set; }

        /// <summary>メッセージに使う処理の種類を取得または設定します (VerbType と同じです)。</summary>
        public ExceptionVerbType ExceptionVerb
        {
            // Both accessors go straight to VerbType, so setting either name changes both.
            get { return VerbType; }
            set { VerbType = value; }
        }

        /// <summary>メッセージの作り方を取得します。</summary>
        public ExceptionVerb Verb { get; private set; }

        #endregion
    }
}
