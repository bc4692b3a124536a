namespace TaxCalcTool
{
    /// <summary>
    /// 原則 = 0 is the default for an unset field.
    /// </summary>
    enum 積み上げ方式
    {
        原則 = 0,
        積上 = 1,
        // 呼び出し側の別名（原則と同じ値）
        下限 = 原則,
        割戻 = 原則,
    }
}
