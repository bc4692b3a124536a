using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// ForeignCurrencyReportList のビジネスロジック
	/// </summary>
	public interface IBCForeignCurrencyReportList
	{
		#region メソッド
		/// <summary>
		/// 外貨一覧出力
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>外貨出力抽出結果</returns>
		BusinessEntityResult<List<BEForeignCurrencyReportList>> CalculateOutput(BEAccCondition beCondition);

		/// <summary>
		/// 集計候補条件一覧取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <param name="buOutputCondition">部門集計候補抽出条件</param>
		/// <param name="kmkOutputCondition">科目集計候補抽出条件</param>
		/// <param name="foreignCurrencyOutputCondition">外貨集計候補抽出条件</param>
		/// <returns>集計候補条件一覧</returns>
		BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition, ForeignCurrencyOutputCondition foreignCurrencyOutputCondition);
		#endregion
	}
}
