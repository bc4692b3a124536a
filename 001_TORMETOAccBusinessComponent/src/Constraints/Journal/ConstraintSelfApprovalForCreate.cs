/*
 * Creation-time form of the self-approval rule. It compares no users: with the company's
 * ApprovalUserMode false, every Check records error 503 with a fixed approval message.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 承認者と入力者が同一で自分自身では承認できない制約
    /// </summary>
    /// <remarks>仕訳の新規登録時に利用するため insert region 内に定義</remarks>
    internal sealed class ConstraintSelfApprovalForCreate : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "503";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "自分入力仕訳は [承認できない] に設定されているため、承認できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// [対応する領域情報]の[承認者ユーザーを認める]を基に、入力者と承認者の同一性チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;
            if (context == null)
            {
                // A context that is not an input-slip context throws an invalid-operation
                // exception instead of a bad-argument one.
                throw AccExceptionFactory.CreateInvalidOperationException("context");
                
            }

            if (context.XComp == null)
            {
                // XComp must be loaded, because ApprovalUserMode is read from it.
                throw AccExceptionFactory.CreateInvalidOperationException("XComp");
            }

            // 領域設定の承認ユーザーを認める場合、精査しない
            if (context.XComp.Comp.ApprovalUserMode)
            {
                // This is the only way Check passes.
                return;
            }

            // 承認不可のためエラー
            methodContext.SetConstraintError(ErrorCode, ErrorMessage);
           
        }

        #endregion
    }    
}
