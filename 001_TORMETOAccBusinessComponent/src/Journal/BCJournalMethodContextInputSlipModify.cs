/*
 * Builds the method context for changing an existing input slip. RetrieveMaster reloads every
 * master the slip refers to. SatisfiesConstraints always applies the full set of master and
 * slip-content constraints. UpdateReserveState comes from the base class, which the create context
 * shares.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票変更メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipModify : BCJournalMethodContextInputSlipWithUpdateReserve
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipModify()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipModify(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipModify(BusinessResult result, JournalMasterContainer masterContainer)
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
            // Null when Target is not a BEInputSlip; the tax class, kmk and hojo retrievals then
            // receive null.
            var target = this.Target as BEInputSlip;
            // Ten retrieval steps joined by short-circuiting ||: the first false ends the chain
            // and the method returns false. Compared with the create context, this chain also
            // calls RetrieveAreaUser. The fund-trade lists are fetched only while null, so a
            // context that already holds them skips those two calls.
            if (!this.RetrieveXComp()
                || !this.RetrieveAreaUser()
                || !this.RetrieveLogOnAreaUser(true)
                || !this.RetrieveTaxClass(target)
                || !this.RetrieveKmk(target)
                || !this.RetrieveHojo(target)
                || (this.CFFundTradeKmkList == null && !this.RetrieveCFFundTradeKmk())
                || (this.FNFundTradeKmkList == null && !this.RetrieveFNFundTradeKmk())
                || !this.RetrieveCommonBu()
                || !this.RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi)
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
            // These are the same eleven constraints, in the same order, that the create context
            // adds. There is no NeedsAllConstraintCheck switch here, so a modify runs them for
            // every ProgramId. The collection initializer fills the list in written order.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>()
            {
                // マスタ不備チェック
                new ExceptionConstraintNotNull(),
                // マスタ不備チェック（特殊コード）
                new ExceptionConstraintSpec(),
                // エラー入力伝票業務区分
                new Constraints.Journal.ExceptionConstraintInputProgramClassForSlip(),
                // エラー入力伝票仕訳区分
                new Constraints.Journal.ExceptionConstraintJournalClass(),
                // 入力元モジュールが設定されている
                new Constraints.Journal.ExceptionConstraintSetInputModuleName(),
                // 入力元モジュールが設定されていない
                new Constraints.Journal.ExceptionConstraintNotSetInputModuleName(),
                // 入力元モジュールが一致しない
                new Constraints.Journal.ExceptionConstraintReservedInputModuleName(),
                // 入力明細が０件
                new Constraints.Journal.ExceptionConstraintNoJournalData(),
                // エラー入力明細データ件数
                new Constraints.Journal.ExceptionConstraintTooJournalData(),
                // エラー不一致摘要
                new Constraints.Journal.ExceptionConstraintNotSameSummary(),
                // エラー入力金額範囲
                new Constraints.Journal.ExceptionConstraintInputMoneyRange(),
            };

            return CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
