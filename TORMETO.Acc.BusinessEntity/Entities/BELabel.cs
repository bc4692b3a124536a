using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELabel です。</summary>
    [Serializable]
    public class BELabel : BusinessEntityBase
    {
        #region コンストラクタ

        public BELabel()
        {
        }

        #endregion
    }
}
