/*
 * Groups the targets that share one code into a total axis. The constructor copies them into
 * CalculationTargetList and takes Code, DrCrMode and PaperType from the first target only.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisTotalAxis です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisTotalAxis : BusinessEntityBase, IMasterCode
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisTotalAxis()
        {
        }

        /// <summary>
        /// 同じコードの集計対象（DA が返す集計項目の行）から集計項目軸を作成します。貸借と帳票の種類は先頭の行のものです。
        /// </summary>
        public BEMcaBusinessAnalysisTotalAxis(IEnumerable<BEMcaBusinessAnalysisTotalAxisTarget> targets)
        {
            // AddRange copies the items into this object's own list, so later changes to the
            // caller's sequence do not affect the axis.
            this.CalculationTargetList.AddRange(targets);
            // An empty sequence throws ArgumentOutOfRangeException here, and a null sequence
            // already throws in AddRange. Later targets are not checked for matching values.
            BEMcaBusinessAnalysisTotalAxisTarget first = this.CalculationTargetList[0];
            this.Code = first.Code;
            this.DrCrMode = first.DrCrMode;
            this.PaperType = first.PaperType;
        }

        #endregion

        #region プロパティ

        public List<BEMcaBusinessAnalysisTotalAxisTarget> CalculationTargetList { get; set; } = new List<BEMcaBusinessAnalysisTotalAxisTarget>();
        public string Code { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public PaperType PaperType { get; set; }

        #endregion
    }
}
