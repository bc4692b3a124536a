/*
 * Pairs one BECombinationDataInputDate with the BECombinationData rows entered under it. It nests
 * inside BECombinationDataInputData.InputDataCoreList.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Manager
{
    /// <summary>BECombinationDataInputDataCore です。</summary>
    [Serializable]
    public class BECombinationDataInputDataCore : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationDataInputDataCore()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The list starts empty and can be appended to without a null check.
        /// </summary>
        public List<BECombinationData> DataList { get; set; } = new List<BECombinationData>();
        public BECombinationDataInputDate InputDate { get; set; }

        #endregion
    }
}
