/*
 * A reduced Zan calculation condition holding only the business unit condition, calc way, period
 * intervals, a tax inclusion flag and a Kmk id list; BuCondition and both lists are created with
 * the instance, so they are not null at first.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcSimpleCondition です。</summary>
    [Serializable]
    public class BEZanCalcSimpleCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcSimpleCondition()
        {
        }

        #endregion

        #region プロパティ

        public BuCondition BuCondition { get; set; } = new BuCondition();
        public CalcWayForZanCalc CalcWay { get; set; }
        public List<PeriodDate> IntervalList { get; set; } = new List<PeriodDate>();
        public bool IsInTax { get; set; }
        public List<int> KmkIdList { get; set; } = new List<int>();

        #endregion
    }
}
