using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>消費税の端数処理です。Nothing は未設定（上位の設定に従う）です。</summary>
    public enum TaxRoundType
    {
        /// <summary>
        /// Because it is 0, Nothing is also the value a new field starts with.
        /// </summary>
        Nothing = 0,
        RoundDown = 1,
        RoundOff = 2,
        RoundUp = 3,
    }
}
