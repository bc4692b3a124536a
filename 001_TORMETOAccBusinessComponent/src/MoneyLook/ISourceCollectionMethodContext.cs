/*
 * Extends ICollectionMethodContext<T> with a settable Sources list and RetrieveCollection, which
 * takes integer ids and a forUpdate flag and returns bool.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.MoneyLook
{
	internal interface ISourceCollectionMethodContext<T> : ICollectionMethodContext<T>
	{
		List<T> Sources { get; set; }

		bool RetrieveCollection(IEnumerable<int> idList, bool forUpdate);
	}
}
