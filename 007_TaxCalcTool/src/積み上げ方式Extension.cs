/*
 * Picks one of two amounts by the stacking mode: the principle value for 原則 and the stacked value
 * for 積上.
 */
namespace TaxCalcTool
{
    /// <summary> 積み上げ方式クラスのツール </summary>
    public static class 積み上げ方式Extension
    {
        /// <summary> 原則方式かどうかによって、値を返す </summary>
        /// <param name="type">積み上げ方式</param>
        /// <param name="principleValue">原則方式であるときに返す値</param>
        /// <param name="stackedValue">積上方式であるときに返す値</param>
        /// <returns>判定して返した値</returns>
        internal static decimal? GetValue(this 積み上げ方式 type, decimal? principleValue, decimal? stackedValue)
        {
            switch (type)
            {
                case 積み上げ方式.原則:
                    return principleValue;
                case 積み上げ方式.積上:
                    return stackedValue;
                default:
                    // Any other enum value throws instead of returning null, so a null result only
                    // comes from a null argument.
                    throw new TaxCalcException("不正な積み上げ方式です。");
            }
        }
    }
}
