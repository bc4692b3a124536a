/*
 * Reports a task's progress as a detail text, a percentage, a status and a type. The class only
 * holds these values; it neither checks nor limits Percentage.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEProgress です。</summary>
    [Serializable]
    public class BEProgress : BusinessEntityBase
    {
        #region コンストラクタ

        public BEProgress()
        {
        }

        #endregion

        #region プロパティ

        public string Details { get; set; }
        public int Percentage { get; set; }
        public ProgressStatus Status { get; set; }
        public ProgressType Type { get; set; }

        #endregion
    }
}
