/*
 * Links a CombinationNumber to a single IntDate. BECombinationDataInputDataCore uses it as the
 * date key of its rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Manager
{
    /// <summary>BECombinationDataInputDate です。</summary>
    [Serializable]
    public class BECombinationDataInputDate : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationDataInputDate()
        {
        }

        #endregion

        #region プロパティ

        public int CombinationNumber { get; set; }
        public IntDate InputDate { get; set; }

        #endregion
    }
}
