/*
 * A list condition record with AreaUserId, Count, Id, Name, Type and its entries. The nested
 * Schema class holds the table and column names as constants.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEListCondition です。</summary>
    [Serializable]
    public class BEListCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
            /// <summary>
            /// Each ColName constant holds the same text as the property of the same name.
            /// ListConditionEntryList has no column constant.
            /// </summary>
            public const string TableName = "ListCondition";

            public static class ColName
            {
                public const string AreaUserId = "AreaUserId";
                public const string Count = "Count";
                public const string Id = "Id";
                public const string Name = "Name";
                public const string Type = "Type";
            }
        }

        #endregion

        #region コンストラクタ

        public BEListCondition()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public int Count { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Entries start as an empty list, so a new record has no entries rather than a null list.
        /// </summary>
        public List<BEListConditionEntry> ListConditionEntryList { get; set; } = new List<BEListConditionEntry>();
        public string Name { get; set; }
        public ListConditionType Type { get; set; }

        #endregion
    }
}
