/*
 * Search condition for Hojo records. The code, name, ID, Kmk ID and Hojo union ID filters each
 * come with their own WhereQueryOperator, so every filter is compared independently. Results are
 * ordered by an OrderByType member plus a bool direction. The class also declares
 * IConditionAreaType and exposes an AreaType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoCondition です。</summary>
    [Serializable]
    public class BEHojoCondition : BusinessEntityBase, Interfaces.IConditionAreaType
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// Every member has an explicit value. ID and Id are separate members with the values 1
            /// and 2, and Code at 0 is the OrderBy of a new instance.
            /// </summary>
            Code = 0,
            ID = 1,
            Id = 2,
            List = 3,
        }

        #endregion

        #region コンストラクタ

        public BEHojoCondition()
        {
        }

        #endregion

        #region プロパティ

        public AreaType AreaType { get; set; }
        public bool ByCache { get; set; }
        public string Code { get; set; }
        public WhereQueryOperator CodeOperator { get; set; }
        public string ExtendedCode { get; set; }
        /// <summary>
        /// The ID collections start empty rather than null, so a caller can add values without
        /// creating the list first.
        /// </summary>
        public List<int> HojoUnionIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator HojoUnionIdOperator { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public int KmkId { get; set; }
        public List<int> KmkIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator KmkIdOperator { get; set; }
        public string Name { get; set; }
        public WhereQueryOperator NameOperator { get; set; }
        public BEHojoCondition.OrderByType OrderBy { get; set; }
        public bool OrderByDirection { get; set; }

        #endregion
    }
}
