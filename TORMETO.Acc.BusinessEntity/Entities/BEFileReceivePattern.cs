/*
 * A named file receive pattern with a Type and a list of entries, each of which maps a column to
 * an item.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFileReceivePattern です。</summary>
    [Serializable]
    public class BEFileReceivePattern : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFileReceivePattern()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list. Each entry's FileReceivePatternId is set on the entry itself
        /// and is not derived from Id.
        /// </summary>
        public List<BEFileReceivePatternEntry> FileReceivePatternEntryList { get; set; } = new List<BEFileReceivePatternEntry>();
        public int Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }

        #endregion
    }
}
