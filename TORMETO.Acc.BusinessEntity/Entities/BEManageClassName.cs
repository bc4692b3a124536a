/*
 * Serializable entity for a named management class, made of an integer id, a name and an update
 * time. The id and the update time are exposed through the id and update-time interfaces.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEManageClassName です。</summary>
    [Serializable]
    public class BEManageClassName : BusinessEntityBase, IEntityId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEManageClassName()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>ID</summary>
        public int Id { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>更新日時</summary>
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
