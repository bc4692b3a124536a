/*
 * Groups a BEBank with a BEBankBranch and exposes the bank's ID as this entity's ID.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankInformation です。</summary>
    [Serializable]
    public class BEBankInformation : BusinessEntityBase, IEntityId
    {
        #region コンストラクタ

        public BEBankInformation()
        {
        }

        #endregion

        #region プロパティ

        public BEBank Bank { get; set; }
        public BEBankBranch BankBranch { get; set; }

        /// <summary>金融機関の ID（金融機関情報の取得・ロックの対象）</summary>
        int IEntityId.Id
        {
            // Implemented explicitly, so it is reachable only through an IEntityId reference; a
            // null Bank yields 0 instead of a NullReferenceException.
            get { return Bank == null ? 0 : Bank.Id; }
        }

        #endregion
    }
}
