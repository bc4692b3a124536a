/*
 * Looks up the latest detail ids for the account entries named in a received journal log condition
 * and returns them as MLAccountInfo items. The base class first runs the two yielded constraints:
 * a null check on the condition and a spec check on its content. ExecuteBusinessMethod then passes
 * the typed condition straight to the data-access SelectLatestDetailId call.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalLog {
    // FindLatestDetailIdMethodContextの実装を行うクラス
    partial class FindLatestDetailIdMethodContext : MethodContextBase<BusinessEntityResult<IEnumerable<MLAccountInfo>>> {

        public override string EntityName {
            get { return "受入仕訳ログ"; }
        }

        /// <summary>
        /// Hides the base Condition behind a typed view. The cast holds because the constructor
        /// stores only a BEReceivedJournalLogCondition.
        /// </summary>
        public new BEReceivedJournalLogCondition Condition {
            get { return (BEReceivedJournalLogCondition)base.Condition; }
        }

        public FindLatestDetailIdMethodContext(string methodCode, BEReceivedJournalLogCondition condition)
            : base(methodCode) {
            base.Condition = condition;
        }

        // この照会処理に対する制約条件を定義する
        // 制約条件の違反が発生した場合にどのように対処するかはスーパークラスに定義されている。
        protected override IEnumerable<IBusinessConstraint> Constraints {
            get {
                yield return new ExceptionConstraintConditionNotNull();
                yield return new ExceptionConstraint不正業務エンティティ受入仕訳ログ検索条件();
            }
        }

        // 業務処理を実行して、照会方法の結果情報を返す
        protected override BusinessEntityResult<IEnumerable<MLAccountInfo>> ExecuteBusinessMethod() {
            BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalLog().SelectLatestDetailId(Condition);
            return BusinessResult;
        }
    }

    // FindLatestDetailIdMethodContextの実装を行うクラス
    partial class FindLatestDetailIdMethodContext {
        private class ExceptionConstraint不正業務エンティティ受入仕訳ログ検索条件 : ExceptionBusinessConstraintBase<FindLatestDetailIdMethodContext> {
            protected override string ErrorMessage {
                get { return ErrorMessageException.GetSpecMessage("条件指示"); }
            }

            /// <summary>
            /// A null condition passes here and is left to the not-null constraint yielded before
            /// it. Otherwise the condition must pass Validate and carry a non-null
            /// AccountInfoCollection.
            /// </summary>
            protected override bool SafeConstraint(FindLatestDetailIdMethodContext methodContext) {
                return (methodContext.Condition == null)
                    || (methodContext.Condition.Validate() && methodContext.Condition.AccountInfoCollection != null);
            }
        }
    }

}
