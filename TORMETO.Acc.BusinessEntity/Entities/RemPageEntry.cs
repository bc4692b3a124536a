/*
 * Serializable page entry giving a column number, a display string and an EntryRemString.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>RemPageEntry です。</summary>
    [Serializable]
    public class RemPageEntry : BusinessEntityBase
    {
        #region プロパティ

        public int ColumnNumber { get; set; }
        public string DisplayEntity { get; set; }
        public string EntryRemString { get; set; }

        #endregion
    }
}
