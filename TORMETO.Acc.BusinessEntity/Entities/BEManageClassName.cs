using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEManageClassName です。</summary>
    [Serializable]
    public class BEManageClassName : BusinessEntityBase
    {
        #region コンストラクタ

        public BEManageClassName()
        {
        }

        #endregion
    }
}
