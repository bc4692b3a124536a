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

        /// <summary>取引明細 ID（MLTransactionDetailId）、キー文字列、受入仕訳状態から作成します。</summary>
        public BETransactionDetail(object value, object value1, object value2)
        {
            // Each argument is cast directly, so an argument of another type throws
            // InvalidCastException. value must be an MLTransactionDetailId, and a null value1 or
            // value2 leaves Key or Status null.
            Id = (MLTransactionDetailId)value;
            Key = (string)value1;
            Status = (BEReceivedJournalStatus)value2;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Deposits and Withdrawals are two separate int amounts, not one signed value.
        /// </summary>
        public int Deposits { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public string Key { get; set; }
        public BEReceivedJournalStatus Status { get; set; }
        public IntDate TradingDate { get; set; }
        public int Withdrawals { get; set; }

        #endregion
    }
}
