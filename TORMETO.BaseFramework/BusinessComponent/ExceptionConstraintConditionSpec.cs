/*
 * Checks the search condition with ValidateEntity under the label 検索条件. Whether a null condition
 * passes or fails depends on m_AllowNull.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 検索条件 (Condition) の内容が正しいことをチェックします。null の条件は、許さないとしない限り通します。
    /// </summary>
    public class ExceptionConstraintConditionSpec : ExceptionConstraintBase
    {
        /// <summary>
        /// The initializer keeps this true for the message constructor, which does not set it.
        /// </summary>
        private readonly bool m_AllowNull = true;

        /// <summary>null の条件を通す既定の作り方です。</summary>
        public ExceptionConstraintConditionSpec()
            : this(true)
        {
        }

        /// <summary>null の条件を通すかどうかを指定して作成します (GetBudgetTable_Internal は条件なしで true)。</summary>
        /// <param name="allowNull">null の条件を通す場合 true</param>
        public ExceptionConstraintConditionSpec(bool allowNull)
            : base(null)
        {
            m_AllowNull = allowNull;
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
                // With allowNull false, a null condition fails with the not-null message; with the
                // default true, it passes.
                return m_AllowNull ? null : ErrorMessageException.GetNotNullMessage("検索条件");
            }
            // A non-null condition that does not implement IBusinessEntityBase passes unchecked.
            return ValidateEntity(methodContext.Condition, "検索条件");
        }
    }
}
