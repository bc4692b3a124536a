/*
 * Identifies a financing definition by id and name, with the update time used for concurrency.
 * BEFinancingPattern holds one of these as its Header.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingHeader です。</summary>
    [Serializable]
    public class BEFinancingHeader : BusinessEntityBase, IEntityId, IMasterIntId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEFinancingHeader()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>更新日時（同時に更新されていないかを確かめる）</summary>
        public DateTime UpdateTime { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
