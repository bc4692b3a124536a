/*
 * Serializable carrier of a single slip header, which has no initializer and is null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipForIntegrationErase です。</summary>
    [Serializable]
    public class BEInputSlipForIntegrationErase : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipForIntegrationErase()
        {
        }

        #endregion

        #region プロパティ

        public BEInputSlipHeader InputSlipHeader { get; set; }

        #endregion
    }
}
