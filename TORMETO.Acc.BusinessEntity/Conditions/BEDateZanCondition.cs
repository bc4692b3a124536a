/*
 * Serializable condition that pairs each filterable value (bu, hojo, kmk and hs ids, combination
 * mode, date and update time) with a WhereQueryOperator. It adds id lists for bu, hojo and kmk
 * plus a sort choice and direction, and it also implements IEntityUpdateTime.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEDateZanCondition です。</summary>
    [Serializable]
    public class BEDateZanCondition : BusinessEntityBase, IEntityUpdateTime
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// Date is the only member and equals 0, so OrderBy equals Date on every new instance
            /// unless changed.
            /// </summary>
            Date = 0,
        }

        #endregion

        #region コンストラクタ

        public BEDateZanCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        /// <summary>
        /// The three id lists start empty, and each sits beside a scalar id and an operator of its
        /// own.
        /// </summary>
        public List<int> BuIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator BuIdOperator { get; set; }
        public CombinationMode CombinationMode { get; set; }
        public WhereQueryOperator CombinationModeOperator { get; set; }
        public IntDate Date { get; set; }
        public WhereQueryOperator DateOperator { get; set; }
        public int HojoId { get; set; }
        public List<int> HojoIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator HojoIdOperator { get; set; }
        public int HsId { get; set; }
        public WhereQueryOperator HsIdOperator { get; set; }
        /// <summary>
        /// Unlike the other ids, Id has no operator of its own.
        /// </summary>
        public int Id { get; set; }
        public int KmkId { get; set; }
        public List<int> KmkIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator KmkIdOperator { get; set; }
        public BEDateZanCondition.OrderByType OrderBy { get; set; }
        public bool OrderByDirection { get; set; }
        /// <summary>
        /// Holds default(DateTime) until set, with UpdateTimeOperator at its zero value.
        /// </summary>
        public DateTime UpdateTime { get; set; }
        public WhereQueryOperator UpdateTimeOperator { get; set; }

        #endregion
    }
}
