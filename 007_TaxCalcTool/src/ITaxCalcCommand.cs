namespace TaxCalcTool
{
    /// <summary>
    /// 計算処理操作をカプセル化するインターフェースです。
    /// </summary>
    internal interface ITaxCalcCommand
    {
        /// <summary>
        /// 計算処理モジュールをコマンドのフィールドにセットしてもらうメソッドです。
        /// </summary>
        /// <param name="calculator">消費税額集計計算モジュール</param>
        void SetCalculator(ITaxCalculator calculator);

        /// <summary>
        /// Execute操作を宣言するメソッドです。
        /// </summary>
        void Execute();
    }
}
