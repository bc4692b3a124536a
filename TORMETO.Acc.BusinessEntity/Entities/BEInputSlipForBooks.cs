using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipForBooks です。</summary>
    [Serializable]
    public class BEInputSlipForBooks : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipForBooks()
        {
        }

        public BEInputSlipForBooks(BEInputSlip inputSlip)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region メソッド

        public BEInputSlip ConvertToInputSlip()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
