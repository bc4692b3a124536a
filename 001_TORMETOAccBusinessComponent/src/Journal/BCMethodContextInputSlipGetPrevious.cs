/*
 * Method context for slips that build journals by only reading previous-year data. Its constraint
 * check assembles six previous-year constraints and passes them to CheckConstraints, whose TResult
 * sets the form of the outcome. The current-area, previous-area and previous-area-user retrieval
 * comes from the inherited BCJournalMethodContextInputSlipPrevious.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Query;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 参照のみで仕訳を作成する伝票用でメソッドコンテキストのクラスです。
    /// </summary>
    internal class BCMethodContextInputSlipGetPrevious : BCJournalMethodContextInputSlipPrevious
    {
        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCMethodContextInputSlipGetPrevious()
            : base()
        {
        }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCMethodContextInputSlipGetPrevious(BusinessResult result)
            : base(result)
        {
        }

        public BCMethodContextInputSlipGetPrevious(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// インスタンスの状態が引数で指定した内容を満たしているかをチェックを行います。
        /// </summary>
        /// <typeparam name="TResult">戻り値のジェネリック型。</typeparam>
        /// <returns>指定した内容を満たしている場合は <c>true</c>、それ以外は <c>false</c> を返します。</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // A new list is built on every call, so constraints are not shared between checks.
            // They are added in a fixed order: existence, status, version, company-code chain,
            // term processing and area user.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

            constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));	// 前年度データ領域の存在制約
            constraints.Add(new ConstraintPastDataAreaStatus());					// 前年度データ状態制約
            constraints.Add(new ConstraintPastDataAreaVersion());					// 前年度データバージョン制約
            constraints.Add(new ConstraintDifferenceChainId());						// 前年度のデータ領域の会社コード変更の確認制約
            constraints.Add(new ConstraintChainPreviousCompTerm());					// 前年度決算期処理制約
            constraints.Add(new ConstraintPreviousAreaUser());						// 前年度データ領域利用可能ユーザ制約


            // The result in the caller's TResult form is whatever CheckConstraints makes of this
            // list. This method adds no extra condition and caches nothing.
            return this.CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
