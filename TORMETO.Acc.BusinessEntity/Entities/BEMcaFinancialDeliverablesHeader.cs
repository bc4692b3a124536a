/*
 * Header of a financial deliverables pattern with a name, a version, a paper pattern, an attribute
 * pattern and a flag for deducting Kmk. IsTarget compares a paper type with the paper pattern by
 * integer value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesHeader です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesHeader : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesHeader()
        {
        }

        #endregion

        #region プロパティ

        public bool DeductsKmk { get; set; }
        public int Id { get; set; }
        public int KmkAttributePattern { get; set; }
        public string Name { get; set; }
        public int PaperPattern { get; set; }
        public int Version { get; set; }

        #endregion

        #region メソッド

        /// <summary>用紙がこの決算届パターンの対象かどうかを返します。決算届パターンは用紙ごとにあり（用紙パターンは一意）、用紙パターンは対象の用紙区分の値です。</summary>
        public bool IsTarget(PaperType paperType)
        {
            // Only the enum's integer value is compared, so PaperPattern must be stored with the
            // same numbering as PaperType. For example, 3 matches only the member whose value is
            // 3.
            return PaperPattern == (int)paperType;
        }

        #endregion
    }
}
