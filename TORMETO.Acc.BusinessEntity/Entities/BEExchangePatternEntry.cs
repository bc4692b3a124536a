/*
 * One Kmk and Hojo pair belonging to an exchange pattern, linked back to it by ExchangePatternId.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangePatternEntry です。</summary>
    [Serializable]
    public class BEExchangePatternEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExchangePatternEntry()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Set separately from the owning pattern's Id.
        /// </summary>
        public int ExchangePatternId { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
