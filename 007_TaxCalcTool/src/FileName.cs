namespace TaxCalcTool
{
    /// <summary>
    /// 各種入出力ファイル名を保持するクラスです。
    /// </summary>
    internal static class FileName
    {
        /// <summary> 集計条件ファイル名 </summary>
        public  const string CalcCondition = "集計条件.csv" ;

        /// <summary> 税区分別金額ファイル名 </summary>
        public const string TaxCategoryMoneys = "税区分別金額.csv" ;

        /// <summary> 出力ファイル名 </summary>
        public const string CalcResult = "集計結果.csv" ;

        /// <summary> 計算過程ファイル名 </summary>
        public const string CalcProcess = "計算内容.txt" ;
    }
}
