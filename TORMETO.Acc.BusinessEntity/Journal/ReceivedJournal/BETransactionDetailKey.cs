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

        /// <summary>キーの値（Id を含む）を持つ取引明細キーを作成します。</summary>
        public BETransactionDetailKey(TransactionDetailKey transactionDetailKey)
        {
            // transactionDetailKey must not be null, because its Id is read on the next line.
            TransactionDetailKey = transactionDetailKey;
            // Id is read once here. A later change to TransactionDetailKey.Id does not update this
            // Id.
            Id = transactionDetailKey.Id;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// With the parameterless constructor, Id is 0 and TransactionDetailKey is a fresh
        /// instance, so the two need not agree.
        /// </summary>
        public int Id { get; set; }
        /// <summary>キーの値（作成元・入出金の別・明細の種類・キー 1～3）です。</summary>
        public TransactionDetailKey TransactionDetailKey { get; set; } = new TransactionDetailKey();

        #endregion
    }
}
