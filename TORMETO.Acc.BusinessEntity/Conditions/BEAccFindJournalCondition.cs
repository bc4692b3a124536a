/*
 * Holds eight int IDs as Cr and Dr pairs, one pair each for Bu, Hojo, Kmk and Tax, with no logic
 * of its own. An unset ID stays 0. It is nested in BEAccFindCondition.JournalCondition, where a
 * new instance is created for each find condition.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccFindJournalCondition です。</summary>
    [Serializable]
    public class BEAccFindJournalCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccFindJournalCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>貸方部門 ID</summary>
        public int CrBu { get; set; }
        /// <summary>貸方補助科目 ID</summary>
        public int CrHojo { get; set; }
        /// <summary>貸方勘定科目 ID</summary>
        public int CrKmk { get; set; }
        /// <summary>貸方税区分 ID</summary>
        public int CrTax { get; set; }
        /// <summary>借方部門 ID</summary>
        public int DrBu { get; set; }
        /// <summary>借方補助科目 ID</summary>
        public int DrHojo { get; set; }
        /// <summary>借方勘定科目 ID</summary>
        public int DrKmk { get; set; }
        /// <summary>借方税区分 ID</summary>
        public int DrTax { get; set; }

        #endregion
    }
}
