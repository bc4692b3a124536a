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
        /// 業種指定方法（TaxInfo の数値）は 0 が勘定科目、それ以外が部門の指定です。勘定科目の消費税分類の更新（BCKmk）は Unknown、
        /// 部門の更新（BCBu）は Bu を渡し、BCTaxInfo が受け付けるのは BA と Manual なので、それぞれの別名です。
        /// </remarks>
        public enum GyousyuType
        {
            BA = 0,
            Manual = 2,
            /// <summary>BA の別名（勘定科目で指定）</summary>
            Unknown = BA,
            /// <summary>Manual の別名（部門で指定）</summary>
            Bu = Manual,
        }

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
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
