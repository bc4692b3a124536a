using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingItem です。</summary>
    [Serializable]
    public class BEFinancingItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEFinancingItem()
        {
        }

        #endregion

        #region プロパティ

        public FnAttributeType AttributeType { get; set; }
        public string Code { get; set; }
        public bool Deletable { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public FnUniqueItemType UniqueItemType { get; set; }

        #endregion
    }
}
