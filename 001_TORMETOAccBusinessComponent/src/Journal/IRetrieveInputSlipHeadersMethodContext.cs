/*
 * Exposes read-only InputSlipHeaders and RetrieveHeaders, which takes a sequence of integer ids
 * and returns bool.
 */
using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	interface IRetrieveInputSlipHeadersMethodContext
	{
		IEnumerable<BEInputSlipHeader> InputSlipHeaders { get; }

		bool RetrieveHeaders(IEnumerable<int> ids);
	}
}
