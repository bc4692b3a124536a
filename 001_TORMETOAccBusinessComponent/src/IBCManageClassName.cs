using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCManageClassName
    /// <summary>
    /// IBCManageClassName の概要の説明です。
    /// </summary>
    public interface IBCManageClassName
    {
        /// <summary>
        /// 管理区分名情報の更新処理を行います。
        /// </summary>
        /// <param name="beManageClassName">更新対象の管理区分名エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEManageClassName> Modify(BEManageClassName beManageClassName);

        /// <summary>
        /// 管理区分名情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEManageClassName>> Find(BEManageClassNameCondition beCondition);

        /// <summary>
        /// Id指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityWithLockResult<BEManageClassName> Get(int id, bool forUpdate);
    }
    #endregion
}
