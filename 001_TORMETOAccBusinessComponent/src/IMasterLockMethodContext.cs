using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// Method context that loads master locks and checks account or department entities against
	/// them.
	/// </summary>
	interface IMasterLockMethodContext
	{
		/// <summary>
		/// Read-only property: only the list's contents can change, not the list reference.
		/// </summary>
		List<BEMasterLock> MasterLocks { get; }

		/// <summary>
		/// Returns false when the master locks could not be loaded.
		/// </summary>
		bool RetrieveMasterLocks();

		/// <summary>
		/// ロックの確認
		/// </summary>
		/// <param name="entity">対象</param>
		void CheckMasterLock(IKmkMasterLock entity);
		/// <summary>
		/// ロックの確認
		/// </summary>
		/// <param name="entity">対象</param>
		void CheckMasterLock(IBuMasterLock entity);
	}
}
