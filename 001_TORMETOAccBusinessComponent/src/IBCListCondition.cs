using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCListCondition

    /// <summary>
    /// Public contract for saved list filters, with CRUD, count queries and per-user copy. In Copy,
    /// overWrite decides whether the current user's existing filters of the given type are
    /// replaced. areaUserId names the other user to copy from.
    /// </summary>
    public interface IBCListCondition
    {
        /// <summary>
        /// 抽出条件情報の作成処理を行います。
        /// </summary>
        /// <param name="beListCondition">登録対象の抽出条件情報エンティティ</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEListCondition> Create(BEListCondition beListCondition);

        /// <summary>
        /// 抽出条件情報の更新処理を行います。
        /// </summary>
        /// <param name="beListCondition">更新対象の抽出条件情報エンティティ</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEListCondition> Modify(BEListCondition beListCondition);

        /// <summary>
        /// 抽出条件情報の削除処理を行います。
        /// </summary>
        /// <param name="beListCondition">削除対象の抽出条件情報エンティティ</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult Erase(BEListCondition beListCondition);

        /// <summary>
        /// 条件に合致した抽出条件情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEListCondition>> Find(BEListConditionCondition beCondition);

        /// <summary>
        /// Id指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityWithLockResult<BEListCondition> Get(int id, bool forUpdate);

        /// <summary>
        /// 該当する件数取得を行うメソッドです。
        /// </summary>
        /// <param name="beCondition">条件情報が格納された著者エンティティ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessIntResult GetCount(BEListConditionCondition beCondition);

        /// <summary>
        /// 該当する件数を取得するメソッドです。
        /// </summary>
        /// <param name="type">エントリー項目の種類</param>
        /// <param name="id">ID</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessIntResult GetContainMasterCount(ListConditionEntryItemType type, int id);

        /// <summary>
        /// "他ユーザー"から"自ユーザー"へのコピー
        /// </summary>
        BusinessEntityResult<List<BEListCondition>> Copy(int areaUserId, ListConditionType type, bool overWrite);
    }

    /// <summary>
    /// Assembly-only maintenance of saved filters. ModifyEntry_Internal takes a locked flag, so
    /// callers must state whether the target rows are already locked. In BatchCreate_Internal, the
    /// filter list and the area-user list are passed separately, and any pairing between them is
    /// left to the implementation.
    /// </summary>
    internal interface IBCListConditionInternal : IBCListCondition
    {
        /// <summary>
        /// 更新を行います。
        /// </summary>
        AccBusinessEntityResult<List<BEListCondition>> ModifyEntry_Internal(ListConditionEntryItemType type, int id, bool locked);

        /// <summary>
        /// ユーザーの削除
        /// </summary>
        AccBusinessResult EraseUser_Internal(int userUniqueId);

        /// <summary>
        /// マスタの削除
        /// </summary>
        AccBusinessResult BatchEraseEntry_Internal(ListConditionEntryItemType type);
        /// <summary>
        /// 一括登録
        /// </summary>
        /// <param name="beListConditionList"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BEListCondition>> BatchCreate_Internal(List<BEListCondition> beListConditionList, List<AreaUserInfo> areaUserInfo);
    }


    #endregion
}
