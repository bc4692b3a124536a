/*
 * Business constraint that stops a read of previous-year data when the company record has no
 * previous area name.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Interfaces;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年度領域検証
    /// 
    /// 年度選択が「前年度」で、会社情報の前年度領域が未設定の場合は
    /// エラー、でなければ正常
    /// </summary>
    internal sealed class ExceptionConstraintPreviousArea :
        IBusinessConstraint
    {
        private const string ErrorMessage = "前年度領域が設定されていないため、前年度のデータは取得できません。";

        public void Check(BCMethodContext methodContext)
        {
            var context = methodContext as ICompMethodContext;

            // With no condition there is nothing to check.
            if (methodContext.Condition == null) return;

            if ((methodContext.Condition as IConditionAreaType).AreaType != AreaType.PreviousArea) return;

            // The company record is loaded only when the previous area is requested, and a null or
            // empty PreviousAreaName then raises the error.
            context.RetrieveComp();

            if (string.IsNullOrEmpty(context.Comp.PreviousAreaName))
                throw new TormetoBCException(ErrorMessage);
        }
    }
}
