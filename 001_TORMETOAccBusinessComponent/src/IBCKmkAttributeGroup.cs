using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCKmkAttributeGroup

    /// <summary>
    /// IBCKmkAttributeGroup の概要の説明です。
    /// </summary>
    public interface IBCKmkAttributeGroup
    {
        #region 検索系メソッド

        /// <summary>
        /// 条件に合致した情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmkAttributeGroup>> Find(BEKmkAttributeGroupCondition beCondition);

        #endregion

        #region キャッシュ処理系メソッド

        /// <summary>
        /// キャッシュの更新処理を行います。
        /// </summary>
        /// <returns>更新件数<see cref="BusinessIntResult"/></returns>
        BusinessIntResult SyncCache();

        #endregion

    }

    #endregion
}
