/*
 * Stops registration of a calculation item when any of its entries refers to an account whose
 * master is locked. It loads the account list once, finds each entry's account by KmkId, and sets
 * constraint error 011 for each locked account found.
 */
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算項目：勘定科目マスタロックのチェックを行う前制約
    /// </summary>
    /// <remarks>
    /// BC構築エンジンにより自動作成
    /// </remarks>
    internal sealed class ConstraintKmkLockForBusinessAnalysisExpression
        : IBusinessConstraint
    {
        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            // The list holds only accounts with the company's default attribute pattern, so an
            // entry whose account falls outside it is not found here.
            context.RetrieveKmk();

            BEBusinessAnalysisItem target = context.Target as BEBusinessAnalysisItem;

            target.BusinessAnalysisItemEntryList.ForEach(
                delegate(BEBusinessAnalysisItemEntry itemEntry)
                {

                    BEKmk kmk = context.KmkList.Find(
                        delegate(BEKmk kmkBase)
                        {
                            return kmkBase.Id == itemEntry.KmkId;
                        });

                    // An entry whose KmkId matches no loaded account is passed over without error.
                    if (kmk == null) { return; }

                    if (kmk.KmkLockType == MasterLockType.Locked)
                    {
                        methodContext.SetConstraintError("011"
                            , ErrorMessageConstraint.GetMasterLockMessage2("経営分析計算項目", "勘定科目", "登録"));
                        // This return only ends the delegate for the current entry, so the
                        // remaining entries are still checked and each locked account sets the
                        // error again.
                        return;
                    }
                });
        }
    }
}
