/*
 * Declares a three-member enum whose default, value 0, is 初期状態, ahead of Rate100 and Rate95.
 */
namespace TaxCalcTool
{
    enum 全額控除となる割合
    {
        初期状態,
        Rate100,
        Rate95
    }
}
