/*
 * Serializable condition type with no members of its own, so everything it carries comes from
 * BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankFeeGroupCondition です。</summary>
    [Serializable]
    public class BEBankFeeGroupCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankFeeGroupCondition()
        {
        }

        #endregion
    }
}
