/*
 * Fails only when Target has a non-empty ExtendedCode string with leading or trailing whitespace.
 */
using System.Reflection;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象の拡張コード (ExtendedCode) の前後に空白が無いことをチェックします。空の拡張コードは通します。
    /// </summary>
    public class ExceptionConstraintExtendedCode : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintExtendedCode()
            : base(null)
        {
        }

        /// <summary>拡張コードに誤りがあればメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            object target = methodContext.Target;
            // The property is found by name through reflection, so any target type with a public
            // ExtendedCode property is checked and other types pass.
            PropertyInfo property = target == null ? null : target.GetType().GetProperty("ExtendedCode");
            // A non-string value becomes null through as, and so passes.
            string code = property == null ? null : property.GetValue(target, null) as string;
            // Example: "" and null pass, while "X1 " fails.
            return !string.IsNullOrEmpty(code) && code.Trim() != code ? ErrorMessageException.GetSpecMessage(methodContext.EntityName) + System.Environment.NewLine + "拡張コードを正しく指定してください。" : null;
        }
    }
}
