/*
 * Builds the constraint checks and the search condition for the journal allocation search (内訳検索).
 * SatisfiesConstraints puts two constraints, the condition spec and an input-program check bound
 * to 内訳検索, into a list and passes it to the inherited CheckConstraints, returning that result as
 * TResult. AdjustCondition takes the caller's condition, or makes one when none is given, and has
 * its From/To adjusted before returning it.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Key;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳の内訳検索の処理をまとめたコンテキスト。
    /// </summary>
    internal class BCJournalMethodContextFindAllocation : BCJournalMethodContextSearchResult
    {
        #region "コンストラクタ"

        #region 基底クラスのコンストラクタと同じものを定義しています

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindAllocation() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindAllocation(BusinessResult result) : base(result) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindAllocation(BusinessResult result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion

        #endregion

        #region "オーバーライドメンバ関数"

        /// <summary>
        /// 制約条件充足
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // A fresh list is built on every call, so no constraint carries over between calls.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionSpec());
            // The input-program check uses 内訳検索, the same class AdjustCondition assigns to a
            // condition it creates for a null argument.
            constraints.Add(new ExceptionConstraintInputProgram(InputProgramClass.内訳検索));
            return CheckConstraints<TResult>(constraints);
        }

        #endregion

        #region "メンバー関数"

        public BEInputSlipCondition AdjustCondition(BEInputSlipCondition beInputSlipCondition)
        {
            // A null argument is replaced by a new condition preset to 内訳検索; a non-null argument
            // keeps whatever InputProgramClass it already carries.
            BEInputSlipCondition condition = beInputSlipCondition ?? new BEInputSlipCondition { InputProgramClass = InputProgramClass.内訳検索 };

            //Fromを下限値ノーマライズ Toを上限値ノーマライズ
            condition.AdjastFromTo();

            // When a condition was passed in, the returned object is that same instance, not a
            // copy.
            return condition;
        }

        #endregion
    }
}
