/*
 * Serializable condition holding a source id, a destination id and a transfer type. Both ids
 * default to 0, and nothing here checks that they differ.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceTransferCondition です。</summary>
    [Serializable]
    public class BEBeginningBalanceTransferCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBeginningBalanceTransferCondition()
        {
        }

        #endregion

        #region プロパティ

        public int DestinationId { get; set; }
        public int SourceId { get; set; }
        /// <summary>
        /// Until set, this holds the enum's zero value.
        /// </summary>
        public BeginningBalanceTransferType TransferType { get; set; }

        #endregion
    }
}
