/*
 * Combines the comp and previous area-user contracts, adding PreviousDataArea and a bool-returning
 * RetrievePreviousDataArea.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	interface IPreviousDataAreaMethodContext : ICompMethodContext, IPreviousAreaUserMethodContext
	{
		BECommonDataArea PreviousDataArea { get; set; }

		bool RetrievePreviousDataArea();
	}
}
