/*
 * Carries a single long GroupType value for an account attribute group, the same long bit-value
 * type used for GroupType on BEKmk and BEKmkAttribute.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkAttributeGroup です。</summary>
    [Serializable]
    public class BEKmkAttributeGroup : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkAttributeGroup()
        {
        }

        #endregion

        #region プロパティ

        public long GroupType { get; set; }

        #endregion

        #region メソッド

        public bool IsCalculationType(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
