/*
 * Pairs a settable BECommonAreaUser, AreaUser, with a bool-returning RetrieveAreaUser method.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    interface ICurrentAreaUserMethodContext
    {
        BECommonAreaUser AreaUser { get; set; }

        bool RetrieveAreaUser();
    }
}
