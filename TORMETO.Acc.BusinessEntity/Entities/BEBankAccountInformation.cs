/*
 * Bundles a BEBankAccount with a BEBankInformation so both travel as one serializable object;
 * either reference stays null until a caller sets it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankAccountInformation です。</summary>
    [Serializable]
    public class BEBankAccountInformation : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankAccountInformation()
        {
        }

        #endregion

        #region プロパティ

        public BEBankAccount BankAccount { get; set; }
        public BEBankInformation BankInformation { get; set; }

        #endregion
    }
}
