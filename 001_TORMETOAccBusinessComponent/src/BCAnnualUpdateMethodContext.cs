/*
 * Rolls accounting data from an origin data area into an update area whose term starts the day
 * after the origin's term ends, either creating that area or checking and reusing an existing one.
 * InitializeTransferDetailList fills four ordered lists of ITransferDetail: masters, aggregation
 * items, statement patterns and balances. OutputTempFiles has each detail write a temporary file,
 * and TransferData switches to the update area for each detail's Update. Every step adds to a
 * shared finished-operation counter and calls UpdateProgress, which saves progress and turns a
 * cancellation into a false return that each caller passes straight up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Per-run context holding the detail lists, the update-area master collections and the
    /// progress counters, with the origin and update area handles reached through the base class.
    /// Public steps return false after recording an error or a cancellation, so a caller can stop
    /// at the first false.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class BCAnnualUpdateMethodContext : BCTransferMethodContextBase
    {
        /// <summary>
        /// Cached total for OperationCount; zero means it has not been computed yet.
        /// </summary>
        private int m_OperationCount;

        public BCAnnualUpdateMethodContext()
        {
            InitializeMember();
        }

        /// <summary>
        /// When a cancel is seen, UpdateProgress casts BusinessResult to
        /// BusinessEntityWithCancelStateResult&lt;BECommonDataArea&gt;, so the result passed here
        /// must be of that type for cancellation to be reported.
        /// </summary>
        public BCAnnualUpdateMethodContext(BusinessResult result) : base(result)
        {
            InitializeMember();
        }

        /// <summary>
        /// Gives every list and the tax class dictionary an empty instance, so the Set methods can
        /// append without null checks and OperationCount counts zero for any list left empty. Both
        /// constructors call it.
        /// </summary>
        private void InitializeMember()
        {
            MasterTransferDetailList = new List<ITransferDetail>();
            CalcItemTransferDetailList = new List<ITransferDetail>();
            FinancialStatementsTransferDetailList = new List<ITransferDetail>();
            ZanTransferDetailList = new List<ITransferDetail>();

            // Collections for masters of the update area. Of these, this code reads
            // UpdateAreaAutoList in CreateIdHashSet and fills UpdateTaxClassDictionary in
            // RetrieveTaxClassDictionary.
            UpdateAreaBuGroupList = new List<BEBuGroup>();
            UpdateAreaBuList = new List<BEBu>();
            UpdateAreaCashFlowItemList = new List<BECashFlowItem>();
            UpdateAreaFinancingItemList = new List<BEFinancingItem>();
            UpdateAreaHojoList = new List<BEHojo>();
            UpdateAreaKmkList = new List<BEKmk>();
            UpdateAreaTitleSetList = new List<BETitleSet>();
            // Keyed by tax class Id. It starts empty, and RetrieveTaxClassDictionary treats empty
            // as not loaded yet.
            UpdateTaxClassDictionary = new Dictionary<int, BETaxClass>();
            UpdateAreaAllocationCalculatedItemList = new List<BEAllocationCalculatedItem>();
            UpdateAllocationBasisList = new List<BEAllocationBasis>();
            UpdateCombinationKmkPatternList = new List<BECombinationKmkPattern>();
            UpdateAreaHsList = new List<BEHs>();
            UpdateAreaAutoList = new List<BEAuto>();
        }

        /// <summary>
        /// The three name overrides in this class all return the same fixed label.
        /// </summary>
        protected override string WorkFolderName
        {
            get { return "期末更新"; }
        }

        protected override string DataBaseErrorVerb
        {
            get { return "期末更新"; }
        }

        /// <summary>
        /// Set to true only by CreateUpdateDataArea after the new area exists; it stays false when
        /// an existing area is reused or creation fails.
        /// </summary>
        public bool IsCreatedArea
        {
            get;
            set;
        }

        #region プロパティ(IBCMethodContext)

        public override string EntityName
        {
            get { return "期末更新"; }
        }

        #endregion プロパティ(IBCMethodContext)

        /// <summary>
        /// Typed view of the base condition. The getter uses as, so it yields null when the base
        /// holds a condition of another type, and methods such as SetCalcItemTransferDetailList
        /// read its members without a null check.
        /// </summary>
        public BEAnnualUpdateCondition Condition
        {
            get { return base.Condition as BEAnnualUpdateCondition; }
            set { base.Condition = value; }
        }

        /// <summary>
        /// Null until the first UpdateProgress call creates it; after each call it is replaced by
        /// the record returned from the progress component, so its Status reflects what is stored.
        /// </summary>
        public BEProgress Progress
        {
            get;
            set;
        }

        /// <summary>
        /// Details run in list order in both OutputTempFiles and TransferData, so the order of Add
        /// calls in the Set methods is the order in which data is written and transferred.
        /// </summary>
        private List<ITransferDetail> MasterTransferDetailList
        {
            get;
            set;
        }

        private List<ITransferDetail> CalcItemTransferDetailList
        {
            get;
            set;
        }

        private List<ITransferDetail> FinancialStatementsTransferDetailList
        {
            get;
            set;
        }

        private List<ITransferDetail> ZanTransferDetailList
        {
            get;
            set;
        }

        /// <summary>
        /// Builds all four lists first and only then calls Initialize on each detail, list by list.
        /// The Set methods append without clearing, so a second call adds every detail again, and
        /// an OperationCount already cached does not change.
        /// </summary>
        public void InitializeTransferDetailList()
        {
            SetMasterTransferDetailList();
            SetCalcItemTransferDetailList();
            SetFinancialStatementsTransferDetailList();
            SetZanTransferDetailList();

            MasterTransferDetailList.ForEach(target => target.Initialize());
            CalcItemTransferDetailList.ForEach(target => target.Initialize());
            FinancialStatementsTransferDetailList.ForEach(target => target.Initialize());
            ZanTransferDetailList.ForEach(target => target.Initialize());
        }

        /// <summary>
        /// Master details come first in every pass. RetrieveXComp runs before any detail is added,
        /// with its result ignored, because Comp is read here for the Kmk attribute pattern and
        /// again in SetZanTransferDetailList.
        /// </summary>
        private void SetMasterTransferDetailList()
        {
            //注意：ProgressDetailsが全て異なる値で設定されていることを確認してください。

            RetrieveXComp();
            // Details inside the NewDataArea blocks are added only when the update area is created
            // in this run; the others run for both a new and a reused area.
            if (NewDataArea)
            {
                MasterTransferDetailList.Add(new TransferDetailJournalExtensionItemSetting());
                MasterTransferDetailList.Add(new TransferDetailLabel());
                MasterTransferDetailList.Add(new TransferDetailManageClassName());
                MasterTransferDetailList.Add(new TransferDetailApprovalCaption());
                MasterTransferDetailList.Add(new TransferDetailCommonAppProgramLevel());
                MasterTransferDetailList.Add(new TransferDetailCommonAppProgramLevelPerm());
                MasterTransferDetailList.Add(new TransferDetailTaxClass());
            }
            MasterTransferDetailList.Add(new TransferDetailCashFlowItem());
            MasterTransferDetailList.Add(new TransferDetailFinancingItem());
            if (NewDataArea)
            {
                MasterTransferDetailList.Add(new TransferDetailKmkAttributeGroup());
                MasterTransferDetailList.Add(new TransferDetailKmkAttribute());
                MasterTransferDetailList.Add(new TransferDetailHs());
            }
            // The Kmk detail receives the origin company's default attribute pattern when it is
            // constructed.
            MasterTransferDetailList.Add(new TransferDetailKmkAnnualUpdate(Comp.DefaultKmkAttributePattern));
            MasterTransferDetailList.Add(new TransferDetailHojo());
            MasterTransferDetailList.Add(new TransferDetailBuAnnualUpdate());
            MasterTransferDetailList.Add(new TransferDetailBuGroup());
            MasterTransferDetailList.Add(new TransferDetailAreaUserAnnualUpdate());
            MasterTransferDetailList.Add(new TransferDetailRem());
            MasterTransferDetailList.Add(new TransferDetailAuto());
            MasterTransferDetailList.Add(new TransferDetailReserve());
            MasterTransferDetailList.Add(new TransferDetailAllocationCalculatedItem());
            MasterTransferDetailList.Add(new TransferDetailAllocationBasis());
            MasterTransferDetailList.Add(new TransferDetailAllocationPattern());
            MasterTransferDetailList.Add(new TransferDetailJournalErrorMessage());
            MasterTransferDetailList.Add(new TransferDetailTsConnectionItem());
            if (NewDataArea)
            {
                MasterTransferDetailList.Add(new TransferDetailBudgetClass());
                MasterTransferDetailList.Add(new TransferDetailBudget());
                MasterTransferDetailList.Add(new TransferDetailFileReceivePattern());
                MasterTransferDetailList.Add(new TransferDetailBank());
                MasterTransferDetailList.Add(new TransferDetailBankAccountConnectionKmk());
                MasterTransferDetailList.Add(new TransferDetailBankTransfer());
                MasterTransferDetailList.Add(new TransferDetailBankFeeGroup());
                MasterTransferDetailList.Add(new TransferDetailJournalPay());
                MasterTransferDetailList.Add(new TransferDetailFeeClass());
                MasterTransferDetailList.Add(new TransferDetailEBBankSetting());
                MasterTransferDetailList.Add(new TransferDetailEBJournalSetting());
            }
            // Foreign currency settings and the combination Kmk pattern are added for both new and
            // existing areas.
            MasterTransferDetailList.Add(new TransferDetailForeignCurrencyAnnualUpdate());
            MasterTransferDetailList.Add(new TransferDetailExchangeRate());
            MasterTransferDetailList.Add(new TransferDetailExchangePattern());
            MasterTransferDetailList.Add(new TransferDetailForeignKmkSetting());
            
            MasterTransferDetailList.Add(new TransferDetailCombinationKmkPattern());
            
            if (NewDataArea)
            {
                MasterTransferDetailList.Add(new TransferDetailHnReceiveMatching());
                MasterTransferDetailList.Add(new TransferDetailEDocUploadDataArea());
                MasterTransferDetailList.Add(new TransferDetailEDocUploadSetting());
                MasterTransferDetailList.Add(new TransferDetailMLBankSetting());
                MasterTransferDetailList.Add(new TransferDetailMLCardSetting());
                MasterTransferDetailList.Add(new TransferDetailTransactionDetailKey());
                MasterTransferDetailList.Add(new TransferDetailReceivedJournalPattern());
                MasterTransferDetailList.Add(new TransferDetailReceivedJournalLog());
                MasterTransferDetailList.Add(new TransferDetailMasterLog());
                MasterTransferDetailList.Add(new TransferDetailBatchUpdate5PercentTaxClass());
                MasterTransferDetailList.Add(new TransferDetailBatchUpdate8PercentTaxClass());
                MasterTransferDetailList.Add(new TransferDetailSyncLock());
            }
        }

        /// <summary>
        /// For an existing area only the title set and valuation output details can be added, and
        /// only when the condition asks to update financial statements; the other details need a
        /// new area.
        /// </summary>
        private void SetCalcItemTransferDetailList()
        {
            //注意：ProgressDetailsが全て異なる値で設定されていることを確認してください。

            if (NewDataArea)
            {
                CalcItemTransferDetailList.Add(new TransferDetailReserveKmkHojo());
                CalcItemTransferDetailList.Add(new TransferDetailListCondition());
                CalcItemTransferDetailList.Add(new TransferDetailTaxInfo());
            }
            if (NewDataArea || Condition.UpdateFinancialStatements)
            {
                CalcItemTransferDetailList.Add(new TransferDetailTitleSet());
                CalcItemTransferDetailList.Add(new TransferDetailValuationOut());
            }
            if (NewDataArea)
            {
                CalcItemTransferDetailList.Add(new TransferDetailTrialBalancePattern());
                CalcItemTransferDetailList.Add(new TransferDetailFinancingPattern());
                // The detail chosen depends on the application type; an unsupported type throws
                // from CreateTransferDetailBusinessAnalysis while this list is being built.
                CalcItemTransferDetailList.Add(CreateTransferDetailBusinessAnalysis());
            }
        }

        /// <summary>
        /// Stays empty for an existing area unless Condition.UpdateFinancialStatements is set;
        /// OutputTempFilesCore and TransferDataCore skip an empty list without any progress update.
        /// </summary>
        private void SetFinancialStatementsTransferDetailList()
        {
            //注意：ProgressDetailsが全て異なる値で設定されていることを確認してください。

            if (NewDataArea || Condition.UpdateFinancialStatements)
            {
                // The statements pattern goes before the cash flow pattern, with the deliverables
                // pattern between them when it is added.
                FinancialStatementsTransferDetailList.Add(new TransferDetailFinancialStatementsPattern());
                // The financial deliverables pattern exists only in the Tormeto application type.
                if (TORMETO.Acc.BusinessEntity.ApplicationInfo.Type == ApplicationType.Tormeto)
                {
                    FinancialStatementsTransferDetailList.Add(new TransferDetailMcaFinancialDeliverablesPattern());
                }
                FinancialStatementsTransferDetailList.Add(new TransferDetailCashFlowPattern());
            }
        }

        /// <summary>
        /// The past term detail is always first and the Hs update always last; the three balance
        /// carry-over details sit between them when allowed.
        /// </summary>
        private void SetZanTransferDetailList()
        {
            //注意：ProgressDetailsが全て異なる値で設定されていることを確認してください。

            ZanTransferDetailList.Add(new TransferDetailPastCompTerm());
            // The carry-over details are skipped only when both hold: the combination mode is
            // Occurred and the DedicatedArea flag is set in the area description. For example,
            // Occurred with a description lacking that flag still carries balances.
            if (Comp.CombinationMode != CombinationMode.Occurred
             || ((Comp.DataAreaDescription & DataAreaDescription.DedicatedArea) == 0))
            {
                //NotOccurred又は専用領域以外の場合は、過年度の残高を繰越んでもいい
                ZanTransferDetailList.Add(new TransferDetailPastZan());
                // Both beginning balance details receive true when the tax account mode is Include
                // and false for Exclude or any other mode.
                ZanTransferDetailList.Add(new TransferDetailBeginningBalance(Comp, (Condition.TaxAccountMode == TaxAccountMode.Include)));
                ZanTransferDetailList.Add(new TransferDetailBeginningBalanceFC(Comp, (Condition.TaxAccountMode == TaxAccountMode.Include)));
            }
            ZanTransferDetailList.Add(new TransferDetailUpdateHs());
        }

        /// <summary>
        /// Only the Aca and Tormeto application types have a business analysis detail. Any other
        /// type throws.
        /// </summary>
        private ITransferDetail CreateTransferDetailBusinessAnalysis()
        {
            // Aca and Acc20 both get the update variant; Tormeto gets its own detail.
            switch (TORMETO.Acc.BusinessEntity.ApplicationInfo.Type)
            {
                case ApplicationType.Aca:
                case ApplicationType.Acc20:
                    return new TransferDetailBusinessAnalysisForUpdate();

                case ApplicationType.Tormeto:
                    return new TransferDetailMcaBusinessAnalysis();

                default:
                    // Any other type lands here and aborts the list building with an exception.
                    throw AccExceptionFactory.CreateInvalidEnumException("製品の種類");
            }
        }

        /// <summary>
        /// Denominator for ProgressPercentage: three units per detail plus 13 fixed units. The 3 is
        /// the 1 added per temp file in OutputTempFilesCore plus the 2 per update in
        /// TransferDataCore; the 13 is CheckDataArea's 2, InitializeUpdateDataArea's 8 on either
        /// branch and CopyUserProfiles' 3. With 30, 5, 3 and 4 details: 42 * 3 + 13 = 139.
        /// </summary>
        private int OperationCount
        {
            get
            {
                // The sum is at least 13, so the cache is never zero after the first read and the
                // value is fixed from then on; details added after that read are not counted.
                if (m_OperationCount == 0)
                {
                    m_OperationCount = 
                        (MasterTransferDetailList.Count + CalcItemTransferDetailList.Count + FinancialStatementsTransferDetailList.Count + ZanTransferDetailList.Count) * 3
                        + 13;
                }
                return m_OperationCount;
            }
        }

        /// <summary>
        /// False before any progress record exists; otherwise true only for the Cancel status read
        /// back by the last UpdateProgress save.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                if (Progress == null)
                {
                    return false;
                }
                else
                {
                    return Progress.Status == ProgressStatus.Cancel;
                }
            }
        }

        /// <summary>
        /// Sum of the units reported by the steps so far; only AddFinishedOperationCount changes
        /// it.
        /// </summary>
        private int FinishedOperationCount{get;set;}

        private void AddFinishedOperationCount(int addCount)
        {
            FinishedOperationCount += addCount;
        }

        /// <summary>
        /// Integer division rounds down: 70 finished of 139 gives 7000 / 139 = 50. It can pass 100
        /// if more units are added than were counted, which UpdateProgress caps.
        /// </summary>
        private int ProgressPercentage
        {
            get { return FinishedOperationCount * 100 / OperationCount; }
        }

        /// <summary>
        /// Writes details and percentage to the stored progress record and reports whether the run
        /// may go on. Returns false only when the record read back has the Cancel status, after
        /// setting Cancellation on the business result; every step method checks this and returns
        /// false at once.
        /// </summary>
        public bool UpdateProgress(string details, int percentage)
        {
            if (Progress == null)
            {
                // The first call creates an executing transfer record; later calls reuse the one
                // returned by the previous save.
                Progress = new BEProgress()
                {
                    Status = ProgressStatus.Exec,
                    Type = ProgressType.Transfer,
                };
            }
            Progress.Details = details;

            // Values above 100 are capped at 100; values below zero pass through unchanged.
            if (percentage <= 100)
            {
                Progress.Percentage = percentage;
            }
            else
            {
                Progress.Percentage = 100;
            }
            // The saved record replaces Progress, which is how a Cancel status stored elsewhere
            // becomes visible to IsCancelled just below.
            BusinessEntityResult<BEProgress> result = BCFactory.Instance.CreateBCProgressInternal().Modify_Internal(Progress);
            Progress = result.Target;

            if (IsCancelled)
            {
                ((BusinessEntityWithCancelStateResult<BECommonDataArea>)BusinessResult).Cancellation = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the existing update area by the condition's name and checks it is usable. Returns
        /// true at once when already loaded, including right after CreateUpdateDataArea sets it, so
        /// the checks run only on a first load. OriginDataArea must be loaded before this call for
        /// the version comparison.
        /// </summary>
        public bool RetrieveUpdateDataArea()
        {
            if (UpdateDataArea != null)
            {
                return true;
            }

            UpdateDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(Condition.DataAreaName, null, false);
            if (UpdateDataArea == null)
            {
                //更新先となる会計データ領域が存在しない
                SetConstraintError("017", ErrorMessageConstraint.GetExistsDataAreaMessage1(Condition.DataAreaName));
                return false;
            }
            // Later calls return the cached area before reaching this check, so the Invalid status
            // that CheckDataArea sets after locking does not fail them.
            if (UpdateDataArea.Status != DataAreaStatus.Normal)
            {
                //期末更新対象の会計データ領域が使用不可または試用期間満了
                SetConstraintError("017", ErrorMessageConstraint.GetDataAreaInfoStatus("更新先領域", Condition.DataAreaName));
                return false;
            }

            // Data versions are compared under the run's collation type, so strings equal under
            // that collation pass.
            if (!StringTool.Equals(UpdateDataArea.DataVersion, OriginDataArea.DataVersion, CollationType))
            {
                //更新先の会計データ領域のデータバージョンが異なる
                SetConstraintError("022", ErrorMessageConstraint.GetOldDataVersion("更新先領域"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the next-term area from the origin area's company fields under a system session
        /// that is closed even when creation throws. On success the generated name replaces
        /// Condition.DataAreaName, UpdateDataArea holds the new area and IsCreatedArea becomes
        /// true.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private bool CreateUpdateDataArea()
        {
            RetrieveOriginDataArea();

            BECommonDataAreaSetup areaSetup = new BECommonDataAreaSetup();
            areaSetup.DataArea.Name = Condition.DataAreaName;
            areaSetup.DataArea.DataVersion = OriginDataArea.DataVersion;
            areaSetup.DataArea.CompanyCode = OriginDataArea.CompanyCode;
            areaSetup.DataArea.CompanyName = OriginDataArea.CompanyName;
            areaSetup.DataArea.CompanyKana = OriginDataArea.CompanyKana;
            // The term number goes up by one and wraps from 999 back to 1, so term 999 is followed
            // by term 1.
            areaSetup.DataArea.CompanyTerm = OriginDataArea.CompanyTerm + 1;
            if (areaSetup.DataArea.CompanyTerm > 999)
            {
                areaSetup.DataArea.CompanyTerm = 1;
            }

            // The new term starts the day after the origin term ends and normally ends one year
            // later less one day.
            IntDate startDate = ((IntDate)OriginDataArea.CompanyTermEnd).AddDays(1);
            IntDate endDate = IntDate.Empty;
            // When the start falls on 29 February of a leap year, the end is taken as
            // start.AddYears(1) with no day subtracted.
            if (IntDate.IsLeapYear(startDate.Year) && startDate.Month == 2 && startDate.Day == 29)
            {
                endDate = startDate.AddYears(1); //うるう年にぶつかるなら年数を足してから -1しない
            }
            else
            {
                endDate = startDate.AddYears(1).AddDays(-1); //うるう年にぶつからないなら -1する
            }
            // If the end year fails EntityValidator.IsSafeYear, the end date is clamped to
            // IntDate.MaxDate.
            if (!EntityValidator.IsSafeYear(endDate.Year))
            {
                endDate = IntDate.MaxDate;
            }

            areaSetup.DataArea.CompanyTermStart = (int)startDate;
            areaSetup.DataArea.CompanyTermEnd = (int)endDate;
            areaSetup.DataArea.CompanyType = OriginDataArea.CompanyType;
            areaSetup.DataArea.CompanyDescription = OriginDataArea.CompanyDescription;
            areaSetup.DataArea.CompanyChainId = OriginDataArea.CompanyChainId;
            areaSetup.SetDefaultCatalogFileNames(TORMETO.Acc.BusinessEntity.ApplicationInfo.AppId);
            areaSetup.InitialDataCatalogFile = string.Empty;

            BPContext.OpenSystemSession();
            try
            {
                BusinessEntityResult<BECommonDataArea> result = BCCommonFactory.Instance.CreateBCCommonDataArea().Create(areaSetup);
                if (result.Status == BusinessStatus.Error)
                {
                    // The three characters from index 8 of the error code become the constraint
                    // code, so the code must be at least 11 characters long; the whole result is
                    // kept as InnerResult. Later error branches follow the same pattern.
                    SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    BusinessResult.InnerResult = result;
                    return false;
                }

                //生成した名前を設定する。
                Condition.DataAreaName = result.Target.Name;
                // Because UpdateDataArea is set here, the RetrieveUpdateDataArea call that follows
                // in InitializeUpdateDataArea returns true without its status and version checks.
                UpdateDataArea = result.Target;
            }
            finally
            {
                BPContext.CloseSession();
            }

            IsCreatedArea = true;

            return true;
        }

        /// <summary>
        /// Locks the origin area, refuses to start while a Bu or Kmk master lock is held, and for
        /// an existing update area checks the user, locks that area and checks the chain. Adds 1
        /// unit after the master-lock check and 1 at the end, the 2 fixed units counted for it in
        /// OperationCount.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public bool CheckDataArea()
        {
            // This first call creates the progress record at 0 percent and can already see a
            // cancellation.
            if (UpdateProgress("ログオン状況を確認中...", 0) == false)
            {
                return false;
            }

            //更新元領域のログオン確認
            RetrieveOriginDataArea();
            //領域ロック
            if (BCCommonFactory.Instance.CreateBCCommonDataArea().Lock(OriginDataArea.Name).Status == BusinessStatus.Error)
            {
                SetConstraintError("307", string.Format("更新元領域 '{0}' は、他のユーザーがログオン中です。" + Environment.NewLine + "しばらく待ってから、もう一度操作してください。", OriginDataArea.Name));
                return false;
            }
            else
            {
                // Marks the in-memory origin area Invalid once its lock succeeds; nothing is saved
                // here.
                OriginDataArea.Status = DataAreaStatus.Invalid;
            }

            // Any Bu or Kmk master lock in the origin area blocks the run; an error from the
            // lookup itself is reported separately.
            BusinessEntityResult<List<BEMasterLock>> lockResult = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(MasterLockItemType.BuOrAcc);
            if (lockResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(lockResult.ErrorCode.Substring(8, 3), lockResult.ErrorMessage);
                BusinessResult.InnerResult = lockResult;
                return false;
            }
            if (lockResult.Target.Count > 0)
            {
                string itemName = string.Empty;
                // Only the first lock is inspected: a non-zero LockBuId picks the Bu label for the
                // message, otherwise the Kmk label.
                if (lockResult.Target[0].LockBuId != 0)
                {
                    itemName = "部門";
                }
                else
                {
                    itemName = "勘定科目";
                }
                //排他エラー(部門orKMK)
                SetConstraintError("011", ErrorMessageConstraint.GetRefMasterLockMessage1(itemName, "期末更新"));
                return false;
            }
            else
            {
                AddFinishedOperationCount(1);
                if (UpdateProgress("ログオン状況を確認中...", ProgressPercentage) == false)
                {
                    return false;
                }
            }

            // A new area needs none of these checks; they apply only when the update area already
            // exists.
            if (NewDataArea == false)
            {
                //更新先にログオンしているかどうか
                if (RetrieveUpdateDataArea() == false)
                {
                    return false;
                }
                // The current user must be an area user of the update area; the returned user also
                // carries that area's master locks, checked further down.
                BusinessEntityResult<BEAreaUser> result = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Condition.DataAreaName);
                if (result.Target == null)
                {
                    SetConstraintError("018", ErrorMessageConstraint.GetOtherDataAreaUserMessage1(Condition.DataAreaName));
                    return false;
                }
                //更新先領域ロック
                if (BCCommonFactory.Instance.CreateBCCommonDataArea().Lock(Condition.DataAreaName).Status == BusinessStatus.Error)
                {
                    SetConstraintError("307", string.Format("更新先領域 '{0}' は、他のユーザーがログオン中です。" + Environment.NewLine + "しばらく待ってから、もう一度操作してください。", Condition.DataAreaName));
                    return false;
                }
                else
                {
                    UpdateDataArea.Status = DataAreaStatus.Invalid; //DataArea.Lockで見ているのと統一させる
                }
                if (CheckDataAreaChain() == false)
                {
                    return false;
                }

                //決算以降使用仕訳の更新先他領域存在チェック
                if (result.Target.MasterLocks.Count > 0)
                {
                    // Master locks this user holds in the update area block the run, labelled
                    // again from the first lock's LockBuId.
                    string itemName = string.Empty;
                    if (result.Target.MasterLocks[0].LockBuId != 0)
                    {
                        itemName = "部門";
                    }
                    else
                    {
                        itemName = "勘定科目";
                    }
                    //期末更新先領域が決算以降で参照権限外の勘定科目or部門を使用している
                    SetConstraintError("316", string.Format("更新先領域 '{0}' で参照権限のない [{1}] が存在するため、期末更新できません。", UpdateDataArea.Name, itemName));
                    return false;
                }
            }
            // Reached for both new and existing areas; this is the second fixed unit.
            AddFinishedOperationCount(1);
            if (UpdateProgress("ログオン状況を確認中...", ProgressPercentage) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新先、更新元データ領域チェック(チェーンを糸切りボタンで切っていないか)
        /// </summary>
        /// <remarks>事前にUpdateDataAreaが取得されていること</remarks>
        public bool CheckDataAreaChain()
        {
            // Data versions are compared here with the string != operator, unlike the collation
            // comparison in RetrieveUpdateDataArea.
            if (OriginDataArea.DataVersion != UpdateDataArea.DataVersion)
            {
                SetConstraintError("520", string.Format("更新元領域 '{0}' と更新先領域 '{1}' のデータバージョンが異なります。", OriginDataArea.Name, UpdateDataArea.Name));
                return false;
            }

            // Both areas must share the same company chain id.
            if (OriginDataArea.CompanyChainId != UpdateDataArea.CompanyChainId)
            {
                SetConstraintError("019", ErrorMessageConstraint.GetCompChainIdMessage1);
                return false;
            }

            // Terms must be contiguous: the update area has to start exactly one day after the
            // origin term ends. A gap or overlap of any length fails with error 016.
            IntDate originEndDate = (IntDate)OriginDataArea.CompanyTermEnd;
            IntDate updateStartDate = (IntDate)UpdateDataArea.CompanyTermStart;

            if (originEndDate.AddDays(1) != updateStartDate)
            {
                SetConstraintError("016", ErrorMessageConstraint.GetNotChainUpdateTargetCompTermMessage3);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks each detail to write its temporary file, adding 1 unit per detail. List.Exists acts
        /// as a loop that stops at the first detail whose output failed or whose progress update
        /// reported a cancel, and the method then returns false.
        /// </summary>
        private bool OutputTempFilesCore(List<ITransferDetail> transferDetailList, string progressDetails)
        {
            // An empty list returns true without touching progress.
            if (transferDetailList.Count == 0)
            {
                return true;
            }

            if (UpdateProgress(progressDetails, ProgressPercentage) == false)
            {
                return false;
            }

            if (transferDetailList.Exists(transferDetail =>
                {
                    // The output result is held so that the unit and progress are still recorded
                    // for a failed detail before the loop stops.
                    bool result = transferDetail.OutputTempFile(this);
                    AddFinishedOperationCount(1);
                    return (UpdateProgress(progressDetails, ProgressPercentage) == false)
                      || (result == false);
                }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the four lists in fixed order, masters, aggregation items, statement patterns,
        /// balances, and stops at the first that returns false. No database switch is made here,
        /// unlike TransferDataCore.
        /// </summary>
        public bool OutputTempFiles()
        {
            bool result = false;
            result = OutputTempFilesCore(MasterTransferDetailList, "更新元領域のマスターデータファイルを作成中...");
            if (result == false)
            {
                return result;
            }
            result = OutputTempFilesCore(CalcItemTransferDetailList, "更新元領域の集計項目ファイルを作成中...");
            if (result == false)
            {
                return result;
            }
            result = OutputTempFilesCore(FinancialStatementsTransferDetailList, "更新元領域の決算書パターンファイルを作成中...");
            if (result == false)
            {
                return result;
            }
            result = OutputTempFilesCore(ZanTransferDetailList, "更新元領域の残高データファイルを作成中...");
            return result;
        }

        /// <summary>
        /// Prepares the update area before transfer: a new area is created, its max ids initialized
        /// and its company record created; an existing area has its company record updated. Either
        /// branch adds 8 units, 2 + 2 + 2 + 2 for a new area and 6 + 2 for an existing one, so the
        /// percentage lines up whichever path runs.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public bool InitializeUpdateDataArea()
        {
            if (NewDataArea)
            {
                if (UpdateProgress("データ領域情報を登録中...", ProgressPercentage) == false)
                {
                    return false;
                }
                //更新先にデータ領域を作成
                if (CreateUpdateDataArea() == false)
                {
                    return false;
                }
                AddFinishedOperationCount(2);
                if (UpdateProgress("データ領域情報を登録中...", ProgressPercentage) == false)
                {
                    return false;
                }
            }
            else
            {
                if (UpdateProgress(TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."), ProgressPercentage) == false)
                {
                    return false;
                }
            }

            //元領域の会社情報
            //マスター情報初期化用に取得しておく
            if (RetrieveXComp() == false)
            {
                return false;
            }

            //更新先領域に接続
            if (RetrieveUpdateDataArea() == false)
            {
                return false;
            }
            // The max id detail writes its file while the origin is current and applies it only
            // after the switch to the update area; it is in none of the detail lists, so the fixed
            // units cover it.
            TransferDetailMaxIdAnnualUpdate tdMaxId = new TransferDetailMaxIdAnnualUpdate();
            if (NewDataArea)
            {
                if (tdMaxId.OutputTempFile(this) == false)
                {
                    return false;
                }
                AddFinishedOperationCount(2);
                if (UpdateProgress("データ領域情報を登録中...", ProgressPercentage) == false)
                {
                    return false;
                }
            }
            // From here on component calls reach the update area; the finally block switches back
            // even when a step returns false or throws.
            ChangeDatabaseToUpdateArea();
            try
            {
                if (NewDataArea)
                {
                    //更新先データ領域MaxId初期化
                    if (tdMaxId.Update(this) == false)
                    {
                        return false;
                    }
                    AddFinishedOperationCount(2);
                    if (UpdateProgress("データ領域情報を登録中...", ProgressPercentage) == false)
                    {
                        return false;
                    }

                    if (UpdateProgress(TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."), ProgressPercentage) == false)
                    {
                        return false;
                    }

                    if (CreateComp() == false)
                    {
                        return false;
                    }
                }
                else
                {
                    // An existing area adds 6 at once, equal to the three 2-unit steps of the
                    // new-area branch.
                    AddFinishedOperationCount(6);
                    if (UpdateProgress("データ領域情報を登録中...", ProgressPercentage) == false)
                    {
                        return false;
                    }
                    if (UpdateProgress(TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."), ProgressPercentage) == false)
                    {
                        return false;
                    }

                    if (UpdateComp() == false)
                    {
                        return false;
                    }
                }
                // The last 2 units. The UpdateProgress result below is not used, so the method
                // returns true even if a cancel is seen here, while UpdateProgress still sets
                // Cancellation.
                AddFinishedOperationCount(2);
                UpdateProgress(TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."), ProgressPercentage);
            }
            finally
            {
                ChangeDatabaseToOriginArea();
            }
            return true;
        }

        /// <summary>
        /// 更新先会社情報を作成します。
        /// </summary>
        /// <remarks>更新先DataAreaで実行すること。</remarks>
        private bool CreateComp()
        {
            // Starts from a copy of the origin company record, then takes the new term's dates and
            // number from UpdateDataArea, which CreateUpdateDataArea filled.
            BEComp comp = Comp.Clone();

            comp.StartDate = (IntDate)UpdateDataArea.CompanyTermStart;
            comp.EndDate = (IntDate)UpdateDataArea.CompanyTermEnd;
            // CompanyTerm is at most 999 after the wrap in CreateUpdateDataArea, so it fits in a
            // short.
            comp.Number = (short)UpdateDataArea.CompanyTerm;
            comp.JournalLockDate = IntDate.Empty;
            comp.JournalLockJournalClass = JournalClass.Other | JournalClass.AdjustOfSettlement | JournalClass.ClosingOfSettlement; //締仕訳を含む
            // The company Guid takes the update area's IntegrationId, and PreviousAreaName links
            // back to the origin.
            comp.Guid = UpdateDataArea.IntegrationId;
            comp.PreviousAreaName = OriginDataArea.Name;
            // OnAnnualUpdate is added to the flags copied from the origin, leaving the others as
            // they were.
            comp.CustomState |= CustomStateFlags.OnAnnualUpdate;
            // Exclude and Include choose the carry-over mode; any other mode keeps the value
            // copied from the origin company.
            switch (Condition.TaxAccountMode)
            {
                case TaxAccountMode.Exclude:
                    comp.CarryingOverMode = CarryingOverMode.TaxExclude; //残高を繰越し
                    break;
                case TaxAccountMode.Include:
                    comp.CarryingOverMode = CarryingOverMode.TaxInclude; //期末自動仕訳と残高を繰越し
                    break;
                default:
                    break;
            }
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCCompInternal().Create_Internal(comp);
            if (compResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(compResult.ErrorCode.Substring(8, 3), compResult.ErrorMessage);
                BusinessResult.InnerResult = compResult;
                return false;
            }
            comp = compResult.Target;

            //更新先領域の期間部門作成
            List<BEMonthRange> monthRangeList = MonthRangeTool.GetInitialMonthRanges(comp.StartDate, comp.EndDate);
            // Month ranges for the new term are built from its start and end dates and saved; an
            // error here is reported after the company record has already been created.
            BusinessEntityResult<List<BEMonthRange>> monthRangeResult 
                = BCFactory.Instance.CreateBCMonthRangeInternal().Modify_Internal(monthRangeList, comp.StartDate, comp.EndDate);
            if (monthRangeResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(monthRangeResult.ErrorCode.Substring(8, 3), monthRangeResult.ErrorMessage);
                BusinessResult.InnerResult = monthRangeResult;
                return false;
            }

            // UpdateDataAreaComp is set only when both saves succeed; RetrieveUpdateDataAreaComp
            // then returns it from cache.
            UpdateDataAreaComp = comp;

            return true;
        }

        /// <summary>
        /// 更新先会社情報を更新します。
        /// </summary>
        /// <remarks>更新先DataAreaで実行すること。</remarks>
        private bool UpdateComp()
        {
            // Reads the company record already in the update area, so only the carry-over mode and
            // previous area name change; dates and term stay as stored.
            BEComp comp = BCFactory.Instance.CreateBCComp().Get(false).Target;
            switch (Condition.TaxAccountMode)
            {
                case TaxAccountMode.Exclude:
                    comp.CarryingOverMode = CarryingOverMode.TaxExclude; //残高を繰越し
                    break;
                case TaxAccountMode.Include:
                    comp.CarryingOverMode = CarryingOverMode.TaxInclude; //期末自動仕訳と残高を繰越し
                    break;
                default:
                    break;
            }
            comp.PreviousAreaName = OriginDataArea.Name;
            // Saved with true as the second argument, while UpdateOriginDataArea passes false for
            // the origin save.
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(comp, true);
            if (compResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(compResult.ErrorCode.Substring(8, 3), compResult.ErrorMessage);
                BusinessResult.InnerResult = compResult;
                return false;
            }
            UpdateDataAreaComp = compResult.Target;
            return true;
        }

        /// <summary>
        /// Stores the condition's tax account mode in the origin company record inside its own
        /// session and transaction, then syncs the company cache. The transaction commits only when
        /// result became true; the early return in the error branch leaves it false, so the finally
        /// block rolls back and closes the session.
        /// </summary>
        public bool UpdateOriginDataArea()
        {
            if (RetrieveXComp() == false)
            {
                return false;
            }
            // A copy is changed so Comp keeps its old values until the saved record replaces
            // XComp.Comp.
            BEComp comp = Comp.Clone();
            comp.TaxAccountMode = Condition.TaxAccountMode;

            BPContext.OpenSession();
            BPContext.BeginTransaction();
            BCComp bcComp = new BCComp();
            bool result = false;
            try
            {
                BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(comp, false);
                if (compResult.Status == BusinessStatus.Error)
                {
                    SetConstraintError(compResult.ErrorCode.Substring(8, 3), compResult.ErrorMessage);
                    BusinessResult.InnerResult = compResult;
                    return false;
                }
                XComp.Comp = compResult.Target;
                result = true;
            }
            finally
            {
                if (result)
                {
                    BPContext.CommitTransaction();
                }
                else
                {
                    BPContext.RollbackTransaction();
                }
                BPContext.CloseSession();
            }
            // Cache sync runs after the session is closed; its failure makes the method return
            // false even though the save was committed.
            BusinessIntResult syncResult = bcComp.SyncCache();
            if (syncResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(syncResult.ErrorCode.Substring(8, 3), syncResult.ErrorMessage);
                BusinessResult.InnerResult = syncResult;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reads the update area's company record once and caches it, so later calls return true
        /// without a read. On an error the constraint error is set and UpdateDataAreaComp stays
        /// null, so the next call reads again.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public bool RetrieveUpdateDataAreaComp()
        {
            //マスター情報初期化用に取得しておく
            if (UpdateDataAreaComp != null)
            {
                return true;
            }
            BPContext.OpenSession();
            ChangeDatabaseToUpdateArea();
            bool result = true;
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCComp().Get(false);
            if (compResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(compResult.ErrorCode.Substring(8, 3), compResult.ErrorMessage);
                BusinessResult.InnerResult = compResult;
                result = false;
            }
            else
            {
                UpdateDataAreaComp = compResult.Target;
            }
            BPContext.CloseSession();
            return result;
        }

        /// <summary>
        /// Transfers each detail into the update area in list order, adding 2 units per detail.
        /// Each detail first reports its own ProgressDetails; the database is switched to the
        /// update area only around Update and back in finally, so a throwing Update still leaves
        /// the origin current.
        /// </summary>
        private bool TransferDataCore(List<ITransferDetail> transferDetailList)
        {
            // An empty list returns true with no progress call, which also keeps Progress.Details
            // below from being read on a pass that never created Progress.
            if (transferDetailList.Count == 0)
            {
                return true;
            }

            // Exists stops at the first detail that is cancelled or whose Update returns false; a
            // detail cancelled before its Update adds no units.
            if (transferDetailList.Exists(transferDetail =>
            {
                if (UpdateProgress(transferDetail.ProgressDetails, ProgressPercentage) == false)
                {
                    return true;
                }

                //更新先に転送
                bool result = false;
                ChangeDatabaseToUpdateArea();
                try
                {
                    result = transferDetail.Update(this);
                }
                finally
                {
                    ChangeDatabaseToOriginArea();
                }
                AddFinishedOperationCount(2);
                return (result == false);
            }))
            {
                return false;
            }

            // A closing update repeats the last details with the new percentage, so the list's
            // final 2-unit step is shown.
            if (UpdateProgress(Progress.Details, ProgressPercentage) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same order and stop-at-first-false rule as OutputTempFiles, so a list is transferred
        /// only after every earlier list succeeded.
        /// </summary>
        public bool TransferData()
        {
            bool result = false;
            result = TransferDataCore(MasterTransferDetailList);
            if (result == false)
            {
                return result;
            }
            result = TransferDataCore(CalcItemTransferDetailList);
            if (result == false)
            {
                return result;
            }
            result = TransferDataCore(FinancialStatementsTransferDetailList);
            if (result == false)
            {
                return result;
            }
            result = TransferDataCore(ZanTransferDetailList);
            return result;
        }

        /// <summary>
        /// 集計条件をコピーします。
        /// </summary>
        /// <param name="allCopy">true;全てコピー</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public bool CopyUserProfiles(bool allCopy)
        {
            // With allCopy false, users that already have a profile in the update area are
            // skipped; with true every origin profile is copied. Each profile passes through a
            // temp file where journal number ranges and one consumption entry are removed and
            // favorite ids adjusted. Adds 1 unit after reading and 2 at the end, the 3 fixed units
            // in OperationCount.
            if (UpdateProgress("集計条件を登録中...", ProgressPercentage) == false)
            {
                return false;
            }

            TORMETO.BaseFramework.BusinessComponent.BCCommonUserProfile bcProfile = new TORMETO.BaseFramework.BusinessComponent.BCCommonUserProfile();
            //true:上書き(特に使用するわけではないがNullチェックを回避するため初期化を行っておく)
            Dictionary<string, BECommonUserProfile> updateAreaProfileDic = new Dictionary<string, BECommonUserProfile>(StringTool.CreateEqualityComparer(CollationType));
            // Existing update-area profiles are read only when not copying all, with the database
            // switched to the update area just for this lookup. ToDictionary throws if two
            // profiles share a UserId under the collation comparer.
            if (allCopy == false)
            {
                ChangeDatabaseToUpdateArea();

                var lastUpdateUserProfileResult = bcProfile.Find(
                    new BECommonUserProfileCondition()
                    {
                        DataArea = UpdateDataArea.Name,
                        ProfileKey = "UserProfile"
                    });

                if (lastUpdateUserProfileResult.Status == BusinessStatus.Error)
                {
                    // Substring(8) keeps every character from index 8 onward, not just three as in
                    // the other error branches.
                    SetConstraintError(lastUpdateUserProfileResult.ErrorCode.Substring(8), lastUpdateUserProfileResult.ErrorMessage);
                    BusinessResult.InnerResult = lastUpdateUserProfileResult;
                    return false;
                }

                // 更新先の領域に既に存在すれば取り込まない
                updateAreaProfileDic = lastUpdateUserProfileResult.Target.ToDictionary(target => target.UserId, StringTool.CreateEqualityComparer(CollationType));

                ChangeDatabaseToOriginArea();
            }

            // コピー元の領域から全てのプロファイルを復元
            var findProfileResult = bcProfile.Find(
                new BECommonUserProfileCondition()
                {
                    DataArea = OriginDataArea.Name,
                    ProfileKey = "UserProfile"
                });
            if (findProfileResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(findProfileResult.ErrorCode.Substring(8), findProfileResult.ErrorMessage);
                BusinessResult.InnerResult = findProfileResult;
                return false;
            }

            AddFinishedOperationCount(1);
            if (UpdateProgress("集計条件を登録中...", ProgressPercentage) == false)
            {
                return false;
            }

            // Numbers the temp files UserProfile1, UserProfile2 and so on; skipped users take no
            // number.
            int index = 0;
            // Exists again acts as a loop stopping at the first failure: the predicate returns
            // true on any error and false for a copied or skipped profile.
            if (findProfileResult.Target.Exists(target =>
                {
                    if (allCopy == false)
                    {
                        // The lookup uses the dictionary's collation comparer, so user ids that
                        // differ only in ways the collation ignores count as already present.
                        if (updateAreaProfileDic.ContainsKey(target.UserId))
                        {
                            return false; //更新先の集計条件が存在する。
                        }
                    }
                    string filePath;
                    unchecked
                    {
                        // Files go to the work directory; the unchecked block lets the counter
                        // wrap instead of throwing when overflow checking is on.
                        filePath = Path.Combine(GetWorkDirectory(), string.Format("UserProfile{0}", ++index));
                    }
                    try
                    {
                        target.WriteProfile(filePath);
                    }
                    catch
                    {
                        // プロファイルの一時作成先ファイルでエラー
                        SetConstraintError("312", WriteTempFileMessage);
                        return true;
                    }
                    try
                    {
                        // Any exception while opening or editing the temp file maps to error 313;
                        // a failed save inside is caught first and maps to 312.
                        using (var settings = new BaseFramework.ProfileSettings(filePath))
                        {
                            // Journal number range entries are removed from each listed condition
                            // section, so the copied profile carries no such range.
                            settings.Sections["A310_Condition"].Entries["JournalNumber_From"].Remove();
                            settings.Sections["A310_Condition"].Entries["JournalNumber_To"].Remove();
                            settings.Sections["A320_Condition"].Entries["JournalNumber_From"].Remove();
                            settings.Sections["A320_Condition"].Entries["JournalNumber_To"].Remove();
                            settings.Sections["A820_Condition"].Entries["JournalNumber_From"].Remove();
                            settings.Sections["A820_Condition"].Entries["JournalNumber_To"].Remove();
                            settings.Sections["AG10_Condition"].Entries["JournalNumber_From"].Remove();
                            settings.Sections["AG10_Condition"].Entries["JournalNumber_To"].Remove();
                            settings.Sections["AFC0"].Entries["ConsumptionType"].Remove();
                            // Favorite sections are removed when not copying all, and filtered to
                            // ids present in the update area when copying all.
                            AdjustRefFavorite(settings, !allCopy);
                            try
                            {
                                settings.Save();
                            }
                            catch
                            {
                                // プロファイルの一時作成先ファイルでエラー
                                SetConstraintError("312", WriteTempFileMessage);
                                return true;
                            }
                        }
                    }
                    catch
                    {
                        // プロファイルの一時作成元ファイルでエラー
                        SetConstraintError("313", ReadTempFileMessage);
                        return true;
                    }
                    try
                    {
                        // The edited file is read back into the same profile object, replacing its
                        // content.
                        target.ReadProfile(filePath);
                    }
                    catch
                    {
                        // プロファイルの一時作成元ファイルでエラー
                        SetConstraintError("313", ReadTempFileMessage);
                        return true;
                    }
                    // DataArea is retargeted before Save, so the saved copy belongs to the update
                    // area.
                    target.DataArea = UpdateDataArea.Name;
                    var result = bcProfile.Save(target);
                    if (result.Status == BusinessStatus.Error)
                    {
                        SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                        BusinessResult.InnerResult = result;
                        return true;
                    }

                    return false;
                }))
            {
                return false;
            }

            // Final 2 units; as in InitializeUpdateDataArea, the progress result is not used and
            // true is returned.
            AddFinishedOperationCount(2);
            UpdateProgress("集計条件を登録中...", ProgressPercentage);
            return true;
        }

        /// <summary>
        /// With reUpdate true, every adjusted master type's section is removed; otherwise each
        /// priority entry keeps only ids present in the update area, plus 0. For example, ids 3, 7
        /// and 0 with update-area ids {3} become 3 and 0.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void AdjustRefFavorite(BaseFramework.ProfileSettings settings, bool reUpdate)
        {
            if (reUpdate)
            {
                foreach (string type in RefFavoriteProfile.AdjustedMasterTypeNameCollection)
                {
                    string areaKey = RefFavoriteProfile.CreateSectionKey(type);
                    settings.Sections[areaKey].Remove();
                }
            }
            else
            {
                foreach (string type in RefFavoriteProfile.AdjustedMasterTypeNameCollection)
                {
                    string areaKey = RefFavoriteProfile.CreateSectionKey(type);
                    // Built once per master type and shared by all of its priority entries.
                    var currentIdSet = CreateIdHashSet(type);
                    foreach (string priority in RefFavoriteProfile.PriorityCollection)
                    {
                        var currentIdList = RefFavoriteProfile.SplitIdString(settings.Sections[areaKey].Entries[priority].GetString());
                        List<int> newIdList = new List<int>();
                        foreach (var currentId in currentIdList)
                        {
                            // Id 0 is kept whatever the set holds.
                            if (currentIdSet.Contains(currentId)
                             || currentId == 0)
                            {
                                newIdList.Add(currentId);
                            }
                        }
                        settings.Sections[areaKey].Entries[priority].SetString(RefFavoriteProfile.ConnectIdCollection(newIdList));
                    }
                }
            }
        }

        /// <summary>
        /// Only the Auto master type is handled, using ids from UpdateAreaAutoList; any other name
        /// throws, so every name in AdjustedMasterTypeNameCollection must be handled here before
        /// the filtering path can use it.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private HashSet<int> CreateIdHashSet(string mastertypeName)
        {
            if (mastertypeName == "Auto")
            {
                return new HashSet<int>(UpdateAreaAutoList.ConvertAll(auto => auto.Id));
            }
            else
            {
                throw AccExceptionFactory.CreateArgumentException("mastertypeName");
            }
        }

        /// <summary>
        /// Loads the update area's Hs list with the update database current and switches back in
        /// finally, also when the load returns false.
        /// </summary>
        public bool RetrieveMasterReTransfer()
        {
            ChangeDatabaseToUpdateArea();
            try
            {
                if (RetrieveUpdateAreaHsList() == false)
                {
                    return false;
                }
            }
            finally
            {
                ChangeDatabaseToOriginArea();
            }

            return true;
        }
        /// <summary>
        /// Loads all tax classes once, keyed by Id, from whichever database is current. A non-empty
        /// dictionary counts as loaded; ToDictionary throws on duplicate Ids.
        /// </summary>
        public bool RetrieveTaxClassDictionary()
        {
            if (UpdateTaxClassDictionary != null && UpdateTaxClassDictionary.Count != 0)
            {
                return true;
            }

            BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }
            UpdateTaxClassDictionary = result.Target.ToDictionary(target => target.Id);
            return true;
        }
    }
}
