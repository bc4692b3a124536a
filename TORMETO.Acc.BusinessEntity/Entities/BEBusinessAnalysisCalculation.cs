/*
 * Carries one amount in Money under an integer Id, which it exposes through the IEntityId and
 * IMasterIntId interfaces it implements.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisCalculation です。</summary>
    [Serializable]
    public class BEBusinessAnalysisCalculation : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEBusinessAnalysisCalculation()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public decimal Money { get; set; }

        #endregion
    }
}
