using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCJournal

    /// <summary>
    /// IBCJournal の概要の説明です。
    /// </summary>
    public partial interface IBCJournal
    {
        #region CRUD系メソッド

        /// <summary>
        /// 仕訳データの更新処理を行います。
        /// </summary>
        /// <param name="beJournal">更新対象の仕訳エンティティ</param>
        /// <param name="journalLogInfo">仕訳ログに登録するデータ</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> Modify(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo);

        /// <summary>
        /// 仕訳データの削除処理を行います。
        /// </summary>
        /// <param name="beJournal">削除対象の仕訳エンティティ</param>
        /// <returns>更新結果<see cref="BusinessResult"/></returns>
        BusinessResult Erase(BEJournal beJournal, JournalMasterContainer journalMasterContainer);

        /// <summary>
        /// ID指定で1件取得を行います。
        /// </summary>
        /// <param name="id">取得対象の仕訳のid</param>
        /// <returns>取得結果<see cref="BusinessEntityWithLockResult"/></returns>
        BusinessEntityWithLockResult<BEJournal> Get(int id, bool forUpdate, JournalMasterContainer journalMasterContainer);

        #endregion

        /// <summary>
        /// 入力伝票マスター情報から仕訳を検索する場合に使用するメソッドです。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳を検索するための条件が格納されたオブジェクト</param>
        /// <returns>結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournal>> Find(BEInputSlipCondition beInputSlipCondition, 
                                                   bool requiredSelectJournalHeaderId, 
                                                   JournalMasterContainer journalMasterContainer);


        /// <summary>
        /// 入力伝票マスター情報から事業を含む仕訳を検索する場合に使用するメソッドです。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳を検索するための条件が格納されたオブジェクト</param>
        /// <returns>結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournal>> FindTyobo(BEInputSlipCondition beInputSlipCondition,
                                           bool requiredSelectJournalHeaderId,
                                           JournalMasterContainer journalMasterContainer);

        /// <summary>
        /// 仕訳伝票の承認を行います。
        /// </summary>
        /// <param name="beJournalApprove">更新対象の仕訳伝票エンティティ</param>
        /// <param name="journalMasterContainer">マスターコンテナ</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournalApprove> Approve(BEJournalApprove beJournalApprove, bool applove, JournalMasterContainer journalMasterContainer);
    }

    #endregion

    /// <summary>
    /// Assembly-only counterpart of IBCJournal; because it is internal, only code in this assembly
    /// can call these members, while outside callers go through the public IBCJournal members it
    /// inherits. Several overloads take a beforeLocked flag that defaults to false. Pass true only
    /// when the caller has already fetched the journal with forUpdate set, so that the member can
    /// rely on that earlier lock.
    /// </summary>
    internal interface IBCJournalInternal : IBCJournal
    {
        /// <summary>
        /// 仕訳データの更新処理を行います。
        /// </summary>
        /// <param name="beJournal">更新対象の仕訳エンティティ</param>
        /// <param name="outputLog">入力伝票用のログを出力するかどうか</param>
        /// <param name="journalLogInfo">仕訳ログに登録するデータ</param>
        /// <param name="isNewRecord">新規作成時伝票か否か</param>
        /// <param name="beforeLocked">Get Update取得済みかどうか 保証済みならtrue</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> CreateInSupportTransaction_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo, bool isNewRecord, bool beforeLocked = false);

        /// <summary>
        /// 仕訳データの更新処理を行います。
        /// </summary>
        /// <param name="beJournal">仕訳エンティティ</param>
        /// <param name="journalMasterContainer">マスターコンテナ</param>
        /// <param name="journalCreateCondition">仕訳更新の条件設定</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> CreateInSupportTransaction_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalCreateCondition journalCreateCondition);

        /// <summary>
        /// 仕訳データの更新処理を行います。
        ///   外部からのトランザクションサポートが前提となります。
        ///   作成前後の情報はトランザクションサポート用テーブルを仕様するメソッドに置き換えました。 2011/11/17
        /// </summary>
        /// <param name="beJournal">更新対象の仕訳エンティティ</param>
        /// <param name="journalLogInfo">仕訳ログに登録するデータ</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> ModifyTransactionSupported_Internal(BEJournal beJournal,
                                                         JournalMasterContainer journalMasterContainer,
                                                         JournalLogInfo journalLogInfo,
                                                         bool beforeLocked = false);

        /// <summary>
        /// 仕訳データの削除処理を行います。
        /// </summary>
        /// <param name="beJournal">削除対象の仕訳エンティティ</param>
        /// <param name="outputLog">入力伝票用のログを出力するかどうか</param>
        /// <param name="beforeLocked">Get Update取得済みかどうか 保証済みならtrue</param>
        /// <returns>更新結果<see cref="BusinessResult"/></returns>
        BusinessResult Erase_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer, bool beforeLocked = false);

        /// <summary>
        /// 入力伝票マスター情報から仕訳を検索する場合に使用するメソッドです。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳を検索するための条件が格納されたオブジェクト</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournal>> Find_Internal(BEInputSlipCondition beInputSlipCondition,
                                                   bool requiredSelectJournalHeaderId,
                                                   JournalMasterContainer journalMasterContainer);

        /// <summary>
        /// 入力伝票マスター情報から事業を含む仕訳を検索する場合に使用するメソッドです。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳を検索するための条件が格納されたオブジェクト</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournal>> FindTyobo_Internal(BEInputSlipCondition beInputSlipCondition,
                                           bool requiredSelectJournalHeaderId,
                                           JournalMasterContainer journalMasterContainer);

        /// <summary>
        /// ID指定で1件取得を行います。
        /// </summary>
        /// <param name="id">取得対象の仕訳のid</param>
        /// <returns>取得結果<see cref="BusinessEntityWithLockResult"/></returns>
        BusinessEntityWithLockResult<BEJournal> Get_Internal(int id, bool forUpdate, JournalMasterContainer journalMasterContainer);

        /// <summary>
        /// 仕訳伝票の承認を行います。
        /// </summary>
        /// <param name="beJournalApprove">更新対象の仕訳伝票エンティティ</param>
        /// <param name="journalMasterContainer">マスターコンテナ</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournalApprove> Approve_Internal(BEJournalApprove beJournalApprove, bool applove, JournalMasterContainer journalMasterContainer);

    #region PayGuideから呼び出し用メソッド

        /// <summary>
        /// 仕訳データの更新処理を行います。
        /// 他オブジェナーとのトランザクションを独立させるため、
        /// PayGuideからのみ呼び出される。
        /// </summary>
        /// <param name="beJournal">仕訳エンティティ</param>
        /// <param name="journalMasterContainer">マスターコンテナ</param>
        /// <param name="journalCreateCondition">仕訳更新の条件設定</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> CreateInNewTransaction_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalCreateCondition journalCreateCondition);

        /// <summary>
        /// 仕訳データの更新処理を行います。
        /// </summary>
        /// <param name="beJournal">更新対象の仕訳エンティティ</param>
        /// <param name="journalLogInfo">仕訳ログに登録するデータ</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournal> ModifyTransactionNew_Internal(BEJournal beJournal,
                                                         JournalMasterContainer journalMasterContainer,
                                                         JournalLogInfo journalLogInfo);

        /// <summary>
        /// 仕訳データの削除処理を行います。
        /// 週次更新完了時用で、削除始点で仕訳処理履歴用に更新前情報を登録する。
        /// 他オブジェクトとのトランザクションを独立させるため、
        /// PayGuideからのみ呼び出される。
        /// </summary>
        /// <param name="beJournal">削除対象の仕訳エンティティ</param>
        /// <param name="outputLog">入力伝票用のログを出力するかどうか</param>
        /// <returns>更新結果<see cref="BusinessResult"/></returns>
        BusinessResult EraseTransactionNew_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer);

#endregion

        /// <summary>
        /// 貸借対応番号を更新するメソッドです。
        /// </summary>
        /// <returns>更新結果<see cref="AccBusinessResult"/></returns>
        AccBusinessResult UpdateDrCrMatchNumber_Internal();

        /// <summary>
        /// 仕訳履歴を削除するメソッドです。
        /// </summary>
        /// <returns>削除結果<see cref="AccBusinessResult"/></returns>
        AccBusinessResult ClearHsID_Internal(int hsID);

        /// <summary>
        /// 条件に合致する仕訳ヘッダーの情報を取得するメソッドです。
        /// </summary>
        /// <param name="beCondition">仕訳ヘッダー情報取得に使用する条件エンティティ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournalHeader>> FindHeader_Internal(BEJournalHeaderCondition beCondition);

        /// <summary>
        /// 条件に合致する元本ヘッダーの情報を取得するメソッドです。
        /// </summary>
        /// <param name="beCondition">元本ヘッダー情報取得に使用する条件エンティティ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournalHeader>> FindHeaderOriginal_Internal(BEJournalHeaderCondition beCondition);

        /// <summary>
        /// Returns a list of ints with no documentation. The contract only promises a
        /// BusinessEntityResult wrapping that list, so callers should not assume any order or
        /// uniqueness of the values.
        /// </summary>
        BusinessEntityResult<List<int>> GetUsedKmkList_Internal();

        /// <summary>
        /// Yes/no query wrapped in a BusinessBoolResult. It takes no arguments, so the answer
        /// cannot be narrowed by the caller.
        /// </summary>
        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// Yes/no query for one areaUserId, wrapped in a BusinessBoolResult. No range for the id is
        /// stated in the signature.
        /// </summary>
        BusinessBoolResult ContainsAreaUser_Internal(int areaUserId);

        /// <summary>
        /// Bulk counterpart of Approve_Internal. It takes the approval records and the journals as
        /// two separate sequences, plus one approve flag that applies to every item. Any pairing
        /// between the two sequences is left to the implementation; the signature does not enforce
        /// matching counts.
        /// </summary>
        BusinessEntityResult<List<BEJournalApprove>> BatchApprove_Internal(
             IEnumerable<BEJournalApprove> beJournalApproveList,
             IEnumerable<BEJournal> beJournalList,
            bool approve, JournalMasterContainer journalMasterContainer);
    }
}
