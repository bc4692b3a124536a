/*
 * Holds two decimal amounts, Money1 and Money2, used by break-even nodes and their Kmk rows; it
 * has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBreakEvenPointItem です。</summary>
    [Serializable]
    public class BEBreakEvenPointItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBreakEvenPointItem()
        {
        }

        #endregion

        #region プロパティ

        public decimal Money1 { get; set; }
        public decimal Money2 { get; set; }

        #endregion
    }
}
