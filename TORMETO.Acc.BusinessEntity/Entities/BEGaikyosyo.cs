/*
 * Declares a serializable entity with no properties of its own and a constructor that does
 * nothing.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGaikyosyo です。</summary>
    [Serializable]
    public class BEGaikyosyo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGaikyosyo()
        {
        }

        #endregion
    }
}
