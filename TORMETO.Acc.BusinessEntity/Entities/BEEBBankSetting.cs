/*
 * Links a BankAccountId to a free-text EBBankInformation string under its own Id. The string's
 * format is neither parsed nor checked here.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEBBankSetting です。</summary>
    [Serializable]
    public class BEEBBankSetting : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEEBBankSetting()
        {
        }

        #endregion

        #region プロパティ

        public string EBBankInformation { get; set; }

        /// <summary>会社口座 ID</summary>
        public int BankAccountId { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
