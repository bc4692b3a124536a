/*
 * Carries a fixed constraint code and message as an IBusinessConstraintError; the code-only
 * constructor leaves the message null.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// ほかのデータから参照されているエラーです。 BCMethodContext.SetConstraintError に渡します。
    /// </summary>
    public class ConstraintReferenceBy : IBusinessConstraintError
    {
        #region 定数

        /// <summary>
        /// 制約コードです。
        /// </summary>
        public static class Codes
        {
            /// <summary>ほかのデータから参照されています。</summary>
            public const string RefBy = "006";
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Any string is accepted; Codes.RefBy supplies 006 for this error.
        /// </summary>
        private readonly string m_Code;
        /// <summary>
        /// Stays null when built from the code alone; unlike ConstraintReferenceTo, no default text
        /// is produced here, so callers wanting a message must supply it.
        /// </summary>
        private readonly string m_Message;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 制約コードを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        public ConstraintReferenceBy(string code)
            : this(code, null)
        {
        }

        /// <summary>
        /// 制約コードとメッセージを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        /// <param name="message">メッセージ</param>
        public ConstraintReferenceBy(string code, string message)
        {
            m_Code = code;
            m_Message = message;
        }

        #endregion

        #region プロパティ

        /// <summary>制約コードを取得します。</summary>
        public string Code
        {
            get { return m_Code; }
        }

        /// <summary>メッセージを取得します。</summary>
        public string Message
        {
            // Returns the stored value unchanged, null included.
            get { return m_Message; }
        }

        #endregion
    }
}
