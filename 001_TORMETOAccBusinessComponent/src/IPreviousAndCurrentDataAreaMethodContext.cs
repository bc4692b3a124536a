namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// Combines the previous and current data area contexts (used by the previous-area constraints).
	/// </summary>
	interface IPreviousAndCurrentDataAreaMethodContext : IPreviousDataAreaMethodContext, ICurrentDataAreaMethodContext
	{
	}
}
