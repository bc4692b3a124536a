/*
 * Serializable entity that carries only the account identifier of a card source, filled in through
 * its property after the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLCardSource です。</summary>
    [Serializable]
    public class BEMLCardSource : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMLCardSource()
        {
        }

        #endregion

        #region プロパティ

        public MLAccountId MLAccountId { get; set; }

        #endregion
    }
}
