/*
 * Declares a single bool-returning ValidateKmkHojoCombination method for internal use.
 */
namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
	internal interface IKmkHojoCombinationMethodContext
	{
		bool ValidateKmkHojoCombination();
	}
}
