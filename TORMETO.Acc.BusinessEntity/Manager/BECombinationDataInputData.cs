/*
 * Gathers the input for one department (BuId, BuCode, BuName) together with a BEForeignCurrency
 * and a list of per-date cores. The ZanUpdate flag travels with this input unchanged, because
 * nothing here reads or sets it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Manager
{
    /// <summary>BECombinationDataInputData です。</summary>
    [Serializable]
    public class BECombinationDataInputData : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationDataInputData()
        {
        }

        #endregion

        #region プロパティ

        public string BuCode { get; set; }
        public int BuId { get; set; }
        public string BuName { get; set; }
        public BEForeignCurrency ForeignCurrency { get; set; }
        /// <summary>
        /// The list starts empty, so callers can Add to it at once. Assigning null through the
        /// setter removes that guarantee.
        /// </summary>
        public List<BECombinationDataInputDataCore> InputDataCoreList { get; set; } = new List<BECombinationDataInputDataCore>();
        public bool ZanUpdate { get; set; }

        #endregion
    }
}
