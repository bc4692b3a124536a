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
	/// ForeignCurrency のビジネスロジック
	/// </summary>
	public interface IBCForeignCurrency
	{
		#region public メソッド

		/// <summary>
		/// 外貨新規登録メソッド
		/// </summary>
		/// <param name="beForeignCurrency">外貨</param>
		/// <returns>新しく作成された外貨を含む結果</returns>
		BusinessEntityResult<BEForeignCurrency> Create(BEForeignCurrency beForeignCurrency);

		/// <summary>
		/// 外貨更新メソッド
		/// </summary>
		/// <param name="beForeignCurrency">外貨</param>
		/// <returns>更新された外貨を含む結果</returns>
		BusinessEntityResult<BEForeignCurrency> Modify(BEForeignCurrency beForeignCurrency);

		/// <summary>
		/// 外貨削除メソッド
		/// </summary>
		/// <param name="beForeignCurrency">外貨</param>
		/// <returns>外貨を含む結果</returns>
		BusinessResult Erase(BEForeignCurrency beForeignCurrency);

		/// <summary>
		/// 外貨検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEForeignCurrencyのリストを含む結果</returns>
		BusinessEntityResult<List<BEForeignCurrency>> Find(BEForeignCurrencyCondition beCondition);

		/// <summary>
		/// 外貨取得メソッド
		/// </summary>
		/// <param name="id">外貨ID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>外貨</returns>
		BusinessEntityWithLockResult<BEForeignCurrency> Get(int id, bool forUpdate);

		/// <summary>
		/// 外貨件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>外貨件数取得結果</returns>
		BusinessIntResult GetCount(BEForeignCurrencyCondition beCondition);

		/// <summary>
		/// 外貨コード変更メソッド
		/// </summary>
		/// <param name="beForeignCurrency">外貨</param>
		/// <returns>変更された外貨を含む結果</returns>
		BusinessEntityResult<BEForeignCurrency> ChangeCode(BEForeignCurrency beForeignCurrency);

		/// <summary>
		/// 外貨のキャッシュデータ同期を取る
		/// </summary>
		/// <returns>処理結果を返す</returns>
		BusinessIntResult SyncCache();
		#endregion
	}
}
