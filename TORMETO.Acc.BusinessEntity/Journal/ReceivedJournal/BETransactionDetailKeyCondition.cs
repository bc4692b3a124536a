using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetailKeyCondition です。</summary>
    [Serializable]
    public class BETransactionDetailKeyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETransactionDetailKeyCondition()
        {
        }

        public BETransactionDetailKeyCondition(object value)
        {
            throw new NotImplementedException();
        }

        public BETransactionDetailKeyCondition(int[] value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
