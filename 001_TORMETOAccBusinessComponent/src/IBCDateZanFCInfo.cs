using System.Collections.Generic;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
    /// BC日ざん情報（消費税情報）インターフェース
    /// </summary>
    public interface IBCDateZanFCInfo
    {
		/// <summary>
        /// BE日ざん情報（消費税情報）リストを取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE日ざん情報（消費税情報）リスト取得</returns>
        BusinessEntityResult<List<BEDateZanFCInfo>> Find(BEDateZanFCInfoCondition beCondition);

		/// <summary>
        /// 件数を取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        BusinessIntResult GetCount(BEDateZanFCInfoCondition beCondition);
		/// <summary>
        /// 消費税情報のデータ件数を調べる
        /// </summary>
        /// <returns>消費税情報のデータ件数</returns>
        BusinessEntityResult<BEFCInfoDataCount> GetCountFCInfoData();

    }
}
