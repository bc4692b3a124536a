/*
 * Flags enum of kinds to retrieve, where Shokuchi (3) equals KaribaraiZei | KariukeZei.
 */
using System;
namespace TORMETO.Acc.BusinessComponent.Journal
{
	[Flags]
	enum RetrieveKmkType
	{
		None = 0,

		KaribaraiZei = 1,

		KariukeZei = 2,

		Shokuchi = 3
	}
}
