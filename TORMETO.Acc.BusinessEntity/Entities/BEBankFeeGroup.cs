/*
 * Pairs a bank code with a fee group code as two strings, a plain serializable carrier with no
 * checks on either value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankFeeGroup です。</summary>
    [Serializable]
    public class BEBankFeeGroup : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankFeeGroup()
        {
        }

        #endregion

        #region プロパティ

        public string BankCode { get; set; }
        public string FeeGroupCode { get; set; }

        #endregion
    }
}
