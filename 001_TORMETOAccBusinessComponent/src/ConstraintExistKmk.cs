/*
 * Checks that every account referenced by a Combine or ExpandHojo trial balance edit item still
 * exists among the accounts loaded for the header's pattern, on any operation except Delete. Check
 * first validates the context and target types. It then loads the header through Retrieve and the
 * accounts through RetrieveKmk, and builds a set of account IDs. The set goes to one of two
 * helpers chosen by the display item type. A false result records error 007 on the context with
 * SetConstraintError instead of throwing.
 */
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 参照先に指定がある科目の存在チェックを行います。
    /// </summary>
    internal sealed class ConstraintExistKmk : IBusinessConstraint
    {
        /// <summary>
        /// Set at construction; only Delete changes what Check does.
        /// </summary>
        private OperationType m_OperationType;

        /// <summary>
        /// 参照先に指定がある科目の存在チェック制約クラスのコンストラクタ
        /// </summary>
        /// <param name="operationType">処理タイプ</param>
        internal ConstraintExistKmk(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        /// <summary>
        /// 参照先に指定がある科目の存在をチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <exception cref="TormetoBCException">メソッドコンテキスト</exception>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Both casts are tested and throw an argument exception on mismatch, so the rest of
            // the method can rely on a trial balance pattern context and an edit item target.
            var trialBalanceMethodContext = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;

            if (trialBalanceMethodContext == null)
            {
                throw AccExceptionFactory.CreateArgumentException("context");
            }

            var trialBalanceEditItem = trialBalanceMethodContext.Target as BETrialBalanceEditItem;

            if (trialBalanceEditItem == null)
            {
                throw AccExceptionFactory.CreateArgumentException("target");
            }

            // On Delete no reference check is made.
            if (this.m_OperationType == OperationType.Delete)
            {
                return;
            }

            // 出力区分で処理を分岐
            if (trialBalanceEditItem.DisplayItemType != DisplayItemType.Combine &&
                trialBalanceEditItem.DisplayItemType != DisplayItemType.ExpandHojo)
            {
                return;
            }

            // Retrieve loads the header for TargetId into Source. A false result throws, because
            // Source is cast to the header on the next step and its Pattern chooses which accounts
            // are loaded.
            if (!trialBalanceMethodContext.Retrieve(trialBalanceMethodContext.TargetId, false))
            {
                throw AccExceptionFactory.CreateInvalidOperationException("試算表ヘッダーID");
            }

            // When RetrieveKmk returns false, the method returns with no error recorded.
            if (!trialBalanceMethodContext.RetrieveKmk(((BETrialBalanceHeader)trialBalanceMethodContext.Source).Pattern))
            {
                return;
            }

            // ID一覧
            var kmkIdHashSet = new HashSet<int>(trialBalanceMethodContext.KmkList.Select(kmk => kmk.Id));

            // 存在チェック結果
            bool existCheckResult = false;

            // The default branch cannot be reached while the filter above admits only these two
            // types. It throws if another type is admitted there without a matching case here.
            switch (trialBalanceEditItem.DisplayItemType)
            {
                case DisplayItemType.Combine:
                    existCheckResult = this.ExistsCombineKmk(kmkIdHashSet, trialBalanceEditItem);
                    break;

                case DisplayItemType.ExpandHojo:
                    existCheckResult = this.ExistsExpandKmk(kmkIdHashSet, trialBalanceEditItem);
                    break;

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
            }

            // The failure is recorded on the context rather than thrown, so Check still returns
            // normally.
            if (!existCheckResult)
            {
                // 「すでに他のユーザーによって削除された<勘定科目>情報を参照しています。削除してください」
                trialBalanceMethodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(trialBalanceMethodContext.MasterName, "勘定科目"));
            }
        }

        /// <summary>
        /// "合算"情報の科目が存在するか？
        /// </summary>
        /// <param name="kmkIdHashSet">ID一覧</param>
        /// <param name="trialBalanceEditItem">試算表編集情報</param>
        /// <returns>存在結果</returns>
        private bool ExistsCombineKmk(HashSet<int> kmkIdHashSet, BETrialBalanceEditItem trialBalanceEditItem)
        {
            // The destination account and every source account must be in the set. For example,
            // destination 10 with sources [11, 12] against the set {10, 11} fails on 12. An empty
            // source list passes as long as the destination exists.
            if (!kmkIdHashSet.Contains(trialBalanceEditItem.CombineForKmkId))
            {
                return false;
            }

            if (trialBalanceEditItem.CombineFromKmkIdList.Exists(combineFromKmkId => !kmkIdHashSet.Contains(combineFromKmkId)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 補助展開科目が存在するか？
        /// </summary>
        /// <param name="kmkIdHashSet">ID一覧</param>
        /// <param name="trialBalanceEditItem">試算表編集情報</param>
        /// <returns>存在結果</returns>
        private bool ExistsExpandKmk(HashSet<int> kmkIdHashSet, BETrialBalanceEditItem trialBalanceEditItem)
        {
            // Only the single expand account is looked up.
            if (kmkIdHashSet.Contains(trialBalanceEditItem.ExpandKmkId))
            {
                return true;
            }

            return false;
        }
    }
}
