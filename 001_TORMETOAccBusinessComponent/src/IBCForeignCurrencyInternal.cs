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
	/// ForeignCurrency のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCForeignCurrencyInternal : IBCForeignCurrency
	{
		#region メソッド

		/// <summary>
		/// 外貨登録メソッド
		/// </summary>
		/// <param name="beComp">会社</param>
		/// <param name="beForeignCurrencyList">外貨リスト</param>
		/// <returns>外貨リストを含む結果</returns>
		BusinessEntityResult<List<BEForeignCurrency>> BatchCreate_Internal(BEComp beComp, List<BEForeignCurrency> beForeignCurrencyList);

		/// <summary>
		/// 組織チェック追加における組織情報修正
		/// </summary>
		/// <param name="beForeignCurrencyList">外貨リスト</param>
		BusinessEntityResult<List<BEForeignCurrency>> UpdateOrgID_Internal(List<BEForeignCurrency> beForeignCurrencyList);

		/// <summary>
		/// 外貨年度更新（0904のみでコールする）メソッド
		/// </summary>
		/// <param name="beForeignCurrencyList">外貨リスト</param>
		/// <param name="reUpdate">更新再実行フラグ</param>
		/// <param name="beComp">会社</param>
		/// <param name="beHsList">補助リスト</param>
		/// <returns>更新された外貨リストを含む結果</returns>
		BusinessEntityResult<List<BEForeignCurrency>> UpdateAnnual_Internal(List<BEForeignCurrency> beForeignCurrencyList, bool reUpdate, BEComp beComp, List<BEHs> beHsList);

		/// <summary>
		/// 外貨に指定された補助にかかわるデータを削除する
		/// </summary>
		/// <param name="hsID">補助ID</param>
		/// <returns>処理結果を返す</returns>
		AccBusinessResult ClearHsID_Internal(int hsID);

		#endregion
	}
}
