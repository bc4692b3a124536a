/*
 * Hands out data-access objects through one shared factory instance. Each Create method builds a
 * new object on every call. The factory keeps no cache and no state, so callers never share a
 * data-access instance through it. Two methods, CreateDaCashFlowJournalCheckList and
 * CreateDaJournalBook, spell the prefix as Da instead of DA, and callers must use those exact
 * names.
 */
namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// データアクセスを生成するファクトリです。
    /// </summary>
    public class DAFactory
    {
        #region Singleton

        /// <summary>
        /// このクラスのインスタンス
        /// </summary>
        private static readonly DAFactory s_Singleton = new DAFactory();

        /// <summary>
        /// デフォルト コンストラクタ
        /// </summary>
        private DAFactory()
        {
        }

        /// <summary>
        /// このクラスのインスタンスを返却する
        /// </summary>
        public static DAFactory Instance
        {
            // The instance is created once by the static field initializer and the constructor is
            // private, so this property is the only way to reach the factory and always returns
            // the same object.
            get { return s_Singleton; }
        }

        #endregion

        #region Create

        /// <summary>DAAccAreaUser を生成する</summary>
        public DAAccAreaUser CreateDAAccAreaUser() => new DAAccAreaUser();

        /// <summary>DAAccAreaUserOriginal を生成する</summary>
        public DAAccAreaUserOriginal CreateDAAccAreaUserOriginal() => new DAAccAreaUserOriginal();

        /// <summary>DAAccDataArea を生成する</summary>
        public DAAccDataArea CreateDAAccDataArea() => new DAAccDataArea();

        /// <summary>DAAllocationBasis を生成する</summary>
        public DAAllocationBasis CreateDAAllocationBasis() => new DAAllocationBasis();

        /// <summary>DAAllocationCalculatedItem を生成する</summary>
        public DAAllocationCalculatedItem CreateDAAllocationCalculatedItem() => new DAAllocationCalculatedItem();

        /// <summary>DAAllocationPattern を生成する</summary>
        public DAAllocationPattern CreateDAAllocationPattern() => new DAAllocationPattern();

        /// <summary>DAApprovalCaption を生成する</summary>
        public DAApprovalCaption CreateDAApprovalCaption() => new DAApprovalCaption();

        /// <summary>DAAuto を生成する</summary>
        public DAAuto CreateDAAuto() => new DAAuto();

        /// <summary>DABank を生成する</summary>
        public DABank CreateDABank() => new DABank();

        /// <summary>DABankAccount を生成する</summary>
        public DABankAccount CreateDABankAccount() => new DABankAccount();

        /// <summary>DABankAccountConnectionKmk を生成する</summary>
        public DABankAccountConnectionKmk CreateDABankAccountConnectionKmk() => new DABankAccountConnectionKmk();

        /// <summary>DABankBranch を生成する</summary>
        public DABankBranch CreateDABankBranch() => new DABankBranch();

        /// <summary>DABankFeeGroup を生成する</summary>
        public DABankFeeGroup CreateDABankFeeGroup() => new DABankFeeGroup();

        /// <summary>DABankTransfer を生成する</summary>
        public DABankTransfer CreateDABankTransfer() => new DABankTransfer();

        /// <summary>DABankTransferRequestForm を生成する</summary>
        public DABankTransferRequestForm CreateDABankTransferRequestForm() => new DABankTransferRequestForm();

        /// <summary>DABillMaturityReport を生成する</summary>
        public DABillMaturityReport CreateDABillMaturityReport() => new DABillMaturityReport();

        /// <summary>DABu を生成する</summary>
        public DABu CreateDABu() => new DABu();

        /// <summary>DABudget を生成する</summary>
        public DABudget CreateDABudget() => new DABudget();

        /// <summary>DABudgetClass を生成する</summary>
        public DABudgetClass CreateDABudgetClass() => new DABudgetClass();

        /// <summary>DABudgetComparisonReport を生成する</summary>
        public DABudgetComparisonReport CreateDABudgetComparisonReport() => new DABudgetComparisonReport();

        /// <summary>DABuGroup を生成する</summary>
        public DABuGroup CreateDABuGroup() => new DABuGroup();

        /// <summary>DABusinessAnalysisExpression を生成する</summary>
        public DABusinessAnalysisExpression CreateDABusinessAnalysisExpression() => new DABusinessAnalysisExpression();

        /// <summary>DACashFlowItem を生成する</summary>
        public DACashFlowItem CreateDACashFlowItem() => new DACashFlowItem();

        /// <summary>DACashFlowJournalCheckList を生成する</summary>
        public DACashFlowJournalCheckList CreateDaCashFlowJournalCheckList() => new DACashFlowJournalCheckList();

        /// <summary>DACashFlowPattern を生成する</summary>
        public DACashFlowPattern CreateDACashFlowPattern() => new DACashFlowPattern();

        /// <summary>DACombinationKmkPattern を生成する</summary>
        public DACombinationKmkPattern CreateDACombinationKmkPattern() => new DACombinationKmkPattern();

        /// <summary>DAComp を生成する</summary>
        public DAComp CreateDAComp() => new DAComp();

        /// <summary>DAConvert を生成する</summary>
        public DAConvert CreateDAConvert() => new DAConvert();

        /// <summary>DADateZan を生成する</summary>
        public DADateZan CreateDADateZan() => new DADateZan();

        /// <summary>DADateZanFCInfo を生成する</summary>
        public DADateZanFCInfo CreateDADateZanFCInfo() => new DADateZanFCInfo();

        /// <summary>DAEBBankSetting を生成する</summary>
        public DAEBBankSetting CreateDAEBBankSetting() => new DAEBBankSetting();

        /// <summary>DAEBJournalSetting を生成する</summary>
        public DAEBJournalSetting CreateDAEBJournalSetting() => new DAEBJournalSetting();

        /// <summary>DAEDocLink を生成する</summary>
        public DAEDocLink CreateDAEDocLink() => new DAEDocLink();

        /// <summary>DAExchangePattern を生成する</summary>
        public DAExchangePattern CreateDAExchangePattern() => new DAExchangePattern();

        /// <summary>DAExchangeRate を生成する</summary>
        public DAExchangeRate CreateDAExchangeRate() => new DAExchangeRate();

        /// <summary>DAExternalMasterRelationalSetting を生成する</summary>
        public DAExternalMasterRelationalSetting CreateDAExternalMasterRelationalSetting() => new DAExternalMasterRelationalSetting();

        /// <summary>DAFCManageKmkHojo を生成する</summary>
        public DAFCManageKmkHojo CreateDAFCManageKmkHojo() => new DAFCManageKmkHojo();

        /// <summary>DAFeeClass を生成する</summary>
        public DAFeeClass CreateDAFeeClass() => new DAFeeClass();

        /// <summary>DAFileReceivePattern を生成する</summary>
        public DAFileReceivePattern CreateDAFileReceivePattern() => new DAFileReceivePattern();

        /// <summary>DAFinancialStatementsPattern を生成する</summary>
        public DAFinancialStatementsPattern CreateDAFinancialStatementsPattern() => new DAFinancialStatementsPattern();

        /// <summary>DAFinancialStatementsRetroaction を生成する</summary>
        public DAFinancialStatementsRetroaction CreateDAFinancialStatementsRetroaction() => new DAFinancialStatementsRetroaction();

        /// <summary>DAFinancingItem を生成する</summary>
        public DAFinancingItem CreateDAFinancingItem() => new DAFinancingItem();

        /// <summary>DAFinancingPattern を生成する</summary>
        public DAFinancingPattern CreateDAFinancingPattern() => new DAFinancingPattern();

        /// <summary>DAForeignKmkSetting を生成する</summary>
        public DAForeignKmkSetting CreateDAForeignKmkSetting() => new DAForeignKmkSetting();

        /// <summary>DAFunds を生成する</summary>
        public DAFunds CreateDAFunds() => new DAFunds();

        /// <summary>DAFundsJournalBook を生成する</summary>
        public DAFundsJournalBook CreateDAFundsJournalBook() => new DAFundsJournalBook();

        /// <summary>DAGeneralLedger を生成する</summary>
        public DAGeneralLedger CreateDAGeneralLedger() => new DAGeneralLedger();

        /// <summary>DAHnReceiveMatching を生成する</summary>
        public DAHnReceiveMatching CreateDAHnReceiveMatching() => new DAHnReceiveMatching();

        /// <summary>DAHojo を生成する</summary>
        public DAHojo CreateDAHojo() => new DAHojo();

        /// <summary>DAHs を生成する</summary>
        public DAHs CreateDAHs() => new DAHs();

        /// <summary>DAHsJournalHeaderLinkInfo を生成する</summary>
        public DAHsJournalHeaderLinkInfo CreateDAHsJournalHeaderLinkInfo() => new DAHsJournalHeaderLinkInfo();

        /// <summary>DAJournal を生成する</summary>
        public DAJournal CreateDAJournal() => new DAJournal();

        /// <summary>DAJournalBook を生成する</summary>
        public DAJournalBook CreateDaJournalBook() => new DAJournalBook();

        /// <summary>DAJournalCheckList を生成する</summary>
        public DAJournalCheckList CreateDAJournalCheckList() => new DAJournalCheckList();

        /// <summary>DAJournalErrorMessage を生成する</summary>
        public DAJournalErrorMessage CreateDAJournalErrorMessage() => new DAJournalErrorMessage();

        /// <summary>DAJournalExtensionItemSetting を生成する</summary>
        public DAJournalExtensionItemSetting CreateDAJournalExtensionItemSetting() => new DAJournalExtensionItemSetting();

        /// <summary>DAJournalNumber を生成する</summary>
        public DAJournalNumber CreateDAJournalNumber() => new DAJournalNumber();

        /// <summary>DAJournalNumberCheckList を生成する</summary>
        public DAJournalNumberCheckList CreateDAJournalNumberCheckList() => new DAJournalNumberCheckList();

        /// <summary>DAJournalPay を生成する</summary>
        public DAJournalPay CreateDAJournalPay() => new DAJournalPay();

        /// <summary>DAKmk を生成する</summary>
        public DAKmk CreateDAKmk() => new DAKmk();

        /// <summary>DAKmkAttribute を生成する</summary>
        public DAKmkAttribute CreateDAKmkAttribute() => new DAKmkAttribute();

        /// <summary>DAKmkAttributeGroup を生成する</summary>
        public DAKmkAttributeGroup CreateDAKmkAttributeGroup() => new DAKmkAttributeGroup();

        /// <summary>DALabel を生成する</summary>
        public DALabel CreateDALabel() => new DALabel();

        /// <summary>DALinkHoujin を生成する</summary>
        public DALinkHoujin CreateDALinkHoujin() => new DALinkHoujin();

        /// <summary>DAListCondition を生成する</summary>
        public DAListCondition CreateDAListCondition() => new DAListCondition();

        /// <summary>DAMaintenance を生成する</summary>
        public DAMaintenance CreateDAMaintenance() => new DAMaintenance();

        /// <summary>DAMasterLog を生成する</summary>
        public DAMasterLog CreateDAMasterLog() => new DAMasterLog();

        /// <summary>DAMcaBusinessAnalysisCalculationItem を生成する</summary>
        public DAMcaBusinessAnalysisCalculationItem CreateDAMcaBusinessAnalysisCalculationItem() => new DAMcaBusinessAnalysisCalculationItem();

        /// <summary>DAMcaBusinessAnalysisInputItem を生成する</summary>
        public DAMcaBusinessAnalysisInputItem CreateDAMcaBusinessAnalysisInputItem() => new DAMcaBusinessAnalysisInputItem();

        /// <summary>DAMcaBusinessAnalysisLayout を生成する</summary>
        public DAMcaBusinessAnalysisLayout CreateDAMcaBusinessAnalysisLayout() => new DAMcaBusinessAnalysisLayout();

        /// <summary>DAMcaBusinessAnalysisTotalItem を生成する</summary>
        public DAMcaBusinessAnalysisTotalItem CreateDAMcaBusinessAnalysisTotalItem() => new DAMcaBusinessAnalysisTotalItem();

        /// <summary>DAMcaFinancialDeliverablesHeader を生成する</summary>
        public DAMcaFinancialDeliverablesHeader CreateDAMcaFinancialDeliverablesHeader() => new DAMcaFinancialDeliverablesHeader();

        /// <summary>DAMcaFinancialDeliverablesLayout を生成する</summary>
        public DAMcaFinancialDeliverablesLayout CreateDAMcaFinancialDeliverablesLayout() => new DAMcaFinancialDeliverablesLayout();

        /// <summary>DAMcaFinancialDeliverablesNotes を生成する</summary>
        public DAMcaFinancialDeliverablesNotes CreateDAMcaFinancialDeliverablesNotes() => new DAMcaFinancialDeliverablesNotes();

        /// <summary>DAMcaFinancialDeliverablesSetting を生成する</summary>
        public DAMcaFinancialDeliverablesSetting CreateDAMcaFinancialDeliverablesSetting() => new DAMcaFinancialDeliverablesSetting();

        /// <summary>DAMLSource を生成する</summary>
        public DAMLSource CreateDAMLSource() => new DAMLSource();

        /// <summary>DAMonthRange を生成する</summary>
        public DAMonthRange CreateDAMonthRange() => new DAMonthRange();

        /// <summary>DAPastCompTerm を生成する</summary>
        public DAPastCompTerm CreateDAPastCompTerm() => new DAPastCompTerm();

        /// <summary>DAPastZan を生成する</summary>
        public DAPastZan CreateDAPastZan() => new DAPastZan();

        /// <summary>DAProgress を生成する</summary>
        public DAProgress CreateDAProgress() => new DAProgress();

        /// <summary>DAReceivedJournalLog を生成する</summary>
        public DAReceivedJournalLog CreateDAReceivedJournalLog() => new DAReceivedJournalLog();

        /// <summary>DAReceivedJournalPattern を生成する</summary>
        public DAReceivedJournalPattern CreateDAReceivedJournalPattern() => new DAReceivedJournalPattern();

        /// <summary>DARem を生成する</summary>
        public DARem CreateDARem() => new DARem();

        /// <summary>DAReport を生成する</summary>
        public DAReport CreateDAReport() => new DAReport();

        /// <summary>DAReserve を生成する</summary>
        public DAReserve CreateDAReserve() => new DAReserve();

        /// <summary>DAReserveKmkHojo を生成する</summary>
        public DAReserveKmkHojo CreateDAReserveKmkHojo() => new DAReserveKmkHojo();

        /// <summary>DATaxClass を生成する</summary>
        public DATaxClass CreateDATaxClass() => new DATaxClass();

        /// <summary>DATaxClassModify を生成する</summary>
        public DATaxClassModify CreateDATaxClassModify() => new DATaxClassModify();

        /// <summary>DATaxInfo を生成する</summary>
        public DATaxInfo CreateDATaxInfo() => new DATaxInfo();

        /// <summary>DATitleSet を生成する</summary>
        public DATitleSet CreateDATitleSet() => new DATitleSet();

        /// <summary>DATotalLedger を生成する</summary>
        public DATotalLedger CreateDATotalLedger() => new DATotalLedger();

        /// <summary>DATransactionDetail を生成する</summary>
        public DATransactionDetail CreateDATransactionDetail() => new DATransactionDetail();

        /// <summary>DATrialBalancePattern を生成する</summary>
        public DATrialBalancePattern CreateDATrialBalancePattern() => new DATrialBalancePattern();

        /// <summary>DATsConnectionItem を生成する</summary>
        public DATsConnectionItem CreateDATsConnectionItem() => new DATsConnectionItem();

        /// <summary>DAValuationOut を生成する</summary>
        public DAValuationOut CreateDAValuationOut() => new DAValuationOut();

        /// <summary>DAZanCalc を生成する</summary>
        public DAZanCalc CreateDAZanCalc() => new DAZanCalc();

        /// <summary>DAForeignCurrency を生成する</summary>
        public DAForeignCurrency CreateDAForeignCurrency() => new DAForeignCurrency();

        /// <summary>DAManageClassName を生成する</summary>
        public DAManageClassName CreateDAManageClassName() => new DAManageClassName();

        /// <summary>DATransactionDetailKey を生成する</summary>
        public DATransactionDetailKey CreateDATransactionDetailKey() => new DATransactionDetailKey();

        #endregion
    }
}
