/*
 * Holds one combination of Kmk, Hojo and tax class IDs. Since 0 leaves a part unspecified, a
 * freshly constructed instance specifies none of the three.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMasterCombination です。</summary>
    [Serializable]
    public class BEMasterCombination : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMasterCombination()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>勘定科目 ID（0 は指定なし）</summary>
        public int KmkId { get; set; }
        /// <summary>補助科目 ID（0 は指定なし）</summary>
        public int HojoId { get; set; }
        /// <summary>税区分 ID（0 は指定なし）</summary>
        public int TaxClassId { get; set; }

        #endregion
    }
}
