using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipFCInfoCondition です。</summary>
    [Serializable]
    public class BEInputSlipFCInfoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// Carries no properties of its own beyond what BusinessEntityBase supplies.
        /// </summary>
        public BEInputSlipFCInfoCondition()
        {
        }

        #endregion
    }
}
