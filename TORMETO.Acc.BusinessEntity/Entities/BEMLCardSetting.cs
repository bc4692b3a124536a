using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLCardSetting です。</summary>
    [Serializable]
    public class BEMLCardSetting : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock
    {
        #region コンストラクタ

        public BEMLCardSetting()
        {
        }

        public BEMLCardSetting(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool UsingJournalReceive { get; set; }

        #endregion

        #region メソッド

        public BEMLCardSetting Clone()
        {
            return (BEMLCardSetting)CloneBySerializer();
        }

        public BEExternalMasterRelationalSetting ConvertToExternalMasterRelationalSetting()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
