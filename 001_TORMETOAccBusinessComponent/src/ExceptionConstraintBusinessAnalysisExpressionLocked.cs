/*
 * Throws before processing unless the caller holds the exclusive lock named
 * "BusinessAnalysisExpression". One lock query is made for each entry in Targets. An empty list
 * makes no query and throws nothing.
 */
using System.Diagnostics;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算式：排他処理チェックを行うための例外制約クラス
    /// </summary>
    internal sealed class ExceptionConstraintBusinessAnalysisExpressionLocked
        : IBusinessConstraint
    {

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            BEExclusiveRecord record = new BEExclusiveRecord();
            // This name matches LockName of BCBusinessAnalysisExpressionMethodContext.
            record.Name = "BusinessAnalysisExpression";

            context.Targets.ForEach(
                delegate(BEBusinessAnalysisExpression target)
                {
                    record.TargetId = context.TargetId;

                    // ロック（排他）テーブルでロック情報をチェック
                    BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(record, false);

                    // ロックされていれば処理続行
                    if (result.Status == BusinessStatus.Completed && result.BusinessValue)
                        return;

                    // Any other outcome, including an error status from the lock query, ends the
                    // whole check with a warning-level exception instead of a constraint error.
                    throw new TormetoBCException(ErrorMessageException.GetNotLocked,
                                              EventLogEntryType.Warning);

                });
        }
    }
}
