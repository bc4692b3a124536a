using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBankSetting です。</summary>
    [Serializable]
    public class BEMLBankSetting : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock
    {
        #region コンストラクタ

        public BEMLBankSetting()
        {
        }

        public BEMLBankSetting(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public string BankName { get; set; }
        public string BranchName { get; set; }
        public AccountKind DepositType { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public string Number { get; set; }
        public bool UsingJournalReceive { get; set; }

        #endregion

        #region メソッド

        public BEMLBankSetting Clone()
        {
            return (BEMLBankSetting)CloneBySerializer();
        }

        public BEExternalMasterRelationalSetting ConvertToExternalMasterRelationalSetting()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
