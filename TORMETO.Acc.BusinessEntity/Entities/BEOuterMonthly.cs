/*
 * Serializable entity with no members of its own beyond the parameterless constructor and what
 * BusinessEntityBase provides.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEOuterMonthly です。</summary>
    [Serializable]
    public class BEOuterMonthly : BusinessEntityBase
    {
        #region コンストラクタ

        public BEOuterMonthly()
        {
        }

        #endregion
    }
}
