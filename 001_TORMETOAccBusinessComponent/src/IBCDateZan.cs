using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC日ざん情報インターフェース
    /// </summary>
    public interface IBCDateZan
    {
		/// <summary>
        /// BE日ざんリストを取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE日ざんリスト取得</returns>
        BusinessEntityResult<List<BEDateZan>> Find(BEDateZanCondition beCondition);

		/// <summary>
        /// 件数を取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        BusinessIntResult GetCount(BEDateZanCondition beCondition);

		/// <summary>
        /// 更新操作が可能かを判定します
        /// </summary>
        /// <returns>判定結果</returns>
        BusinessBoolResult ContainsCRKmk_Internal();

    }
}
