/*
 * One journal search hit, reduced to its Id, BuId, KmkId and HojoId plus the lock type of its Bu
 * and Kmk masters. The four interfaces let code written against IEntityId, IMasterIntId,
 * IKmkMasterLock and IBuMasterLock read these fields without knowing the concrete type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalSearchResult です。</summary>
    [Serializable]
    public class BEJournalSearchResult : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEJournalSearchResult()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }

        #endregion
    }
}
