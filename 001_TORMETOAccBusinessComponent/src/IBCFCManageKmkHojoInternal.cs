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
	/// FCManageKmkHojo のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCFCManageKmkHojoInternal : IBCFCManageKmkHojo
	{
		#region publicメソッド
		/// <summary>
		/// 管理科目管理補助情報削除メソッド
		/// </summary>
		/// <param name="type">項目の種別</param>
		/// <param name="idList">処理対象ID一覧</param>
		/// <returns>処理結果を返す</returns>
		AccBusinessResult Erase_Internal(EntryItemType type, List<int> idList);

		/// <summary>
		/// 管理科目管理補助情報一括登録メソッド
		/// </summary>
		/// <param name="beFCManageKmkHojoList">管理科目管理補助情報リスト</param>
		BusinessEntityResult<List<BEFCManageKmkHojo>> BatchCreate_Internal(List<BEFCManageKmkHojo> beFCManageKmkHojoList);
	
		/// <summary>
		/// 管理科目管理補助情報から、指定した補助に関わるデータを削除する
		/// </summary>
		/// <param name="hsId">補助ID</param>
		/// <returns>処理結果を返す</returns>
		AccBusinessResult ClearHsID_Internal(int hsId);

		/// <summary>
		/// 費目管理更新
		/// </summary>
		BusinessEntityResult<List<BEFCManageKmkHojo>> UpdateAnnual_Internal(List<BEFCManageKmkHojo> beFCManageKmkHojoList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEHs> beHsList);

		#endregion
	}
}
