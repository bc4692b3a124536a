/*
 * Accumulates actual amounts per account, per account and sub-account, and per account and summary
 * text, then answers cumulative totals for budget comparison rows. The Store and Set methods add
 * to running dictionaries, so passing the same data twice doubles the totals, and a lookup sees
 * only what was stored before it. Balance amounts are signed through Money by the debit/credit
 * side of the accounts given to the constructor. A calculation row is resolved against the stored
 * budget report rows and sums the totals of every known account in its groups.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>
    /// 予算実績比較表の合計列に使う、期首からの実績の累計（科目の貸借の側を正）を科目・補助・摘要ごとに持ち、
    /// 科目行・補助行・摘要行・計算行の累計を返します。
    /// </summary>
    [Serializable]
    public class BudgetReportTotalResultMoneyCalculator
    {
        #region フィールド

        /// <summary>科目（ID ごと）</summary>
        private readonly Dictionary<int, BEKmk> m_Kmks = new Dictionary<int, BEKmk>();

        /// <summary>予算実績比較表の行（計算行の集計対象を引く）</summary>
        private List<BEBudgetReport> m_BudgetReports = new List<BEBudgetReport>();

        /// <summary>科目の累計</summary>
        private readonly Dictionary<int, decimal> m_KmkMoney = new Dictionary<int, decimal>();

        /// <summary>科目・補助の累計</summary>
        private readonly Dictionary<Tuple<int, int>, decimal> m_HojoMoney = new Dictionary<Tuple<int, int>, decimal>();

        /// <summary>科目・摘要の累計</summary>
        private readonly Dictionary<KmkSummaryUniqueKey, decimal> m_SummaryMoney = new Dictionary<KmkSummaryUniqueKey, decimal>();

        #endregion

        #region コンストラクタ

        public BudgetReportTotalResultMoneyCalculator()
        {
            // The other constructors chain to this one, so BusinessResult is always created.
            BusinessResult = new BusinessResult();
        }

        /// <summary>照合順序、予算実績比較表の行、補助科目、科目から作ります。</summary>
        public BudgetReportTotalResultMoneyCalculator(object value, List<BEBudgetReport> listBEBudgetReport, List<BEHojoSimple> listBEHojoSimple, List<BEKmk> listBEKmk)
            : this(listBEBudgetReport, listBEKmk)
        {
            Collation = (DatabaseCollationType)value;
        }

        /// <summary>予算実績比較表の行と科目から作ります。</summary>
        public BudgetReportTotalResultMoneyCalculator(IEnumerable<BEBudgetReport> iEnumerableBEBudgetReport, IEnumerable<BEKmk> iEnumerableBEKmk)
            : this()
        {
            if (iEnumerableBEBudgetReport != null)
            {
                // The rows go into a new list; a null argument keeps the empty list.
                m_BudgetReports = new List<BEBudgetReport>(iEnumerableBEBudgetReport);
            }
            foreach (BEKmk kmk in iEnumerableBEKmk ?? new List<BEKmk>())
            {
                // Duplicate account IDs keep the last account.
                m_Kmks[kmk.Id] = kmk;
            }
        }

        #endregion

        #region プロパティ

        public BusinessResult BusinessResult { get; set; }
        public DatabaseCollationType Collation { get; set; }

        #endregion

        #region メソッド

        /// <summary>計算行の累計：集計するグループ（またはその子科目）の科目の累計を、計算行の貸借と同じ側は足し、反対側は引きます。</summary>
        public decimal Execute(BEBudgetComparisonReport budgetComparisonReport)
        {
            // The calculation row is the first stored row whose layout and display item type match
            // the report row; when there is none, the total is zero.
            BEBudgetReport calculationRow = m_BudgetReports.Find(report => report.LayoutId == budgetComparisonReport.LayoutId && report.DisplayItemType == budgetComparisonReport.Type);
            if (calculationRow == null)
            {
                return decimal.Zero;
            }
            decimal total = decimal.Zero;
            foreach (BEKmk kmk in m_Kmks.Values)
            {
                // A non-empty group type list takes precedence, and child account IDs are used
                // only otherwise. Only accounts passed to the constructor are considered.
                bool contained = calculationRow.GroupTypeList.Count > 0
                    ? calculationRow.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType))
                    : calculationRow.ChildKmkIdList.Contains(kmk.Id);
                if (contained)
                {
                    decimal money = Execute(kmk.Id);
                    // Example: for a Dr calculation row, a Cr account with total 100 adds -100; a
                    // row with DrCrMode None adds every total as it is.
                    total += calculationRow.DrCrMode == DrCrMode.None || calculationRow.DrCrMode == kmk.DrCrMode ? money : -money;
                }
            }
            return total;
        }

        /// <summary>科目の累計を返します。value1 が摘要（文字列）なら科目・摘要の、補助科目 ID（整数）なら科目・補助の累計です。</summary>
        public decimal Execute(int value, object value1 = null)
        {
            decimal money;
            if (value1 == null)
            {
                return m_KmkMoney.TryGetValue(value, out money) ? money : decimal.Zero;
            }
            // Any string, even a numeric one, selects the summary lookup; every other non-null
            // value is converted to an int sub-account ID.
            string summary = value1 as string;
            if (summary != null)
            {
                return m_SummaryMoney.TryGetValue(new KmkSummaryUniqueKey { KmkId = value, Summary = summary }, out money) ? money : decimal.Zero;
            }
            return m_HojoMoney.TryGetValue(Tuple.Create(value, Convert.ToInt32(value1)), out money) ? money : decimal.Zero;
        }

        /// <summary>科目の累計があるかどうかを返します。</summary>
        public bool ExistsMoney(object value)
        {
            // A total that nets to zero counts as no money.
            return Execute(Convert.ToInt32(value)) != decimal.Zero;
        }

        /// <summary>科目・摘要（または科目・補助）の累計があるかどうかを返します。</summary>
        public bool ExistsMoney(object value, object value1)
        {
            return Execute(Convert.ToInt32(value), value1) != decimal.Zero;
        }

        /// <summary>科目・補助ごとの残高計算の結果から、補助の累計を足し込みます。</summary>
        public void SetTotalCalcThisYearKmkHojoZanList(List<BEZanCalc> listBEZanCalc)
        {
            foreach (BEZanCalc zan in listBEZanCalc ?? new List<BEZanCalc>())
            {
                // Rows with HojoId 0 carry no sub-account and are not added.
                if (zan.HojoId != 0)
                {
                    Tuple<int, int> key = Tuple.Create(zan.KmkId, zan.HojoId);
                    decimal money;
                    // TryGetValue leaves money at 0 for a new key, so the first amount starts from
                    // zero.
                    m_HojoMoney.TryGetValue(key, out money);
                    m_HojoMoney[key] = money + Money(zan);
                }
            }
        }

        /// <summary>計算行の集計に使う予算実績比較表の行を覚えます。</summary>
        public void StoreBudgetReport(List<BEBudgetReport> listBEBudgetReport)
        {
            // Replaces the rows given to the constructor rather than adding to them; null clears
            // them.
            m_BudgetReports = listBEBudgetReport ?? new List<BEBudgetReport>();
        }

        /// <summary>科目・摘要ごとの実績の累計を足し込みます。</summary>
        public void StoreTotalCalcThisYearKmkSummanryZanItems(IEnumerable<BESummaryTotalResultItem> iEnumerableBESummaryTotalResultItem)
        {
            foreach (BESummaryTotalResultItem item in iEnumerableBESummaryTotalResultItem ?? new List<BESummaryTotalResultItem>())
            {
                KmkSummaryUniqueKey key = new KmkSummaryUniqueKey { KmkId = item.KmkId, Summary = item.Summary };
                decimal money;
                m_SummaryMoney.TryGetValue(key, out money);
                // Summary amounts are added as given, without the debit/credit sign flip that
                // Money applies.
                m_SummaryMoney[key] = money + item.Money;
            }
        }

        /// <summary>残高計算の結果から、科目の累計を足し込みます。</summary>
        public void StoreTotalCalcThisYearKmkZanCalcs(IEnumerable<BEZanCalc> iEnumerableBEZanCalc)
        {
            foreach (BEZanCalc zan in iEnumerableBEZanCalc ?? new List<BEZanCalc>())
            {
                decimal money;
                m_KmkMoney.TryGetValue(zan.KmkId, out money);
                m_KmkMoney[zan.KmkId] = money + Money(zan);
            }
        }

        /// <summary>期間の発生（借方 - 貸方）を、科目の貸借の側を正にして返します（科目が分からなければ借方を正）。</summary>
        private decimal Money(BEZanCalc zan)
        {
            BEKmk kmk;
            decimal money = zan.DrMoney - zan.CrMoney;
            // Example: DrMoney 300 and CrMoney 100 give 200, or -200 for a credit-side account; an
            // account not in m_Kmks keeps 200.
            return m_Kmks.TryGetValue(zan.KmkId, out kmk) && kmk.DrCrMode == DrCrMode.Cr ? -money : money;
        }

        #endregion
    }
}
