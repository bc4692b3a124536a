/*
 * Declares two parallel two-member enums, each fixing 原則 at 0, so it is the default, and the
 * alternative at 1.
 */
namespace TaxCalcTool
{
    enum 仕入積み上げ方式
    {
        原則 = 0,
        仕入積上 = 1,
    }
    enum 売上積み上げ方式
    {
        原則 = 0,
        売上積上 = 1,
    }
}
