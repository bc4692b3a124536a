namespace TaxCalcTool
{
    /// <summary>
    /// 消費税額集計計算モジュールのインターフェースです。
    /// </summary>
    internal interface ITaxCalculator
    {
        #region プロパティ

        /// <summary>
        /// 計算結果
        /// </summary>
        TaxCalcResult CalcResult { get; }

        #endregion


        #region 操作

        /// <summary>
        /// コマンドを管理しているクラス（元受け）にコマンドを登録していくメソッドです。
        /// </summary>
        /// <param name="command">ITaxCalcCommandを継承したコマンドクラス</param>
        void PutCommand(ITaxCalcCommand command);

        /// <summary>
        /// 集計条件（前回の計算結果で得られた条件）データをセットするメソッド
        /// </summary>
        void InitializeCalcCondition();

        /// <summary>
        /// 税区分別集計金額（今回の計算金額）データをセットするメソッド
        /// </summary>
        void InitializeTaxCategoryMoneys();

        /// <summary>
        /// 集計計算を行うメソッドです。
        /// </summary>
        void Calculate();

        /// <summary>
        /// 集計計算データを、入出力ファイルに相当する要素に整形するメソッドです。
        /// </summary>
        void ConvertResult();

        /// <summary>
        /// （デバッグ用）様々な計算内容を文字列で格納する操作です。
        /// </summary>
        void SetCalculationProcess();

        #endregion
    }
}
