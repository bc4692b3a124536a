/*
 * Rejects a slip search whose input-program condition can select a class other than the one given
 * to the constructor. How the check works depends on the operator. Single-value operators compare
 * InputProgramClass directly. In, NotIn and Between scan InputProgramClassCollection for the first
 * entry that differs. Any other operator passes. On failure, the message names the required class,
 * not the class that was found.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    #region コンストレイント クラス: ExceptionConstraintInputProgram

    /// <summary>
    /// 入力プログラム区分と、入力モジュール名に入力された値と、指定した値があっていない場合
    /// 検索を行わないコンストレイント クラスです。
    /// </summary>
    internal sealed class ExceptionConstraintInputProgram : IBusinessConstraint
    {
        #region   フィールド

        private const string ErrorMessage = "伝票の検索条件の入力プログラム区分に [{0}] を指定してください。";

        /// <summary>
        /// The constructor sets this once, and every condition value is compared against it.
        /// </summary>
        private InputProgramClass m_RightInputProgramClass;
        #endregion   フィールド

        #region   初期化処理

        /// <summary>
        /// コンストレイント クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="rigthInputProgramClass">正しい入力プログラム区分。</param>
        internal ExceptionConstraintInputProgram(InputProgramClass rigthInputProgramClass)
        {
            m_RightInputProgramClass = rigthInputProgramClass;
        }


        #endregion   初期化処理

        #region   IBusinessConstraint

        /// <summary>
        /// 検索条件の入力プログラム区分が指定した値であるかのチェックを行います。
        /// </summary>
        /// <param name="methodContext">コンストレイント実行コンテキスト。</param>
        void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
        {
            // 検索条件を取得
            BEInputSlipCondition condition = methodContext.Condition as BEInputSlipCondition;
            if (condition == null)
            {
                // A condition that is not a BEInputSlipCondition is treated as a bad argument, not
                // as a pass.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            bool isCorrect = true;
            InputProgramClass wrongInputProgramClass = InputProgramClass.Slip;

            // Even the ordering and NotEqual operators must carry exactly the required class. For
            // example, NotEqual with the required class passes, while Equal with any other class
            // fails.
            if (condition.InputProgramClassOperator == WhereQueryOperator.Equal
                || condition.InputProgramClassOperator == WhereQueryOperator.GreaterThan
                || condition.InputProgramClassOperator == WhereQueryOperator.GreaterEqual
                || condition.InputProgramClassOperator == WhereQueryOperator.LessThan
                || condition.InputProgramClassOperator == WhereQueryOperator.LessThanOrEqual
                || condition.InputProgramClassOperator == WhereQueryOperator.NotEqual)
            {
                if (condition.InputProgramClass != m_RightInputProgramClass)
                {
                    isCorrect = false;
                    wrongInputProgramClass = condition.InputProgramClass;
                }
            }
            if (isCorrect)
            {
                // This is reached only when the single-value test did not fail.
                if (condition.InputProgramClassOperator == WhereQueryOperator.In
                    || condition.InputProgramClassOperator == WhereQueryOperator.NotIn
                    || condition.InputProgramClassOperator == WhereQueryOperator.Between)
                {
                    // A null or empty collection passes.
                    if (condition.InputProgramClassCollection != null && condition.InputProgramClassCollection.Count > 0)
                    {
                        // Find is used to stop at the first entry that differs from the required
                        // class. Its return value is discarded, and the result travels out through
                        // isCorrect. For example, In {required, X} fails at X.
                        condition.InputProgramClassCollection.Find(delegate(InputProgramClass target)
                        {
                            if (target != m_RightInputProgramClass)
                            {
                                isCorrect = false;
                                wrongInputProgramClass = target;
                                return true;
                            }
                            return false;
                        });
                    }
                }
            }
            if (!isCorrect)
            {
                // エラー
                string inputProgramClass = m_RightInputProgramClass.ToStringEx();
                throw new TormetoBCException(string.Format(ErrorMessage, inputProgramClass));
            }
        }

        #endregion IBusinessConstraint
    }

    #endregion コンストレイント クラス: ExceptionConstraintInputProgram
}
