/*
 * Combines the comp and current area-user contracts, adding CurrentDataArea and its own
 * bool-returning retrieve method.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	interface ICurrentDataAreaMethodContext : ICompMethodContext, ICurrentAreaUserMethodContext
	{
		BECommonDataArea CurrentDataArea { get; set; }

		bool RetrieveCurrentDataArea();
	}
}
