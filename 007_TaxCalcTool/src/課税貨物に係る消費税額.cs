namespace TaxCalcTool
{
    /// <summary>
    /// 集計額 = 0 is the default, and 入力額 = 1.
    /// </summary>
    enum 課税貨物に係る消費税額
    {
        集計額 = 0,
        入力額 = 1,
        // 呼び出し側の別名（集計額と同じ値）
        消費税額積上合計額 = 集計額,
        原則 = 集計額,
        算出額 = 集計額,
        原則法_率積 = 集計額,
    }
}
