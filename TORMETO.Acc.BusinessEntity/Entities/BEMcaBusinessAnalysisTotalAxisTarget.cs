/*
 * One calculation target row of a total axis, made of a code, a calculation type, a group category
 * and type, and a link number. It also holds the DrCrMode and PaperType that the axis constructor
 * copies from its first target.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisTotalAxisTarget です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisTotalAxisTarget : BusinessEntityBase, IMasterCode
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisTotalAxisTarget()
        {
        }

        #endregion

        #region プロパティ

        public CalculationType CalculationType { get; set; }
        public string Code { get; set; }
        /// <summary>集計項目軸の貸借（同じコードの行で同じ値）</summary>
        public DrCrMode DrCrMode { get; set; }
        /// <summary>集計項目軸の帳票の種類（同じコードの行で同じ値）</summary>
        public PaperType PaperType { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public long GroupType { get; set; }
        public int LinkNumber { get; set; }

        #endregion
    }
}
