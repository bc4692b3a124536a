/*
 * Links a CombinationNumber to a FromDate and ToDate pair. Nothing here checks that FromDate comes
 * on or before ToDate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Manager
{
    /// <summary>BECombinationDataOutputDate です。</summary>
    [Serializable]
    public class BECombinationDataOutputDate : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationDataOutputDate()
        {
        }

        #endregion

        #region プロパティ

        public int CombinationNumber { get; set; }
        public IntDate FromDate { get; set; }
        public IntDate ToDate { get; set; }

        #endregion
    }
}
