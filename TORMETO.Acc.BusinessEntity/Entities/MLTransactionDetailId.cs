using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MLTransactionDetailId です。</summary>
    [Serializable]
    public class MLTransactionDetailId
    {
        #region コンストラクタ

        public MLTransactionDetailId()
        {
        }

        public MLTransactionDetailId(int value, MLAccountId mLAccountId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int AccountId { get; set; }
        public int DetailId { get; set; }

        #endregion
    }
}
