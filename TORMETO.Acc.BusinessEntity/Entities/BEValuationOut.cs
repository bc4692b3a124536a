/*
 * Serializable setting row holding a BookType, a display string and five ValuationDisplayType
 * values. Nested Schema constants give the table name and column names as strings, so queries can
 * use them instead of typing literals.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEValuationOut です。</summary>
    [Serializable]
    public class BEValuationOut : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region 型

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
            /// <summary>
            /// Each ColName constant matches its property name, so renaming a property means
            /// updating its constant as well. DisplayEntity has no ColName constant.
            /// </summary>
            public const string TableName = "ValuationOut";

            public static class ColName
            {
                public const string BookType = "BookType";
                public const string Genka = "Genka";
                public const string Genson = "Genson";
                public const string Id = "Id";
                public const string Kasidaore = "Kasidaore";
                public const string MGenka = "MGenka";
                public const string MGenson = "MGenson";
            }
        }

        #endregion

        #region コンストラクタ

        public BEValuationOut()
        {
        }

        #endregion

        #region プロパティ

        public BookType BookType { get; set; }
        public string DisplayEntity { get; set; }
        public ValuationDisplayType Genka { get; set; }
        public ValuationDisplayType Genson { get; set; }
        public int Id { get; set; }
        public ValuationDisplayType Kasidaore { get; set; }
        public ValuationDisplayType MGenka { get; set; }
        public ValuationDisplayType MGenson { get; set; }

        #endregion
    }
}
