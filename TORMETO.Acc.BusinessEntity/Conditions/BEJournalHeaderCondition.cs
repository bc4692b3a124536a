/*
 * Search condition for journal headers by Id, by an Id list, or by ApprovalAreaUserId4, each with
 * its own operator. Ordering uses BEInputSlipCondition's OrderByType. Both adjusting methods have
 * empty bodies, so calling them leaves the object unchanged.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalHeaderCondition です。</summary>
    [Serializable]
    public class BEJournalHeaderCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalHeaderCondition()
        {
        }

        #endregion

        #region プロパティ

        public int ApprovalAreaUserId4 { get; set; }
        public WhereQueryOperator ApprovalAreaUserId4Operator { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        /// <summary>
        /// OrderBy borrows the ordering enum from BEInputSlipCondition, whose only member is
        /// DateNumber.
        /// </summary>
        public BEInputSlipCondition.OrderByType OrderBy { get; set; }
        public int OrderByDirection { get; set; }

        #endregion

        #region メソッド

        /// <summary>手入力の範囲（自～至）を整えます。この条件は範囲の項目を持たないので、整えるものはありません。</summary>
        public void AdjastFromTo()
        {
        }

        /// <summary>日付の条件を整えます。この条件は日付の項目を持たないので、整えるものはありません。</summary>
        public void AdjustConditionDateTime()
        {
        }

        #endregion
    }
}
