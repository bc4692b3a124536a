/*
 * Enumerates six calculation types with explicit values 0 to 5, so each member's stored number
 * stays fixed.
 */
namespace TaxCalcTool
{
    enum 消費税の集計計算タイプ
    {
        一般課税        = 0,
        簡易課税        = 1,
        簡易課税_H27    = 2,
        一般課税_H27    = 3,
        一般課税_R1     = 4,
        簡易課税_R1     = 5
    }
}
