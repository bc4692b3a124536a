/*
 * Declares filing kinds numbered from 1, so a default-initialized value of 0 matches no member.
 */
namespace TaxCalcTool
{
    enum 申告区分
    {
        確定申告 = 1,
        中間申告 = 2,
        修正確定申告 = 3,
        修正中間申告 = 4
    }
}
