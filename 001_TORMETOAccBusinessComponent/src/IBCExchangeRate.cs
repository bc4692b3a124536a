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
	/// ExchangeRate のビジネスロジック
	/// </summary>
	public interface IBCExchangeRate
	{
		#region public メソッド

		/// <summary>
		/// レート新規登録メソッド
		/// </summary>
		/// <param name="beExchangeRate">レート</param>
		/// <returns>新しく作成されたレートを含む結果</returns>
		BusinessEntityResult<BEExchangeRate> Create(BEExchangeRate beExchangeRate);

		/// <summary>
		/// レート更新メソッド
		/// </summary>
		/// <param name="beExchangeRate">レート</param>
		/// <returns>更新されたレートを含む結果</returns>
		BusinessEntityResult<BEExchangeRate> Modify(BEExchangeRate beExchangeRate);

		/// <summary>
		/// レート削除メソッド
		/// </summary>
		/// <param name="beExchangeRate">レート</param>
		/// <returns>レートを含む結果</returns>
		BusinessResult Erase(BEExchangeRate beExchangeRate);

		/// <summary>
		/// レートコード変更メソッド
		/// </summary>
		/// <param name="beExchangeRate">レート</param>
		/// <returns>変更されたレートを含む結果</returns>
		BusinessEntityResult<BEExchangeRate> ChangeCode(BEExchangeRate beExchangeRate);

		/// <summary>
		/// レート検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEExchangeRateのリストを含む結果</returns>
		BusinessEntityResult<List<BEExchangeRate>> Find(BEExchangeRateCondition beCondition);

		/// <summary>
		/// レートのヘッダ情報検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEExchangeRateのリストを含む結果</returns>
		BusinessEntityResult<List<BEExchangeRate>> FindHeader(BEExchangeRateCondition beCondition);

		/// <summary>
		/// レート取得メソッド
		/// </summary>
		/// <param name="id">レートID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>レート</returns>
		BusinessEntityWithLockResult<BEExchangeRate> Get(int id, bool forUpdate);

		/// <summary>
		/// レート件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>レート件数取得結果</returns>
		BusinessIntResult GetCount(BEExchangeRateCondition beCondition);

		/// <summary>
		/// 外貨IDを持つレートの件数を取得するメソッド
		/// </summary>
		/// <param name="foreignCurrencyId">外貨ID</param>
		/// <returns>外貨IDを持つレートの件数</returns>
		BusinessIntResult GetContainMasterCount(int foreignCurrencyId);

		/// <summary>
		/// レートのキャッシュデータ同期を取る
		/// </summary>
		/// <returns>処理結果を返す</returns>
		BusinessIntResult SyncCache();
		#endregion
	}
}
