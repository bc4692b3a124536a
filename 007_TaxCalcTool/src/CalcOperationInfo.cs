using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// 各種の特例の適用判定に使われる情報を扱うクラスです。
    /// </summary>
    internal sealed class CalcOperationInfo
    {
        /// <summary>
        /// 計算用テーブル
        /// </summary>
        public TaxCalcTable Table { get; set; }

        /// <summary>
        /// 計算条件
        /// </summary>
        public TaxCalcCondition Condition { get; set; }

        /// <summary>
        /// 税区分別金額
        /// </summary>
        public TaxCategoryMoneys TaxCategoryMoneys { get; set; }

        /// <summary>
        /// 集計条件
        /// </summary>
        public Dictionary<string, decimal?> TaxInfoDictionary { get; set; }

        /// <summary>
        /// 計算結果
        /// </summary>
        public TaxCalcResult Result { get; set; }

        /// <summary>
        /// 計算内容出力のフラグ
        /// </summary>
        public string FlagValue { get; set; }
    }
}
