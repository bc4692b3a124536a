/*
 * Converts between the journal form, where each debit or credit entry is its own row, and the
 * input-slip form, where one line holds a debit and credit pair. The constructor groups journal
 * rows by debit/credit match number into slip lines and attaches remarks by line number.
 * ConvertSlipToJournal reverses this, writing each slip line number back as the match number so a
 * converted journal regroups line for line. AdjustLineNumbers drops blank lines and renumbers, and
 * RecalcTaxOrgMoneyAll rewrites tax amounts using tax-class rates and rounding settings looked up
 * in the master container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>入力伝票です。明細の一行が借方と貸方の組を持ちます。</summary>
    [Serializable]
    public class BEInputSlip : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlip()
        {
        }

        /// <summary>仕訳から伝票を作ります。貸借一致番号が同じ仕訳明細が伝票の一行になります。</summary>
        public BEInputSlip(BEJournal journal)
        {
            InputSlipHeader = new BEInputSlipHeader(journal.JournalHeader);
            // Remarks are keyed by their line number; ToDictionary throws if two remarks share
            // one, so the journal's remark line numbers must be unique.
            var rems = journal.JournalRemList.ToDictionary(rem => rem.LineNumber);
            foreach (var line in journal.JournalDataList.GroupBy(data => data.DrCrMatchNumber).OrderBy(group => group.Key))
            {
                // The match number becomes the slip line number, which ConvertSlipToJournal later
                // writes back as both LineNumber and DrCrMatchNumber.
                var slipData = new BEInputSlipData { JournalHeaderId = journal.JournalHeader.Id, LineNumber = line.Key };
                foreach (var data in line)
                {
                    // Only DrCrMode.Dr fills the debit side and every other mode lands in the
                    // credit fields; if a group holds two rows of the same side, the later one
                    // overwrites the earlier.
                    if (data.DrCrMode == DrCrMode.Dr)
                    {
                        slipData.DrId = data.Number;
                        slipData.DrStamp = data.Stamp;
                        slipData.DrKmkId = data.KmkId;
                        slipData.DrHojoId = data.HojoId;
                        slipData.DrBuId = data.BuId;
                        slipData.DrTaxClassId = data.TaxClassId;
                        slipData.DrTaxKmkId = data.TaxKmkId;
                        slipData.DrTaxCalcMode = data.TaxCalcMode;
                        slipData.DrMoney = data.Money;
                        slipData.DrTaxMoney = data.TaxMoney;
                    }
                    else
                    {
                        slipData.CrId = data.Number;
                        slipData.CrStamp = data.Stamp;
                        slipData.CrKmkId = data.KmkId;
                        slipData.CrHojoId = data.HojoId;
                        slipData.CrBuId = data.BuId;
                        slipData.CrTaxClassId = data.TaxClassId;
                        slipData.CrTaxKmkId = data.TaxKmkId;
                        slipData.CrTaxCalcMode = data.TaxCalcMode;
                        slipData.CrMoney = data.Money;
                        slipData.CrTaxMoney = data.TaxMoney;
                    }
                }
                BEJournalRem lineRem;
                // A remark is matched when its LineNumber equals the group's match number; a line
                // without one keeps a null Summary, which AdjustLineNumbers treats as empty.
                if (rems.TryGetValue(line.Key, out lineRem))
                {
                    slipData.Summary = lineRem.Summary;
                    slipData.Number1 = lineRem.Number1;
                    slipData.Number2 = lineRem.Number2;
                    slipData.RemId = lineRem.Id;
                    slipData.LabelId = lineRem.LabelId;
                }
                InputSlipDataList.Add(slipData);
            }
            // The journal's boolean flag is stored as 1 or 0; ConvertSlipToJournal turns any
            // non-zero value back into true.
            ChangeJournalNumber = journal.ChangeJournalNumber ? 1 : 0;
            // Falls back to an empty allocation so InputSlipAllocation is not left null when the
            // journal has none.
            InputSlipAllocation = journal.JournalAllocation ?? new BEJournalAllocation();
        }

        #endregion

        #region プロパティ

        public int ChangeJournalNumber { get; set; }
        /// <summary>
        /// Initializers give a new slip an empty allocation, line list and header, so the
        /// parameterless constructor yields usable collections.
        /// </summary>
        public BEJournalAllocation InputSlipAllocation { get; set; } = new BEJournalAllocation();
        public List<BEInputSlipData> InputSlipDataList { get; set; } = new List<BEInputSlipData>();
        public BEInputSlipHeader InputSlipHeader { get; set; } = new BEInputSlipHeader();
        public DrCrMode MainDrCrMode { get; set; }
        public int PermanentId { get; set; }
        public int ReserveId { get; set; }
        public SlipState SlipState { get; set; }
        /// <summary>
        /// When true, RecalcTax treats each side's money as a tax-inclusive total instead of
        /// computing tax on top of it.
        /// </summary>
        public bool TaxOrgMoneyCalcedByAs { get; set; }

        #endregion

        #region メソッド

        /// <summary>空の明細（借方も貸方も科目がなく摘要もない行）を除き、行番号を 1 から振り直します。</summary>
        public void AdjustLineNumbers()
        {
            // A line is removed only when both sides have account id 0 and the summary is null or
            // empty; a line whose only content is Number1, Number2 or a label is removed as well.
            InputSlipDataList.RemoveAll(data => data.DrKmkId == 0 && data.CrKmkId == 0 && string.IsNullOrEmpty(data.Summary));
            for (int i = 0; i < InputSlipDataList.Count; i++)
            {
                InputSlipDataList[i].LineNumber = i + 1;
            }
        }

        /// <summary>
        /// 伝票を仕訳に変換します。明細の借方・貸方がそれぞれ一件の仕訳明細になり、相手側の科目等を Match* に持ちます。
        /// 摘要は行ごとの仕訳摘要になります。
        /// </summary>
        public BEJournal ConvertSlipToJournal(IInputSlipRefMasterContainer masterContainer)
        {
            var header = InputSlipHeader;
            // Header fields are copied one by one; DateClass is not taken from the slip but
            // derived from the date and journal class through BEJournalTool.GetDateClass.
            var journal = new BEJournal
            {
                Id = header.Id,
                ChangeJournalNumber = ChangeJournalNumber != 0,
                JournalHeader = new BEJournalHeader
                {
                    Id = header.Id,
                    Date = header.Date,
                    Number = header.Number,
                    JournalClass = header.JournalClass,
                    ManageClass = header.ManageClass,
                    InputProgramClass = header.InputProgramClass,
                    InputMode = header.InputMode,
                    InputModuleName = header.InputModuleName,
                    AuxiliaryInputMode = header.AuxiliaryInputMode,
                    InputAreaUserId = header.InputAreaUserId,
                    InputDateTime = header.InputDateTime,
                    UpdateTime = header.UpdateTime,
                    DateClass = BEJournalTool.GetDateClass(header.Date, header.JournalClass),
                },
                JournalAllocation = InputSlipAllocation ?? new BEJournalAllocation(),
            };
            int number = 0;
            // Lines are processed in LineNumber order regardless of their position in the list.
            foreach (var slipData in InputSlipDataList.OrderBy(data => data.LineNumber))
            {
                // A side with account id 0 produces neither a journal row nor a foreign-currency
                // entry, so a one-sided line becomes a single row.
                if (slipData.DrKmkId != 0)
                {
                    journal.JournalDataList.Add(CreateJournalData(journal.JournalHeader, slipData, DrCrMode.Dr, ++number));
                    // Foreign-currency info is keyed by the slip line number and side, not by the
                    // journal row number.
                    AddFCInfo(journal, slipData.DrFCInfo, DrCrMode.Dr, slipData.LineNumber);
                }
                if (slipData.CrKmkId != 0)
                {
                    journal.JournalDataList.Add(CreateJournalData(journal.JournalHeader, slipData, DrCrMode.Cr, ++number));
                    AddFCInfo(journal, slipData.CrFCInfo, DrCrMode.Cr, slipData.LineNumber);
                }
                // A remark is written when any of the summary, the two number fields or a label is
                // present, even for a line that produced no journal rows.
                if (!string.IsNullOrEmpty(slipData.Summary) || !string.IsNullOrEmpty(slipData.Number1) || !string.IsNullOrEmpty(slipData.Number2) || slipData.LabelId != 0)
                {
                    journal.JournalRemList.Add(new BEJournalRem
                    {
                        JournalHeaderId = header.Id,
                        LineNumber = slipData.LineNumber,
                        Summary = slipData.Summary,
                        Number1 = slipData.Number1,
                        Number2 = slipData.Number2,
                        LabelId = slipData.LabelId,
                    });
                }
            }
            return journal;
        }

        /// <summary>
        /// 税区分の税率で各明細の税計算元の税額を計算し直します。システム連動（TaxOrgMoneyCalcedByAs）のときは
        /// 入力金額を税込みの総額とみなし、そこから消費税額（外税なら税抜金額も）を求めます。
        /// 端数処理は補助、科目の順に設定のあるものに従います。
        /// </summary>
        public void RecalcTaxOrgMoneyAll(IInputSlipRefMasterContainer masterContainer)
        {
            // Each line's debit and credit sides are recalculated independently; a side for which
            // RecalcTax returns false keeps its previous money, tax and tax-origin amounts.
            foreach (var slipData in InputSlipDataList)
            {
                // money and taxMoney are passed by reference so RecalcTax can rewrite them; they
                // are reloaded from the credit side before the second call.
                decimal money = slipData.DrMoney, taxMoney = slipData.DrTaxMoney, orgMoney;
                if (RecalcTax(masterContainer, slipData.DrKmkId, slipData.DrHojoId, slipData.DrTaxClassId, slipData.DrTaxCalcMode, ref money, ref taxMoney, out orgMoney))
                {
                    slipData.DrMoney = money;
                    slipData.DrTaxMoney = taxMoney;
                    slipData.DrTaxOrgMoney = orgMoney;
                }
                money = slipData.CrMoney;
                taxMoney = slipData.CrTaxMoney;
                if (RecalcTax(masterContainer, slipData.CrKmkId, slipData.CrHojoId, slipData.CrTaxClassId, slipData.CrTaxCalcMode, ref money, ref taxMoney, out orgMoney))
                {
                    slipData.CrMoney = money;
                    slipData.CrTaxMoney = taxMoney;
                    slipData.CrTaxOrgMoney = orgMoney;
                }
            }
        }

        private bool RecalcTax(IInputSlipRefMasterContainer masterContainer, int kmkId, int hojoId, int taxClassId, TaxCalcMode taxCalcMode, ref decimal money, ref decimal taxMoney, out decimal orgMoney)
        {
            orgMoney = decimal.Zero;
            BETaxClass taxClass;
            // Returns false without touching money or tax when the side has no account, no tax
            // class, no container or dictionary, or an unknown tax class id.
            if (kmkId == 0 || taxClassId == 0 || masterContainer == null || masterContainer.TaxClassDict == null || !masterContainer.TaxClassDict.TryGetValue(taxClassId, out taxClass))
            {
                return false;
            }
            TaxRoundType roundType = GetTaxRoundType(masterContainer, kmkId, hojoId);
            // In the tax-inclusive mode, a side marked NoCalc falls through to the ordinary
            // calculation below.
            if (TaxOrgMoneyCalcedByAs && taxCalcMode != TaxCalcMode.NoCalc)
            {
                decimal total = money;
                // The entered amount is taken as tax-inclusive; if TaxTool returns 100 tax for a
                // total of 1100, an OutTax side ends with money 1000 and tax 100, while any other
                // mode keeps money 1100.
                taxMoney = TaxTool.Calculate(total, taxClass.Rate, TaxCalcMode.InTax, roundType);
                money = taxCalcMode == TaxCalcMode.OutTax ? total - taxMoney : total;
                orgMoney = taxMoney;
                return true;
            }
            // Otherwise tax is computed on the entered money with the side's own calculation mode
            // and stored as both the tax and the tax-origin amount, leaving money unchanged.
            orgMoney = TaxTool.Calculate(money, taxClass.Rate, taxCalcMode, roundType);
            taxMoney = orgMoney;
            return true;
        }

        /// <summary>
        /// Rounding comes from the sub-account when its id is above 0, it is found and its mode is
        /// not Nothing; failing that from the account under the same test; failing both, RoundDown.
        /// A sub-account set to Nothing therefore yields the account's own setting.
        /// </summary>
        private static TaxRoundType GetTaxRoundType(IInputSlipRefMasterContainer masterContainer, int kmkId, int hojoId)
        {
            BEHojoSimple hojo;
            if (hojoId > 0 && masterContainer.HojoDict != null && masterContainer.HojoDict.TryGetValue(hojoId, out hojo) && hojo.TaxRoundMode != TaxRoundType.Nothing)
            {
                return hojo.TaxRoundMode;
            }
            BEKmk kmk;
            if (masterContainer.KmkDict != null && masterContainer.KmkDict.TryGetValue(kmkId, out kmk) && kmk.TaxRoundMode != TaxRoundType.Nothing)
            {
                return kmk.TaxRoundMode;
            }
            return TaxRoundType.RoundDown;
        }

        /// <summary>明細の外貨情報（外貨の金額）を、仕訳の同じ貸借・行番号の外貨情報にします。</summary>
        private static void AddFCInfo(BEJournal journal, BEInputSlipDataFCInfo fcInfo, DrCrMode drCrMode, int lineNumber)
        {
            // Skipped when the side has no foreign-currency info or its currency id is 0, so only
            // sides actually in a foreign currency get an entry.
            if (fcInfo != null && fcInfo.ForeignCurrencyId != 0)
            {
                journal.FcInfos.Add(new BEJournalDataFCInfo { DrCrMode = drCrMode, LineNumber = lineNumber, ForeignCurrencyId = fcInfo.ForeignCurrencyId, Money = fcInfo.Money, TaxMoney = fcInfo.TaxMoney });
            }
        }

        /// <summary>
        /// Builds one journal row for the chosen side; the Match* fields take the opposite side's
        /// account, sub-account, department, tax class, tax account and tax amount, so each row
        /// records its counterpart even when that side is empty with ids of 0.
        /// </summary>
        private static BEJournalData CreateJournalData(BEJournalHeader header, BEInputSlipData slipData, DrCrMode drCrMode, int number)
        {
            bool dr = drCrMode == DrCrMode.Dr;
            return new BEJournalData
            {
                JournalHeaderId = header.Id,
                Number = number,
                LineNumber = slipData.LineNumber,
                DrCrMatchNumber = slipData.LineNumber,
                DrCrMode = drCrMode,
                DateClass = header.DateClass,
                ManageClass = header.ManageClass,
                KmkId = dr ? slipData.DrKmkId : slipData.CrKmkId,
                HojoId = dr ? slipData.DrHojoId : slipData.CrHojoId,
                BuId = dr ? slipData.DrBuId : slipData.CrBuId,
                TaxClassId = dr ? slipData.DrTaxClassId : slipData.CrTaxClassId,
                TaxKmkId = dr ? slipData.DrTaxKmkId : slipData.CrTaxKmkId,
                TaxCalcMode = dr ? slipData.DrTaxCalcMode : slipData.CrTaxCalcMode,
                Money = dr ? slipData.DrMoney : slipData.CrMoney,
                TaxMoney = dr ? slipData.DrTaxMoney : slipData.CrTaxMoney,
                MatchKmkId = dr ? slipData.CrKmkId : slipData.DrKmkId,
                MatchHojoId = dr ? slipData.CrHojoId : slipData.DrHojoId,
                MatchBuId = dr ? slipData.CrBuId : slipData.DrBuId,
                MatchTaxClassId = dr ? slipData.CrTaxClassId : slipData.DrTaxClassId,
                MatchTaxKmkId = dr ? slipData.CrTaxKmkId : slipData.DrTaxKmkId,
                MatchTaxMoney = dr ? slipData.CrTaxMoney : slipData.DrTaxMoney,
                Stamp = dr ? slipData.DrStamp : slipData.CrStamp,
            };
        }

        #endregion
    }
}
