/*
 * Declares a two-member enum fixing 原則 at 0, the default, and 積上 at 1.
 */
namespace TaxCalcTool
{
    enum 積み上げ方式
    {
        原則 = 0,
        積上 = 1,
    }
}
