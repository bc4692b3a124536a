using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC得意先別収支構成金額表インターフェース
    /// </summary>
    public interface IBCCustomerIncomeAndExpenditureAccounts
    {
		/// <summary>
        /// 得意先別収支構成金額表を出力する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>得意先別収支構成金額表</returns>
        BusinessEntityResult<List<BECustomerIncomeAndExpenditureAccounts>> CalculateOutput(BEAccCondition beCondition);

		/// <summary>
        /// 出力候補を検索する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <param name="buOutputCondition">部門条件</param>
        /// <param name="hojoOutputCondition">補助科目条件</param>
        /// <returns>出力候補配列</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, HojoOutputCondition hojoOutputCondition);
    }
}
