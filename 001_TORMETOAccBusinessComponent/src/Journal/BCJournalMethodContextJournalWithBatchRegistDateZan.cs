/*
 * Abstract base for journal contexts that register daily balance (日計管理) rows in a batch.
 * BatchRegistDateZan first loads the subject and tax-subject masters, then builds domestic rows
 * and afterwards foreign-currency rows from the journals, and passes each non-empty list to its
 * internal business component. The first failure ends the run and BusinessResult is returned. For
 * each journal, state 確定 selects the normal creator and any other state selects the reverse
 * creator.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent.Key;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳系の バッチ登録による日計算生成 の処理をまとめたコンテキスト。
    /// </summary>
    internal abstract class BCJournalMethodContextJournalWithBatchRegistDateZan : BCJournalMethodContextJournalBase
    {
        #region "コンストラクタ"

        #region 基底クラスのコンストラクタと同じものを定義しています

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextJournalWithBatchRegistDateZan() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextJournalWithBatchRegistDateZan(BusinessResult result) : base(result) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextJournalWithBatchRegistDateZan(BusinessResult result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion

        #endregion

        #region "メンバー関数"

        /// <summary>
        /// 日計管理を生成する仕訳か
        /// </summary>
        /// <param name="beJournal"></param>
        /// <returns></returns>
        public bool IsOccuresDateZanRegist(BEJournal beJournal)
        {
            // 確定以外は日計管理の登録はスルーする
            return beJournal.JournalHeader.State == JournalState.確定;
        }

        /// <summary>
        /// 日計管理を作成する
        /// </summary>
        /// <param name="beJournalCollection"></param>
        /// <returns></returns>
        public List<BEDateZan> CreateDateZanList(IEnumerable<BEJournal> beJournalCollection)
        {
            // A null collection yields an empty list instead of throwing, and BatchRegistDateZan
            // then registers nothing for it.
            if (beJournalCollection == null)
            {
                return new List<BEDateZan>();
            }

            // Rows are summarized per journal by SummarizeDateZan before flattening, so rows of
            // different journals are not merged; two journals give two separately summarized lists
            // joined in order. A null element throws when its JournalHeader is read, and
            // KmkDictionary is read here, which BatchRegistDateZan reaches only after master
            // retrieval succeeds.
            return beJournalCollection.SelectMany
            (
                beJournal => (IsOccuresDateZanRegist(beJournal)
                              ? DateZanCreator.CreateDateZanList(beJournal, KmkDictionary)
                              : DateZanCreator.CreateReverseDateZanList(beJournal, KmkDictionary)).SummarizeDateZan()
            )
            .ToList();
        }

        /// <summary>
        /// 日計管理(外貨)を作成する
        /// </summary>
        /// <param name="beJournalCollection"></param>
        /// <returns></returns>
        public List<BEDateZanFCInfo> CreateDateZanFCInfoList(IEnumerable<BEJournal> beJournalCollection)
        {
            if (beJournalCollection == null)
            {
                return new List<BEDateZanFCInfo>();
            }

            // Uses the same state test as CreateDateZanList, so each journal gets normal or
            // reverse rows alike in both lists.
            return beJournalCollection.SelectMany
            (
                beJournal => (IsOccuresDateZanRegist(beJournal)
                              ? DateZanCreator.CreateDateZanFCInfoList(beJournal, KmkDictionary)
                              : DateZanCreator.CreateReverseDateZanFCInfoList(beJournal, KmkDictionary)).SummarizeDateZanFcInfo()
            )
            .ToList();
        }

        /// <summary>
        /// 内部で帳締テーブルから日計管理テーブルの登録に必要な　科目の データを抽出しておく
        /// </summary>
        /// <typeparam name="TResult">呼び出し元(コントローラ)の検索処理で帰すことを期待する型</typeparam>
        /// <param name="beJournalCollection">登録</param>
        /// <returns>TResultで マスタがなかった場合の 型に対応した返却値</returns>
        public TResult BatchRegistDateZan<TResult>(IEnumerable<BEJournal> beJournalCollection) where TResult : BusinessResult
        {
            // The collection is enumerated again by master retrieval and by both Create calls, so
            // it must be re-enumerable.
            if (!RetrieveMastreBeforeBatchRegistDateZan(beJournalCollection))
            {
                // On retrieval failure nothing is created or registered.
                return (TResult)BusinessResult;
            }

            // 日計管理の作成
            List<BEDateZan> newDateZanList = CreateDateZanList(beJournalCollection);

            // 日計管理の登録
            if (newDateZanList.Count > 0)
            {
                // Reached only with at least one row; an empty list skips the component call.
                var resultCreateDateZanList = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(newDateZanList);
                // An error here stops the run before foreign-currency rows are built or
                // registered.
                if (resultCreateDateZanList.Status == BusinessStatus.Error)
                {
                    // 日計管理生成エラーは帳締めでなく他テーブルを見に行く可能性もあり得るのでそのまま返す
                    this.SetAccConstraintError(resultCreateDateZanList);
                    return (TResult)BusinessResult;
                }
            }

            // 外貨の日計管理の作成
            List<BEDateZanFCInfo> newDateZanFCInfoList = CreateDateZanFCInfoList(beJournalCollection);
            // 日計管理(外貨)の登録
            if (newDateZanFCInfoList.Count > 0)
            {
                // Reached only when the domestic step succeeded or produced no rows.
                var resultCreateDateZanFCInfoList = BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(newDateZanFCInfoList);
                if (resultCreateDateZanFCInfoList.Status == BusinessStatus.Error)
                {
                    // 日計管理生成エラーは帳締めでなく他テーブルを見に行く可能性もあり得るのでそのまま返す
                    this.SetAccConstraintError(resultCreateDateZanFCInfoList);
                    return (TResult)BusinessResult;
                }
            }

            // The success path and every early return give back the same BusinessResult, cast to
            // TResult.
            return (TResult)BusinessResult;
        }

        /// <summary>
        /// バッチ登録用データ取得処理
        /// 内部で帳締テーブルから日計管理テーブルの登録に必要な　科目の データを抽出しておく
        /// </summary>
        /// <param name="beJournalCollection"></param>
        /// <returns></returns>
        protected virtual bool RetrieveMastreBeforeBatchRegistDateZan(IEnumerable<BEJournal> beJournalCollection)
        { 
            // 科目マスタの取得
            if (!RetrieveKmk(beJournalCollection)) { return false; }

            // 消費税科目の取得
            if (!RetrieveTaxKmk()) { return false; }

            // Virtual, so a derived context can add retrievals; the subject master is fetched
            // before the tax subjects, and false from either aborts the batch.
            return true;
        }

        #endregion
    }
}
