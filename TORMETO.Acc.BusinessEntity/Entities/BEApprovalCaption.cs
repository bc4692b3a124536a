using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEApprovalCaption です。</summary>
    [Serializable]
    public class BEApprovalCaption : BusinessEntityBase
    {
        #region コンストラクタ

        public BEApprovalCaption()
        {
        }

        #endregion
    }
}
