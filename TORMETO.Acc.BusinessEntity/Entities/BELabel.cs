/*
 * Minimal label entity holding only an ID and an update time, which satisfy IEntityId and
 * IEntityUpdateTime.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELabel です。</summary>
    [Serializable]
    public class BELabel : BusinessEntityBase, IEntityId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BELabel()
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
