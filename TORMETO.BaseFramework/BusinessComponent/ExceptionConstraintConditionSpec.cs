namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 検索条件 (Condition) の内容が正しいことをチェックします。null の条件は、必須としない限り通します。
    /// </summary>
    public class ExceptionConstraintConditionSpec : ExceptionConstraintBase
    {
        private readonly bool m_Required;

        /// <summary>null の条件を通す既定の作り方です。</summary>
        public ExceptionConstraintConditionSpec()
            : this(false)
        {
        }

        /// <summary>条件を必須とするかどうかを指定して作成します。</summary>
        /// <param name="required">必須とする場合 true</param>
        public ExceptionConstraintConditionSpec(bool required)
            : base(null)
        {
            m_Required = required;
        }

        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="message">メッセージ</param>
        public ExceptionConstraintConditionSpec(string message)
            : base(message)
        {
        }

        /// <summary>条件に誤りがあればメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            if (methodContext.Condition == null)
            {
                return m_Required ? ErrorMessageException.GetNotNullMessage("検索条件") : null;
            }
            return ValidateEntity(methodContext.Condition, "検索条件");
        }
    }
}
