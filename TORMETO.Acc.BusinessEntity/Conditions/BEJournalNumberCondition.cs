/*
 * Condition for journal number records, selected by Id or by BuId with an operator.
 * CreateCondition is the shortcut for the BuId case.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumberCondition です。</summary>
    [Serializable]
    public class BEJournalNumberCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalNumberCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public WhereQueryOperator BuIdOperator { get; set; }
        public int Id { get; set; }

        #endregion

        #region メソッド

        /// <summary>部門の伝票番号を探す条件を作ります（番号は部門ごとに持ち、モードは採番する番号の選択に使います）。</summary>
        public static BEJournalNumberCondition CreateCondition(int value, JournalNumberMode journalNumberMode)
        {
            // For example, CreateCondition(5, mode) yields BuId 5 with BuIdOperator Equal, while
            // Id keeps its default of 0.
            return new BEJournalNumberCondition { BuId = value, BuIdOperator = WhereQueryOperator.Equal };
        }

        #endregion
    }
}
