/*
 * Helpers shared by the tax and analysis tests. Post writes one balanced single-line input slip
 * through BCJournal and looks up the common department and the accounts by code on each call.
 * Condition builds the period condition that these tests pass to the report calls. Post puts tax
 * only on a side that is given a tax class and grosses up the opposite side so the slip still
 * balances.
 */
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;

namespace TORMETO.Tests.Jobs.TaxAndMca
{
    /// <summary>
    /// 消費税・経営分析表・附属明細表のテストが仕訳を BCJournal で計上し、集計の条件を作る手順です。
    /// </summary>
    internal static class TaxAndMcaJournals
    {
        /// <summary>
        /// 借方・貸方の科目 (コード) と金額の入力伝票を 1 枚計上します。課税の行は税区分と税金科目 (外税) を付けます。
        /// </summary>
        internal static void Post(IntDate date, string drCode, string crCode, decimal money, BETaxClass drTaxClass = null, BETaxClass crTaxClass = null)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            // 日付順の一般入力の通常の伝票 (入力プログラム区分・仕訳区分・入力モードの組み合わせは BCJournal の制約の決まり)
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            // 部門は共通部門 (000)
            int buId = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().Find(new BEBuCondition())).Target.Find(bu => bu.Code == "000").Id;
            // Both sides start with the same amount and tax class Id 1, and the blocks below
            // replace these for a taxed side.
            BEInputSlipData data = new BEInputSlipData
            {
                LineNumber = 1, DrKmkId = Kmk(drCode).Id, DrBuId = buId, DrMoney = money, DrTaxClassId = 1, CrKmkId = Kmk(crCode).Id, CrBuId = buId, CrMoney = money, CrTaxClassId = 1,
            };
            if (drTaxClass != null)
            {
                data.DrTaxClassId = drTaxClass.Id;
                data.DrTaxCalcMode = TaxCalcMode.OutTax;
                data.DrTaxKmkId = Kmk("191").Id;
                // With external tax the taxed debit keeps the net amount and the credit carries
                // net plus tax, rounded down: 50,000 at rate 10 gives a credit of 55,000, and 999
                // gives 999 + floor(99.9) = 1,098.
                data.CrMoney = money + decimal.Floor(money * drTaxClass.Rate / 100m);
            }
            if (crTaxClass != null)
            {
                data.CrTaxClassId = crTaxClass.Id;
                data.CrTaxCalcMode = TaxCalcMode.OutTax;
                data.CrTaxKmkId = Kmk("335").Id;
                // This mirrors the debit case: the credit stays net and the debit carries the tax,
                // so a 100,000 sale at rate 10 debits 110,000.
                data.DrMoney = money + decimal.Floor(money * crTaxClass.Rate / 100m);
            }
            slip.InputSlipDataList.Add(data);
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        /// <summary>
        /// 期間の集計条件 (通常仕訳～決算整理、端数は四捨五入)。
        /// </summary>
        internal static BEAccCondition Condition(IntDate from, IntDate to)
        {
            return new BEAccCondition
            {
                CalcDateFrom = from, CalcDateTo = to, JournalClassFrom = JournalClass.Transfer, JournalClassTo = JournalClass.AdjustmentOpening,
                FractionRoundType = FractionRoundType.RoundOff,
            };
        }

        private static BEKmk Kmk(string code)
        {
            // Loads every account on each call and returns null when no code matches; callers read
            // .Id, which then throws.
            return JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Find(kmk => kmk.Code == code);
        }
    }
}
