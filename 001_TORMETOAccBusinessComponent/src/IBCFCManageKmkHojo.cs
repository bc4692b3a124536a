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
	/// FCManageKmkHojo のビジネスロジック
	/// </summary>
	public interface IBCFCManageKmkHojo
	{
		#region public メソッド

		/// <summary>
		/// 管理科目管理補助情報新規登録メソッド
		/// </summary>
		/// <param name="beFCManageKmkHojo">管理科目管理補助情報</param>
		/// <returns>新しく作成された管理科目管理補助情報を含む結果</returns>
		BusinessEntityResult<BEFCManageKmkHojo> Create(BEFCManageKmkHojo beFCManageKmkHojo);

		/// <summary>
		/// 管理科目管理補助情報更新メソッド
		/// </summary>
		/// <param name="beFCManageKmkHojoCollection">管理科目管理補助情報</param>
		/// <returns>更新された管理科目管理補助情報を含む結果</returns>
		BusinessEntityResult<List<BEFCManageKmkHojoEx>> Modify(IEnumerable<BEFCManageKmkHojo> beFCManageKmkHojoCollection);

		/// <summary>
		/// 管理科目管理補助情報検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEFCManageKmkHojoのリストを含む結果</returns>
		BusinessEntityResult<List<BEFCManageKmkHojo>> Find(BEFCManageKmkHojoCondition beCondition);

		/// <summary>
		/// 管理科目管理補助情報取得メソッド
		/// </summary>
		/// <param name="forUpdate">更新モードで取得する場合はtrue</param>
		/// <returns>管理科目管理補助情報リスト</returns>
		BusinessEntityWithLockResult<List<BEFCManageKmkHojoEx>> Get(bool forUpdate);

		/// <summary>
		/// 管理科目管理補助情報のキャッシュデータ同期を取る
		/// </summary>
		/// <returns>処理結果を返す</returns>
		BusinessIntResult SyncCache();
		#endregion
	}
}
