/*
 * Collects the options of a report request: date and journal-number ranges, ID lists, enum choices
 * and nested condition objects, all serializable. AdjastFromTo passes the object to
 * FromToAdjuster, and Clone copies it through CloneBySerializer. Every Validate_ method calls
 * ValidateRanges first, and only Validate_CustomerIncomeAndExpenditureAccounts adds a further Hojo
 * check. ValidateRanges stores the joined error text that GetInvalidMessage returns, so call a
 * Validate_ method first; before any check the message is empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccCondition です。</summary>
    [Serializable]
    public class BEAccCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccCondition()
        {
        }

        #endregion

        #region プロパティ

        public int ApproveUser { get; set; }
        public int BankAccount { get; set; }
        public BuCalcType BuCalcType { get; set; }
        /// <summary>
        /// Every list and nested condition object in this class starts as a new instance, so a
        /// fresh object can be filled without null checks. The string properties such as
        /// InputModule and RemString1 start null.
        /// </summary>
        public BuCondition BuCondition { get; set; } = new BuCondition();
        public List<int> BuList { get; set; } = new List<int>();
        public BudgetAnalysisType BudgetAnalysisType { get; set; }
        public BudgetType BudgetType { get; set; }
        public BusinessTypeFlags BusinessType { get; set; }
        public CFCalcType CFCalcType { get; set; }
        /// <summary>
        /// IntDate.Empty marks an unset bound; ValidateRanges compares CalcDateFrom with CalcDateTo
        /// only when both are set.
        /// </summary>
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public CalcPeriodCompareType CalcPeriodCompareType { get; set; }
        public CalcPeriodMonthlyType CalcPeriodMonthlyType { get; set; }
        public CalcType CalcType { get; set; }
        public CalcUnitType CalcUnitType { get; set; }
        public CalculationByType CalculationByType { get; set; }
        public CalculationType CalculationType1 { get; set; }
        public CalculationType CalculationType2 { get; set; }
        public int CashFlowItem { get; set; }
        public int CloseDay { get; set; }
        public ComparisonType ComparisonType { get; set; }
        public bool DisplayGannen { get; set; }
        public bool DisplayLockedItemName { get; set; }
        public int ExchangePattern { get; set; }
        public int FinancingItem { get; set; }
        public int ForeignCurrency { get; set; }
        public List<int> ForeignCurrencyList { get; set; } = new List<int>();
        /// <summary>
        /// ForeignCurrencyRateCondition, LabelSetting and OtherCondition are nested entity objects,
        /// each created together with this one.
        /// </summary>
        public BEForeignCurrencyRateCondition ForeignCurrencyRateCondition { get; set; } = new BEForeignCurrencyRateCondition();
        public FractionRoundType FractionRoundType { get; set; }
        public int Hojo { get; set; }
        /// <summary>
        /// Same rule as the calculation range: if either bound equals IntDate.Empty, the order
        /// check is skipped.
        /// </summary>
        public IntDate InputDateFrom { get; set; }
        public IntDate InputDateTo { get; set; }
        public string InputModule { get; set; }
        public int InputUser { get; set; }
        public List<PeriodDate> IntervalList { get; set; } = new List<PeriodDate>();
        public IntervalType IntervalType { get; set; }
        public bool IsCalcPreviousArea { get; set; }
        public bool IsIgnoreEdit { get; set; }
        public ItemizedStateType ItemizedStateType { get; set; }
        public int ItemizedStateValue { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        /// <summary>
        /// Zero counts as unset: ValidateRanges compares JournalNumFrom with JournalNumTo only when
        /// both are non-zero.
        /// </summary>
        public int JournalNumFrom { get; set; }
        public int JournalNumTo { get; set; }
        public int KSHeaderId { get; set; }
        public int Kmk { get; set; }
        public List<KmkHojoCondition> KmkHojoConditionList { get; set; } = new List<KmkHojoCondition>();
        public List<int> KmkList { get; set; } = new List<int>();
        public KoyomiMode KoyomiModeSetting { get; set; }
        public BELabelSetting LabelSetting { get; set; } = new BELabelSetting();
        public ManageClassTypeFlags ManageClassType { get; set; }
        public int McaFinancialDeliverablesPattern { get; set; }
        public MonetaryUnitType MonetaryUnitType { get; set; }
        public BEAccOtherCondition OtherCondition { get; set; } = new BEAccOtherCondition();
        public OutputMoneyType OutputMoneyType { get; set; }
        public int PaymentDay { get; set; }
        public int PreviousApproveUser { get; set; }
        public string PreviousInputModule { get; set; }
        public int PreviousInputUser { get; set; }
        public string RemString1 { get; set; }
        public string RemString2 { get; set; }
        public RemType RemType { get; set; }
        public int SortOrderType { get; set; }
        public int Stamp { get; set; }
        public int Tax { get; set; }
        public int TrialBalanceHeaderId { get; set; }

        #endregion

        #region メソッド

        /// <summary>範囲の開始と終了が逆に指定されたものを入れ替えます。</summary>
        public void AdjastFromTo()
        {
            // ValidateRanges treats a reversed range as an error, so any swap done here has to run
            // before a Validate_ call to make a difference.
            FromToAdjuster.Adjust(this);
        }

        public BEAccCondition Clone()
        {
            // Casts the CloneBySerializer result back to this type; the cast throws
            // InvalidCastException if that result is not a BEAccCondition.
            return (BEAccCondition)CloneBySerializer();
        }

        /// <summary>
        /// A false result leaves the reasons in GetInvalidMessage, one line per reversed range. For
        /// example, reversed calculation dates plus reversed journal numbers give two lines.
        /// </summary>
        public bool Validate_ABCAnalysis(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_AccountAnalysisReport(bool value, bool value1)
        {
            return ValidateRanges();
        }

        /// <summary>
        /// BEAccOutputCondition has a method of the same name that checks its transfer ID list;
        /// this one checks only the ranges.
        /// </summary>
        public bool Validate_BankTransferRequestForm(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BillMaturityReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BreakEvenPoint(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BuZanReport(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_Budget(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BudgetAnalysisReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BudgetComparisonReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BusinessAnalysisReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BusinessAnalysisReport_Monthly(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_BusinessAnalysisReport_Yearly(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_CashDepositReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_CashFlowJournalCheckList(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_CashFlowMonthly(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_CashFlowStatements(bool value)
        {
            return ValidateRanges();
        }

        /// <summary>
        /// Example: with all ranges in order, value1 = true and Hojo = 0 returns false, while
        /// value1 = false returns true for any Hojo. The &amp;&amp; runs ValidateRanges first. A
        /// failure caused by the Hojo test alone adds no text, so GetInvalidMessage is empty in
        /// that case.
        /// </summary>
        public bool Validate_CustomerIncomeAndExpenditureAccounts(bool value, bool value1)
        {
            // 算出（value1 = true）には共通補助科目（Hojo = 補助科目共通 ID）の指定が要る。出力候補の検索（false）は全体から探す
            return ValidateRanges() && (!value1 || Hojo > 0);
        }

        public bool Validate_DailyAccount(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_ExchangeData(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_FinancialStatements(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_FinancingMonthly(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_ForeignCurrencyReport(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_ForeignCurrencyReportList(bool isRequireItem, bool isRequireOtherCondition)
        {
            return ValidateRanges();
        }

        public bool Validate_FundsJournalBook_CashFlow(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_FundsJournalBook_Financing(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_GeneralLeger(GeneralLedgerFindIdType generalLedgerFindIdType, bool value, bool value2)
        {
            return ValidateRanges();
        }

        public bool Validate_GeneralLeger_FDReg(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_HojoZanMonthly(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_HojoZanReport(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_JournalBook(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_JournalCheckList(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_JournalNumberCheckList(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_KmkDetailedStatement(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_LinkHoujin(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_McaAnnexedDetailedStatementHa(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_McaBusinessAnalysisReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_McaFinancialDeliverables(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_PrevComparisonMonthly(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_PrevComparisonMonthlyHojo(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_StampAccounts(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_StampReport(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TaxAccounts(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_TaxClassModify(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TaxReport(bool value, object value1)
        {
            return ValidateRanges();
        }

        public bool Validate_TaxReport_KmkTaxClass(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_TaxReturnForm(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TotalLedger(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalance(bool value, TrialBalanceType trialBalanceType)
        {
            return ValidateRanges();
        }

        /// <summary>
        /// The one- and two-argument overloads of Validate_TrialBalanceBuList return the same
        /// result for the same object, and so do the overload pairs of Validate_TrialBalanceMonthly
        /// and Validate_TrialBalancePastComparison.
        /// </summary>
        public bool Validate_TrialBalanceBuList(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalanceBuList(bool isOutputCommonHojoList, bool isKmkListOutput)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalanceMonthly(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalanceMonthly(bool value, bool value1)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalancePastComparison(bool value)
        {
            return ValidateRanges();
        }

        public bool Validate_TrialBalancePastComparison(bool value, bool value1)
        {
            return ValidateRanges();
        }

        /// <summary>
        /// 帳票条件の範囲（計算期間、入力日付、伝票番号）が、両方指定されているときに開始 ≦ 終了であるかを確かめます。
        /// 誤りがあれば GetInvalidMessage で内容を返します。
        /// </summary>
        private bool ValidateRanges()
        {
            // Collects one message per reversed range instead of stopping at the first, so all
            // problems are reported together.
            var messages = new List<string>();
            // Example: a CalcDateFrom after CalcDateTo adds a message. Equal dates pass because
            // the test is strict, and a From with an Empty To is not checked at all.
            if (CalcDateFrom != IntDate.Empty && CalcDateTo != IntDate.Empty && CalcDateFrom > CalcDateTo) messages.Add("計算期間の開始日が終了日より後です。");
            if (InputDateFrom != IntDate.Empty && InputDateTo != IntDate.Empty && InputDateFrom > InputDateTo) messages.Add("入力日付の開始日が終了日より後です。");
            // Example: JournalNumFrom 120 with JournalNumTo 100 adds a message; 120 with 0 does
            // not, since 0 means unset.
            if (JournalNumFrom != 0 && JournalNumTo != 0 && JournalNumFrom > JournalNumTo) messages.Add("伝票番号の開始が終了より大きくなっています。");
            // Each call overwrites the stored text. With no messages, Join yields an empty string,
            // which clears an earlier error.
            m_InvalidMessage = string.Join(Environment.NewLine, messages);
            return messages.Count == 0;
        }

        /// <summary>
        /// Kept out of serialized data. An instance rebuilt by a serializer that skips field
        /// initializers can hold null here, which GetInvalidMessage turns into an empty string.
        /// </summary>
        [NonSerialized]
        private string m_InvalidMessage = string.Empty;

        /// <summary>直前の検証で見つかった誤りのメッセージを返します。</summary>
        public override string GetInvalidMessage()
        {
            return m_InvalidMessage ?? string.Empty;
        }

        #endregion
    }
}
