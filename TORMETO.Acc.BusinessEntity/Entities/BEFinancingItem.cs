/*
 * Describes one financing master item with an id, code, name and owning OrgId. It also holds an
 * attribute type, a unique item type, and a flag saying whether it may be deleted.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingItem です。</summary>
    [Serializable]
    public class BEFinancingItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEFinancingItem()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        public FnAttributeType AttributeType { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Deletable defaults to false on a new instance, so an item built in code counts as not
        /// deletable until it is set.
        /// </summary>
        public bool Deletable { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public FnUniqueItemType UniqueItemType { get; set; }

        #endregion
    }
}
