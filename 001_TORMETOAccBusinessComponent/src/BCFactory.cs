/*
 * Gives the rest of the application one shared place to obtain business components and batch
 * processes as interface references, so callers never construct the implementing classes
 * themselves. One instance is built by the static field initializer and returned by Instance, and
 * the private constructor stops any other code from creating a second one. Each Create method
 * forwards to the inherited CreateInstance, passing two type arguments: the interface the caller
 * receives and the class that does the work. Many classes are exposed twice, through a public
 * interface that any assembly can use and through an internal interface that only this assembly
 * can reach, and both of those creators name the same class. Every Create method is virtual, so a
 * type derived from this factory can swap the implementation behind one interface. Because the
 * constructor is private, such a derived type has to be nested inside this class.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region BCFactory
    /// <summary>
    /// BCFactory/DAFactory
    /// </summary>
    public class BCFactory : DAFactoryBase
    {
        #region constructor/destructor

        /// <summary>
        /// デフォルト コンストラクタ. シングルトンを構築する
        /// </summary>
        private BCFactory()
        {
        }

        #endregion constructor/destructor

        #region properties

        #region Singleton

        /// <summary>
        /// このクラスのインスタンス
        /// </summary>
        private static BCFactory s_Singleton = new BCFactory();

        /// <summary>
        /// このクラスのインスタンスを返却する
        /// </summary>
        public static BCFactory Instance
        {
            // Returns the object that the s_Singleton initializer built, so every caller shares
            // one factory. The runtime completes type initialization before this getter first
            // reads the field, so the getter itself needs no lock. No code shown here assigns the
            // field anywhere else.
            get { return s_Singleton; }
        }
        #endregion
        #endregion

        #region 仮訂正

        #region BCDateZan
        /// <summary>
        /// Public creator for BCDateZan. This method forwards the interface and class pair and
        /// returns the result unchanged. Whether each call gives back a fresh object or a shared
        /// one is therefore decided by CreateInstance in DAFactoryBase, not here.
        /// </summary>
        public virtual IBCDateZan CreateBCDateZan()
        {
            // The base qualifier calls the DAFactoryBase implementation of CreateInstance
            // directly. The first type argument fixes the static type the caller sees. The second
            // fixes which class actually performs the work.
            return base.CreateInstance<IBCDateZan, BCDateZan>();
        }
        /// <summary>
        /// Maps the internal interface to the same BCDateZan class as the public creator above.
        /// Code in this assembly therefore reaches additional members on one shared implementation,
        /// not on a separate one. Because the method is internal, other assemblies cannot see it at
        /// all.
        /// </summary>
        internal virtual IBCDateZanInternal CreateBCDateZanInternal()
        {
            return base.CreateInstance<IBCDateZanInternal, BCDateZan>();
        }
        #endregion

        #region BCDateZanFCInfo
        /// <summary>
        /// BCDateZanFCInfo follows the same split as BCDateZan. The public creator here serves any
        /// caller, and the internal creator below serves this assembly only. Both resolve to the
        /// BCDateZanFCInfo class.
        /// </summary>
        public virtual IBCDateZanFCInfo CreateBCDateZanFCInfo()
        {
            return base.CreateInstance<IBCDateZanFCInfo, BCDateZanFCInfo>();
        }
        internal virtual IBCDateZanFCInfoInternal CreateBCDateZanFCInfoInternal()
        {
            // Renaming or replacing the implementing class means changing both this line and the
            // public creator above together. If only one is changed, internal callers and external
            // callers end up working against different classes.
            return base.CreateInstance<IBCDateZanFCInfoInternal, BCDateZanFCInfo>();
        }
        #endregion

        #endregion

        #region 振替伝票用

        #region BCJournal
        /// <summary>
        /// Worked path: CreateBCJournal() passes IBCJournal and BCJournal to CreateInstance and
        /// returns the result typed as IBCJournal. A caller can then use only the members that
        /// interface declares, unless it casts.
        /// </summary>
        public virtual IBCJournal CreateBCJournal()
        {
            return base.CreateInstance<IBCJournal, BCJournal>();
        }
        /// <summary>
        /// Code inside this assembly that needs the wider IBCJournalInternal contract calls this
        /// method instead of the public one. The object still comes from the same BCJournal class.
        /// </summary>
        internal virtual IBCJournalInternal CreateBCJournalInternal()
        {
            return base.CreateInstance<IBCJournalInternal, BCJournal>();
        }
        #endregion

        #region BCJournalNumber
        /// <summary>
        /// BCJournalNumber is paired the same way as BCJournal. Callers outside this assembly
        /// receive only IBCJournalNumber.
        /// </summary>
        public virtual IBCJournalNumber CreateBCJournalNumber()
        {
            return base.CreateInstance<IBCJournalNumber, BCJournalNumber>();
        }
        /// <summary>
        /// The internal view of BCJournalNumber. Keep the class named here identical to the one in
        /// CreateBCJournalNumber.
        /// </summary>
        internal virtual IBCJournalNumberInternal CreateBCJournalNumberInternal()
        {
            return base.CreateInstance<IBCJournalNumberInternal, BCJournalNumber>();
        }
        #endregion

        #region BPJournalProcess
        /// <summary>
        /// BPJournalProcess is offered through its public interface alone. This factory has no
        /// internal creator for it, so code in this assembly obtains it through the same contract
        /// as any other caller.
        /// </summary>
        public virtual IBPJournalProcess CreateBPJournalProcess()
        {
            return base.CreateInstance<IBPJournalProcess, BPJournalProcess>();
        }
        #endregion

        #endregion

        #region 受払明細用

        #region BCTransactionDetailKey
        /// <summary>
        /// ハンドラ類
        /// </summary>
        /// <returns></returns>
        internal virtual IBCTransactionDetailKeyInternal CreateBCTransactionDetailKeyInternal()
        {
            // The class is named relative to the enclosing namespace, so it resolves to
            // TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BCTransactionDetailKey. No
            // public creator exists for it, so other assemblies cannot obtain it from this
            // factory.
            return base.CreateInstance<IBCTransactionDetailKeyInternal, Journal.ReceivedJournal.BCTransactionDetailKey>();
        }
        #endregion
        #region BCReceivedJournalPattern
        /// <summary>
        /// ハンドラ類
        /// </summary>
        /// <returns></returns>
        internal virtual IBCReceivedJournalPatternInternal CreateBCReceivedJournalPatternInternal()
        {
            // Also internal only, so just code compiled into this assembly can ask the factory for
            // BCReceivedJournalPattern. It resolves through the same nested namespace as the entry
            // above.
            return base.CreateInstance<IBCReceivedJournalPatternInternal, Journal.ReceivedJournal.BCReceivedJournalPattern>();
        }
        #endregion
        #region BCReceivedJournalLogInternal
        /// <summary>
        /// ハンドラ類
        /// </summary>
        /// <returns></returns>
        internal virtual IBCReceivedJournalLogInternal CreateBCReceivedJournalLog()
        {
            // Unlike its neighbours, this method's name has no Internal suffix, yet the method is
            // internal and returns IBCReceivedJournalLogInternal. Callers reach it by this exact
            // name, so renaming it means updating its call sites as well.
            return base.CreateInstance<IBCReceivedJournalLogInternal, Journal.ReceivedJournal.BCReceivedJournalLog>();
        }
        #endregion
        #region BCTransactionDetail
        /// <summary>
        /// ハンドラ類
        /// </summary>
        /// <returns></returns>
        internal virtual IBCTransactionDetailInternal CreateBCTransactionDetailInternal()
        {
            // This line spells out the full namespace path, while the entries above use the
            // shorter Journal.ReceivedJournal form. Both forms name the same namespace, so the
            // difference has no effect on which class is built.
            return base.CreateInstance<IBCTransactionDetailInternal, TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BCTransactionDetail>();
        }
        #endregion

        #region BPTransactionDetails
        /// <summary>
        /// 受払明細バッチ
        /// </summary>
        public virtual IBPTransactionDetails CreateBPTransactionDetails()
        {
            // Public, unlike the internal-only creators just above it. Other assemblies can
            // therefore obtain the BPTransactionDetails process, but only as
            // IBPTransactionDetails.
            return base.CreateInstance<IBPTransactionDetails, TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BPTransactionDetails>();
        }
        #endregion
        #region BPJournalPatternSelector
        /// <summary>
        /// 伝票パターン選択（バッチ）
        /// </summary>
        public virtual IBPJournalPatternSelector CreateBPJournalPatternSelector()
        {
            // BPJournalPatternSelector comes from the same nested namespace and is also public. It
            // has no internal counterpart in this factory.
            return base.CreateInstance<IBPJournalPatternSelector, TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BPJournalPatternSelector>();
        }
        #endregion
        #endregion

        #region 事業所データ連携用
        #region BCAccDataArea
        /// <summary>
        /// 事業所データ連携クラス
        /// </summary>
        public virtual IBCAccDataArea CreateBCAccDataArea()
        {
            // BCAccDataArea lives in the factory's own namespace, so the fully qualified name and
            // the bare name resolve to the same class. The result is returned typed as
            // IBCAccDataArea.
            return base.CreateInstance<IBCAccDataArea, TORMETO.Acc.BusinessComponent.BCAccDataArea>();
        }
        #endregion
        #endregion
        #region BCAnnualUpdate
        /// <summary>
        /// BCAnnualUpdate has only a public creator; no internal interface for it is mapped in this
        /// factory.
        /// </summary>
        public virtual IBCAnnualUpdate CreateBCAnnualUpdate()
        {
            return base.CreateInstance<IBCAnnualUpdate, BCAnnualUpdate>();
        }
        #endregion

        #region BCBalanceVerification

        /// <summary>
        /// BCBalanceVerification is likewise public only. An internal view would need its own
        /// creator that maps the internal interface to this class, in the way the paired entries
        /// do.
        /// </summary>
        public virtual IBCBalanceVerification CreateBCBalanceVerification()
        {
            return base.CreateInstance<IBCBalanceVerification, BCBalanceVerification>();
        }

        #endregion

        #region BCCombinationArea

        /// <summary>
        /// BCCombinationArea has the usual pair of creators. Both the public creator and the
        /// internal creator return objects from the BCCombinationArea class.
        /// </summary>
        public virtual IBCCombinationArea CreateBCCombinationArea()
        {
            return base.CreateInstance<IBCCombinationArea, BCCombinationArea>();
        }
        internal virtual IBCCombinationAreaInternal CreateBCCombinationAreaInternal()
        {
            return base.CreateInstance<IBCCombinationAreaInternal, BCCombinationArea>();
        }
        #endregion

        #region BCMaintenance

        /// <summary>
        /// Like every creator here, this method is virtual. A derived factory can therefore return
        /// a different IBCMaintenance implementation without any change to the callers that ask for
        /// it.
        /// </summary>
        public virtual IBCMaintenance CreateBCMaintenance()
        {
            return base.CreateInstance<IBCMaintenance, BCMaintenance>();
        }
        /// <summary>
        /// When overriding, override both creators of a pair. Overriding only one would leave the
        /// public view and the internal view of BCMaintenance resting on different classes.
        /// </summary>
        internal virtual IBCMaintenanceInternal CreateBCMaintenanceInternal()
        {
            return base.CreateInstance<IBCMaintenanceInternal, BCMaintenance>();
        }
        #endregion

        #region BCProgress

        /// <summary>
        /// BCProgress is exposed through both a public interface and an internal interface, and
        /// both are backed by the one BCProgress class.
        /// </summary>
        public virtual IBCProgress CreateBCProgress()
        {
            return base.CreateInstance<IBCProgress, BCProgress>();
        }
        internal virtual IBCProgressInternal CreateBCProgressInternal()
        {
            return base.CreateInstance<IBCProgressInternal, BCProgress>();
        }

        #endregion

        #region マスタ作成/更新用

        #region BCAllocationBasis
        /// <summary>
        /// This factory does no setup or validation of its own. Any configuration of the returned
        /// BCAllocationBasis is left either to CreateInstance or to the caller.
        /// </summary>
        public virtual IBCAllocationBasis CreateBCAllocationBasis()
        {
            return base.CreateInstance<IBCAllocationBasis, BCAllocationBasis>();
        }
        /// <summary>
        /// Internal view of BCAllocationBasis, available only to code within this assembly.
        /// </summary>
        internal virtual IBCAllocationBasisInternal CreateBCAllocationBasisInternal()
        {
            return base.CreateInstance<IBCAllocationBasisInternal, BCAllocationBasis>();
        }
        #endregion

        #region BCAllocationCalculatedItem
        public virtual IBCAllocationCalculatedItem CreateBCAllocationCalculatedItem()
        {
            return base.CreateInstance<IBCAllocationCalculatedItem, BCAllocationCalculatedItem>();
        }
        internal virtual IBCAllocationCalculatedItemInternal CreateBCAllocationCalculatedItemInternal()
        {
            return base.CreateInstance<IBCAllocationCalculatedItemInternal, BCAllocationCalculatedItem>();
        }
        #endregion

        #region BCAllocationPattern
        /// <summary>
        /// BCAllocationPattern follows the same public and internal pairing as the allocation
        /// entries before it.
        /// </summary>
        public virtual IBCAllocationPattern CreateBCAllocationPattern()
        {
            return base.CreateInstance<IBCAllocationPattern, BCAllocationPattern>();
        }
        internal virtual IBCAllocationPatternInternal CreateBCAllocationPatternInternal()
        {
            return base.CreateInstance<IBCAllocationPatternInternal, BCAllocationPattern>();
        }
        #endregion

        #region BCApprovalCaption
        /// <summary>
        /// BCApprovalCaption is exposed only through its public interface.
        /// </summary>
        public virtual IBCApprovalCaption CreateBCApprovalCaption()
        {
            return base.CreateInstance<IBCApprovalCaption, BCApprovalCaption>();
        }
        #endregion

        #region BCAreaUser
        /// <summary>
        /// BCAreaUser has a public creator here and an internal creator below. Both name
        /// BCAreaUser.
        /// </summary>
        public virtual IBCAreaUser CreateBCAreaUser()
        {
            return base.CreateInstance<IBCAreaUser, BCAreaUser>();
        }
        internal virtual IBCAreaUserInternal CreateBCAreaUserInternal()
        {
            return base.CreateInstance<IBCAreaUserInternal, BCAreaUser>();
        }
        #endregion

        #region BCAuto
        /// <summary>
        /// Same pairing for BCAuto. The public result is typed as IBCAuto, and the internal result
        /// as IBCAutoInternal.
        /// </summary>
        public virtual IBCAuto CreateBCAuto()
        {
            return base.CreateInstance<IBCAuto, BCAuto>();
        }
        internal virtual IBCAutoInternal CreateBCAutoInternal()
        {
            return base.CreateInstance<IBCAutoInternal, BCAuto>();
        }
        #endregion

        #region 銀行マスタ

        #region BCBank

        /// <summary>
        /// BCBank's public creator returns IBCBank, and the internal creator below returns
        /// IBCBankInternal. Both objects come from the same BCBank class.
        /// </summary>
        public virtual IBCBank CreateBCBank()
        {
            return base.CreateInstance<IBCBank, BCBank>();
        }

        internal virtual IBCBankInternal CreateBCBankInternal()
        {
            return base.CreateInstance<IBCBankInternal, BCBank>();
        }
        #endregion

        #region 銀行台帳勘定科目紐付け​設定

        /// <summary>
        /// BCBankAccountConnectionKmk is paired in the same way. Outside callers see only
        /// IBCBankAccountConnectionKmk.
        /// </summary>
        public virtual IBCBankAccountConnectionKmk CreateBCBankAccountConnectionKmk()
        {
            return base.CreateInstance<IBCBankAccountConnectionKmk, BCBankAccountConnectionKmk>();
        }

        internal virtual IBCBankAccountConnectionKmkInternal CreateBCBankAccountConnectionKmkInternal()
        {
            return base.CreateInstance<IBCBankAccountConnectionKmkInternal, BCBankAccountConnectionKmk>();
        }

        #endregion

        #region 銀行手数料グループ登録

        /// <summary>
        /// BCBankFeeGroup has a public creator and an internal creator, both backed by one class.
        /// </summary>
        public virtual IBCBankFeeGroup CreateBCBankFeeGroup()
        {
            return base.CreateInstance<IBCBankFeeGroup, BCBankFeeGroup>();
        }

        internal virtual IBCBankFeeGroupInternal CreateBCBankFeeGroupInternal()
        {
            return base.CreateInstance<IBCBankFeeGroupInternal, BCBankFeeGroup>();
        }
        #endregion

        #region 銀行送金

        #region BCBankTransfer

        /// <summary>
        /// BCBankTransfer is paired as well. Its internal creator is visible only inside this
        /// assembly.
        /// </summary>
        public virtual IBCBankTransfer CreateBCBankTransfer()
        {
            return base.CreateInstance<IBCBankTransfer, BCBankTransfer>();
        }
        internal virtual IBCBankTransferInternal CreateBCBankTransferInternal()
        {
            return base.CreateInstance<IBCBankTransferInternal, BCBankTransfer>();
        }

        #endregion

        #endregion

        #endregion

        #region BCBeginningBalance
        /// <summary>
        /// BCBeginningBalance gets the standard pair of creators.
        /// </summary>
        public virtual IBCBeginningBalance CreateBCBeginningBalance()
        {
            return base.CreateInstance<IBCBeginningBalance, BCBeginningBalance>();
        }
        internal virtual IBCBeginningBalanceInternal CreateBCBeginningBalanceInternal()
        {
            return base.CreateInstance<IBCBeginningBalanceInternal, BCBeginningBalance>();
        }
        #endregion

        #region BCBu
        /// <summary>
        /// BCBu has both a public view and an internal view, and both map to BCBu.
        /// </summary>
        public virtual IBCBu CreateBCBu()
        {
            return base.CreateInstance<IBCBu, BCBu>();
        }
        internal virtual IBCBuInternal CreateBCBuInternal()
        {
            return base.CreateInstance<IBCBuInternal, BCBu>();
        }
        #endregion

        #region BCBudget
        /// <summary>
        /// BCBudget is paired in the same way as the other master components.
        /// </summary>
        public virtual IBCBudget CreateBCBudget()
        {
            return base.CreateInstance<IBCBudget, BCBudget>();
        }
        internal virtual IBCBudgetInternal CreateBCBudgetInternal()
        {
            return base.CreateInstance<IBCBudgetInternal, BCBudget>();
        }
        #endregion

        #region BCBudgetClass
        public virtual IBCBudgetClass CreateBCBudgetClass()
        {
            return base.CreateInstance<IBCBudgetClass, BCBudgetClass>();
        }
        internal virtual IBCBudgetClassInternal CreateBCBudgetClassInternal()
        {
            return base.CreateInstance<IBCBudgetClassInternal, BCBudgetClass>();
        }
        #endregion

        #region BCBuGroup
        public virtual IBCBuGroup CreateBCBuGroup()
        {
            return base.CreateInstance<IBCBuGroup, BCBuGroup>();
        }
        internal virtual IBCBuGroupInternal CreateBCBuGroupInternal()
        {
            return base.CreateInstance<IBCBuGroupInternal, BCBuGroup>();
        }
        #endregion

        #region BCBusinessAnalysisExpression
        public virtual IBCBusinessAnalysisExpression CreateBCBusinessAnalysisExpression()
        {
            return base.CreateInstance<IBCBusinessAnalysisExpression, BCBusinessAnalysisExpression>();
        }
        internal virtual IBCBusinessAnalysisExpressionInternal CreateBCBusinessAnalysisExpressionInternal()
        {
            return base.CreateInstance<IBCBusinessAnalysisExpressionInternal, BCBusinessAnalysisExpression>();
        }
        #endregion

        #region BCCashFlowItem
        public virtual IBCCashFlowItem CreateBCCashFlowItem()
        {
            return base.CreateInstance<IBCCashFlowItem, BCCashFlowItem>();
        }
        internal virtual IBCCashFlowItemInternal CreateBCCashFlowItemInternal()
        {
            return base.CreateInstance<IBCCashFlowItemInternal, BCCashFlowItem>();
        }
        #endregion

        #region BCCashFlowPattern
        /// <summary>
        /// BCCashFlowPattern has both creators, mapped to one class.
        /// </summary>
        public virtual IBCCashFlowPattern CreateBCCashFlowPattern()
        {
            return base.CreateInstance<IBCCashFlowPattern, BCCashFlowPattern>();
        }
        internal virtual IBCCashFlowPatternInternal CreateBCCashFlowPatternInternal()
        {
            return base.CreateInstance<IBCCashFlowPatternInternal, BCCashFlowPattern>();
        }
        #endregion

        #region BCCombinationKmkPattern
        public virtual IBCCombinationKmkPattern CreateBCCombinationKmkPattern()
        {
            return base.CreateInstance<IBCCombinationKmkPattern, BCCombinationKmkPattern>();
        }
        internal virtual IBCCombinationKmkPatternInternal CreateBCCombinationKmkPatternInternal()
        {
            return base.CreateInstance<IBCCombinationKmkPatternInternal, BCCombinationKmkPattern>();
        }
        #endregion

        #region BCComp
        /// <summary>
        /// BCComp follows the standard pair.
        /// </summary>
        public virtual IBCComp CreateBCComp()
        {
            return base.CreateInstance<IBCComp, BCComp>();
        }
        internal virtual IBCCompInternal CreateBCCompInternal()
        {
            return base.CreateInstance<IBCCompInternal, BCComp>();
        }
        #endregion

        #region EB連動

        #region 銀行口座

        /// <summary>
        /// BCEBBankSetting has a public creator and an internal creator sharing one class.
        /// </summary>
        public virtual IBCEBBankSetting CreateBCEBBankSetting()
        {
            return base.CreateInstance<IBCEBBankSetting, BCEBBankSetting>();
        }

        internal virtual IBCEBBankSettingInternal CreateBCEBBankSettingInternal()
        {
            return base.CreateInstance<IBCEBBankSettingInternal, BCEBBankSetting>();
        }
        #endregion

        #region 仕訳連携設定

        /// <summary>
        /// BCEBJournalSetting is paired like its neighbour above.
        /// </summary>
        public virtual IBCEBJournalSetting CreateBCEBJournalSetting()
        {
            return base.CreateInstance<IBCEBJournalSetting, BCEBJournalSetting>();
        }

        internal virtual IBCEBJournalSettingInternal CreateBCEBJournalSettingInternal()
        {
            return base.CreateInstance<IBCEBJournalSettingInternal, BCEBJournalSetting>();
        }
        #endregion

        #region EB文書リンク情報

        /// <summary>
        /// BCEDocLink is paired as well. Internal callers receive IBCEDocLinkInternal.
        /// </summary>
        public virtual IBCEDocLink CreateBCEDocLink()
        {
            return base.CreateInstance<IBCEDocLink, BCEDocLink>();
        }

        internal virtual IBCEDocLinkInternal CreateBCEDocLinkInternal()
        {
            return base.CreateInstance<IBCEDocLinkInternal, BCEDocLink>();
        }
        #endregion

        #endregion

        #region BCExchangePattern
        /// <summary>
        /// BCExchangePattern has the standard pair of creators.
        /// </summary>
        public virtual IBCExchangePattern CreateBCExchangePattern()
        {
            return base.CreateInstance<IBCExchangePattern, BCExchangePattern>();
        }
        internal virtual IBCExchangePatternInternal CreateBCExchangePatternInternal()
        {
            return base.CreateInstance<IBCExchangePatternInternal, BCExchangePattern>();
        }
        #endregion

        #region BCExchangeRate
        public virtual IBCExchangeRate CreateBCExchangeRate()
        {
            return base.CreateInstance<IBCExchangeRate, BCExchangeRate>();
        }
        internal virtual IBCExchangeRateInternal CreateBCExchangeRateInternal()
        {
            return base.CreateInstance<IBCExchangeRateInternal, BCExchangeRate>();
        }
        #endregion

        #region BCFCManageKmkHojo
        public virtual IBCFCManageKmkHojo CreateBCFCManageKmkHojo()
        {
            return base.CreateInstance<IBCFCManageKmkHojo, BCFCManageKmkHojo>();
        }
        internal virtual IBCFCManageKmkHojoInternal CreateBCFCManageKmkHojoInternal()
        {
            return base.CreateInstance<IBCFCManageKmkHojoInternal, BCFCManageKmkHojo>();
        }
        #endregion

        #region BCFeeClass

        /// <summary>
        /// BCFeeClass is exposed only through IBCFeeClass.
        /// </summary>
        public virtual IBCFeeClass CreateBCFeeClass()
        {
            return base.CreateInstance<IBCFeeClass, BCFeeClass>();
        }

        #endregion

        #region BCFileReceivePattern
        /// <summary>
        /// BCFileReceivePattern also has only a public creator.
        /// </summary>
        public virtual IBCFileReceivePattern CreateBCFileReceivePattern()
        {
            return base.CreateInstance<IBCFileReceivePattern, BCFileReceivePattern>();
        }
        #endregion

        #region BCFinancialStatementsPattern
        public virtual IBCFinancialStatementsPattern CreateBCFinancialStatementsPattern()
        {
            return base.CreateInstance<IBCFinancialStatementsPattern, BCFinancialStatementsPattern>();
        }
        internal virtual IBCFinancialStatementsPatternInternal CreateBCFinancialStatementsPatternInternal()
        {
            return base.CreateInstance<IBCFinancialStatementsPatternInternal, BCFinancialStatementsPattern>();
        }
        #endregion

        #region BCFinancialStatementsRetroaction
        public virtual IBCFinancialStatementsRetroaction CreateBCFinancialStatementsRetroaction()
        {
            return base.CreateInstance<IBCFinancialStatementsRetroaction, BCFinancialStatementsRetroaction>();
        }
        internal virtual IBCFinancialStatementsRetroactionInternal CreateBCFinancialStatementsRetroactionInternal()
        {
            return base.CreateInstance<IBCFinancialStatementsRetroactionInternal, BCFinancialStatementsRetroaction>();
        }
        #endregion

        #region BCFinancingItem
        public virtual IBCFinancingItem CreateBCFinancingItem()
        {
            return base.CreateInstance<IBCFinancingItem, BCFinancingItem>();
        }
        internal virtual IBCFinancingItemInternal CreateBCFinancingItemInternal()
        {
            return base.CreateInstance<IBCFinancingItemInternal, BCFinancingItem>();
        }
        #endregion

        #region BCFinancingPattern
        public virtual IBCFinancingPattern CreateBCFinancingPattern()
        {
            return base.CreateInstance<IBCFinancingPattern, BCFinancingPattern>();
        }
        internal virtual IBCFinancingPatternInternal CreateBCFinancingPatternInternal()
        {
            return base.CreateInstance<IBCFinancingPatternInternal, BCFinancingPattern>();
        }
        #endregion

        #region BCForeignCurrency
        public virtual IBCForeignCurrency CreateBCForeignCurrency()
        {
            return base.CreateInstance<IBCForeignCurrency, BCForeignCurrency>();
        }
        internal virtual IBCForeignCurrencyInternal CreateBCForeignCurrencyInternal()
        {
            return base.CreateInstance<IBCForeignCurrencyInternal, BCForeignCurrency>();
        }
        #endregion

        #region BCForeignKmkSetting
        public virtual IBCForeignKmkSetting CreateBCForeignKmkSetting()
        {
            return base.CreateInstance<IBCForeignKmkSetting, BCForeignKmkSetting>();
        }
        internal virtual IBCForeignKmkSettingInternal CreateBCForeignKmkSettingInternal()
        {
            return base.CreateInstance<IBCForeignKmkSettingInternal, BCForeignKmkSetting>();
        }
        #endregion

        #region BCHnReceiveMatching
        /// <summary>
        /// BCHnReceiveMatching is paired, with both creators backed by one class.
        /// </summary>
        public virtual IBCHnReceiveMatching CreateBCHnReceiveMatching()
        {
            return base.CreateInstance<IBCHnReceiveMatching, BCHnReceiveMatching>();
        }
        internal virtual IBCHnReceiveMatchingInternal CreateBCHnReceiveMatchingInternal()
        {
            return base.CreateInstance<IBCHnReceiveMatchingInternal, BCHnReceiveMatching>();
        }
        #endregion

        #region BCHojo
        public virtual IBCHojo CreateBCHojo()
        {
            return base.CreateInstance<IBCHojo, BCHojo>();
        }
        internal virtual IBCHojoInternal CreateBCHojoInternal()
        {
            return base.CreateInstance<IBCHojoInternal, BCHojo>();
        }
        #endregion

        #region BCHs
        /// <summary>
        /// BCHs has both a public creator and an internal creator.
        /// </summary>
        public virtual IBCHs CreateBCHs()
        {
            return base.CreateInstance<IBCHs, BCHs>();
        }
        internal virtual IBCHsInternal CreateBCHsInternal()
        {
            return base.CreateInstance<IBCHsInternal, BCHs>();
        }
        #endregion

        #region BCHsJournalHeaderLinkInfo
        public virtual IBCHsJournalHeaderLinkInfo CreateBCHsJournalHeaderLinkInfo()
        {
            return base.CreateInstance<IBCHsJournalHeaderLinkInfo, BCHsJournalHeaderLinkInfo>();
        }
        internal virtual IBCHsJournalHeaderLinkInfoInternal CreateBCHsJournalHeaderLinkInfoInternal()
        {
            return base.CreateInstance<IBCHsJournalHeaderLinkInfoInternal, BCHsJournalHeaderLinkInfo>();
        }
        #endregion

        #region BCJournalErrorMessage

        /// <summary>
        /// BCJournalErrorMessage has a public view and an internal view, and both map to one class.
        /// </summary>
        public virtual IBCJournalErrorMessage CreateBCJournalErrorMessage()
        {
            return base.CreateInstance<IBCJournalErrorMessage, BCJournalErrorMessage>();
        }
        internal virtual IBCJournalErrorMessageInternal CreateBCJournalErrorMessageInternal()
        {
            return base.CreateInstance<IBCJournalErrorMessageInternal, BCJournalErrorMessage>();
        }
        #endregion

        #region BCJournalExtensionItemSetting
        /// <summary>
        /// BCJournalExtensionItemSetting has only a public creator.
        /// </summary>
        public virtual IBCJournalExtensionItemSetting CreateBCJournalExtensionItemSetting()
        {
            return base.CreateInstance<IBCJournalExtensionItemSetting, BCJournalExtensionItemSetting>();
        }
        #endregion

        #region BCJournalPay
        public virtual IBCJournalPay CreateBCJournalPay()
        {
            return base.CreateInstance<IBCJournalPay, BCJournalPay>();
        }
        internal virtual IBCJournalPayInternal CreateBCJournalPayInternal()
        {
            return base.CreateInstance<IBCJournalPayInternal, BCJournalPay>();
        }
        #endregion

        #region 科目グループマスタ
        #region BCKmk
        /// <summary>
        /// BCKmk gets the standard pair of creators.
        /// </summary>
        public virtual IBCKmk CreateBCKmk()
        {
            return base.CreateInstance<IBCKmk, BCKmk>();
        }
        internal virtual IBCKmkInternal CreateBCKmkInternal()
        {
            return base.CreateInstance<IBCKmkInternal, BCKmk>();
        }
        #endregion
        #endregion

        #region BCKmkAttribute
        public virtual IBCKmkAttribute CreateBCKmkAttribute()
        {
            return base.CreateInstance<IBCKmkAttribute, BCKmkAttribute>();
        }
        internal virtual IBCKmkAttributeInternal CreateBCKmkAttributeInternal()
        {
            return base.CreateInstance<IBCKmkAttributeInternal, BCKmkAttribute>();
        }
        #endregion

        #region BCKmkAttributeGroup
        /// <summary>
        /// BCKmkAttributeGroup has only a public creator, unlike BCKmkAttribute just above it.
        /// </summary>
        public virtual IBCKmkAttributeGroup CreateBCKmkAttributeGroup()
        {
            return base.CreateInstance<IBCKmkAttributeGroup, BCKmkAttributeGroup>();
        }
        #endregion

        #region BCLabel
        /// <summary>
        /// BCLabel is public only.
        /// </summary>
        public virtual IBCLabel CreateBCLabel()
        {
            return base.CreateInstance<IBCLabel, BCLabel>();
        }
        #endregion

        #region BCListCondition
        public virtual IBCListCondition CreateBCListCondition()
        {
            return base.CreateInstance<IBCListCondition, BCListCondition>();
        }
        internal virtual IBCListConditionInternal CreateBCListConditionInternal()
        {
            return base.CreateInstance<IBCListConditionInternal, BCListCondition>();
        }
        #endregion

        #region BCManageClassName
        /// <summary>
        /// BCManageClassName is public only.
        /// </summary>
        public virtual IBCManageClassName CreateBCManageClassName()
        {
            return base.CreateInstance<IBCManageClassName, BCManageClassName>();
        }
        #endregion

        #region BCMasterLog
        /// <summary>
        /// BCMasterLog is paired. Internal callers receive IBCMasterLogInternal.
        /// </summary>
        public virtual IBCMasterLog CreateBCMasterLog()
        {
            return base.CreateInstance<IBCMasterLog, BCMasterLog>();
        }
        internal virtual IBCMasterLogInternal CreateBCMasterLogInternal()
        {
            return base.CreateInstance<IBCMasterLogInternal, BCMasterLog>();
        }
        #endregion

        #region BCMcaBusinessAnalysisCalculationItem
        public virtual IBCMcaBusinessAnalysisCalculationItem CreateBCMcaBusinessAnalysisCalculationItem()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisCalculationItem, BCMcaBusinessAnalysisCalculationItem>();
        }
        internal virtual IBCMcaBusinessAnalysisCalculationItemInternal CreateBCMcaBusinessAnalysisCalculationItemInternal()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisCalculationItemInternal, BCMcaBusinessAnalysisCalculationItem>();
        }
        #endregion

        #region BCMcaBusinessAnalysisInputItem
        /// <summary>
        /// BCMcaBusinessAnalysisInputItem, like the layout and total-item entries after it, has
        /// only a public creator.
        /// </summary>
        public virtual IBCMcaBusinessAnalysisInputItem CreateBCMcaBusinessAnalysisInputItem()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisInputItem, BCMcaBusinessAnalysisInputItem>();
        }
        #endregion

        #region BCMcaBusinessAnalysisLayout
        public virtual IBCMcaBusinessAnalysisLayout CreateBCMcaBusinessAnalysisLayout()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisLayout, BCMcaBusinessAnalysisLayout>();
        }
        #endregion

        #region BCMcaBusinessAnalysisTotalItem
        public virtual IBCMcaBusinessAnalysisTotalItem CreateBCMcaBusinessAnalysisTotalItem()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisTotalItem, BCMcaBusinessAnalysisTotalItem>();
        }
        #endregion

        #region BCMcaFinancialDeliverablesSetting
        public virtual IBCMcaFinancialDeliverablesSetting CreateBCMcaFinancialDeliverablesSetting()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverablesSetting, BCMcaFinancialDeliverablesSetting>();
        }
        internal virtual IBCMcaFinancialDeliverablesSettingInternal CreateBCMcaFinancialDeliverablesSettingInternal()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverablesSettingInternal, BCMcaFinancialDeliverablesSetting>();
        }
        #endregion

        #region BCMcaFinancialDeliverablesPattern
        /// <summary>
        /// BCMcaFinancialDeliverablesPattern is paired, with both creators naming one class.
        /// </summary>
        public virtual IBCMcaFinancialDeliverablesPattern CreateBCMcaFinancialDeliverablesPattern()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverablesPattern, BCMcaFinancialDeliverablesPattern>();
        }
        internal virtual IBCMcaFinancialDeliverablesPatternInternal CreateBCMcaFinancialDeliverablesPatternInternal()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverablesPatternInternal, BCMcaFinancialDeliverablesPattern>();
        }
        #endregion

        #region BCMonthRange
        /// <summary>
        /// BCMonthRange gets the standard pair of creators.
        /// </summary>
        public virtual IBCMonthRange CreateBCMonthRange()
        {
            return base.CreateInstance<IBCMonthRange, BCMonthRange>();
        }
        internal virtual IBCMonthRangeInternal CreateBCMonthRangeInternal()
        {
            return base.CreateInstance<IBCMonthRangeInternal, BCMonthRange>();
        }
        #endregion

        #region BCPastCompTerm
        public virtual IBCPastCompTerm CreateBCPastCompTerm()
        {
            return base.CreateInstance<IBCPastCompTerm, BCPastCompTerm>();
        }
        internal virtual IBCPastCompTermInternal CreateBCPastCompTermInternal()
        {
            return base.CreateInstance<IBCPastCompTermInternal, BCPastCompTerm>();
        }
        #endregion

        #region BCPastZan
        public virtual IBCPastZan CreateBCPastZan()
        {
            return base.CreateInstance<IBCPastZan, BCPastZan>();
        }
        internal virtual IBCPastZanInternal CreateBCPastZanInternal()
        {
            return base.CreateInstance<IBCPastZanInternal, BCPastZan>();
        }
        #endregion

        #region BCRem
        /// <summary>
        /// BCRem has both creators, mapped to one class.
        /// </summary>
        public virtual IBCRem CreateBCRem()
        {
            return base.CreateInstance<IBCRem, BCRem>();
        }
        internal virtual IBCRemInternal CreateBCRemInternal()
        {
            return base.CreateInstance<IBCRemInternal, BCRem>();
        }
        #endregion

        #region BCReserve
        public virtual IBCReserve CreateBCReserve()
        {
            return base.CreateInstance<IBCReserve, BCReserve>();
        }
        internal virtual IBCReserveInternal CreateBCReserveInternal()
        {
            return base.CreateInstance<IBCReserveInternal, BCReserve>();
        }
        #endregion

        #region BCReserveKmkHojo
        public virtual IBCReserveKmkHojo CreateBCReserveKmkHojo()
        {
            return base.CreateInstance<IBCReserveKmkHojo, BCReserveKmkHojo>();
        }
        internal virtual IBCReserveKmkHojoInternal CreateBCReserveKmkHojoInternal()
        {
            return base.CreateInstance<IBCReserveKmkHojoInternal, BCReserveKmkHojo>();
        }
        #endregion

        #region BCTaxClass
        /// <summary>
        /// BCTaxClass is paired. Outside callers see only IBCTaxClass.
        /// </summary>
        public virtual IBCTaxClass CreateBCTaxClass()
        {
            return base.CreateInstance<IBCTaxClass, BCTaxClass>();
        }
        internal virtual IBCTaxClassInternal CreateBCTaxClassInternal()
        {
            return base.CreateInstance<IBCTaxClassInternal, BCTaxClass>();
        }
        #endregion

        #region BCTaxInfo
        public virtual IBCTaxInfo CreateBCTaxInfo()
        {
            return base.CreateInstance<IBCTaxInfo, BCTaxInfo>();
        }
        internal virtual IBCTaxInfoInternal CreateBCTaxInfoInternal()
        {
            return base.CreateInstance<IBCTaxInfoInternal, BCTaxInfo>();
        }
        #endregion

        #region BCTitleSet
        /// <summary>
        /// BCTitleSet is public only.
        /// </summary>
        public virtual IBCTitleSet CreateBCTitleSet()
        {
            return base.CreateInstance<IBCTitleSet, BCTitleSet>();
        }
        #endregion

        #region BCTrialBalancePattern
        public virtual IBCTrialBalancePattern CreateBCTrialBalancePattern()
        {
            return base.CreateInstance<IBCTrialBalancePattern, BCTrialBalancePattern>();
        }
        internal virtual IBCTrialBalancePatternInternal CreateBCTrialBalancePatternInternal()
        {
            return base.CreateInstance<IBCTrialBalancePatternInternal, BCTrialBalancePattern>();
        }
        #endregion

        #region BCTsConnectionItem
        public virtual IBCTsConnectionItem CreateBCTsConnectionItem()
        {
            return base.CreateInstance<IBCTsConnectionItem, BCTsConnectionItem>();
        }
        internal virtual IBCTsConnectionItemInternal CreateBCTsConnectionItemInternal()
        {
            return base.CreateInstance<IBCTsConnectionItemInternal, BCTsConnectionItem>();
        }
        #endregion

        #region BCValuationOut
        /// <summary>
        /// BCValuationOut has a public creator and an internal creator.
        /// </summary>
        public virtual IBCValuationOut CreateBCValuationOut()
        {
            return base.CreateInstance<IBCValuationOut, BCValuationOut>();
        }
        internal virtual IBCValuationOutInternal CreateBCValuationOutInternal()
        {
            return base.CreateInstance<IBCValuationOutInternal, BCValuationOut>();
        }
        #endregion

        #region BPXBankAccount
        /// <summary>
        /// Unlike every other BP-prefixed entry in this factory, BPXBankAccount also has an
        /// internal creator, which maps IBPXBankAccountInternal to the same class.
        /// </summary>
        public virtual IBPXBankAccount CreateBPXBankAccount()
        {
            return base.CreateInstance<IBPXBankAccount, BPXBankAccount>();
        }
        internal virtual IBPXBankAccountInternal CreateBPXBankAccountInternal()
        {
            return base.CreateInstance<IBPXBankAccountInternal, BPXBankAccount>();
        }
        #endregion

        #region BPXComp
        /// <summary>
        /// BPXComp follows the other BP-prefixed entries and has only a public creator.
        /// </summary>
        public virtual IBPXComp CreateBPXComp()
        {
            return base.CreateInstance<IBPXComp, BPXComp>();
        }
        #endregion

        #region インターネット学納金

        #region 外部マスタ関連情報

        /// <summary>
        /// BCExternalMasterRelationalSetting is internal only, so other assemblies cannot obtain it
        /// through this factory.
        /// </summary>
        internal virtual IBCExternalMasterRelationalSettingInternal CreateBCExternalMasterRelationalSettingInternal()
        {
            return base.CreateInstance<IBCExternalMasterRelationalSettingInternal, BCExternalMasterRelationalSetting>();
        }
        #endregion


        #region 銀行口座

        /// <summary>
        /// BCMLBankSetting has a public creator and an internal creator backed by one class.
        /// </summary>
        public virtual IBCMLBankSetting CreateBCMLBankSetting()
        {
            return base.CreateInstance<IBCMLBankSetting, BCMLBankSetting>();
        }

        internal virtual IBCMLBankSettingInternal CreateBCMLBankSettingInternal()
        {
            return base.CreateInstance<IBCMLBankSettingInternal, BCMLBankSetting>();
        }
        #endregion

        #region カード口座

        /// <summary>
        /// BCMLCardSetting is paired like BCMLBankSetting above.
        /// </summary>
        public virtual IBCMLCardSetting CreateBCMLCardSetting()
        {
            return base.CreateInstance<IBCMLCardSetting, BCMLCardSetting>();
        }

        internal virtual IBCMLCardSettingInternal CreateBCMLCardSettingInternal()
        {
            return base.CreateInstance<IBCMLCardSettingInternal, BCMLCardSetting>();
        }
        #endregion

        #region BCMLSource


        /// <summary>
        /// BCMLSource is exposed only through its public interface.
        /// </summary>
        public virtual IBCMLSource CreateBCMLSource()
        {
            return base.CreateInstance<IBCMLSource, BCMLSource>();
        }

        #endregion


        #region バッチ処理

        /// <summary>
        /// BPMLBank has only a public creator.
        /// </summary>
        public virtual IBPMLBank CreateBPMLBank()
        {
            return base.CreateInstance<IBPMLBank, BPMLBank>();
        }

        /// <summary>
        /// BPMLCard likewise has only a public creator.
        /// </summary>
        public virtual IBPMLCard CreateBPMLCard()
        {
            return base.CreateInstance<IBPMLCard, BPMLCard>();
        }
        #endregion

        #endregion

        #endregion

        #region 帳票用

        #region BCABCAnalysis
        /// <summary>
        /// From here on, most creators are public only. A few, including BCBudgetComparisonReport
        /// and BCTrialBalance, also have internal creators.
        /// </summary>
        public virtual IBCABCAnalysis CreateBCABCAnalysis()
        {
            return base.CreateInstance<IBCABCAnalysis, BCABCAnalysis>();
        }
        #endregion

        #region BCAccountAnalysisReport
        public virtual IBCAccountAnalysisReport CreateBCAccountAnalysisReport()
        {
            return base.CreateInstance<IBCAccountAnalysisReport, BCAccountAnalysisReport>();
        }
        #endregion

        #region BCBankTransferRequestForm
        public virtual IBCBankTransferRequestForm CreateBCBankTransferRequestForm()
        {
            return base.CreateInstance<IBCBankTransferRequestForm, BCBankTransferRequestForm>();
        }
        #endregion

        #region BCBillMaturityReport
        public virtual IBCBillMaturityReport CreateBCBillMaturityReport()
        {
            return base.CreateInstance<IBCBillMaturityReport, BCBillMaturityReport>();
        }
        #endregion

        #region BCBreakEvenPoint
        public virtual IBCBreakEvenPoint CreateBCBreakEvenPoint()
        {
            return base.CreateInstance<IBCBreakEvenPoint, BCBreakEvenPoint>();
        }
        #endregion

        #region BCBudgetComparisonReport
        public virtual IBCBudgetComparisonReport CreateBCBudgetComparisonReport()
        {
            return base.CreateInstance<IBCBudgetComparisonReport, BCBudgetComparisonReport>();
        }
        /// <summary>
        /// The internal view of BCBudgetComparisonReport. It shares its class with the public
        /// creator above.
        /// </summary>
        internal virtual IBCBudgetComparisonReportInternal CreateBCBudgetComparisonReportInternal()
        {
            return base.CreateInstance<IBCBudgetComparisonReportInternal, BCBudgetComparisonReport>();
        }
        #endregion

        #region BCBusinessAnalysisReport
        public virtual IBCBusinessAnalysisReport CreateBCBusinessAnalysisReport()
        {
            return base.CreateInstance<IBCBusinessAnalysisReport, BCBusinessAnalysisReport>();
        }
        #endregion

        #region BCBuZanReport
        public virtual IBCBuZanReport CreateBCBuZanReport()
        {
            return base.CreateInstance<IBCBuZanReport, BCBuZanReport>();
        }
        #endregion

        #region BCCashDepositReport
        public virtual IBCCashDepositReport CreateBCCashDepositReport()
        {
            return base.CreateInstance<IBCCashDepositReport, BCCashDepositReport>();
        }
        #endregion

        #region BCCashFlowJournalCheckList
        public virtual IBCCashFlowJournalCheckList CreateBCCashFlowJournalCheckList()
        {
            return base.CreateInstance<IBCCashFlowJournalCheckList, BCCashFlowJournalCheckList>();
        }
        #endregion

        #region BCCashFlowMonthly
        public virtual IBCCashFlowMonthly CreateBCCashFlowMonthly()
        {
            return base.CreateInstance<IBCCashFlowMonthly, BCCashFlowMonthly>();
        }
        #endregion

        #region BCCashFlowStatement
        public virtual IBCCashFlowStatement CreateBCCashFlowStatement()
        {
            return base.CreateInstance<IBCCashFlowStatement, BCCashFlowStatement>();
        }
        #endregion

        #region BCCustomerIncomeAndExpenditureAccounts
        public virtual IBCCustomerIncomeAndExpenditureAccounts CreateBCCustomerIncomeAndExpenditureAccounts()
        {
            return base.CreateInstance<IBCCustomerIncomeAndExpenditureAccounts, BCCustomerIncomeAndExpenditureAccounts>();
        }
        #endregion

        #region BCDailyAccount
        public virtual IBCDailyAccount CreateBCDailyAccount()
        {
            return base.CreateInstance<IBCDailyAccount, BCDailyAccount>();
        }
        #endregion

        #region BCExchangeData
        public virtual IBCExchangeData CreateBCExchangeData()
        {
            return base.CreateInstance<IBCExchangeData, BCExchangeData>();
        }
        #endregion

        #region BCFinancialStatements
        public virtual IBCFinancialStatements CreateBCFinancialStatements()
        {
            return base.CreateInstance<IBCFinancialStatements, BCFinancialStatements>();
        }
        /// <summary>
        /// BCFinancialStatements is one of the entries in this part of the factory that also
        /// exposes an internal interface.
        /// </summary>
        internal virtual IBCFinancialStatementsInternal CreateBCFinancialStatementsInternal()
        {
            return base.CreateInstance<IBCFinancialStatementsInternal, BCFinancialStatements>();
        }
        #endregion

        #region BCFinancingMonthly
        public virtual IBCFinancingMonthly CreateBCFinancingMonthly()
        {
            return base.CreateInstance<IBCFinancingMonthly, BCFinancingMonthly>();
        }
        #endregion

        #region BCForeignCurrencyReport
        public virtual IBCForeignCurrencyReport CreateBCForeignCurrencyReport()
        {
            return base.CreateInstance<IBCForeignCurrencyReport, BCForeignCurrencyReport>();
        }
        #endregion

        #region BCForeignCurrencyReportList
        public virtual IBCForeignCurrencyReportList CreateBCForeignCurrencyReportList()
        {
            return base.CreateInstance<IBCForeignCurrencyReportList, BCForeignCurrencyReportList>();
        }
        #endregion

        #region BCFundsJournalBook
        public virtual IBCFundsJournalBook CreateBCFundsJournalBook()
        {
            return base.CreateInstance<IBCFundsJournalBook, BCFundsJournalBook>();
        }
        #endregion

        #region BCGeneralLedger
        public virtual IBCGeneralLedger CreateBCGeneralLedger()
        {
            return base.CreateInstance<IBCGeneralLedger, BCGeneralLedger>();
        }
        #endregion

        #region BCHojoZanMonthly
        public virtual IBCHojoZanMonthly CreateBCHojoZanMonthly()
        {
            return base.CreateInstance<IBCHojoZanMonthly, BCHojoZanMonthly>();
        }
        #endregion

        #region BCHojoZanReport
        public virtual IBCHojoZanReport CreateBCHojoZanReport()
        {
            return base.CreateInstance<IBCHojoZanReport, BCHojoZanReport>();
        }
        #endregion

        #region BCJournalBook
        public virtual IBCJournalBook CreateBCJournalBook()
        {
            return base.CreateInstance<IBCJournalBook, BCJournalBook>();
        }
        #endregion

        #region BCJournalCheckList
        public virtual IBCJournalCheckList CreateBCJournalCheckList()
        {
            return base.CreateInstance<IBCJournalCheckList, BCJournalCheckList>();
        }
        #endregion

        #region BCJournalNumberCheckList
        public virtual IBCJournalNumberCheckList CreateBCJournalNumberCheckList()
        {
            return base.CreateInstance<IBCJournalNumberCheckList, BCJournalNumberCheckList>();
        }
        #endregion

        #region BCKmkDetailedStatement
        public virtual IBCKmkDetailedStatement CreateBCKmkDetailedStatement()
        {
            return base.CreateInstance<IBCKmkDetailedStatement, BCKmkDetailedStatement>();
        }
        #endregion

        #region BCLinkHoujin
        public virtual IBCLinkHoujin CreateBCLinkHoujin()
        {
            return base.CreateInstance<IBCLinkHoujin, BCLinkHoujin>();
        }
        #endregion

        #region BCMcaAnnexedDetailedStatement
        public virtual IBCMcaAnnexedDetailedStatement CreateBCMcaAnnexedDetailedStatement()
        {
            return base.CreateInstance<IBCMcaAnnexedDetailedStatement, BCMcaAnnexedDetailedStatement>();
        }
        #endregion

        #region BCMcaBusinessAnalysisReport
        public virtual IBCMcaBusinessAnalysisReport CreateBCMcaBusinessAnalysisReport()
        {
            return base.CreateInstance<IBCMcaBusinessAnalysisReport, BCMcaBusinessAnalysisReport>();
        }
        #endregion

        #region BCMcaFinancialDeliverables
        public virtual IBCMcaFinancialDeliverables CreateBCMcaFinancialDeliverables()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverables, BCMcaFinancialDeliverables>();
        }
        /// <summary>
        /// The internal view of BCMcaFinancialDeliverables, mapped to the same class as the public
        /// creator above.
        /// </summary>
        internal virtual IBCMcaFinancialDeliverablesInternal CreateBCMcaFinancialDeliverablesInternal()
        {
            return base.CreateInstance<IBCMcaFinancialDeliverablesInternal, BCMcaFinancialDeliverables>();
        }
        #endregion

        #region BCPrevComparisonMonthly
        public virtual IBCPrevComparisonMonthly CreateBCPrevComparisonMonthly()
        {
            return base.CreateInstance<IBCPrevComparisonMonthly, BCPrevComparisonMonthly>();
        }
        #endregion

        #region BCStampReport
        public virtual IBCStampReport CreateBCStampReport()
        {
            return base.CreateInstance<IBCStampReport, BCStampReport>();
        }
        #endregion

        #region BCTaxClassModify
        public virtual IBCTaxClassModify CreateBCTaxClassModify()
        {
            return base.CreateInstance<IBCTaxClassModify, BCTaxClassModify>();
        }
        #endregion

        #region BCTaxReport
        public virtual IBCTaxReport CreateBCTaxReport()
        {
            return base.CreateInstance<IBCTaxReport, BCTaxReport>();
        }
        #endregion

        #region BCTaxReturnForm
        public virtual IBCTaxReturnForm CreateBCTaxReturnForm()
        {
            return base.CreateInstance<IBCTaxReturnForm, BCTaxReturnForm>();
        }
        #endregion

        #region BCTotalLedger
        public virtual IBCTotalLedger CreateBCTotalLedger()
        {
            return base.CreateInstance<IBCTotalLedger, BCTotalLedger>();
        }
        #endregion

        #region BCTrialBalance
        public virtual IBCTrialBalance CreateBCTrialBalance()
        {
            return base.CreateInstance<IBCTrialBalance, BCTrialBalance>();
        }
        /// <summary>
        /// BCTrialBalance has an internal creator as well, so code in this assembly can reach
        /// IBCTrialBalanceInternal.
        /// </summary>
        internal virtual IBCTrialBalanceInternal CreateBCTrialBalanceInternal()
        {
            return base.CreateInstance<IBCTrialBalanceInternal, BCTrialBalance>();
        }
        #endregion

        #region BCTrialBalanceBuList
        public virtual IBCTrialBalanceBuList CreateBCTrialBalanceBuList()
        {
            return base.CreateInstance<IBCTrialBalanceBuList, BCTrialBalanceBuList>();
        }
        #endregion

        #region BCZanCalc
        public virtual IBCZanCalc CreateBCZanCalc()
        {
            return base.CreateInstance<IBCZanCalc, BCZanCalc>();
        }
        /// <summary>
        /// BCZanCalc is paired. Its internal view is IBCZanCalcInternal, built from the same class.
        /// </summary>
        internal virtual IBCZanCalcInternal CreateBCZanCalcInternal()
        {
            return base.CreateInstance<IBCZanCalcInternal, BCZanCalc>();
        }
        #endregion

        #region 試算表転送用
        #region BPTrialBalanceProcess
        public virtual IBPTrialBalanceProcess CreateBPTrialBalanceProcess()
        {
            // BPTrialBalanceProcess has only a public creator.
            return base.CreateInstance<IBPTrialBalanceProcess, BPTrialBalanceProcess>();
        }
        #endregion
        #endregion

        #region 排他管理用

        #region BCAccExclusiveProcess
        /// <summary>
        /// BCAccExclusiveProcess is exposed only through its public interface.
        /// </summary>
        public virtual IBCAccExclusiveProcess CreateBCAccExclusiveProcess()
        {
            return base.CreateInstance<IBCAccExclusiveProcess, BCAccExclusiveProcess>();
        }

        #endregion

        #region BCAccExclusiveRecord
        /// <summary>
        /// BCAccExclusiveRecord has only a public creator as well, with no internal view in this
        /// factory.
        /// </summary>
        public virtual IBCAccExclusiveRecord CreateBCAccExclusiveRecord()
        {
            return base.CreateInstance<IBCAccExclusiveRecord, BCAccExclusiveRecord>();
        }

        #endregion
        #endregion

        #endregion
    }
    #endregion
}
