/*
 * Builds the method context for deleting an input slip. RetrieveMaster reloads the masters the
 * slip needs. SatisfiesConstraints runs only the two master-completeness checks, without the
 * slip-content checks that the create and modify contexts add.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票削除メソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipErase : BCJournalMethodContextInputSlipBase
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipErase()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipErase(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipErase(BusinessResult result, JournalMasterContainer masterContainer)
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
            // Null when Target is not a BEInputSlip; the tax class and kmk retrievals then receive
            // that null.
            var target = this.Target as BEInputSlip;
            // Stops at the first failing retrieval because || short-circuits. The order differs
            // from create and modify: RetrieveZeiAndShokuchi runs before the fund-trade lists, and
            // neither RetrieveHojo nor RetrieveCommonBu is called. Each fund-trade list is loaded
            // only while it is still null.
            if (!this.RetrieveXComp()
                || !this.RetrieveAreaUser()
                || !this.RetrieveLogOnAreaUser(true)
                || !this.RetrieveTaxClass(target)
                || !this.RetrieveKmk(target)
                || !this.RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi)
                || (this.CFFundTradeKmkList == null && !this.RetrieveCFFundTradeKmk())
                || (this.FNFundTradeKmkList == null && !this.RetrieveFNFundTradeKmk())
                )
            {
                return false;
            }

            return true;
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// 業務制約満足チェック(入力伝票削除)
        /// </summary>
        /// <typeparam name="TResult">業務結果</typeparam>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // The list always holds exactly these two constraints, with no ProgramId switch as in
            // the create context.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

            // マスタ不備チェック
            constraints.Add(new ExceptionConstraintNotNull());
            // マスタ不備チェック（特殊コード）
            constraints.Add(new ExceptionConstraintSpec());
            
            return CheckConstraints<TResult>(constraints);
        }

        #endregion
    }
}
