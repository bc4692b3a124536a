/*
 * Wraps one AreaUserId as a query condition; after the parameterless constructor it stays 0 until
 * assigned.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserveKmkHojoCondition です。</summary>
    [Serializable]
    public class BEReserveKmkHojoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReserveKmkHojoCondition()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }

        #endregion
    }
}
