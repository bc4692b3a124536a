/*
 * Points at one line for a tax class change: the journal header ID, the line number within that
 * header, and the side chosen by TargetDrCrMode.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClassModifyTargetLine です。</summary>
    [Serializable]
    public class BETaxClassModifyTargetLine : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxClassModifyTargetLine()
        {
        }

        #endregion

        #region プロパティ

        public int JournalHeaderId { get; set; }
        public int LineNumber { get; set; }
        public TargetDrCrMode TargetDrCrMode { get; set; }

        #endregion
    }
}
