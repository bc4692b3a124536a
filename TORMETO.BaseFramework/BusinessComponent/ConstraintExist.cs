/*
 * Checks that the target can be retrieved through the context's RetrieveHelper, and records a
 * constraint error on the context when it cannot. Every constructor funnels into the
 * three-argument one, so the retrieval flag, constraint code and optional message are fixed at
 * creation and only read by Check.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象がデータベースに存在することを RetrieveHelper でチェックします。取得した対象は Source に入ります。
    /// </summary>
    public class ConstraintExist : IBusinessConstraint
    {
        /// <summary>既定の制約コードです。</summary>
        public const string DefaultCode = "003";

        /// <summary>
        /// Passed straight to RetrieveHelper; the isChecking parameters of the constructors feed
        /// this same field.
        /// </summary>
        private readonly bool m_ForUpdate;
        private readonly string m_Code;
        /// <summary>
        /// May be null; Check then builds the not-exist message from the context's entity name.
        /// </summary>
        private readonly string m_Message;

        /// <summary>更新のために取得し、既定のコードとメッセージを使います。</summary>
        public ConstraintExist()
            : this(true)
        {
        }

        /// <summary>更新のために取得するかどうかを指定します。</summary>
        /// <param name="forUpdate">更新のために取得する場合 true</param>
        public ConstraintExist(bool forUpdate)
            : this(forUpdate, DefaultCode, null)
        {
        }

        /// <summary>更新のために取得するかどうかとメッセージを指定します。</summary>
        /// <param name="isChecking">更新のために取得する場合 true</param>
        /// <param name="errMsg">メッセージ</param>
        public ConstraintExist(bool isChecking, string errMsg)
            : this(isChecking, DefaultCode, errMsg)
        {
        }

        /// <summary>更新のために取得するかどうか、制約コード、メッセージを指定します。</summary>
        /// <param name="isChecking">更新のために取得する場合 true</param>
        /// <param name="errCode">制約コード</param>
        /// <param name="errMsg">メッセージ</param>
        public ConstraintExist(bool isChecking, string errCode, string errMsg)
        {
            m_ForUpdate = isChecking;
            m_Code = errCode;
            m_Message = errMsg;
        }

        /// <summary>取得の種類 (Exist は更新のため、NotExist は参照のため)、制約コード、メッセージを指定します。</summary>
        /// <param name="kind">取得の種類</param>
        /// <param name="errCode">制約コード</param>
        /// <param name="errMsg">メッセージ</param>
        public ConstraintExist(ConstraintExistKind kind, string errCode, string errMsg)
            : this(kind == ConstraintExistKind.Exist, errCode, errMsg)
        {
        }

        /// <summary>制約をチェックします。</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Choosing NotExist in the kind constructor only sets this flag to false; a failed
            // retrieval still raises the error, whichever kind was chosen.
            if (!methodContext.RetrieveHelper(m_ForUpdate))
            {
                // Because of the null-coalescing fallback, a message given to a constructor always
                // wins over the generated one.
                methodContext.SetConstraintError(m_Code, m_Message ?? ErrorMessageConstraint.GetNotExistMessage1(methodContext.EntityName));
            }
        }
    }
}
