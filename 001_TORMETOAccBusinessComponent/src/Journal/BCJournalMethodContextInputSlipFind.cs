/*
 * Builds the method context for searching input slips. RetrieveMaster loads three masters: XComp,
 * the area user and the logged-on area user. SatisfiesConstraints checks the search condition with
 * a single constraint instead of a list.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票検索メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipFind : BCJournalMethodContextInputSlipBase
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipFind()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipFind(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipFind(BusinessResult result, JournalMasterContainer masterContainer)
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
            // Short-circuits: if RetrieveXComp fails, neither area-user retrieval runs and the
            // method returns false. It loads none of the slip-based masters, so it reads nothing
            // from Target.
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
            // Passes one constraint through CheckConstraint rather than building a list. Unlike
            // the neighbor search context, there is no ExceptionConstraintConditionNotNull entry,
            // so only ExceptionConstraintConditionSpec is evaluated.
            return CheckConstraint<TResult>(new ExceptionConstraintConditionSpec());
        }

        #endregion
    }
}
