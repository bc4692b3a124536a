using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuGroup です。</summary>
    [Serializable]
    public class BEBuGroup : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IBuMasterLock
    {
        #region コンストラクタ

        public BEBuGroup()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBuGroupEntry> BuGroupEntryList { get; set; } = new List<BEBuGroupEntry>();
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public List<int> ExpandIdList { get; set; } = new List<int>();
        public string ExtendedCode { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }

        #endregion

        #region メソッド

        public BEBuGroup Clone()
        {
            return (BEBuGroup)CloneBySerializer();
        }

        #endregion
    }
}
