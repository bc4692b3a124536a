using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumber です。</summary>
    [Serializable]
    public class BEJournalNumber : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalNumber()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int Id { get; set; }

        #endregion

        #region メソッド

        public int GetNextNubmer(object value, JournalNumberMode journalNumberMode)
        {
            throw new NotImplementedException();
        }

        public void SetNumber(int value, object value1, JournalNumberMode journalNumberMode)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
