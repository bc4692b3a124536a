using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Log;
using TORMETO.Acc.Common;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 外部提携マスター紐づけ設定のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCExternalMasterRelationalSettingInternal
	{
		#region インターフェース宣言

		#region Createメソッド
		// 登録を実行する。
		BusinessEntityResult<BEExternalMasterRelationalSetting> Create_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting);
		#endregion

		#region Modifyメソッド
		// 更新を実行する。
		BusinessEntityResult<BEExternalMasterRelationalSetting> Modify_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting);
		#endregion

		#region Eraseメソッド
		// 削除を実行する。
		BusinessResult Erase_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting);
		#endregion

		#region Findメソッド
		// 抽出条件を基に外部提携マスター紐づけ設定の情報を検索し、抽出結果情報を返す。
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> Find_Internal(BEExternalMasterRelationalSettingCondition beCondition);
		#endregion

		#region Getメソッド
		// ID項目での絞込みによって、指定の外部提携マスター紐づけ設定情報を取得する。
		BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> Get_Internal(int id);
		#endregion

		#region GetCountメソッド
		// 抽出条件を基に外部提携マスター紐づけ設定の件数を取得する。
		BusinessIntResult GetCount_Internal(BEExternalMasterRelationalSettingCondition beCondition);
		#endregion

		#region BatchCreate_Internalメソッド
		// 外部提携マスター紐づけ設定情報の一括作成メソッド。
		// 引数のＢＥリストを、ＢＥリスト内のＢＥ毎に一括で作成を実行し、作成された外部提携マスター紐づけ設定情報を格納したＢＥのリストを返す。
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> BatchCreate_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList);
		#endregion

		#region BatchModify_Internalメソッド
		// 外部提携マスター紐づけ設定情報の一括更新メソッド。
		// 引数のＢＥリストを、ＢＥリスト内のＢＥ毎に一括で更新を実行し、更新された外部提携マスター紐づけ設定情報を格納したＢＥのリストを返す。
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> BatchModify_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList);
		#endregion

		#region BatchErase_Internalメソッド
		// 外部提携マスター紐づけ設定情報の一括削除メソッド。
		// 引数のＢＥリストを、ＢＥリスト内のＢＥ毎に一括で削除を実行する。
		BusinessResult BatchErase_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList);
		#endregion

		#endregion
	}
}
