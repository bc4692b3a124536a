using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerHeader です。</summary>
    [Serializable]
    public class BEGeneralLedgerHeader : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerHeader()
        {
        }

        #endregion
    }
}
