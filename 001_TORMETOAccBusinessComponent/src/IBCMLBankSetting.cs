using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCMLBankSetting

    /// <summary>
    /// IBCMLBankSetting の概要の説明です。
    /// </summary>
    public interface IBCMLBankSetting
    {
        /// <summary>
        /// 銀行連携設定の更新処理を行います。
        /// </summary>
        /// <param name="beMLBankSetting">更新対象の銀行連携設定エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEMLBankSetting> Modify(BEMLBankSetting beMLBankSetting);

        /// <summary>
        /// 銀行連携設定の削除処理を行います。
        /// </summary>
        /// <param name="beMLBankSetting">削除対象の銀行連携設定エンティティ</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult Erase(BEMLBankSetting beMLBankSetting);

        /// <summary>
        /// 銀行連携設定の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLBankSetting>> Find(BEMLBankSettingCondition beCondition);

        /// <summary>
        /// Id指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="systemId">システムId</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityWithLockResult"/></returns>
        BusinessEntityWithLockResult<BEMLBankSetting> Get(int id, int systemId, bool forUpdate);

        /// <summary>
        /// 銀行連携設定の件数取得を行うメソッドです。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数<see cref="BusinessIntResult"/></returns>
        BusinessIntResult GetCount(BEMLBankSettingCondition beCondition);

        /// <summary>
        /// 銀行連携設定の一括更新処理を行います。
        /// </summary>
        /// <param name="beMLBankSettingList">更新対象の銀行連携設定エンティティのリスト</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLBankSetting>> BatchModify(List<BEMLBankSetting> beMLBankSettingList);

        /// <summary>
        /// 銀行連携設定の一括削除処理を行います。
        /// </summary>
        /// <param name="beMLBankSettingList">削除対象の銀行連携設定エンティティのリスト</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchErase(List<BEMLBankSetting> beMLBankSettingList);
    }

    #endregion

    #region IBCMLBankSettingInternal

    /// <summary>
    /// Assembly-only year-end step for bank-feed settings. It receives the account and sub-account
    /// lists from the caller rather than reading them itself, so those lists must already reflect
    /// the year-end state being applied.
    /// </summary>
    internal interface IBCMLBankSettingInternal : IBCMLBankSetting
    {
        /// <summary>
        /// 年次更新を行います。
        /// </summary>
        /// <param name="beMLBankSettingList">銀行連携設定エンティティのリスト</param>
        /// <param name="kmkList">科目エンティティのリスト</param>
        /// <param name="hojoList">補助科目エンティティのリスト</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLBankSetting>> UpdateAnnual_Internal(List<BEMLBankSetting> beMLBankSettingList, List<BEKmk> kmkList, List<BEHojo> hojoList);
    }

    #endregion
}
