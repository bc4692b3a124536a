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
	/// FinancingItem のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFinancingItemInternal : IBCFinancingItem
	{
		#region publicメソッド
		/// <summary>
		/// 未指定の勘定科目のうち、借方発生科目と貸方発生科目のどちらにも指定された勘定科目IDのリストを返す
		/// </summary>
		/// <returns>DR科目CR科目に同時指定された勘定科目IDのリスト</returns>
		BusinessEntityResult<List<int>> GetFundTradeKmk_Internal();

		/// <summary>
		/// 財務項目初期化メソッド
		/// </summary>
		/// <returns>処理結果</returns>
		BusinessResult Initialize_Internal();

		/// <summary>
		/// 財務項目新規登録メソッド
		/// </summary>
		/// <param name="beFinancingItemList">財務項目</param>
		/// <returns>新しく作成された財務項目を含む結果</returns>
		BusinessEntityResult<List<BEFinancingItem>> BatchCreate_Internal(List<BEFinancingItem> beFinancingItemList);

		/// <summary>
		/// 組織チェック追加における組織情報修正
		/// </summary>
		/// <param name="beFinancingItemList">財務項目のリスト</param>
		BusinessEntityResult<List<BEFinancingItem>> UpdateOrgID_Internal(List<BEFinancingItem> beFinancingItemList);

		/// <summary>
		/// 財務項目年度更新（0904のみでコールする）メソッド
		/// </summary>
		/// <param name="beFinancingItemList">財務項目のリスト</param>
		/// <param name="reUpdate">更新再実行フラグ</param>
		/// <returns>更新された財務項目リストを含む結果</returns>
		BusinessEntityResult<List<BEFinancingItem>> UpdateAnnual_Internal(List<BEFinancingItem> beFinancingItemList, bool reUpdate);
		#endregion
	}
}
