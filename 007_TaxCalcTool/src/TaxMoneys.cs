/*
 * Holds three nullable amounts for one entry and renders them as a single labelled line for the
 * category listing. No relation among the three values is enforced here.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// 業種区分毎の金額情報を保持するクラスです。
    /// </summary>
    internal sealed class TaxMoneys
    {
        /// <summary>
        /// 税抜金額．
        /// </summary>
        public decimal? TaxExcludedMoney { get; set; }

        /// <summary>
        /// 積み上げ消費税額．
        /// </summary>
        public decimal? PileTaxMoney { get; set; }

        /// <summary>
        /// 税込金額．
        /// </summary>
        public decimal? TaxIncludedMoney { get; set; }

        public override string ToString()
        {
            // A null amount formats as empty text, giving "税抜金額 =  , …".
            return string.Format("税抜金額 = {0} , 積上消費税額 = {1} , 税込金額 = {2} ", TaxExcludedMoney, PileTaxMoney, TaxIncludedMoney);
        }
    }
}
