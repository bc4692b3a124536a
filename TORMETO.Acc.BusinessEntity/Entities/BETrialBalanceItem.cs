/*
 * Serializable trial-balance row describing how one Kmk appears: display type, DrCr mode, group
 * settings, account-form output, layout and parent ids, ordering and a Lock flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceItem です。</summary>
    [Serializable]
    public class BETrialBalanceItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceItem()
        {
        }

        #endregion

        #region プロパティ

        public AccountFormOutType AccountFormOutType { get; set; }
        public string AccountFormVerticalHeading { get; set; }
        public int ComponentRatioDivId { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        /// <summary>
        /// GroupType is a long rather than an int, as it also is on BETrialBalanceLayout and
        /// BETrialBalancePastComparison.
        /// </summary>
        public long GroupType { get; set; }
        public string ItemName { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        /// <summary>
        /// A plain bool that defaults to false on a new item.
        /// </summary>
        public bool Lock { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public int ParentId { get; set; }

        #endregion
    }
}
