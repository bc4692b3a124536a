/*
 * Holds an approval caption's Id and UpdateTime, as required by the IEntityId and
 * IEntityUpdateTime interfaces it implements.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEApprovalCaption です。</summary>
    [Serializable]
    public class BEApprovalCaption : BusinessEntityBase, IEntityId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEApprovalCaption()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>ID</summary>
        public int Id { get; set; }
        /// <summary>更新日時</summary>
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
