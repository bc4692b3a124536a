/*
 * Holds one member row of a Bu group: the owning BuGroupId plus an EntryBuId and an
 * EntryBuGroupId, with no rule here on which is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuGroupEntry です。</summary>
    [Serializable]
    public class BEBuGroupEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBuGroupEntry()
        {
        }

        #endregion

        #region プロパティ

        public int BuGroupId { get; set; }
        public int EntryBuGroupId { get; set; }
        public int EntryBuId { get; set; }

        #endregion
    }
}
