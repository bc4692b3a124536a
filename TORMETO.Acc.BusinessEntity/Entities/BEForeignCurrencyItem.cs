/*
 * Holds one entry of a foreign currency report list for a ForeignCurrencyId. It carries a foreign
 * amount, a converted Money amount, a Rate, a Ratio and a DataType, placed by ColumnNmuber.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrencyItem です。</summary>
    [Serializable]
    public class BEForeignCurrencyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignCurrencyItem()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNmuber { get; set; }
        public decimal FcMoney { get; set; }
        public int ForeignCurrencyId { get; set; }
        public decimal Money { get; set; }
        /// <summary>
        /// Rate and Ratio are separate decimal values. Neither is computed from FcMoney or Money in
        /// this class.
        /// </summary>
        public decimal Rate { get; set; }
        public decimal Ratio { get; set; }
        public DataType Type { get; set; }

        #endregion
    }
}
