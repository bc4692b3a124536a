/*
 * Fails when the code that EntityText.GetCode reads from Target is null or empty, or has leading
 * or trailing whitespace; it then returns the spec message followed by a fixed instruction line.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象のコードが指定されていて、前後に空白が無いことをチェックします。
    /// </summary>
    public class ExceptionConstraintCode : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintCode()
            : base(null)
        {
        }

        /// <summary>コードに誤りがあればメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            string code = EntityText.GetCode(methodContext.Target);
            // Example: " A01" fails because Trim gives "A01"; "A01" passes.
            return string.IsNullOrEmpty(code) || code.Trim() != code ? ErrorMessageException.GetSpecMessage(methodContext.EntityName) + System.Environment.NewLine + "コードを正しく指定してください。" : null;
        }
    }
}
