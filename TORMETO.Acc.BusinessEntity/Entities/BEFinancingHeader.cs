using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingHeader です。</summary>
    [Serializable]
    public class BEFinancingHeader : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancingHeader()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
