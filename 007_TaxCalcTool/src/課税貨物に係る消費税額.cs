/*
 * Declares a two-member choice with 集計額 at 0, making it the default, and 入力額 at 1.
 */
namespace TaxCalcTool
{
    enum 課税貨物に係る消費税額
    {
        集計額 = 0,
        入力額 = 1,
    }
}
