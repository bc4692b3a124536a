/*
 * Exposes a read-only IsTargetUnique flag and a bool-returning RetrieveBETransactionDetailKeyList
 * method.
 */
namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetailKey
{
	interface ITransactionDetailKeyUniqueMethodContext
	{
		bool IsTargetUnique { get; }

		bool RetrieveBETransactionDetailKeyList();
	}
}
