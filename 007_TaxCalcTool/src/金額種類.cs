/*
 * Declares three amount kinds with fixed values 0 to 2, where 税込金額 is the default.
 */
namespace TaxCalcTool
{
    enum 金額種類
    {
        税込金額     = 0,
        積上消費税額 = 1,
        税抜金額     = 2,
    }
}
