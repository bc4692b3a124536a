using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPattern です。</summary>
    [Serializable]
    public class BECombinationKmkPattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPattern()
        {
        }

        public BECombinationKmkPattern(object value)
        {
            throw new NotImplementedException();
        }

        public BECombinationKmkPattern(int value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public CombinationKmkPatternEntryCollection EntryList { get; set; }

        #endregion
    }
}
