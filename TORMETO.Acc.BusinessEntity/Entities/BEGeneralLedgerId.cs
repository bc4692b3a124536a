using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerId です。</summary>
    [Serializable]
    public class BEGeneralLedgerId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerId()
        {
        }

        #endregion
    }
}
