/*
 * Search condition for Kmk records by ID, ID list, attribute link numbers or Hojo existence, each
 * with its own operator. It also carries Pattern, UseMode and ByCache values, and OrderBy with a
 * bool direction chooses the sort. The class declares IConditionAreaType and exposes an AreaType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkCondition です。</summary>
    [Serializable]
    public class BEKmkCondition : BusinessEntityBase, Interfaces.IConditionAreaType
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// Members carry explicit values 0 to 4, and Code at 0 is the OrderBy of a new
            /// instance.
            /// </summary>
            Code = 0,
            Id = 1,
            KmkAttributeLinkNumber = 2,
            KmkCode = 3,
            List = 4,
        }

        #endregion

        #region コンストラクタ

        public BEKmkCondition()
        {
        }

        #endregion

        #region プロパティ

        public AreaType AreaType { get; set; }
        public bool ByCache { get; set; }
        public bool ExistHojo { get; set; }
        public WhereQueryOperator ExistHojoOperator { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        /// <summary>
        /// Both ID collections start empty, not null, so callers can add to them straight after
        /// construction.
        /// </summary>
        public List<int> KmkAttributeLinkNumberCollection { get; set; } = new List<int>();
        public WhereQueryOperator KmkAttributeLinkNumberOperator { get; set; }
        public BEKmkCondition.OrderByType OrderBy { get; set; }
        public bool OrderByDirection { get; set; }
        public int Pattern { get; set; }
        public bool UseMode { get; set; }

        #endregion
    }
}
