using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetail です。</summary>
    [Serializable]
    public class BETransactionDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BETransactionDetail()
        {
        }

        public BETransactionDetail(object value, object value1, object value2)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int Deposits { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public string Key { get; set; }
        public BEReceivedJournalStatus Status { get; set; }
        public IntDate TradingDate { get; set; }
        public int Withdrawals { get; set; }

        #endregion
    }
}
