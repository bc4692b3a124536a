/*
 * Carries a constraint code and message for a missing reference as an IBusinessConstraintError;
 * when no message is supplied, Message composes one from ReferenceEntityName and Verb.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 参照先が存在しないエラーです。 BCMethodContext.SetConstraintError に渡します。
    /// </summary>
    public class ConstraintReferenceTo : IBusinessConstraintError
    {
        #region 定数

        /// <summary>
        /// 制約コードです。
        /// </summary>
        public static class Codes
        {
            /// <summary>参照先のマスターが存在しません。</summary>
            public const string NotExistRefMaster = "005";
        }

        #endregion

        #region フィールド

        private readonly string m_Code;
        /// <summary>
        /// Null selects the composed message in the Message getter.
        /// </summary>
        private readonly string m_Message;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 制約コードを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        public ConstraintReferenceTo(string code)
            : this(code, null)
        {
        }

        /// <summary>
        /// 制約コードとメッセージを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        /// <param name="message">メッセージ</param>
        public ConstraintReferenceTo(string code, string message)
        {
            // Code and message are fixed here; only the two properties stay writable.
            m_Code = code;
            m_Message = message;
        }

        #endregion

        #region プロパティ

        /// <summary>参照先の名前を取得または設定します (メッセージを指定しないときに使います)。</summary>
        public string ReferenceEntityName { get; set; }

        /// <summary>できなかった操作を取得または設定します (メッセージを指定しないときに使います)。</summary>
        public string Verb { get; set; }

        /// <summary>制約コードを取得します。</summary>
        public string Code
        {
            get { return m_Code; }
        }

        /// <summary>メッセージを取得します。</summary>
        public string Message
        {
            // Built on each read, so setting ReferenceEntityName or Verb after construction still
            // changes the text, and null parts concatenate as empty. Example: 部門 and 登録 give
            // 部門が存在しないため登録できません。
            get { return m_Message ?? (ReferenceEntityName + "が存在しないため" + Verb + "できません。"); }
        }

        #endregion
    }
}
