/*
 * Holds a Bu group master record with code, extended code, name and kana under an OrgId, the
 * entries that form the group and a list of expanded IDs. Clone casts the base CloneBySerializer
 * result back to BEBuGroup.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuGroup です。</summary>
    [Serializable]
    public class BEBuGroup : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IBuMasterLock, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEBuGroup()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>更新日時（読んだときの値。修正は同じ値の行だけを更新する）</summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Each entry carries both an EntryBuId and an EntryBuGroupId; the list starts empty.
        /// </summary>
        public List<BEBuGroupEntry> BuGroupEntryList { get; set; } = new List<BEBuGroupEntry>();
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Starts empty, and nothing in this type fills it.
        /// </summary>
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
