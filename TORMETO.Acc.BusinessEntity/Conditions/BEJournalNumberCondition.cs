using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumberCondition です。</summary>
    [Serializable]
    public class BEJournalNumberCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalNumberCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public WhereQueryOperator BuIdOperator { get; set; }
        public int Id { get; set; }

        #endregion

        #region メソッド

        public static BEJournalNumberCondition CreateCondition(int value, JournalNumberMode journalNumberMode)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
