/*
 * Lets a method pass a called component's constraint error up as its own.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    public static class BCMethodContextExtension
    {
        /// <summary>
        /// 呼び出し先コンポーネントの戻り値と整合をとるためのSetConstraintErrorオーバーロード
        /// </summary>
        /// <param name="context"></param>
        /// <param name="result"></param>
        public static void SetAccConstraintError(this BCMethodContext context, BusinessResult result)
        {
            // Copies the callee's constraint code and message onto this context, then keeps the
            // whole callee result as InnerResult so its details stay available.
            context.SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
            context.BusinessResult.InnerResult = result;
        }
    }
}
