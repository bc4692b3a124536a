using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankInformation です。</summary>
    [Serializable]
    public class BEBankInformation : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankInformation()
        {
        }

        #endregion

        #region プロパティ

        public BEBank Bank { get; set; }
        public BEBankBranch BankBranch { get; set; }

        #endregion
    }
}
