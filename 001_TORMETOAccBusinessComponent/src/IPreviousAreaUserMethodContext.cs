/*
 * Pairs a settable PreviousAreaUser with a bool-returning RetrievePreviousAreaUser method.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    interface IPreviousAreaUserMethodContext
    {
        BECommonAreaUser PreviousAreaUser { get; set; }

        bool RetrievePreviousAreaUser();
    }
}
