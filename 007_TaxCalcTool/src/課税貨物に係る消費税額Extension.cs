/*
 * Chooses between an entered and a calculated amount: 集計額 returns calcValue and 入力額 returns
 * inputValue.
 */
namespace TaxCalcTool
{
    /// <summary> 課税貨物に係る消費税額クラスのツール </summary>
    public static class 課税貨物に係る消費税額Extension
    {
        /// <summary>
        /// 入力額で算出かどうかによって、値を返す
        /// </summary>
        /// <param name="type">課税貨物に係る消費税額</param>
        /// <param name="inputValue">入力額</param>
        /// <param name="calcValue">算出額</param>
        /// <returns>判定して返した値</returns>
        internal static decimal? GetValue(this 課税貨物に係る消費税額 type, decimal? inputValue, decimal? calcValue)
        {
            switch (type)
            {
                // The parameter order is the reverse of the case order: inputValue comes first,
                // but 集計額 is tested first and takes the second argument.
                case 課税貨物に係る消費税額.集計額:
                    return calcValue;
                case 課税貨物に係る消費税額.入力額:
                    return inputValue;
                default:
                    throw new TaxCalcException("不正な課税貨物に係る消費税額の種類です。");
            }
        }
    }
}
