/*
 * Filters through BankAccountId, a BankAccountIdCollection created empty and
 * BankAccountIdOperator, next to its own Id and a ByCache flag. Like its neighbors, it is a
 * serializable data holder with no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankAccountConnectionKmkCondition です。</summary>
    [Serializable]
    public class BEBankAccountConnectionKmkCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankAccountConnectionKmkCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BankAccountId { get; set; }
        public List<int> BankAccountIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator BankAccountIdOperator { get; set; }
        public bool ByCache { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
