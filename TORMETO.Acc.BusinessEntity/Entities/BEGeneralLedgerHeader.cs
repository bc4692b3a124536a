/*
 * Holds the header fields of one slip: an id, an IntDate date, a number, a journal class, an
 * integer date class and a state. It appears as Header on BEGeneralLedgerData.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerHeader です。</summary>
    [Serializable]
    public class BEGeneralLedgerHeader : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerHeader()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>伝票ヘッダー ID</summary>
        public int Id { get; set; }

        /// <summary>伝票日付</summary>
        public IntDate Date { get; set; }

        /// <summary>伝票番号</summary>
        public int Number { get; set; }

        /// <summary>仕訳区分</summary>
        public JournalClass JournalClass { get; set; }

        /// <summary>日付区分</summary>
        public int DateClass { get; set; }

        /// <summary>伝票の状態</summary>
        public JournalState State { get; set; }

        #endregion
    }
}
