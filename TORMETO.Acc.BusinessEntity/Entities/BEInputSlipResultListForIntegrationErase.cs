/*
 * Result object derived from AccBusinessResult that collects EraseResult entries in Target, which
 * starts as an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipResultListForIntegrationErase です。</summary>
    [Serializable]
    public class BEInputSlipResultListForIntegrationErase : AccBusinessResult
    {
        #region コンストラクタ

        public BEInputSlipResultListForIntegrationErase()
        {
        }

        #endregion

        #region プロパティ

        public List<EraseResult> Target { get; set; } = new List<EraseResult>();

        #endregion
    }
}
