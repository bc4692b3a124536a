/*
 * Builds the method context for looking up an input slip in a previous-year data area. It adds no
 * master retrieval of its own. It overrides SatisfiesConstraints with a seven-entry list covering
 * the search condition, the existence, status and version of the previous-year area, chain
 * consistency, and area access. All seven entries are passed to CheckConstraints together.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票参照メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipFindPrevious : BCJournalMethodContextInputSlipPrevious
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipFindPrevious()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipFindPrevious(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipFindPrevious(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region オーバーライド

        /// <summary>
        /// 業務制約満足チェック
        /// </summary>
        /// <typeparam name="TResult">業務結果</typeparam>
        /// <returns>業務結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // Seven constraints are added in a fixed order, from the search condition check first
            // to the access check last. The existence check is constructed with CheckType.None
            // rather than another CheckType value.
            var constraints =new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionSpec());// 検索条件特殊エラーチェック
            constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None)); // 過年度エリアの存在チェック
            constraints.Add(new ConstraintPastDataAreaStatus()); // 過年度エリアステータスチェック
            constraints.Add(new ConstraintPastDataAreaVersion()); // 過年度エリアバージョンチェック
            constraints.Add(new ConstraintDifferenceChainId()); // 連鎖IDの相違チェック
            constraints.Add(new ConstraintChainPreviousCompTerm()); // 過年度会社情報の連鎖チェック
            constraints.Add(new ConstraintPreviousAreaUser()); // データエリアアクセス権限チェック
            // No ProgramId switch applies, so all seven constraints are always handed to
            // CheckConstraints.
            return CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
