/*
 * Pairs one input slip with the list of its operation log details. BIExchangeDataResult uses it as
 * a list element.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIInputSlipWithOpLog です。</summary>
    [Serializable]
    public class BIInputSlipWithOpLog : AccBusinessResult
    {
        #region コンストラクタ

        public BIInputSlipWithOpLog()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// InputSlip has no initializer, so it is null until assigned, while the detail list starts
        /// empty.
        /// </summary>
        public BEInputSlip InputSlip { get; set; }
        public List<BEInputSlipOpLogDetail> InputSlipOpLogDetailList { get; set; } = new List<BEInputSlipOpLogDetail>();

        #endregion
    }
}
