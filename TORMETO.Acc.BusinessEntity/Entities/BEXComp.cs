/*
 * Serializable pair of a BEComp and its list of BEMonthRange values, with a MasterName constant.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEXComp です。</summary>
    [Serializable]
    public class BEXComp : BusinessEntityBase
    {
        #region コンストラクタ

        public BEXComp()
        {
        }

        #endregion

        #region プロパティ

        public const string MasterName = "XComp";
        public BEComp Comp { get; set; }
        /// <summary>
        /// Starts empty, while Comp starts as null.
        /// </summary>
        public List<BEMonthRange> MonthRanges { get; set; } = new List<BEMonthRange>();

        #endregion
    }
}
