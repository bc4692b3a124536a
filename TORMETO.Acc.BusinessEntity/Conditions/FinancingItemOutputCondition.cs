using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FinancingItemOutputCondition です。</summary>
    [Serializable]
    public class FinancingItemOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> FinancingItemIdList { get; set; } = new List<int>();

        #endregion

        #region メソッド

        public bool Validate(bool value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
