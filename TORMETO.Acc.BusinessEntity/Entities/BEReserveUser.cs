/*
 * Pairs a ReserveId with an AreaUserId; BEReserve keeps such pairs in ReserveUserList.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserveUser です。</summary>
    [Serializable]
    public class BEReserveUser : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReserveUser()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public int ReserveId { get; set; }

        #endregion
    }
}
