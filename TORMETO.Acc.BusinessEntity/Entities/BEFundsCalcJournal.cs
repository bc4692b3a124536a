using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsCalcJournal です。</summary>
    [Serializable]
    public class BEFundsCalcJournal : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsCalcJournal()
        {
        }

        #endregion
    }
}
