using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCJournalNumber
    /// <summary>
    /// IBCJournalNumber の概要の説明です。
    /// </summary>
    public interface IBCJournalNumber
    {
        #region CRUD系メソッド

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)の更新処理を行います。
        /// </summary>
        /// <param name="beJournalNumber">更新対象の仕訳条件エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournalNumber> Modify(BEJournalNumber beJournalNumber);

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournalNumber>> Find(BEJournalNumberCondition beCondition);

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)のId指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityWithLockResult<BEJournalNumber> Get(int id, bool forUpdate);

        #endregion

        /// <summary>
        /// 伝票番号を取得するメソッドです。
        /// </summary>
        /// <param name="condition">伝票番号取得用の条件</param>
        /// <returns>抽出結果<see cref="BusinessIntResult"/></returns>
        BusinessIntResult ModifyNumber(BEJournalNumberModifyCondition condition, JournalNumberMode journalNumberMode);
    }

    #endregion

    #region IBCJournalNumberCheckList

    /// <summary>
    /// IBCJournalNumberCheckList の概要の説明です。
    /// </summary>
    public interface IBCJournalNumberCheckList
    {
        /// <summary>
        /// 伝票番号チェックリストを作成するメソッドです。
        /// </summary>
        /// <param name="beCondition">条件情報が格納された著者エンティティ</param>
        /// <returns>ワーク情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEJournalNumberCheckList>> CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// 印刷対象のデータを取得するメソッドです。
        /// </summary>
        /// <param name="beCondition">条件情報が格納された著者エンティティ</param>
        /// <param name="buOutputCondition">条件情報が格納された仕訳伝票エンティティ</param>
        /// <returns>印刷対象データ仕訳伝票集合<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
    }

    #endregion

    #region IBCJournalNumberInternal

    /// <summary>
    /// Assembly-only counterpart of IBCJournalNumber. It adds create, modify and erase for the
    /// master records. Modify_Internal's beforeLocked defaults to false; pass true only after the
    /// record has been fetched with forUpdate set. Erase_Internal returns AccBusinessResult rather
    /// than the BusinessResult used by public erase methods.
    /// </summary>
    internal interface IBCJournalNumberInternal : IBCJournalNumber
    {
        #region CRUD系メソッド

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)の作成処理を行います。
        /// </summary>
        /// <param name="beJournalNumber">登録対象の仕訳条件エンティティ</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournalNumber> Create_Internal(BEJournalNumber beJournalNumber);

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)の更新処理を行います。
        /// </summary>
        /// <param name="beJournalNumber">更新対象の仕訳条件エンティティ</param>
        /// <param name="beforeLocked">Get Update取得済みかどうか 保証済みならtrue</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEJournalNumber> Modify_Internal(BEJournalNumber beJournalNumber, bool beforeLocked = false);

        /// <summary>
        /// 仕訳条件(マスタ登録で作成されるデータ)の削除処理を行います。
        /// </summary>
        /// <param name="beJournalNumber">削除対象の仕訳条件エンティティ</param>
        /// <returns>削除結果<see cref="AccBusinessResult"/></returns>
        AccBusinessResult Erase_Internal(BEJournalNumber beJournalNumber);

        #endregion
    }

    #endregion
}
