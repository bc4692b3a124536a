/*
 * Collects the settings passed into a Zan calculation: a business unit condition, a calc date
 * range, calculation type flags and way, data type, grouping, Kmk, Hojo and foreign currency id
 * lists, period intervals, a journal class range, manage class flags, Rem filters, stamp values
 * and a YearBefore offset. BuCondition and every list are created with the instance, so none of
 * them is null on a new object. Clone returns a copy made by the base class serializer, cast back
 * to this type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcCondition です。</summary>
    [Serializable]
    public class BEZanCalcCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Each new condition gets its own BuCondition object rather than starting as null.
        /// </summary>
        public BuCondition BuCondition { get; set; } = new BuCondition();
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public CalcTypeForZanCalcFlags CalcTypes { get; set; }
        public CalcWayForZanCalc CalcWay { get; set; }
        public DataTypeForZanCalc DataType { get; set; }
        public List<int> ForeignCurrencyIdList { get; set; } = new List<int>();
        public DrCrMode GroupDrCrMode { get; set; }
        public long GroupType { get; set; }
        public List<int> HojoIdList { get; set; } = new List<int>();
        /// <summary>
        /// Starts empty; an empty list holds no PeriodDate intervals until the caller adds them.
        /// </summary>
        public List<PeriodDate> IntervalList { get; set; } = new List<PeriodDate>();
        public bool IsCommonHojo { get; set; }
        public bool IsDateClass { get; set; }
        public bool IsExcludeLockBuZan { get; set; }
        public bool IsInTax { get; set; }
        public bool IsOccurInOrder { get; set; }
        public bool IsStamp { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        public KmkAttributeType KmkAttributeType { get; set; }
        public List<int> KmkIdList { get; set; } = new List<int>();
        public ManageClassTypeFlags ManageClassTypes { get; set; }
        public string RemString1 { get; set; }
        public string RemString2 { get; set; }
        public RemType RemType { get; set; }
        /// <summary>
        /// An int kept beside the IsStamp flag; the two are separate properties and nothing here
        /// links them.
        /// </summary>
        public int Stamp { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion

        #region メソッド

        public BEZanCalcCondition Clone()
        {
            // Throws InvalidCastException if CloneBySerializer returns an object of another type.
            return (BEZanCalcCondition)CloneBySerializer();
        }

        #endregion
    }
}
