/*
 * Exposes read-only TargetIds and Journals, plus RetrieveJournals, which takes integer ids and a
 * forUpdate flag and returns bool.
 */
using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	interface IRetrieveJournalsMethodContext
	{
		IEnumerable<int> TargetIds { get; }

		IEnumerable<BEJournal> Journals { get; }

		bool RetrieveJournals(IEnumerable<int> ids, bool forUpdate);
	}
}
