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
        public int OrderBy { get; set; }
        public int OrderByDirection { get; set; }

        #endregion

        #region メソッド

        public void AdjastFromTo()
        {
            throw new NotImplementedException();
        }

        public void AdjustConditionDateTime()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
