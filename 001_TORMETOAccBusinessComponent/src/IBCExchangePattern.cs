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
	/// ExchangePattern のビジネスロジック
	/// </summary>
	public interface IBCExchangePattern
	{
		#region public メソッド

		/// <summary>
		/// 入出力パターン新規登録メソッド
		/// </summary>
		/// <param name="beExchangePattern">入出力パターン</param>
		/// <returns>新しく作成された入出力パターンを含む結果</returns>
		BusinessEntityResult<BEExchangePattern> Create(BEExchangePattern beExchangePattern);

		/// <summary>
		/// 入出力パターン更新メソッド
		/// </summary>
		/// <param name="beExchangePattern">入出力パターン</param>
		/// <returns>更新された入出力パターンを含む結果</returns>
		BusinessEntityResult<BEExchangePattern> Modify(BEExchangePattern beExchangePattern);

		/// <summary>
		/// 入出力パターン削除メソッド
		/// </summary>
		/// <param name="beExchangePattern">入出力パターン</param>
		/// <returns>入出力パターンを含む結果</returns>
		BusinessResult Erase(BEExchangePattern beExchangePattern);

		/// <summary>
		/// 入出力パターンコード変更メソッド
		/// </summary>
		/// <param name="beExchangePattern">入出力パターン</param>
		/// <returns>変更された入出力パターンを含む結果</returns>
		BusinessEntityResult<BEExchangePattern> ChangeCode(BEExchangePattern beExchangePattern);

		/// <summary>
		/// 入出力パターン検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEExchangePatternのリストを含む結果</returns>
		BusinessEntityResult<List<BEExchangePattern>> Find(BEExchangePatternCondition beCondition = null);

		/// <summary>
		/// 入出力パターン取得メソッド
		/// </summary>
		/// <param name="id">入出力パターンID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>入出力パターン</returns>
		BusinessEntityWithLockResult<BEExchangePattern> Get(int id, bool forUpdate);

		/// <summary>
		/// 件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>件数取得結果</returns>
		BusinessIntResult GetCount(BEExchangePatternCondition beCondition);

		/// <summary>
		/// 指定された組織情報または文字列項目テーブルが「入出力パターン」設定で使用されているかどうか確認する
		/// </summary>
		/// <param name="entryItemType">項目種別</param>
		/// <param name="masterId">マスタID</param>
		/// <returns>処理結果を返す。BusinessBoolResult.Resultを参照し、存在すればtrue、存在しなければfalseを返す。</returns>
		BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId);
		#endregion
	}
}
