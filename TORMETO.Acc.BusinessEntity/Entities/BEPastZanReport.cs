/*
 * Row of a past balance report holding a Kmk, its monthly amounts and the group types it sums.
 * CalcLine first picks the Data rows that have a Kmk, then recomputes every Line and Total row
 * from them through AddMonthly. AddMonthly zeros each month and adds or subtracts the matching
 * months of the targets. Line rows take only detail rows whose Kmk belongs to one of their group
 * types and use the row's own DrCrMode as the plus side. Total rows take all detail rows, with Dr
 * as the plus side.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanReport です。</summary>
    [Serializable]
    public class BEPastZanReport : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEPastZanReport()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public DataType DataType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public List<BEPastZanReportHojo> HojoList { get; set; } = new List<BEPastZanReportHojo>();
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public List<BEPastZanMonthlyItem> MonthlyItem { get; set; } = new List<BEPastZanMonthlyItem>();

        #endregion

        #region メソッド

        /// <summary>
        /// 計算行（Line）の月度の金額・税額を集計グループに属する科目行（Data）の合計（行と貸借区分の異なる科目は差し引く）に、
        /// 合計行（Total）を科目行の借方を正とした合計にします。科目行の Kmk が設定されている間に呼び出します。
        /// </summary>
        public static void CalcLine(List<BEPastZanReport> listBEPastZanReport)
        {
            // Rows with a null Kmk are left out here because AddMonthly reads target.Kmk.DrCrMode
            // and would throw on them.
            List<BEPastZanReport> details = listBEPastZanReport.FindAll(item => item.DataType == DataType.Data && item.Kmk != null);
            foreach (BEPastZanReport line in listBEPastZanReport)
            {
                if (line.DataType == DataType.Line)
                {
                    // A detail row counts once even if it matches several group types, because
                    // Exists stops at the first match.
                    AddMonthly(line, details.FindAll(item => line.GroupTypeList.Exists(groupType => item.Kmk.IsGroupType(groupType))), line.DrCrMode);
                }
                else if (line.DataType == DataType.Total)
                {
                    AddMonthly(line, details, DrCrMode.Dr);
                }
            }
        }

        /// <summary>行の月度の値に対象の行の同じ月度の値を、貸借区分が同じなら足し、異なれば引きます。</summary>
        private static void AddMonthly(BEPastZanReport line, List<BEPastZanReport> targets, DrCrMode drCrMode)
        {
            // Only the months already present in the line's MonthlyItem are filled; months that
            // appear only in the targets are ignored.
            foreach (BEPastZanMonthlyItem item in line.MonthlyItem)
            {
                // Each month is reset first, so calling CalcLine again does not accumulate. A
                // month with no matching targets ends at 0.
                item.Money = 0m;
                item.TaxMoney = 0m;
                foreach (BEPastZanReport target in targets)
                {
                    // Only the first monthly item with the same Month is used, and a target that
                    // lacks that month adds nothing.
                    BEPastZanMonthlyItem source = target.MonthlyItem.Find(monthly => monthly.Month == item.Month);
                    // For example, under a Dr line a Dr Kmk with 100 adds 100 and a Cr Kmk with 30
                    // subtracts 30, giving 70.
                    decimal sign = target.Kmk.DrCrMode == drCrMode ? 1m : -1m;
                    if (source != null)
                    {
                        item.Money += sign * source.Money;
                        item.TaxMoney += sign * source.TaxMoney;
                    }
                }
            }
        }

        #endregion
    }
}
