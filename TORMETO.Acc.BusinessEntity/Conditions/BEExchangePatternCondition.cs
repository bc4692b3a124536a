/*
 * Serializable condition holding only an integer Id, which defaults to 0, with no operator or id
 * list beside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangePatternCondition です。</summary>
    [Serializable]
    public class BEExchangePatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExchangePatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
