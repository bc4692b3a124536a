/*
 * Serializable entity with no members beyond those of BusinessEntityBase; its constructor does
 * nothing.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEUchiwake です。</summary>
    [Serializable]
    public class BEUchiwake : BusinessEntityBase
    {
        #region コンストラクタ

        public BEUchiwake()
        {
        }

        #endregion
    }
}
