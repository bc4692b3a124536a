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
	/// ForeignKmkSetting のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCForeignKmkSettingInternal : IBCForeignKmkSetting
	{
		#region メソッド

		/// <summary>
		/// 外貨勘定科目設定年度更新（0904年度更新のみに使用）メソッド
		/// </summary>
		/// <param name="beForeignKmkSettingList">外貨勘定科目設定リスト</param>
		/// <param name="reUpdate">更新再実行フラグ</param>
		/// <param name="beKmkList">科目リスト</param>
		/// <returns>更新された外貨勘定科目設定を含む結果</returns>
		BusinessEntityResult<List<BEForeignKmkSetting>> UpdateAnnual_Internal(List<BEForeignKmkSetting> beForeignKmkSettingList, bool reUpdate, List<BEKmk> beKmkList);

		#endregion
	}
}
