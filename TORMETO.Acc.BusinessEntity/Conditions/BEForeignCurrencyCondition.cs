/*
 * Serializable condition with a single id and an id list paired with a WhereQueryOperator. The
 * list is created empty, so it is never null unless replaced.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrencyCondition です。</summary>
    [Serializable]
    public class BEForeignCurrencyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignCurrencyCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
