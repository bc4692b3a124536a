/*
 * Declares an empty serializable entity that adds no members of its own to BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransferRequestFormHeader です。</summary>
    [Serializable]
    public class BEBankTransferRequestFormHeader : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankTransferRequestFormHeader()
        {
        }

        #endregion
    }
}
