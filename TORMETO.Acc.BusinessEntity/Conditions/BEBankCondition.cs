/*
 * Serializable condition holding a code, the WhereQueryOperator for that code, and an id, all as
 * plain auto-properties with no checks.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankCondition です。</summary>
    [Serializable]
    public class BEBankCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Null until set, since it has no initializer.
        /// </summary>
        public string Code { get; set; }
        public WhereQueryOperator CodeOperator { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
