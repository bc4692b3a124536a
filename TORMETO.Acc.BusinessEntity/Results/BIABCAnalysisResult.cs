/*
 * Holds the BEABCAnalysis rows of one analysis together with the inherited ExclusiveLockUser.
 * Target starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIABCAnalysisResult です。</summary>
    [Serializable]
    public class BIABCAnalysisResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIABCAnalysisResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEABCAnalysis> Target { get; set; } = new List<BEABCAnalysis>();

        #endregion
    }
}
