/*
 * Serializable condition with a book type, a sheet type flags value and four bools (Is0Yen,
 * IsAllNotes, IsEdit and IsIgnoreEdit), which all start false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsCondition です。</summary>
    [Serializable]
    public class BEFinancialStatementsCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsCondition()
        {
        }

        #endregion

        #region プロパティ

        public BookType BookType { get; set; }
        public bool Is0Yen { get; set; }
        public bool IsAllNotes { get; set; }
        /// <summary>
        /// IsEdit and IsIgnoreEdit are separate bools, and nothing here stops both being true.
        /// </summary>
        public bool IsEdit { get; set; }
        public bool IsIgnoreEdit { get; set; }
        public OutputSheetTypeFlags SheetTypeFlags { get; set; }

        #endregion
    }
}
