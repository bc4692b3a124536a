using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsJournalDataId です。</summary>
    [Serializable]
    public class BEFundsJournalDataId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsJournalDataId()
        {
        }

        #endregion
    }
}
