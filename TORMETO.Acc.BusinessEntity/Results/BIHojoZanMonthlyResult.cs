/*
 * Returns monthly rows of BEHojoZanMonthly along with a column number for the last money column.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIHojoZanMonthlyResult です。</summary>
    [Serializable]
    public class BIHojoZanMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIHojoZanMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEHojoZanMonthly> HojoZanMonthlyList { get; set; } = new List<BEHojoZanMonthly>();
        /// <summary>
        /// LastMoneySetColumnNumber is a plain int that stays 0 until set. No bounds are enforced
        /// against any row.
        /// </summary>
        public int LastMoneySetColumnNumber { get; set; }

        #endregion
    }
}
