/*
 * One mapping within a file receive pattern, pairing a ColumnNumber with an ItemIndex and an
 * ItemName.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFileReceivePatternEntry です。</summary>
    [Serializable]
    public class BEFileReceivePatternEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFileReceivePatternEntry()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Nothing here keeps ColumnNumber values unique within a pattern.
        /// </summary>
        public int ColumnNumber { get; set; }

        /// <summary>項目名</summary>
        public string ItemName { get; set; }

        /// <summary>項目の番号</summary>
        public int ItemIndex { get; set; }
        /// <summary>
        /// Links back to the owning BEFileReceivePattern by its id.
        /// </summary>
        public int FileReceivePatternId { get; set; }

        #endregion
    }
}
