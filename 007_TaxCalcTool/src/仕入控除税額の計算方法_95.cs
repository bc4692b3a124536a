/*
 * Declares a three-way choice with no explicit values, so members number 0 to 2 and 自動で判定する is the
 * default.
 */
namespace TaxCalcTool
{
    enum 仕入控除税額の計算方法_95
    {
        自動で判定する,
        適用する,
        適用しない
    }
}
