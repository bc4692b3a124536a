/*
 * Maps a KmkId and HojoId to a foreign code and name, with remarks. It carries the lock type
 * required by IKmkMasterLock.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignKmkSetting です。</summary>
    [Serializable]
    public class BEForeignKmkSetting : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock
    {
        #region コンストラクタ

        public BEForeignKmkSetting()
        {
        }

        #endregion

        #region プロパティ

        public string ForeignKmkCode { get; set; }
        public string ForeignKmkName { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        /// <summary>
        /// KmkLockType satisfies IKmkMasterLock, the same interface BEHojoSimple and
        /// BEHnReceiveMatching implement.
        /// </summary>
        public MasterLockType KmkLockType { get; set; }
        public string Remarks { get; set; }

        #endregion
    }
}
