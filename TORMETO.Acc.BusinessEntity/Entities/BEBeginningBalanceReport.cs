/*
 * Represents one row of a beginning balance report, where Type marks it as a Kmk header, blank
 * Hojo data, calculation line, subtotal or Kmk total. CalcTotalLine fills total rows in place
 * through SetSum, summing the Dr, Cr and foreign-currency amounts of chosen rows. The totals read
 * only KmkHeader and BlankHojoData rows, which it never changes, so where total rows sit in the
 * list does not affect their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceReport です。</summary>
    [Serializable]
    public class BEBeginningBalanceReport : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBeginningBalanceReport()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public decimal CrFCMoney { get; set; }
        public decimal CrMoney { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public decimal DrFCMoney { get; set; }
        public decimal DrMoney { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public int HojoId { get; set; }
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 集計行の金額を計算します。計算行（KmkCalculateLine）は集計グループに属する科目行の合計、小計（Offset）は科目行（補助別では補助行）の合計、
        /// 科目計（KmkOffset）は小計に未登録（BlankHojoData）の行を加えた金額です。科目行の Kmk が設定されている間に呼び出します。
        /// </summary>
        public static void CalcTotalLine(List<BEBeginningBalanceReport> listBEBeginningBalanceReport, BeginningBalanceType beginningBalanceType)
        {
            // Built once before the loop; with no KmkHeader rows, calculation lines and subtotals
            // become 0, since Sum over an empty list is 0.
            List<BEBeginningBalanceReport> details = listBEBeginningBalanceReport.FindAll(item => item.Type == DataType.KmkHeader);
            foreach (BEBeginningBalanceReport line in listBEBeginningBalanceReport)
            {
                switch (line.Type)
                {
                    case DataType.KmkCalculateLine:
                        // A header counts when its Kmk is set and matches any of this line's group
                        // types; with an empty GroupTypeList the line sums to 0.
                        SetSum(line, details.FindAll(item => item.Kmk != null && line.GroupTypeList.Exists(groupType => item.Kmk.IsGroupType(groupType))));
                        break;
                    case DataType.Offset:
                        // Sums every KmkHeader row in the whole list, not only rows near this one.
                        SetSum(line, details);
                        break;
                    case DataType.KmkOffset:
                        // Adds BlankHojoData rows, so headers with Dr 1000 plus a blank row with
                        // Dr 200 give a Kmk total of Dr 1200 against a subtotal of 1000.
                        SetSum(line, listBEBeginningBalanceReport.FindAll(item => item.Type == DataType.KmkHeader || item.Type == DataType.BlankHojoData));
                        break;
                }
            }
        }

        /// <summary>行の金額を対象の行の金額の合計にします。</summary>
        private static void SetSum(BEBeginningBalanceReport line, List<BEBeginningBalanceReport> targets)
        {
            // Each amount is replaced rather than added to, so running CalcTotalLine twice gives
            // the same totals.
            line.DrMoney = targets.Sum(item => item.DrMoney);
            line.CrMoney = targets.Sum(item => item.CrMoney);
            line.DrFCMoney = targets.Sum(item => item.DrFCMoney);
            line.CrFCMoney = targets.Sum(item => item.CrFCMoney);
        }

        /// <summary>科目または部門が参照ロックされているかどうかを判定します。</summary>
        public bool IsReferenceLock()
        {
            // True when either lock type is RefLock; any other pair of values gives false.
            return KmkLockType == MasterLockType.RefLock || BuLockType == MasterLockType.RefLock;
        }

        #endregion
    }
}
