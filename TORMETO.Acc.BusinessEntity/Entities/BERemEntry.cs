/*
 * One entry line of a master record: a line number, the debit and credit Kmk IDs, and a RemId
 * value that ties the line to a record.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BERemEntry です。</summary>
    [Serializable]
    public class BERemEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BERemEntry()
        {
        }

        #endregion

        #region プロパティ

        public int EntryCrKmkId { get; set; }
        public int EntryDrKmkId { get; set; }
        public int LineNumber { get; set; }
        public int RemId { get; set; }

        #endregion
    }
}
