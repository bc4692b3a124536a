/*
 * Declares a serializable entity with no properties of its own and a constructor that does
 * nothing.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGetsuji です。</summary>
    [Serializable]
    public class BEGetsuji : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGetsuji()
        {
        }

        #endregion
    }
}
