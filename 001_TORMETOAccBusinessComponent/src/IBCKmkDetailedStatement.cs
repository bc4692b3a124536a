using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCKmkDetailedStatement
    /// <summary>
    /// IBCKmkDetailedStatement の概要の説明です。
    /// </summary>
    public interface IBCKmkDetailedStatement
    {
        /// <summary>
        /// 科目内訳書を作成するメソッドです。
        /// </summary>
        /// <param name="beCondition">条件情報が格納された著者エンティティ</param>
        /// <returns>ワーク情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmkDetailedStatement>> CalculateOutput(BEAccCondition beCondition);

        /// <summary>
        /// 印刷対象のデータを取得するメソッドです。
        /// </summary>
        /// <param name="beCondition">条件情報が格納された著者エンティティ</param>
        /// <param name="kmkOutputCondition">条件情報が格納された科目エンティティ</param>
        /// <returns>印刷対象データ科目集合<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, KmkOutputCondition kmkOutputCondition);
    }
    #endregion
}
