/*
 * Describes a title set query: a BookType with its operator, an Id, and the ordering to use
 * through the nested OrderByType and a bool direction flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETitleSetCondition です。</summary>
    [Serializable]
    public class BETitleSetCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// Code is 0, the enum default, so a new condition orders by Code unless OrderBy is
            /// changed.
            /// </summary>
            Code = 0,
            TitleSetIdDesc = 1,
        }

        #endregion

        #region コンストラクタ

        public BETitleSetCondition()
        {
        }

        #endregion

        #region プロパティ

        public BookType BookType { get; set; }
        public WhereQueryOperator BookTypeOperator { get; set; }
        public int Id { get; set; }
        public BETitleSetCondition.OrderByType OrderBy { get; set; }
        public bool OrderByDirection { get; set; }

        #endregion
    }
}
