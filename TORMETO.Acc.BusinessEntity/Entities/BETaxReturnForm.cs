using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxReturnForm です。</summary>
    [Serializable]
    public class BETaxReturnForm : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxReturnForm()
        {
        }

        #endregion
    }
}
