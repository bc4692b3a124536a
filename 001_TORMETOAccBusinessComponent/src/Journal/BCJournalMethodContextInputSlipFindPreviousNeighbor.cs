/*
 * Checks the search conditions for finding the previous neighboring slip by passing a fixed list
 * of constraints to the base class's CheckConstraints. Beyond that override, the class adds only
 * constructors, which forward the result and an optional master container to
 * BCJournalMethodContextInputSlipPrevious.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent.Journal.Finders;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.Validations;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;


namespace TORMETO.Acc.BusinessComponent.Journal
{
    internal class BCJournalMethodContextInputSlipFindPreviousNeighbor : BCJournalMethodContextInputSlipPrevious
    {
        /// <summary>引数なしのデフォルトコンストラクタ</summary>
        public BCJournalMethodContextInputSlipFindPreviousNeighbor()
        {
        }

        /// <summary>入力伝票のメソッド仲介クラスコンストラクタ</summary>
        /// <param name="result">BusinessResult。結果クラスを生成して引き渡す必要あり</param>
        public BCJournalMethodContextInputSlipFindPreviousNeighbor(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>入力伝票のメソッド仲介クラスコンストラクタ</summary>
        /// <param name="result">BusinessResult。結果クラスを生成して引き渡す必要あり</param>
        /// <param name="masterContainer">伝票起票処理系で使われるマスター系の情報を格納するコンテナクラス</param>
        public BCJournalMethodContextInputSlipFindPreviousNeighbor(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 検索条件およびデータ取得条件の制約を確認
        /// </summary>
        /// <returns>確認結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        { 
            //検索条件がNullでなく，検索条件の型が適正であるかを確認
            List<IBusinessConstraint> cons = new List<IBusinessConstraint>();
            // The two condition constraints come first, ahead of the previous-data-area
            // constraints that follow.
            cons.Add(new ExceptionConstraintConditionNotNull());
            cons.Add(new ExceptionConstraintConditionSpec());
            // This constraint is the only one built with an argument, CheckType.None, and the
            // remaining entries take none.
            cons.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
            // After the existence check come the previous data area's status and version, then the
            // chain id, company term and area user constraints, in that order.
            cons.Add(new ConstraintPastDataAreaStatus());
            cons.Add(new ConstraintPastDataAreaVersion());
            cons.Add(new ConstraintDifferenceChainId());
            cons.Add(new ConstraintChainPreviousCompTerm());
            cons.Add(new ConstraintPreviousAreaUser());
            return base.CheckConstraints<TResult>(cons);
        }
    }
}
