using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCKmkAttribute

    /// <summary>
    /// IBCKmkAttribute の概要の説明です。
    /// </summary>
    public interface IBCKmkAttribute
    {
        #region 検索系メソッド

        /// <summary>
        /// 科目属性の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmkAttribute>> Find(BEKmkAttributeCondition beCondition);

        /// <summary>
        /// 連番、メンテパターン指定の取得処理を行います。
        /// </summary>
        /// <param name="linkNumber">連番</param>
        /// <param name="pattern">科目属性のメンテパターン</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEKmkAttribute> Get(int linkNumber, int pattern);

        /// <summary>
        /// 科目属性のメンテパターン一覧の取得を取得します。
        /// </summary>
        /// <returns>科目属性メンテパターン一覧<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<int>> GetPatternList();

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

    #region IBCKmkAttributeInternal

    /// <summary>
    /// Assembly-only additions to IBCKmkAttribute. These are the attribute-side steps of the 5% and
    /// 8% tax-class updates. They take no arguments, so each call covers every stored attribute.
    /// </summary>
    internal interface IBCKmkAttributeInternal : IBCKmkAttribute
    {
        #region 非公開系メソッド

        /// <summary>
        /// 消費税区分の更新(5%)
        /// </summary>
        AccBusinessResult Update5PercentTaxClass_Internal();
       
        /// <summary>
        /// 消費税区分の更新(8%)
        /// </summary>
        AccBusinessResult Update8PercentTaxClass_Internal();

        #endregion
    }

    #endregion
}
