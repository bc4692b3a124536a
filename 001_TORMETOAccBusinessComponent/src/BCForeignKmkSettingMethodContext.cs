/*
 * Supplies the method context for linked-account settings: the master and lock names, loading one
 * stored row by Id into Source, the business lock key, and the account master-lock type of each
 * setting. The lock key is built from the lock name alone. Master-lock data is loaded on the first
 * call that finds it missing, then reused for later entities.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	#region BCForeignKmkSettingContainer
	internal class BCForeignKmkSettingMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEForeignKmkSetting>
	{
		#region コンストラクタ
		public BCForeignKmkSettingMethodContext()
		{
		}
		public BCForeignKmkSettingMethodContext(BusinessResult result)
			: base(result)
		{
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// マスタ名
		/// </summary>
		public override string MasterName
		{
			get { return "連携科目の設定"; }
		}

		/// <summary>
		/// ロック種別
		/// </summary>
		public override string LockName
		{
			// This name is also the only part of the business lock key built in GetLockTargetKey.
			get { return "ForeignKmkSetting"; }
		}

		/// <summary>
		/// Retrieveメソッド
		/// </summary>
		public override bool Retrieve(int id, bool forUpdate)
		{
			DAForeignKmkSetting da = DAFactory.Instance.CreateDAForeignKmkSetting();
			BEForeignKmkSettingCondition condition = new BEForeignKmkSettingCondition();
			condition.Id = id;

			// Only the first matching row is kept in Source; when no row matches, Source is left
			// unchanged and false is returned.
			List<BEForeignKmkSetting> beForeignKmkSettingList = da.Select(condition, forUpdate);
			if (0 < beForeignKmkSettingList.Count)
			{
				Source = beForeignKmkSettingList[0];
				return true;
			}
			return false;
		}

		/// <summary>
		/// ロック対象のキーの取得
		/// </summary>
		/// <returns>業務ロック用のキー情報</returns>
		protected override MultipleKey GetLockTargetKey()
		{
			// The key carries no entity Id, so it stands for all linked-account settings together
			// rather than for one row.
			return new MultipleKey(LockName);
		}

		/// <summary>
		/// マスタ構築ロックから科目情報を取得する際の種別
		/// </summary>
		protected override MasterLockItemType GetMasterLockSelectType
		{
			get
			{
				return MasterLockItemType.All;
			}
		}

		/// <summary>
		/// 科目マスタのロック形態をエンティティに設定する
		/// </summary>
		/// <param name="entity">エンティティ</param>
		protected override void CheckMasterLockCore(IKmkMasterLock entity)
		{
			// MasterLocks is loaded only while it is null; if loading fails, the entity's
			// KmkLockType is left unchanged.
			if (MasterLocks == null && !RetrieveMasterLocks())
			{
				return;
			}

			// The cast requires a BEForeignKmkSetting. The lock is found by comparing LockKmkId
			// with the setting's KmkId, and when no lock matches, the type becomes
			// MasterLockType.None.
			BEForeignKmkSetting beForeignKmkSetting = (BEForeignKmkSetting)entity;

			// 科目のロック形態を取得
			BEMasterLock beMasterLock = MasterLocks.Find((target) => { return target.LockKmkId == beForeignKmkSetting.KmkId; });

			// 科目ロック形態を設定
			beForeignKmkSetting.KmkLockType = (beMasterLock == null) ? MasterLockType.None : beMasterLock.LockType;
		}

		/// <summary>
		/// 補助科目マスタのロック形態をエンティティに設定する
		/// </summary>
		/// <param name="entity">エンティティ</param>
		protected override void CheckMasterLockCore(IBuMasterLock entity)
		{
		}

		/// <summary>
		/// [機　能] 登録対象のエンティティコレクション
		/// </summary>
		public List<BEForeignKmkSetting> Targets { get; set; }
		#endregion
	}
	#endregion
}
