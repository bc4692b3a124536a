/*
 * Declares a two-way choice in which 調整しない, value 0, is the default.
 */
namespace TaxCalcTool
{
    enum 特定課税仕入に係る消費税額の0調整の要否
    {
        調整しない,
        調整する
    }
}
