using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalPattern です。</summary>
    [Serializable]
    public class BEReceivedJournalPattern : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        /// <summary>
        /// Leaves KeyId at 0 and Key, MainElements, MatchElements and FeeElements null until they
        /// are assigned.
        /// </summary>
        public BEReceivedJournalPattern()
        {
        }

        /// <summary>明細キー ID を指定して作成します。</summary>
        public BEReceivedJournalPattern(int keyId)
        {
            // Only KeyId is set here. Key stays null, so TransactionDetailKey returns null until
            // Key is assigned.
            KeyId = keyId;
        }

        #endregion

        #region プロパティ

        /// <summary>仕訳内の部門にかかるロックの種別です（検索で設定します）。</summary>
        public MasterLockType BuLockType { get; set; }
        public BEJournalFeeElements FeeElements { get; set; }
        public string FeeSummaryText { get; set; }
        public BETransactionDetailKey Key { get; set; }
        /// <summary>
        /// KeyId and Key.Id are set separately, and nothing here keeps them equal.
        /// </summary>
        public int KeyId { get; set; }
        /// <summary>仕訳内の科目にかかるロックの種別です（検索で設定します）。</summary>
        public MasterLockType KmkLockType { get; set; }
        public int MainBuId { get; set; }
        public BEJournalElements MainElements { get; set; }
        public BEJournalElements MatchElements { get; set; }
        public string SummaryText { get; set; }
        /// <summary>キーの値（Key のもの）です。</summary>
        public TransactionDetailKey TransactionDetailKey => Key == null ? null : Key.TransactionDetailKey;

        #endregion

        #region メソッド

        public BEReceivedJournalPattern Clone()
        {
            // The cast expects CloneBySerializer to return an object of this same runtime type.
            return (BEReceivedJournalPattern)CloneBySerializer();
        }

        #endregion
    }
}
