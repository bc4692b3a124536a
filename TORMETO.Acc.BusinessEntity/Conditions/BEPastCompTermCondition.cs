/*
 * Search condition keyed by Id or by YearBefore values, single or listed with one operator, plus a
 * ValidTermOnly flag. YearBeforeCollection starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastCompTermCondition です。</summary>
    [Serializable]
    public class BEPastCompTermCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPastCompTermCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public bool ValidTermOnly { get; set; }
        public YearBefore YearBefore { get; set; }
        public List<YearBefore> YearBeforeCollection { get; set; } = new List<YearBefore>();
        public WhereQueryOperator YearBeforeOperator { get; set; }

        #endregion
    }
}
