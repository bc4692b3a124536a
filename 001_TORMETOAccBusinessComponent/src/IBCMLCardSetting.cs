using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCMLCardSetting

    /// <summary>
    /// IBCMLCardSetting の概要の説明です。
    /// </summary>
    public interface IBCMLCardSetting
    {
        /// <summary>
        /// カード連携設定の更新処理を行います。
        /// </summary>
        /// <param name="beMLCardSetting">更新対象のカード連携設定エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEMLCardSetting> Modify(BEMLCardSetting beMLCardSetting);

        /// <summary>
        /// カード連携設定の削除処理を行います。
        /// </summary>
        /// <param name="beMLCardSetting">削除対象のカード連携設定エンティティ</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult Erase(BEMLCardSetting beMLCardSetting);

        /// <summary>
        /// カード連携設定の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLCardSetting>> Find(BEMLCardSettingCondition beCondition);

        /// <summary>
        /// Id指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="systemId">システムId</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityWithLockResult"/></returns>
        BusinessEntityWithLockResult<BEMLCardSetting> Get(int id, int systemId, bool forUpdate);

        /// <summary>
        /// カード連携設定の件数取得を行うメソッドです。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数<see cref="BusinessIntResult"/></returns>
        BusinessIntResult GetCount(BEMLCardSettingCondition beCondition);

        /// <summary>
        /// カード連携設定の一括更新処理を行います。
        /// </summary>
        /// <param name="beMLCardSettingList">更新対象のカード連携設定エンティティのリスト</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLCardSetting>> BatchModify(List<BEMLCardSetting> beMLCardSettingList);

        /// <summary>
        /// カード連携設定の一括削除処理を行います。
        /// </summary>
        /// <param name="beMLCardSettingList">削除対象のカード連携設定エンティティのリスト</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchErase(List<BEMLCardSetting> beMLCardSettingList);
    }

    #endregion

    #region IBCMLCardSettingInternal

    /// <summary>
    /// Assembly-only year-end step for card-feed settings, mirroring the bank version. Account and
    /// sub-account lists come from the caller and must match the year-end state being applied.
    /// </summary>
    internal interface IBCMLCardSettingInternal : IBCMLCardSetting
    {
        /// <summary>
        /// 年次更新を行います。
        /// </summary>
        /// <param name="beMLCardSettingList">カード連携設定エンティティのリスト</param>
        /// <param name="kmkList">科目エンティティのリスト</param>
        /// <param name="hojoList">補助科目エンティティのリスト</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLCardSetting>> UpdateAnnual_Internal(List<BEMLCardSetting> beMLCardSettingList, List<BEKmk> kmkList, List<BEHojo> hojoList);
    }

    #endregion
}
