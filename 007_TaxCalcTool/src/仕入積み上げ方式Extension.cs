/*
 * Picks one of two amounts by the purchase stacking mode: the principle value for 原則 and the
 * stacked value for 仕入積上.
 */
namespace TaxCalcTool
{
    /// <summary> 仕入積み上げ方式クラスのツール </summary>
    public static class 仕入積み上げ方式Extension
    {
        /// <summary> 原則方式かどうかによって、値を返す </summary>
        /// <param name="type">仕入積み上げ方式</param>
        /// <param name="principleValue">原則方式であるときに返す値</param>
        /// <param name="stackedValue">仕入積み上げ方式であるときに返す値</param>
        /// <returns>早見の結果</returns>
        internal static decimal? GetValue(this 仕入積み上げ方式 type, decimal? principleValue, decimal? stackedValue)
        {
            switch (type)
            {
                case 仕入積み上げ方式.原則:
                    return principleValue;
                case 仕入積み上げ方式.仕入積上:
                    return stackedValue;
                default:
                    // Any other enum value throws instead of returning null, so a null result only
                    // comes from a null argument.
                    throw new TaxCalcException("不正な仕入積み上げ方式です。");
            }
        }
    }
}
