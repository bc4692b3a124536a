using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
	/// <summary>
	/// Method context that loads accumulation locks by type and keeps separate Bu and Kmk lists.
	/// </summary>
	internal interface IRefMasterLock
	{
		/// <summary>
		/// 対象の積算ロック一覧を設定する
		/// </summary>
		/// <param name="type">部門か科目か</param>
		/// <returns>成功したかどうか</returns>
		bool RetrieveMasterLockList(MasterLockItemType type);

		/// <summary>
		/// 部門積算ロックリスト
		/// </summary>
		List<BEMasterLock> MasterLockListBu { get; set; }

		/// <summary>
		/// Returns false when the company could not be loaded.
		/// </summary>
		bool RetrieveComp();

		/// <summary>
		/// 科目積算ロックリスト
		/// </summary>
		List<BEMasterLock> MasterLockListKmk { get; set; }

		/// <summary>
		/// Typed only as IBusinessEntityBase, so callers must cast to the concrete condition.
		/// </summary>
		IBusinessEntityBase Condition { get; set; }
	}
}
