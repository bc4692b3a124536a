/*
 * A Kmk and Hojo pair with an Excludable flag. It can be built empty or from a BEFCManageKmkHojo.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFCManageKmkHojoEx です。</summary>
    [Serializable]
    public class BEFCManageKmkHojoEx : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFCManageKmkHojoEx()
        {
        }

        /// <summary>
        /// HsId and KmkLockType are not carried over, and a null argument throws
        /// NullReferenceException. The parameterless constructor leaves Excludable false instead.
        /// </summary>
        public BEFCManageKmkHojoEx(BEFCManageKmkHojo fCManageKmkHojo)
        {
            // 除外の可否は呼び出し側が外貨残高を見て決める（既定は除外可）
            this.KmkId = fCManageKmkHojo.KmkId;
            this.HojoId = fCManageKmkHojo.HojoId;
            this.Excludable = true;
        }

        #endregion

        #region プロパティ

        public bool Excludable { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
