using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPatternEntry です。</summary>
    [Serializable]
    public class BECombinationKmkPatternEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPatternEntry()
        {
        }

        public BECombinationKmkPatternEntry(object value, object value1)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int KmkId { get; set; }
        public string SubsidiaryKmkCode { get; set; }

        #endregion
    }
}
