/*
 * Builds the method context for the neighbor-slip search. It loads the same three masters as the
 * plain search context. It differs in SatisfiesConstraints, which puts a not-null check on the
 * search condition ahead of the special-code check.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票検索メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipFindNeighbor : BCJournalMethodContextInputSlipBase
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipFindNeighbor()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipFindNeighbor(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipFindNeighbor(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region 業務メソッドからの呼出を想定したマスタ再取得メソッド

        /// <summary>
        /// マスタを再取得します。
        /// </summary>
        /// <returns>取得できた場合True</returns>
        public bool RetrieveMaster()
        {
            // Returns false at the first failing retrieval; later ones are skipped by the
            // short-circuiting ||. Target is not read here.
            if (!this.RetrieveXComp()
                || !this.RetrieveAreaUser()
                || !this.RetrieveLogOnAreaUser(true)
                )
            {
                return false;
            }

            return true;
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// 業務制約満足チェック
        /// </summary>
        /// <typeparam name="TResult">業務結果</typeparam>
        /// <returns>業務結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // The list holds the not-null condition check first and the special-code check second.
            // The plain search context passes only the second one, through CheckConstraint.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionNotNull());
            constraints.Add(new ExceptionConstraintConditionSpec());
            // TResult is chosen by the caller and is what CheckConstraints returns for these two
            // entries.
            return CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
