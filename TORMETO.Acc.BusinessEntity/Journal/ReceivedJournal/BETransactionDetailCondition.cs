using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetailCondition です。</summary>
    [Serializable]
    public class BETransactionDetailCondition : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// Declares no properties, so an instance carries only what BusinessEntityBase holds.
        /// </summary>
        public BETransactionDetailCondition()
        {
        }

        public BETransactionDetailCondition(object value, object value1)
        {
            throw new NotImplementedException();
        }

        public BETransactionDetailCondition(IEnumerable<MLAccountInfo> iEnumerableMLAccountInfo)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
