/*
 * Serializable condition that mirrors the bu, hojo, kmk, combination mode and date filters of
 * BEDateZanCondition and adds a foreign currency id with its own operator. It has no hs id, update
 * time or sort settings.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEDateZanFCInfoCondition です。</summary>
    [Serializable]
    public class BEDateZanFCInfoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEDateZanFCInfoCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public List<int> BuIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator BuIdOperator { get; set; }
        public CombinationMode CombinationMode { get; set; }
        public WhereQueryOperator CombinationModeOperator { get; set; }
        public IntDate Date { get; set; }
        public WhereQueryOperator DateOperator { get; set; }
        /// <summary>
        /// Like the other ids, this is 0 until set, with ForeignCurrencyIdOperator at its zero
        /// value.
        /// </summary>
        public int ForeignCurrencyId { get; set; }
        public WhereQueryOperator ForeignCurrencyIdOperator { get; set; }
        public int HojoId { get; set; }
        /// <summary>
        /// Empty at construction, like the bu and kmk lists.
        /// </summary>
        public List<int> HojoIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator HojoIdOperator { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public List<int> KmkIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator KmkIdOperator { get; set; }

        #endregion
    }
}
