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
	/// FileReceivePattern のビジネスロジック
	/// </summary>
	public interface IBCFileReceivePattern
	{
		#region public メソッド

		/// <summary>
		/// ファイル受入パターン新規登録メソッド
		/// </summary>
		/// <param name="beFileReceivePattern">ファイル受入パターン</param>
		/// <returns>新しく作成されたファイル受入パターンを含む結果</returns>
		BusinessEntityResult<BEFileReceivePattern> Create(BEFileReceivePattern beFileReceivePattern);

		/// <summary>
		/// ファイル受入パターン更新メソッド
		/// </summary>
		/// <param name="beFileReceivePattern">ファイル受入パターン</param>
		/// <returns>更新されたファイル受入パターンを含む結果</returns>
		BusinessEntityResult<BEFileReceivePattern> Modify(BEFileReceivePattern beFileReceivePattern);

		/// <summary>
		/// ファイル受入パターン削除メソッド
		/// </summary>
		/// <param name="beFileReceivePattern">ファイル受入パターン</param>
		/// <returns>ファイル受入パターンを含む結果</returns>
		BusinessResult Erase(BEFileReceivePattern beFileReceivePattern);

		/// <summary>
		/// ファイル受入パターン検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEFileReceivePatternのリストを含む結果</returns>
		BusinessEntityResult<List<BEFileReceivePattern>> Find(BEFileReceivePatternCondition beCondition);

		/// <summary>
		/// ファイル受入パターン取得メソッド
		/// </summary>
		/// <param name="id">ファイル受入パターンID</param>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>ファイル受入パターン</returns>
		BusinessEntityWithLockResult<BEFileReceivePattern> Get(int id, bool forUpdate);

		/// <summary>
		/// 件数取得メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>件数取得結果</returns>
		BusinessIntResult GetCount(BEFileReceivePatternCondition beCondition);

		/// <summary>
		/// パターン設定の複写処理
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>処理結果</returns>
		BusinessStringResult OnPatternSettingsCopying(BEAppPatternSettingsCopyCondition beCondition);

		#endregion
	}
}
