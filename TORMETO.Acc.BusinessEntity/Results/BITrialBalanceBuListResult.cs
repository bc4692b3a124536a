/*
 * Returns trial balance rows split into five lists of one element type, including a list for
 * common entries.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITrialBalanceBuListResult です。</summary>
    [Serializable]
    public class BITrialBalanceBuListResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITrialBalanceBuListResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalanceBuList> BSList { get; set; } = new List<BETrialBalanceBuList>();
        public List<BETrialBalanceBuList> CRList { get; set; } = new List<BETrialBalanceBuList>();
        /// <summary>
        /// CommonHojoList shares its element type with the four statement lists. Only its property
        /// keeps its rows apart, and each list starts empty.
        /// </summary>
        public List<BETrialBalanceBuList> CommonHojoList { get; set; } = new List<BETrialBalanceBuList>();
        public List<BETrialBalanceBuList> PLList { get; set; } = new List<BETrialBalanceBuList>();
        public List<BETrialBalanceBuList> SGList { get; set; } = new List<BETrialBalanceBuList>();

        #endregion
    }
}
