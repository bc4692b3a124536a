/*
 * Serializable allocation record linked to a journal header, holding the allocation id, the source
 * account, sub-account and department, an aggregation period and an update time. BEInputSlip and
 * BEJournal each keep one, and the slip conversions replace a null value with a fresh empty
 * instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalAllocation です。</summary>
    [Serializable]
    public class BEJournalAllocation : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalAllocation()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>ID</summary>
        public int Id { get; set; }
        /// <summary>仕訳ヘッダー ID</summary>
        public int JournalHeaderId { get; set; }
        /// <summary>配賦 ID</summary>
        public int AllocationId { get; set; }
        /// <summary>配賦元勘定科目 ID</summary>
        public int KmkId { get; set; }
        /// <summary>配賦元補助科目 ID</summary>
        public int HojoId { get; set; }
        /// <summary>配賦元部門 ID</summary>
        public int BuId { get; set; }
        /// <summary>集計期間（自）</summary>
        public IntDate CalcPeriodFrom { get; set; }
        /// <summary>集計期間（至）</summary>
        public IntDate CalcPeriodTo { get; set; }
        /// <summary>更新日時</summary>
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
