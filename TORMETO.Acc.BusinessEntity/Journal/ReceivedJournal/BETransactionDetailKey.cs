using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetailKey です。</summary>
    [Serializable]
    public class BETransactionDetailKey : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETransactionDetailKey()
        {
        }

        public BETransactionDetailKey(TransactionDetailKey transactionDetailKey)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public AccountActivityType AccountActivityType { get; set; }
        public KeyCreatorType CreatorType { get; set; }
        public int Id { get; set; }
        public int Key1 { get; set; }
        public int Key2 { get; set; }
        public int Key3 { get; set; }
        public SourceDetailType SourceDetailType { get; set; }
        public int SourceType { get; set; }
        public BETransactionDetailKey TransactionDetailKey { get; set; }

        #endregion
    }
}
