/*
 * A trial balance axis item built on BETrialBalanceItem. It adds an axis type, a calc way, a child
 * Kmk list, group types, amounts and output flags. GetCalcType lets balance sheet paper types
 * override the requested calculation.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceAxis です。</summary>
    [Serializable]
    public class BETrialBalanceAxis : BETrialBalanceItem
    {
        #region コンストラクタ

        public BETrialBalanceAxis()
        {
        }

        #endregion

        #region プロパティ

        public AxisType AxisType { get; set; }
        public CalcWay CalcWay { get; set; }
        public List<BEKmk> ChildKmkList { get; set; } = new List<BEKmk>();
        public decimal CrMoney { get; set; }
        public bool Deletable { get; set; }
        public decimal DrMoney { get; set; }
        public bool Expanded { get; set; }
        public int GroupIndex { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public string InsertPositionKmkCode { get; set; }
        public bool IsOutput { get; set; }
        public string ItemCode { get; set; }
        public BEKmk Kmk { get; set; }
        public decimal Ratio { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion

        #region メソッド

        /// <summary>軸の集計方法を取得します。貸借対照表の軸は常に残高（累計）で、それ以外は指定の集計方法です。</summary>
        public CalcType GetCalcType(CalcType calcType)
        {
            // PaperType comes from the base item. For BSType01 or Bs, any request, such as Occur,
            // becomes Balance; for any other paper type the argument is returned unchanged.
            return BETrialBalanceAxisBaseReportMoneyInfo.IsBalanceSheet(PaperType) ? CalcType.Balance : calcType;
        }

        #endregion
    }
}
