using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournal です。</summary>
    [Serializable]
    public class BEReceivedJournal : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournal()
        {
        }

        #endregion

        #region プロパティ

        public int Deposits { get; set; }
        public BETransactionDetail Detail { get; set; }
        public BEJournalFeeElements FeeElements { get; set; }
        public BEJournalSummary FeeJournalSummary { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public bool IsJournalCreate { get; set; }
        public BEJournalSummary JournalSummary { get; set; }
        public BETransactionDetailKey Key { get; set; }
        public BEJournalElements MainElements { get; set; }
        public BEJournalElements MatchElements { get; set; }
        public BEReceivedJournalStatus Status { get; set; }
        public IntDate TradingDate { get; set; }
        public TransactionDetailKey TransactionDetailKey { get; set; }
        public int Withdrawals { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 取引明細に受入仕訳の要素を当てはめた伝票の明細を作ります。入金は 主（口座の科目）/ 相手、出金は 相手 / 主。
        /// 手数料の科目と固定の手数料があれば、入金では先方が差し引いた手数料を 手数料 / 相手、出金では 手数料 / 主 の行にします。
        /// </summary>
        public List<BEInputSlipData> CreateJournal(IInputSlipRefMasterContainerReceivedJournal iInputSlipRefMasterContainerReceivedJournal)
        {
            // Any nonzero Deposits, even a negative one, makes this a deposit, and Withdrawals is
            // then ignored.
            bool isDeposit = Deposits != 0;
            // If both are 0, it is treated as a withdrawal of 0. For example, Deposits 0 and
            // Withdrawals 5000 give one line of 5000 with Main on the credit side.
            decimal money = isDeposit ? Deposits : Withdrawals;
            BEJournalSummary summary = JournalSummary ?? new BEJournalSummary();
            // MainElements and MatchElements must not be null, because CreateData reads them
            // without a check.
            List<BEInputSlipData> list = new List<BEInputSlipData> { CreateData(isDeposit ? MainElements : MatchElements, isDeposit ? MatchElements : MainElements, money, summary) };
            // The fee line uses the same credit element as the main line, and the main amount is
            // not reduced. For example, Deposits 10000 with a fee of 330 give Main/Match 10000 and
            // Fee/Match 330.
            if (FeeElements != null && FeeElements.KmkId != 0 && FeeElements.FixedFeeValue != 0)
            {
                list.Add(CreateData(FeeElements, isDeposit ? MatchElements : MainElements, FeeElements.FixedFeeValue, FeeJournalSummary ?? new BEJournalSummary()));
            }
            return list;
        }

        private static BEInputSlipData CreateData(BEJournalElements dr, BEJournalElements cr, decimal money, BEJournalSummary summary)
        {
            // Debit and credit take the same amount, so each line balances on its own.
            return new BEInputSlipData
            {
                DrKmkId = dr.KmkId, DrHojoId = dr.HojoId, DrBuId = dr.BuId, DrTaxClassId = dr.TaxClassId, DrTaxCalcMode = dr.TaxCalcMode, DrMoney = money,
                CrKmkId = cr.KmkId, CrHojoId = cr.HojoId, CrBuId = cr.BuId, CrTaxClassId = cr.TaxClassId, CrTaxCalcMode = cr.TaxCalcMode, CrMoney = money,
                Summary = summary.SummaryText, Number1 = summary.Number1, Number2 = summary.Number2,
            };
        }

        #endregion
    }
}
