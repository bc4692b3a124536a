using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFeeClass です。</summary>
    [Serializable]
    public class BEFeeClass : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFeeClass()
        {
        }

        #endregion

        #region プロパティ

        public int FeeRange1 { get; set; }
        public int FeeRange2 { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
