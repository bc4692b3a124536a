/*
 * Bundles the inputs of one calculation: the calculation type fixed at construction, two
 * dictionaries of short-keyed nullable amounts for the previous conditions and for the
 * per-tax-category amounts, and a CalcOperationInfo object. The constructor creates every one of
 * these, so none of these properties is null afterwards.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// 計算条件に関する情報を扱うクラスです。
    /// </summary>
    internal sealed class TaxCalcCondition
    {
        /// <summary>
        /// 4種類の計算タイプ(一般・簡易・R1一般・R1簡易)を表す値です。
        /// </summary>
        public 消費税の集計計算タイプ TaxType { get; private set; }

        /// <summary>
        /// 計算条件である、前回の計算で得られた計算条件の情報を格納しておくディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> CalcCondition { get; private set; }

        /// <summary>
        /// 税区分別金額レコードに格納されている情報を格納しておくディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> TaxCategoryMoneys { get; private set; }

        /// <summary>
        /// 各種の特例の適用判定に使われる情報です。
        /// </summary>
        public CalcOperationInfo CalcOperationInfo { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        /// <param name="taxType"> 4種類の計算タイプ(一般・簡易・R1一般・R1簡易) </param>
        public TaxCalcCondition(消費税の集計計算タイプ taxType)
        {
            // TaxType has a private setter, so the type cannot change after this point.
            this.TaxType = taxType;
            this.CalcCondition = new Dictionary<short, decimal?>();
            this.TaxCategoryMoneys = new Dictionary<short, decimal?>();
            // The CalcOperationInfo properties are left at their defaults here; they have public
            // setters for filling in later.
            this.CalcOperationInfo = new CalcOperationInfo();
        }
    }
}
