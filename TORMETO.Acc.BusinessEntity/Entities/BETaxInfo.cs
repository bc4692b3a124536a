/*
 * Tax information record with a data type, an item name and values held as money, number, text and
 * an overwrite flag. Schema gives the table name and one column-name constant per property, each
 * matching the property name exactly, for code that reads or writes the table.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxInfo です。</summary>
    [Serializable]
    public class BETaxInfo : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region 型

        /// <summary>GyousyuType</summary>
        /// <remarks>
        /// 業種指定方法（TaxInfo の数値）は 0 が勘定科目、それ以外が部門の指定です。
        /// </remarks>
        public enum GyousyuType
        {
            /// <summary>勘定科目で指定</summary>
            BA = 0,
            /// <summary>部門で指定</summary>
            Manual = 2,
        }

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
            /// <summary>
            /// The seven column names map one to one onto the seven properties, so adding or
            /// renaming a property needs a matching constant in ColName.
            /// </summary>
            public const string TableName = "TaxInfo";

            public static class ColName
            {
                public const string DataType = "DataType";
                public const string Id = "Id";
                public const string ItemName = "ItemName";
                public const string Money = "Money";
                public const string Numeric = "Numeric";
                public const string Overwrite = "Overwrite";
                public const string Text = "Text";
            }
        }

        #endregion

        #region コンストラクタ

        public BETaxInfo()
        {
        }

        #endregion

        #region プロパティ

        public TaxInfoDataType DataType { get; set; }
        public int Id { get; set; }
        public string ItemName { get; set; }
        public decimal Money { get; set; }
        public int Numeric { get; set; }
        public bool Overwrite { get; set; }
        public string Text { get; set; }

        #endregion
    }
}
