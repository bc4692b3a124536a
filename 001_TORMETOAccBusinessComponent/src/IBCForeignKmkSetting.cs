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
	/// ForeignKmkSetting のビジネスロジック
	/// </summary>
	public interface IBCForeignKmkSetting
	{

		#region public メソッド

		/// <summary>
		/// 外貨勘定科目設定更新メソッド
		/// </summary>
		/// <param name="beForeignKmkSettingList">外貨勘定科目設定リスト</param>
		/// <returns>更新された外貨勘定科目設定を含む結果</returns>
		BusinessEntityResult<List<BEForeignKmkSetting>> Modify(List<BEForeignKmkSetting> beForeignKmkSettingList);

		/// <summary>
		/// 外貨勘定科目設定検索メソッド
		/// </summary>
		/// <param name="beCondition">抽出条件</param>
		/// <returns>検索結果を格納したBEForeignKmkSettingのリストを含む結果</returns>
		BusinessEntityResult<List<BEForeignKmkSetting>> Find(BEForeignKmkSettingCondition beCondition);
		#endregion
	}
}
