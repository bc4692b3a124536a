/*
 * Searches journals. Every constructor fixes the business result as a list of journals.
 * CreateFindCoreCondition turns a set of confirmed header ids, plus any sort order from an
 * input-slip condition, into a header condition. ExecSelect runs that condition through the data
 * access factory and is virtual, so subclasses can change the query without changing how the
 * condition is built. The only constraint checked is the condition spec.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳検索コンテキスト
    /// </summary>
    class BCJournalMethodContextJournalFind : BCJournalMethodContextJournalBase
    {
        #region コンストラクタ

        /// <summary>
        /// Conditionがある場合に使用する
        /// </summary>
        public BCJournalMethodContextJournalFind()
            : base(new BusinessEntityResult<List<BEJournal>>())
        {
        }

        /// <summary>
        /// 既存のリザルトがある場合
        /// </summary>
        /// <param name="result">業務結果</param>
        public BCJournalMethodContextJournalFind(BusinessEntityResult<List<BEJournal>> result)
            : base(result)
        {
        }

        /// <summary>
        /// 既存のリザルトがある場合
        /// </summary>
        /// <param name="result">業務結果</param>
        /// <param name="masterContainer">マスタ格納コンテナ</param>
        public BCJournalMethodContextJournalFind(BusinessEntityResult<List<BEJournal>> result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #endregion

        /// <summary>
        /// 業務結果
        /// </summary>
        public BusinessEntityResult<List<BEJournal>> BusinessResult
        {
            get
            {
                // Each constructor here creates or receives a
                // BusinessEntityResult<List<BEJournal>>, and this cast depends on that.
                return (BusinessEntityResult<List<BEJournal>>)base.BusinessResult;
            }
        }

        /// <summary>
        /// 中核検索条件を取得します
        /// </summary>
        /// <param name="journalHeaderIds">確定済ID群</param>
        /// <returns>仕訳ヘッダ条件</returns>
        public BEJournalHeaderCondition CreateFindCoreCondition(IEnumerable<int> journalHeaderIds)
        {
            // The as-cast yields null when Condition is null or of another condition type.
            var inputSlipCondition = base.Condition as BEInputSlipCondition;
            BEJournalHeaderCondition condition = null;

            // A condition is built when either an input-slip condition or an id list is present;
            // with neither, the method returns null. The ids use the In operator, so ids {3, 7}
            // match headers 3 or 7.
            if (inputSlipCondition != null || journalHeaderIds != null)
            {
                condition = new BEJournalHeaderCondition();
                condition.IdCollection.AddRange(journalHeaderIds);
                condition.IdOperator = WhereQueryOperator.In;
            }

            // 並び替え条件を挿入
            if (inputSlipCondition != null)
            {
                // Only an input-slip condition supplies a sort order; a condition built from ids
                // alone gets no OrderBy here.
                condition.OrderBy = inputSlipCondition.OrderBy;
                condition.OrderByDirection = inputSlipCondition.OrderByDirection;
            }

            return condition;
        }

        /// <summary>
        /// 検索を行います
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>検索結果</returns>
        public virtual List<BEJournal> ExecSelect(BEJournalHeaderCondition condition)
        {
            return DAFactory.Instance.CreateDAJournal().SelectJournal(condition, false);
        }

        /// <summary>
        /// 仕訳制約を満たしているか確認します
        /// </summary>
        /// <typeparam name="TResult">戻り値</typeparam>
        /// <returns>制約条件が通過したか</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // Only the condition-spec constraint is checked, unlike the erase context's longer
            // list.
            return base.CheckConstraint<TResult>(new ExceptionConstraintConditionSpec());
        }
    }
}
