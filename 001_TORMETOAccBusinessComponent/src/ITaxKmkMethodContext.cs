/*
 * Holds two settable BEKmk values, KaribaraiZei and KariukeZei, plus a bool-returning
 * RetrieveTaxKmk.
 */
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    interface ITaxKmkMethodContext
    {
        BEKmk KaribaraiZei { get; set; }

        BEKmk KariukeZei { get; set; }

        bool RetrieveTaxKmk();
    }
}
