using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>キャッシュ・フロー計算書・資金繰実績表の 1 行（レイアウトの行、または展開した項目の行と金額）です。</summary>
    [Serializable]
    public class BEFundsRow : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>表示区分</summary>
        public FundsDisplayItemType DisplayItemType { get; set; }

        /// <summary>字下げ</summary>
        public IndentCount Indent { get; set; }

        /// <summary>項目（キャッシュ・フロー項目・資金繰項目）の ID。項目の行でなければ 0</summary>
        public int ItemId { get; set; }

        /// <summary>項目名</summary>
        public string ItemName { get; set; }

        /// <summary>レイアウトの ID</summary>
        public int LayoutId { get; set; }

        /// <summary>金額（期間の合計。金額のない行は null）</summary>
        public decimal? Money { get; set; }

        /// <summary>月次の帳票の、条件の期間（IntervalList）ごとの金額（期間の順。金額のない行は null）</summary>
        public List<decimal?> MoneyList { get; set; } = new List<decimal?>();

        #endregion
    }
}
