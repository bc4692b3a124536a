/*
 * Pairs an account ID and a match state with two BEMLBankSetting slots, one for registering and
 * one for erasing. UpdateBankSetting stores a new setting in the register slot only, leaving the
 * erase slot as it was.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBank です。</summary>
    [Serializable]
    public class BEMLBank : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMLBank()
        {
        }

        public BEMLBank(object value, object value1, DatabaseCollationType databaseCollationType)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public BEMLBankSetting EraseTargetBankSetting { get; set; }
        public int Id { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public ExternalMatchState MatchState { get; set; }
        public BEMLBankSetting RegistTargetBankSetting { get; set; }

        #endregion

        #region メソッド

        /// <summary>更新（登録）した銀行設定を、この金融機関の登録する銀行設定にします。</summary>
        public void UpdateBankSetting(BEMLBankSetting mLBankSetting)
        {
            // Stores the given reference as it is, so later changes the caller makes to
            // mLBankSetting show through RegistTargetBankSetting. Passing null clears the slot.
            RegistTargetBankSetting = mLBankSetting;
        }

        #endregion
    }
}
