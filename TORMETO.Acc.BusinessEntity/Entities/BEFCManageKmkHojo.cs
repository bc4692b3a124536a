/*
 * Pairs a KmkId and HojoId with an HsId and a Kmk lock type. BEFCManageKmkHojoEx can be built from
 * it, copying only the Kmk and Hojo ids.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFCManageKmkHojo です。</summary>
    [Serializable]
    public class BEFCManageKmkHojo : BusinessEntityBase, IKmkMasterLock
    {
        #region コンストラクタ

        public BEFCManageKmkHojo()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }

        #endregion
    }
}
