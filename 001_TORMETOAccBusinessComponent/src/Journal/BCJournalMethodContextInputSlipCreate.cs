/*
 * Builds the method context used when a new input slip is created. RetrieveMaster reloads the
 * master data the slip refers to. SatisfiesConstraints collects the business constraints for the
 * new slip and hands them to CheckConstraints. NeedsAllConstraintCheck decides whether any
 * constraint is added at all, so the ProgramId value can switch off the whole list.
 * UpdateReserveState is inherited from the base class, which lets a create operation also update a
 * reserve that the slip references.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票新規メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipCreate : BCJournalMethodContextInputSlipWithUpdateReserve
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipCreate()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipCreate(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipCreate(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #region プロパティ

        /// <summary>
        /// 各種制約チェックが必要なのか
        /// </summary>
        public bool NeedsAllConstraintCheck
        {
            get
            {
                // True for every ProgramId except the exact, case-sensitive strings "AFB0" and
                // "AutoReg". A null ProgramId also yields true, because null differs from both
                // strings.
                return (this.ProgramId != "AFB0")
                    && (this.ProgramId != "AutoReg");
            }
        }

        #endregion

        #region 業務メソッドからの呼出を想定したマスタ再取得メソッド

        /// <summary>
        /// マスタを再取得します。
        /// </summary>
        /// <returns>取得できた場合True</returns>
        public bool RetrieveMaster()
        {
            // The as cast yields null instead of throwing when Target is not a BEInputSlip. That
            // null is then what the tax class, kmk and hojo retrievals below receive.
            var target = this.Target as BEInputSlip;
            // The || chain short-circuits, so retrieval stops at the first step that returns false
            // and later masters stay unloaded. The two fund-trade lists are fetched only while
            // they are still null, so lists the context already holds are reused. Unlike the
            // modify context, this chain does not call RetrieveAreaUser.
            if (!this.RetrieveXComp()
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
            // When NeedsAllConstraintCheck is false, this list stays empty and CheckConstraints is
            // given zero constraints. When it is true, it receives the eleven entries in the order
            // they are added below.
            var constraints = new List<IBusinessConstraint>();

            // マスタ不備チェックをするかどうか
            if (this.NeedsAllConstraintCheck)
            {
                // マスタ不備チェック
                constraints.Add(new ExceptionConstraintNotNull());
                // マスタ不備チェック（特殊コード）
                constraints.Add(new ExceptionConstraintSpec());

                // エラー入力伝票業務区分
                constraints.Add(new Constraints.Journal.ExceptionConstraintInputProgramClassForSlip());
                // エラー入力伝票仕訳区分
                constraints.Add(new Constraints.Journal.ExceptionConstraintJournalClass());
                // 入力元モジュールが設定されている
                constraints.Add(new Constraints.Journal.ExceptionConstraintSetInputModuleName());
                // 入力元モジュールが設定されていない
                constraints.Add(new Constraints.Journal.ExceptionConstraintNotSetInputModuleName());
                // 入力元モジュールが一致しない
                constraints.Add(new Constraints.Journal.ExceptionConstraintReservedInputModuleName());
                // 入力明細が０件
                constraints.Add(new Constraints.Journal.ExceptionConstraintNoJournalData());
                // エラー入力明細データ件数
                constraints.Add(new Constraints.Journal.ExceptionConstraintTooJournalData());
                // エラー不一致摘要
                constraints.Add(new Constraints.Journal.ExceptionConstraintNotSameSummary());
                // エラー入力金額範囲
                constraints.Add(new Constraints.Journal.ExceptionConstraintInputMoneyRange());
            }

            return CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
