using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CashFlowItemOutputCondition です。</summary>
    [Serializable]
    public class CashFlowItemOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> CashFlowItemIdList { get; set; } = new List<int>();

        #endregion

        #region メソッド

        public bool Validate(bool value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
