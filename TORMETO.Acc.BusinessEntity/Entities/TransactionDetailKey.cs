using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TransactionDetailKey です。</summary>
    [Serializable]
    public class TransactionDetailKey
    {
        #region コンストラクタ

        public TransactionDetailKey()
        {
        }

        public TransactionDetailKey(TransactionDetailKeyKind transactionDetailKeyKind, object value, object value2, object value3)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public AccountActivityType AccountActivityType { get; set; }
        public int Id { get; set; }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Key3 { get; set; }
        public SourceDetailType SourceType { get; set; }

        #endregion
    }
}
