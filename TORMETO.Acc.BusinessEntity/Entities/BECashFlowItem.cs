/*
 * A serializable record for one cash flow item. It holds an Id, Code and Name, the OrgId it
 * belongs to, its attribute and unique-item kinds, and a Deletable flag, all as plain settable
 * properties with no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowItem です。</summary>
    [Serializable]
    public class BECashFlowItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IEntityUpdateTime
    {
        #region コンストラクタ

        public BECashFlowItem()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        public CfAttributeType AttributeType { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Deletable is only stored here; nothing in this class checks it before a delete.
        /// </summary>
        public bool Deletable { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public CfUniqueItemType UniqueItemType { get; set; }

        #endregion
    }
}
