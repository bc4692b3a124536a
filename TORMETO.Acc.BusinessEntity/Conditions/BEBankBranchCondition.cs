/*
 * Serializable search condition holding bank, code, id and name values. Only BankId and Name carry
 * their own WhereQueryOperator; Code and Id have none.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankBranchCondition です。</summary>
    [Serializable]
    public class BEBankBranchCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankBranchCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Until set, this stays 0 and BankIdOperator holds the enum's zero value.
        /// </summary>
        public int BankId { get; set; }
        public WhereQueryOperator BankIdOperator { get; set; }
        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public WhereQueryOperator NameOperator { get; set; }

        #endregion
    }
}
