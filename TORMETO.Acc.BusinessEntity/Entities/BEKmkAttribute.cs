using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkAttribute です。</summary>
    [Serializable]
    public class BEKmkAttribute : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkAttribute()
        {
        }

        #endregion

        #region プロパティ

        public int CrTaxClassId { get; set; }
        public int DrTaxClassId { get; set; }
        public string FormalName { get; set; }
        public int LinkNumber { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        public bool IsGroupType(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
