/*
 * Exposes a settable BEComp and a RetrieveComp method returning bool.
 */
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    interface ICompMethodContext
    {
        BEComp Comp { get; set; }

        bool RetrieveComp();
    }
}
