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
	/// ExchangeRate のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCExchangeRateInternal : IBCExchangeRate
	{
		#region メソッド
		/// <summary>
		/// 特殊項目の更新の子テーブル側の削除メソッド
		/// </summary>
		/// <param name="foreignCurrencyId">外貨ID</param>
		/// <returns>AccBusinessResult</returns>
		AccBusinessResult ModifyEntry_Internal(int foreignCurrencyId);

		/// <summary>
		/// レート年度更新（0904のみでコールする）メソッド
		/// </summary>
		/// <param name="beForeignCurrencyList">外貨リスト</param>
		/// <param name="beExchangeRateList">レートリスト</param>
		/// <param name="reUpdate">更新再実行フラグ</param>
		/// <param name="beComp">会社</param>
		/// <param name="originalMonthRangeList">期間リスト</param>
		/// <returns>更新されたレートリストを含む結果</returns>
		BusinessEntityResult<List<BEExchangeRate>> UpdateAnnual_Internal(List<BEForeignCurrency> beForeignCurrencyList, List<BEExchangeRate> beExchangeRateList, bool reUpdate, BEComp beComp, List<BEMonthRange> originalMonthRangeList);
		#endregion
	}
}
