using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCLabel

    /// <summary>
    /// IBCLabel の概要の説明です。
    /// </summary>
    public interface IBCLabel
    {
        #region 登録系メソッド

        /// <summary>
        /// データの更新をします。
        /// </summary>
        /// <param name="beLabel">更新対象のデータ情報</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BELabel> Modify(BELabel beLabel);

        #endregion

        #region 検索系メソッド

        /// <summary>
        /// 条件に合致したデータ情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BELabel>> Find(BELabelCondition beCondition);

        /// <summary>
        /// 指定したIDのデータを取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityWithLockResult"/></returns>
        BusinessEntityWithLockResult<BELabel> Get(int id, bool forUpdate);

        #endregion
    }

    #endregion
}
