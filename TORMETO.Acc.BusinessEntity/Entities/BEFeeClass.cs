/*
 * A fee class record with a Name, two int range values FeeRange1 and FeeRange2, an Id and an
 * UpdateTime.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFeeClass です。</summary>
    [Serializable]
    public class BEFeeClass : BusinessEntityBase, IEntityId, IMasterIntId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEFeeClass()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Nothing here requires FeeRange1 to be at most FeeRange2, or either one to be
        /// non-negative.
        /// </summary>
        public int FeeRange1 { get; set; }
        public int FeeRange2 { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
