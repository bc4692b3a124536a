/*
 * Carries one integer Id as the condition for business analysis calculation items. It is
 * serializable with no logic, and Id is 0 when new.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisCalculationItemCondition です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisCalculationItemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisCalculationItemCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
