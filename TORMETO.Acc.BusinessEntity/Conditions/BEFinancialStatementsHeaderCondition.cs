/*
 * Serializable condition with a data pattern number, an id and a sort choice, none of which has an
 * operator.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsHeaderCondition です。</summary>
    [Serializable]
    public class BEFinancialStatementsHeaderCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// This is the only member and its value is 0, so OrderBy is Id on a new instance.
            /// </summary>
            Id = 0,
        }

        #endregion

        #region コンストラクタ

        public BEFinancialStatementsHeaderCondition()
        {
        }

        #endregion

        #region プロパティ

        public int DataPattern { get; set; }
        public int Id { get; set; }
        public BEFinancialStatementsHeaderCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
