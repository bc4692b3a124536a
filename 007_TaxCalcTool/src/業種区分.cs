namespace TaxCalcTool
{
    enum 業種区分
    {
        指定なし = 0,
        第１業種 = 1,
        第２業種 = 2,
        第３業種 = 3,
        第４業種 = 4,
        第５業種 = 5,
        第６業種 = 6,
        /// <summary>
        /// 合計 is 9, not 7, so values 7 and 8 are unused.
        /// </summary>
        合計 = 9,
    }
}
