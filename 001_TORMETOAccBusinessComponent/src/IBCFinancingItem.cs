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
	/// FinancingItem のビジネスロジック
	/// </summary>
	public interface IBCFinancingItem
	{
		#region public メソッド

		/// <summary>
		/// 財務項目新規登録メソッド
		/// </summary>
		/// <param name="beFinancingItem">財務項目</param>
		/// <returns>新しく作成された財務項目を含む結果</returns>
		BusinessEntityResult<BEFinancingItem> Create(BEFinancingItem beFinancingItem);

		/// <summary>
		/// 財務項目更新メソッド
		/// </summary>
		/// <param name="beFinancingItem">財務項目</param>
		/// <returns>更新された財務項目を含む結果</returns>
		BusinessEntityResult<BEFinancingItem> Modify(BEFinancingItem beFinancingItem);

		/// <summary>
		/// 財務項目削除メソッド
		/// </summary>
		/// <param name="beFinancingItem">財務項目</param>
		/// <returns>財務項目を含む結果</returns>
		BusinessResult Erase(BEFinancingItem beFinancingItem);

		/// <summary>
		/// 財務項目検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEFinancingItemのリストを含む結果</returns>
		BusinessEntityResult<List<BEFinancingItem>> Find(BEFinancingItemCondition beCondition = null);

		/// <summary>
		/// 財務項目取得メソッド
		/// </summary>
		/// <param name="id">財務項目ID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>財務項目</returns>
		BusinessEntityWithLockResult<BEFinancingItem> Get(int id, bool forUpdate);

		/// <summary>
		/// 財務項目コード変更メソッド
		/// </summary>
		/// <param name="beFinancingItem">財務項目</param>
		/// <returns>変更された財務項目を含む結果</returns>
		BusinessEntityResult<BEFinancingItem> ChangeCode(BEFinancingItem beFinancingItem);
		#endregion
	}
}
