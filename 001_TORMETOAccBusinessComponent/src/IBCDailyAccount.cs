using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC科目別日計表管理インターフェース
    /// </summary>
    public interface IBCDailyAccount
    {
		/// <summary>
        /// 日計表を出力する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>日計表配列</returns>
        BIDailyAccountResult CalculateOutput(BEAccCondition beCondition);

		/// <summary>
        /// 出力候補を検索する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <param name="buOutputCondition">部門条件</param>
        /// <returns>出力候補配列</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
    }
}
