/*
 * Serializable condition whose sole member is an integer Id, 0 until set, with no operator or
 * list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangeRateCondition です。</summary>
    [Serializable]
    public class BEExchangeRateCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExchangeRateCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
