using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetails です。</summary>
    [Serializable]
    public class BETransactionDetails : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// Declares no properties, so an instance carries only what BusinessEntityBase holds.
        /// </summary>
        public BETransactionDetails()
        {
        }

        public BETransactionDetails(List<BETransactionDetail> listBETransactionDetail)
        {
            throw new NotImplementedException();
        }

        public BETransactionDetails(List<BETransactionDetail> listBETransactionDetail, List<BEReceivedJournalLog> listBEReceivedJournalLog)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
