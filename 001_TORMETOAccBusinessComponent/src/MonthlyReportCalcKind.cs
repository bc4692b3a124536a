/*
 * Two-valued enum, Standard or Bu; Standard is the default zero value.
 */
namespace TORMETO.Acc.BusinessComponent
{
    enum MonthlyReportCalcKind
    {
        Standard,
        Bu
    }
}
