/*
 * Serializable condition carrying a BeginningBalanceType, four int ids and one bool. There are no
 * initializers, so the ids start at 0 and IsOmit0Yen starts false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceCondition です。</summary>
    [Serializable]
    public class BEBeginningBalanceCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBeginningBalanceCondition()
        {
        }

        #endregion

        #region プロパティ

        public BeginningBalanceType BeginningBalanceType { get; set; }
        public int BuId { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int HojoId { get; set; }
        public bool IsOmit0Yen { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
