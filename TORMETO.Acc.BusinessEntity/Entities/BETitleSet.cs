/*
 * Names a set of report titles for one book type, with one string per report, such as BSTitle and
 * PLTitle, plus a cover title. Schema maps the table and each of the eleven properties to a column
 * of the same name. Clone returns the result of the base class's serializer-based copy.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETitleSet です。</summary>
    [Serializable]
    public class BETitleSet : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region 型

        /// <summary>テーブルと列の名前です。</summary>
        public static class Schema
        {
            public const string TableName = "TitleSet";

            public static class ColName
            {
                public const string BSTitle = "BSTitle";
                public const string BookType = "BookType";
                public const string CFTitle = "CFTitle";
                public const string CRTitle = "CRTitle";
                public const string CoverTitle = "CoverTitle";
                public const string Id = "Id";
                public const string NTTitle = "NTTitle";
                public const string Name = "Name";
                public const string PLTitle = "PLTitle";
                public const string SETitle = "SETitle";
                public const string SGTitle = "SGTitle";
            }
        }

        #endregion

        #region コンストラクタ

        public BETitleSet()
        {
        }

        #endregion

        #region プロパティ

        public string BSTitle { get; set; }
        public BookType BookType { get; set; }
        public string CFTitle { get; set; }
        public string CRTitle { get; set; }
        public string CoverTitle { get; set; }
        public int Id { get; set; }
        public string NTTitle { get; set; }
        public string Name { get; set; }
        public string PLTitle { get; set; }
        public string SETitle { get; set; }
        public string SGTitle { get; set; }

        #endregion

        #region メソッド

        public BETitleSet Clone()
        {
            // The base method's result is cast back to BETitleSet, so it must produce an instance
            // of this type; otherwise the cast throws InvalidCastException.
            return (BETitleSet)CloneBySerializer();
        }

        #endregion
    }
}
