/*
 * Extends the public EDocLink business interface with two batch operations that only this assembly
 * can call: one keyed by an EDocLinkType, one taking a list of entities.
 */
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
	/// EDocLink のビジネスロジック（内部アクセス用）
	/// </summary>
	internal interface IBCEDocLinkInternal : IBCEDocLink
	{
		#region public メソッド

		/// <summary>
		/// Takes only the link type, with no IDs, so it acts on whatever that type covers.
		/// </summary>
		AccBusinessResult BatchErase_Internal(EDocLinkType eDocLinkType);
		/// <summary>
		/// Returns the created entities as a list inside the result.
		/// </summary>
		BusinessEntityResult<List<BEEDocLink>> BatchCreate_Internal(List<BEEDocLink> beEDocLinkList);

		#endregion
	}
}
