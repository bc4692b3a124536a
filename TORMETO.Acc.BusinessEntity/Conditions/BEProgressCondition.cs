/*
 * Holds a single ProgressType as a query condition; the parameterless constructor leaves Type at
 * the enum's zero value until it is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEProgressCondition です。</summary>
    [Serializable]
    public class BEProgressCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEProgressCondition()
        {
        }

        #endregion

        #region プロパティ

        public ProgressType Type { get; set; }

        #endregion
    }
}
