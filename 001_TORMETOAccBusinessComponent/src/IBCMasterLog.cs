using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCMasterLog

    /// <summary>
    /// IBCMasterLog の概要の説明です。
    /// </summary>
    public interface IBCMasterLog
    {

        /// <summary>
        /// 条件に合致したマスターログ情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMasterLog>> Find(BEMasterLogCondition beCondition);

        /// <summary>
        /// マスターログ情報の一括登録处理を行います。
        /// </summary>
        /// <param name="dataAreaName">データ領域名</param>
        /// <returns>登録結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMasterLog>> BatchCreate(string dataAreaName);
    }
    #endregion
}
