/*
 * Describes a valuation output query by a BookType with its WhereQueryOperator and a single Id.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEValuationOutCondition です。</summary>
    [Serializable]
    public class BEValuationOutCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEValuationOutCondition()
        {
        }

        #endregion

        #region プロパティ

        public BookType BookType { get; set; }
        public WhereQueryOperator BookTypeOperator { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
