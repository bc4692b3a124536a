/*
 * Prepares the creation of a batch of input slips through the base class's helpers. The caller
 * sets Targets to the slips to process. SatisfiesCollectionConstraints checks the list as a whole,
 * and SatisfiesConstraints checks against a fixed set of slip rules. LoadMasters then calls the
 * base class's retrieval methods one after another. Both checks go through the base class's
 * CheckConstraint and CheckConstraints, and LoadMasters reports failure by returning false rather
 * than throwing.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Expression.V3;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>入力伝票作成（法人）伝票向きChild</summary>
    internal class BCJournalMethodContextInputSlipCreateHsJournal : 
        BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip>
    {
        /// <summary>引数なしコンストラクタ</summary>
        public BCJournalMethodContextInputSlipCreateHsJournal()
        {
        }

        /// <summary>入力伝票結果クラスつきコンストラクタ</summary>
        /// <param name="result"></param>
        public BCJournalMethodContextInputSlipCreateHsJournal(BEInputSlipResultList result)
            : base(result)
        {
        }

        /// <summary>入力伝票結果クラス、伝票系Masterを格納するコンテナつきコンストラクタ</summary>
        /// <param name="result"></param>
        /// <param name="masterContainer"></param>
        public BCJournalMethodContextInputSlipCreateHsJournal(BEInputSlipResultList result, JournalMasterContainer masterContainer)
            : base(result,masterContainer)
        {
        }

        /// <summary>処理内容を適用する伝票リスト</summary>
        public List<BEInputSlip> Targets { get; set; }

        /// <summary>伝票リストの制約を確認</summary>
        /// <returns>確認結果</returns>
        public BEInputSlipResultList SatisfiesCollectionConstraints()
        {
            // Only a not-null check on the collection is applied here, and the result type is
            // fixed to BEInputSlipResultList, unlike the generic SatisfiesConstraints below.
            return base.CheckConstraint<BEInputSlipResultList>(
                new ExceptionConstraintCollectionNotNull<BEInputSlip>());
        }

        /// <summary>伝票の登録における制約を確認</summary>
        /// <returns>確認結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // A new list is built on each call, and the constraints reach CheckConstraints in the
            // order they are added, so inserting or removing one changes the sequence it receives.
            List<IBusinessConstraint> cons = new List<IBusinessConstraint>();
            cons.Add(new ExceptionConstraintNotNull());
            cons.Add(new ExceptionConstraintSpec());
            cons.Add(new ExceptionConstraintNotSetJournalNumber());
            cons.Add(new ExceptionConstraintInputProgramClassForSlip());
            cons.Add(new ExceptionConstraintJournalClass());
            // The set, not-set and reserved input-module-name constraints are three separate
            // entries added next to each other, and each is handed over on its own.
            cons.Add(new ExceptionConstraintSetInputModuleName());
            cons.Add(new ExceptionConstraintNotSetInputModuleName());
            cons.Add(new ExceptionConstraintReservedInputModuleName());
            // The journal-data constraints close the list and follow every slip and module-name
            // constraint above.
            cons.Add(new ExceptionConstraintNoJournalData());
            cons.Add(new ExceptionConstraintTooJournalData());
            cons.Add(new ExceptionConstraintNotSameSummary());
            return base.CheckConstraints<TResult>(cons);
        }

        /// <summary>仕訳入力に必要なマスター類を読み込み</summary>
        /// <returns>処理結果(Trueで成功/Falseで失敗)</returns>
        public bool LoadMasters()
        {
            //会社情報の読み込み
            if (!RetrieveXComp())
                return false;
            //領域ユーザーの読み込み
            if (!RetrieveAreaUser())
                return false;
            //ログオン中の領域ユーザーの読み込み
            if (!RetrieveLogOnAreaUser(true))
                return false;
            //科目データの読み込み
            if (!RetrieveKmk(Targets))
                return false;
            //補助データの読み込み
            if (!RetrieveHojo(Targets))
                return false;
            //課税区分データの読み込み
            if (!RetrieveTaxClass(Targets))
                return false;
            //食違い科目を取得
            if (!RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi))
                return false;
            //CF修正対象科目コードを取得
            if (!RetrieveCFFundTradeKmk())
                return false;
            //FN修正対象科目コードを取得
            if (!RetrieveFNFundTradeKmk())
                return false;
            //共通部門の取得
            if (!RetrieveCommonBu())
                return false;
            //マスターロック情報の取得
            if (!RetrieveMasterLocks())
                return false;

            // Reached only when every retrieval above returned true, because the first false ends
            // the method and skips the later ones, such as RetrieveMasterLocks. RetrieveKmk,
            // RetrieveHojo and RetrieveTaxClass receive whatever Targets holds, so Targets should
            // be assigned before LoadMasters is called.
            return true;
        }
    }

}
