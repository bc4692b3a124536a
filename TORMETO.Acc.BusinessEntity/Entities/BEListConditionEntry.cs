/*
 * Holds one entry of a list condition, placed by page and column number, with a department,
 * department group, sub-account union and remark string. The nested Schema class gives the table
 * name and one column-name constant per property, each spelled the same as its property.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEListConditionEntry です。</summary>
    [Serializable]
    public class BEListConditionEntry : BusinessEntityBase
    {
        #region 型

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
            /// <summary>
            /// These constants are separate literals, so renaming a property does not change them.
            /// Each constant must keep matching the stored table or column name it stands for.
            /// </summary>
            public const string TableName = "ListConditionEntry";

            public static class ColName
            {
                public const string ColumnNumber = "ColumnNumber";
                public const string EntryBuGroupId = "EntryBuGroupId";
                public const string EntryBuId = "EntryBuId";
                public const string EntryHojoUnionId = "EntryHojoUnionId";
                public const string EntryRemString = "EntryRemString";
                public const string ListConditionId = "ListConditionId";
                public const string PageNumber = "PageNumber";
            }
        }

        #endregion

        #region コンストラクタ

        public BEListConditionEntry()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public int EntryBuGroupId { get; set; }
        public int EntryBuId { get; set; }
        public int EntryHojoUnionId { get; set; }
        public string EntryRemString { get; set; }
        public int ListConditionId { get; set; }
        public int PageNumber { get; set; }

        #endregion
    }
}
