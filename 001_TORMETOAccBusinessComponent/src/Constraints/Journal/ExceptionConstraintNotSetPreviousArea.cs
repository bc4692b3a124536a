/*
 * Throws when previous-year data is requested but the context holds no previous-year area name.
 * Other context types, and contexts whose RetrieveXComp returns false, pass silently.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    internal sealed class ExceptionConstraintNotSetPreviousArea : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "前年度領域が設定されていないため、前年度のデータは取得できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// Explicit implementation, so this can be called only through IBusinessConstraint.
        /// </summary>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextPreviousDataAccess methodContextPreviousDataAccess = methodContext as BCJournalMethodContextPreviousDataAccess;
            if (methodContextPreviousDataAccess == null)
            {
                return;
            }

            // XComp is retrieved first; PreviousDataAreaName is read only after it succeeds.
            if (!methodContextPreviousDataAccess.RetrieveXComp())
            {
                return;
            }

            // A null name and an empty name both throw.
            if (string.IsNullOrEmpty(methodContextPreviousDataAccess.PreviousDataAreaName))
            {
                throw new TormetoBCException(ErrorMessage);
            }
        }

        #endregion
    }
}
