/*
 * Serializable link row that pairs a KmkId with a TsConnectionItemId and has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETsConnectionItemEntry です。</summary>
    [Serializable]
    public class BETsConnectionItemEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BETsConnectionItemEntry()
        {
        }

        #endregion

        #region プロパティ

        public int KmkId { get; set; }
        public int TsConnectionItemId { get; set; }

        #endregion
    }
}
