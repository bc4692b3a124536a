/*
 * Serializable condition that pairs an id list and a union id with WhereQueryOperator values, and
 * adds a cache flag and sort settings.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransferCondition です。</summary>
    [Serializable]
    public class BEBankTransferCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// This is the enum's only member and its value is 0, so a new condition's OrderBy
            /// already equals it without being set.
            /// </summary>
            区分コード順 = 0,
        }

        #endregion

        #region コンストラクタ

        public BEBankTransferCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int HojoUnionId { get; set; }
        public WhereQueryOperator HojoUnionIdOperator { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, although the setter still accepts null.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public BEBankTransferCondition.OrderByType OrderBy { get; set; }
        /// <summary>
        /// A bool, so it is false until set.
        /// </summary>
        public bool OrderByDirection { get; set; }

        #endregion
    }
}
