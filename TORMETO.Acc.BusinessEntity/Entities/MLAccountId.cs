using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MLAccountId です。</summary>
    [Serializable]
    public class MLAccountId
    {
        #region コンストラクタ

        public MLAccountId()
        {
        }

        public MLAccountId(MLIndustryType mLIndustryType, int value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public MLIndustryType IndustryType { get; set; }
        public int SystemId { get; set; }

        #endregion
    }
}
