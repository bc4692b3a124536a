/*
 * Serializable page entry giving a column number, a display string and the Bu id and Bu group id
 * shown in it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuPageEntry です。</summary>
    [Serializable]
    public class BuPageEntry : BusinessEntityBase
    {
        #region プロパティ

        public int ColumnNumber { get; set; }
        public string DisplayEntity { get; set; }
        public int EntryBuGroupId { get; set; }
        public int EntryBuId { get; set; }

        #endregion
    }
}
