/*
 * Serializable page entry giving a column number and the EntryHojoUnionId shown in it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CommonHojoPageEntry です。</summary>
    [Serializable]
    public class CommonHojoPageEntry : BusinessEntityBase
    {
        #region プロパティ

        public int ColumnNumber { get; set; }
        public int EntryHojoUnionId { get; set; }

        #endregion
    }
}
