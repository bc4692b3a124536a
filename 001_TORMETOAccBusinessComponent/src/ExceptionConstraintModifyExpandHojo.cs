/*
 * On Modify only, refuses any edit item whose display type is ExpandHojo by throwing a
 * warning-level TormetoBCException. It first confirms that the context is a trial balance pattern
 * context and the target an edit item, throwing argument exceptions otherwise. Add and Delete
 * return before any of these tests.
 */
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表編集情報の出力区分が[補助展開]の場合、更新出来ない制約クラス
    /// </summary>
    internal sealed class ExceptionConstraintModifyExpandHojo : IBusinessConstraint
    {
        /// <summary>
        /// Set at construction; anything other than Modify makes Check return at once.
        /// </summary>
        private OperationType m_OperationType;

        /// <summary>
        /// 試算表編集情報の出力区分が[補助展開]の場合、更新出来ない制約クラスのコンストラクタ
        /// </summary>
        /// <param name="operationType">処理タイプ</param>
        internal ExceptionConstraintModifyExpandHojo(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        /// <summary>
        /// 出力区分が[補助展開]のチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <exception cref="TormetoBCException">PCA業務コンポーネント例外</exception>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            if (this.m_OperationType != OperationType.Modify)
            {
                return;
            }

            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            // The type test throws before context is used, so the later Target access can rely on
            // a successful cast.
            if (!(methodContext is BCTrialBalancePatternMethodContext))
            {
                throw AccExceptionFactory.CreateArgumentException("試算表パターンの実行コンテキスト");
            }

            var target = context.Target as BETrialBalanceEditItem;
            if (target == null)
            {
                throw AccExceptionFactory.CreateArgumentException("試算表編集情報");
            }

            // Only the incoming item's type is examined; the stored item is not loaded here.
            if (target.DisplayItemType == DisplayItemType.ExpandHojo)
            {
                throw new TormetoBCException("更新時は [補助展開] 情報を変更できません。", EventLogEntryType.Warning);
            }
        }
    }
}
