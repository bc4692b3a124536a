using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccOutputCondition です。</summary>
    [Serializable]
    public class BEAccOutputCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccOutputCondition()
        {
        }

        #endregion

        #region プロパティ

        public TransferOutputCondition TransferOutputCondition { get; set; } = new TransferOutputCondition();

        #endregion

        #region メソッド

        public bool Validate_BankTransferRequestForm(bool value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
