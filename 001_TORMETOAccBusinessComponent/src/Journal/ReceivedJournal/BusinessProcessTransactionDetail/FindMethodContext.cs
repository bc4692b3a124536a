/*
 * Runs a transaction-detail search as a business method. The API accessor and search condition are
 * given at construction, and the constraints check them before execution. ExecuteBusinessMethod
 * branches on PeriodDate. Without a date, the received-journal log supplies the latest detail ID
 * and that one detail is fetched. With a date, details are fetched by accounts and date, then log
 * entries are searched by the IDs of those details. An Error status from any step is passed to
 * SetAccConstraintError, and the branch returns BusinessResult without setting Target.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessTransactionDetail
{
    /// <summary>
    /// 明細全件取得のコンテキスト
    /// </summary>
    internal class FindMethodContext : MethodContextBase<BusinessEntityResult<BETransactionDetails>>
    {
        /// <summary>
        /// 外部ＡＰＩアクセサ
        /// </summary>
        private readonly IExternalApiAccessor m_Accessor;

        /// <summary>
        /// エンティティ名を返します（エラーメッセージ用）
        /// </summary>
        public override string EntityName
        {
            get { return "取引明細"; }
        }

        /// <summary>
        /// 検索条件を取得する
        /// </summary>
        public BETransactionDetailsCondition Condition
        {
            // The cast relies on the constructor having stored a BETransactionDetailsCondition in
            // base.Condition.
            get { return (BETransactionDetailsCondition)base.Condition; }
        }

        /// <summary>
        /// メソッドコンテキストを構築します
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        public FindMethodContext(string methodCode, IExternalApiAccessor accessor, BETransactionDetailsCondition condition)
            : base(methodCode)
        {
            m_Accessor = accessor;
            // Kept on the base class, and the typed Condition property reads it back from there.
            base.Condition = condition;
        }

        /// <summary>
        /// An iterator yields these in order: the accessor check comes before the condition-spec
        /// check.
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                yield return new ExceptionConstraintNullパラメータ接続情報(m_Accessor);
                yield return new ExceptionConstraintConditionSpec();
            }
        }

        /// <summary>
        /// ビジネスメソッド正常実行部を実装します。
        /// </summary>
        /// <returns>ビジネスメソッド実行結果</returns>
        protected override BusinessEntityResult<BETransactionDetails> ExecuteBusinessMethod()
        {
            // 日付指定無の場合
            if ((object)Condition.PeriodDate == null)
            {
                // PeriodDate is compared to null as an object, so the check is a reference test
                // and any == defined on its type is not used.
                return SelectDetailsLaterProcessed(m_Accessor, Condition);
            }

            // 日付指定有
            return SelectDetailsByDate(m_Accessor, Condition);
        }

        //　最後に処理した明細IDを取得する
        private BusinessEntityResult<BETransactionDetails> SelectDetailsLaterProcessed(IExternalApiAccessor accessor, BETransactionDetailsCondition condition)
        {
            // 主キー推測処理
            var idResult = BCFactory.Instance.CreateBCReceivedJournalLog()
                .FindLatestDetailId_Internal(new BEReceivedJournalLogCondition(condition.MLAccountInfos));
            // Only Error stops here; any other status lets the found ID flow into the
            // detail lookup below.
            if (idResult.Status == BusinessStatus.Error)
            {
                // The log step's Error result is handed on unchanged, and the detail lookup never
                // runs.
                this.SetAccConstraintError(idResult);
                return BusinessResult;
            }

            // 明細取得
            var detailResult = BCFactory.Instance.CreateBCTransactionDetailInternal()
                .Find_Internal(accessor, new BETransactionDetailCondition(idResult.Target));
            // This lookup is keyed only by the single ID that the log returned.
            if (detailResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(detailResult);
                return BusinessResult;
            }

            // Only the fetched detail is wrapped here; unlike the dated branch, no log data is
            // attached.
            BusinessResult.Target = new BETransactionDetails(detailResult.Target);
            return BusinessResult;
        }

        // 日付指定有
        private BusinessEntityResult<BETransactionDetails> SelectDetailsByDate(
            IExternalApiAccessor accessor,
            BETransactionDetailsCondition condition)
        {
            // 明細検索
            var detailResult = BCFactory.Instance.CreateBCTransactionDetailInternal()
                .Find_Internal(accessor, new BETransactionDetailCondition(condition.MLAccountInfos, condition.PeriodDate));
            // If the detail search fails, the log search is skipped.
            if (detailResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(detailResult);
                return BusinessResult;
            }

            // ログ検索
            var logResult = BCFactory.Instance.CreateBCReceivedJournalLog()
                .Find_Internal(new BEReceivedJournalLogCondition(
                    detailResult.Target.Select(detail => detail.Id)));
            // The log condition holds a lazy Select over every returned detail's Id, so an empty
            // detail list gives an empty ID sequence.
            if (logResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logResult);
                return BusinessResult;
            }

            // Combines the dated details with the log entries found for their IDs into one result.
            BusinessResult.Target = new BETransactionDetails(detailResult.Target, logResult.Target);
            return BusinessResult;
        }
    }
}
