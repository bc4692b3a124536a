/*
 * Builds a journal pattern selector for one source detail type. It finds every transaction-detail
 * key of that type and splits the keys by creator type. It then loads the patterns for the pattern
 * keys and the latest log for each business-process key. The matching key object is attached to
 * each pattern and log before both lists are combined. Any failed lookup stops the process with
 * its error copied into BusinessResult.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector
{
    /// <summary>
    ///     仕訳設定選択 Get用実行コンテキスト
    /// </summary>
    internal class GetMethodContext : MethodContextBase<BusinessEntityResult<BEJournalPatternSelector>>
    {
        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "仕訳設定選択";

        /// <summary>
        ///     条件
        /// </summary>
        public BEJournalPatternSelectorCondition Condition => (BEJournalPatternSelectorCondition) base.Condition;

        /// <summary>
        ///     Get用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="condition">条件</param>
        public GetMethodContext(string methodCode, BEJournalPatternSelectorCondition condition) : base(methodCode)
        {
            // The condition is stored in the base property, and the typed Condition property casts
            // it back.
            base.Condition = condition;
        }

        /// <summary>
        ///     制約リストを取得する。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get { yield return new ExceptionConstraintConditionSpec(); }
        }

        /// <summary>
        ///     業務処理を実行する。
        /// </summary>
        protected override BusinessEntityResult<BEJournalPatternSelector> ExecuteBusinessMethod()
        {
            //keyを全て取得する
            var foundKeys = BCFactory.Instance.CreateBCTransactionDetailKeyInternal().Find_Internal(
                new BETransactionDetailKeyCondition(Condition.SourceDetailType));
            // On error, nothing further is queried.
            if (foundKeys.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(foundKeys);
                return BusinessResult;
            }

            // This Where is deferred, so it is evaluated again for the Select below and for
            // ToDictionary later. Keys of any other creator type are ignored.
            var patternKeys = foundKeys.Target.Where(
                key => key.TransactionDetailKey.CreatorType == KeyCreatorType.EStarNXPattern);

            //受入仕訳設定を取得する
            var patterns = BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Find_Internal(
                new BEReceivedJournalPatternCondition(patternKeys.Select(key => key.Id)));
            if (patterns.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(patterns);
                return BusinessResult;
            }

            // Only keys created by a business process are used to look up logs.
            var logKeys = foundKeys.Target.Where(
                key => key.TransactionDetailKey.CreatorType == KeyCreatorType.BusinessProcess);

            //受入仕訳ログを取得する
            var logs = BCFactory.Instance.CreateBCReceivedJournalLog().FindLatestEachKey_Internal(
                logKeys.Select(key => key.Id));
            // Logs are fetched only after the patterns succeed.
            if (logs.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logs);
                return BusinessResult;
            }

            // ToDictionary throws on a duplicate key Id.
            var patternKeyDict = patternKeys.ToDictionary(key => key.Id);
            var logKeyDict = logKeys.ToDictionary(key => key.Id);

            //パターンと、ログにkeyを紐づける
            patterns.Target.ForEach(pattern => pattern.Key = patternKeyDict[pattern.KeyId]);
            // The indexer throws if a returned log's KeyId is not among logKeys, and the same
            // holds for patterns on the line above.
            logs.Target.ForEach(log => log.Key = logKeyDict[log.KeyId]);

            // Both lists now carry their Key objects.
            BusinessResult.Target = new BEJournalPatternSelector(patterns.Target, logs.Target);

            return BusinessResult;
        }
    }
}
