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
	/// FeeClass のビジネスロジック
	/// </summary>
	public interface IBCFeeClass
	{
		#region public メソッド

		/// <summary>
		/// 費目分類新規登録メソッド
		/// </summary>
		/// <param name="beFeeClass">費目分類</param>
		/// <returns>新しく作成された費目分類を含む結果</returns>
		BusinessEntityResult<BEFeeClass> Create(BEFeeClass beFeeClass);

		/// <summary>
		/// 費目分類更新メソッド
		/// </summary>
		/// <param name="beFeeClass">費目分類</param>
		/// <returns>更新された費目分類を含む結果</returns>
		BusinessEntityResult<BEFeeClass> Modify(BEFeeClass beFeeClass);

		/// <summary>
		/// 費目分類削除メソッド
		/// </summary>
		/// <param name="beFeeClass">費目分類</param>
		/// <returns>費目分類を含む結果</returns>
		BusinessResult Erase(BEFeeClass beFeeClass);

		/// <summary>
		/// 費目分類検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEFeeClassのリストを含む結果</returns>
		BusinessEntityResult<List<BEFeeClass>> Find(BEFeeClassCondition beCondition = null);

		/// <summary>
		/// 費目分類取得メソッド
		/// </summary>
		/// <param name="id">費目分類ID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>費目分類</returns>
		BusinessEntityWithLockResult<BEFeeClass> Get(int id, bool forUpdate);

		#endregion
	}
}
