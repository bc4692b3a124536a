/*
 * Holds the state and steps for the financial deliverables (決算届) calculation, driven by the
 * report-selection flags fixed at construction. SyncCacheMasters refreshes caches,
 * SatisfiesConstraints validates the condition, the pattern id and the report selection, and
 * LoadMasters reads the company, pattern, accounts, departments, layouts, valuation data and
 * collation. GetAxisResult and CalculateZan each call LoadMasters first, then fill private caches.
 * Each of those cache fields is computed at most once per instance, because every loader returns
 * early when its field is already set. ResultMaterial collects the masters and results for the
 * caller. Which balance lists get computed depends on the company's department management mode and
 * the selected reports.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.McaFinancialDeliverables;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

#endregion

namespace TORMETO.Acc.BusinessComponent.McaFinancialDeliverables {
    /// <summary>
    /// 決算届の集計のビジネスコンポーネントで定義したメソッド用のコンテキスト
    /// </summary>
    /// <remarks>内部利用限定</remarks>
    internal class CalculateOutputMethodContext : BCReportMethodContext {

        /// <summary>
        /// These flags decide which balance calculations CalculateZan runs and which paper types
        /// the pattern header must support.
        /// </summary>
        private readonly OutputSheetTypeFlags m_SheetTypeFlags;

        #region キャッシュデータ

        /// <summary>
        /// Null means not yet loaded. Once set, the field is reused for the life of the context and
        /// later loads skip the query.
        /// </summary>
        private List<BEMcaFinancialDeliverablesLayout> m_FinancialDeliverablesLayoutList;

        /// <summary>
        /// The axis calculation result, filled once by GetAxisResult.
        /// </summary>
        private BIMcaFinancialDeliverablesAxis m_AxisResult;

        /// <summary>
        /// Per-account balances, filled by CalculateKmkZan only when RequiresToCalculateKmk is
        /// true.
        /// </summary>
        private List<BEZanCalc> m_KmkZanCalcList;

        /// <summary>
        /// Per-account, per-department PL balances, filled only when departments are managed and an
        /// operating statement or CVP analysis is selected.
        /// </summary>
        private List<BEZanCalc> m_KmkBuZanCalcList;

        /// <summary>
        /// Balances used for the funds flow statement, filled by CalculateKmkRemZan.
        /// </summary>
        private List<BEZanCalc> m_KmkRemZanCalcList;

        #endregion


        #region 派生ビジネスエンティティ

        /// <summary>
        /// 条件パラメータの派生ビジネスエンティティを取得します。
        /// </summary>
        private BEAccCondition Condition {
            get {
                return (BEAccCondition)base.Condition;
            }
        }

        /// <summary>
        /// Needs Comp, so it can only be read after RetrieveComp has succeeded, or it throws. When
        /// departments are not managed, per-account balances are always needed. Otherwise they are
        /// needed only if the flags include BalanceSheet, FundsFlowStatement,
        /// TotalCostVolumeProfitAnalysis or ConditionSheet.
        /// </summary>
        private bool RequiresToCalculateKmk {
            get {
                if (Comp == null) {
                    throw AccExceptionFactory.CreateInvalidOperationException("Comp");
                }
                if (this.Comp.BuManageMode == BuManageMode.NotManage) {
                    return true;
                } else {
                    return ((this.m_SheetTypeFlags & (OutputSheetTypeFlags.BalanceSheet | OutputSheetTypeFlags.FundsFlowStatement | OutputSheetTypeFlags.TotalCostVolumeProfitAnalysis | OutputSheetTypeFlags.ConditionSheet)) > 0);
                }
            }
        }

        /// <summary>
        /// This is false whenever departments are not managed, so BuList, which LoadMasters then
        /// leaves unloaded, is never used by CalculateKmkBuZan. For example, with departments
        /// managed and only OperatingStatement selected, this is true and RequiresToCalculateKmk is
        /// false.
        /// </summary>
        private bool RequiresToCalculateKmkBu {
            get {
                if (Comp == null) {
                    throw AccExceptionFactory.CreateInvalidOperationException("Comp");
                }
                if (this.Comp.BuManageMode == BuManageMode.NotManage) {
                    return false;
                } else {
                    return ((this.m_SheetTypeFlags & (OutputSheetTypeFlags.OperatingStatement | OutputSheetTypeFlags.CostVolumeProfitAnalysis)) > 0);
                }
            }
        }

        /// <summary>
        /// Depends only on the FundsFlowStatement flag and does not read Comp.
        /// </summary>
        private bool RequiresToCalculateKmkRem {
            get {
                return m_SheetTypeFlags.HasFlag(OutputSheetTypeFlags.FundsFlowStatement);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        /// <remarks>ビジネスエンティティにアクセスせずにデータアクセスファクトリで作成するため</remarks>
        public override string EntityName {
            get { return "決算届"; }
        }

        /// <summary>
        /// 計算コンポーネント計算結果
        /// </summary>
        public ResultMaterial ResultMaterial {
            get {
                // A new object is built on each read. Balance lists that were never calculated
                // become empty lists rather than null, but Header is null if the pattern was not
                // loaded, and AxisResult stays null until GetAxisResult succeeds.
                return new ResultMaterial() {
                    Comp = this.Comp,
                    KmkList = this.KmkList,
                    KmkAttributeGroupList = this.KmkAttributeGroupList,
                    Header = this.FinancialDeliverablesPattern == null ? null : this.FinancialDeliverablesPattern.Header,
                    AxisResult = this.m_AxisResult,
                    KmkZanCalcList = this.m_KmkZanCalcList ?? new List<BEZanCalc>(),
                    KmkBuZanCalcList = this.m_KmkBuZanCalcList ?? new List<BEZanCalc>(),
                    KmkRemZanCalcList = this.m_KmkRemZanCalcList ?? new List<BEZanCalc>(),
                    Collation = this.CollationType,
                };
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="condition">条件</param>
        /// <param name="sheetTypeFlags">印刷帳票選択区分</param>
        /// <param name="methodCode">決算届の帳票用ビジネスコンポーネントのメソッドコード</param>
        public CalculateOutputMethodContext(BusinessResult result, BEAccCondition condition, OutputSheetTypeFlags sheetTypeFlags, string methodCode) : base(result) {

            // A null or empty method code is rejected before anything is stored on the base
            // context.
            if (string.IsNullOrEmpty(methodCode)) {
                throw AccExceptionFactory.CreateArgumentNullException("決算届のメソッドコード");
            }

            // 条件パラメータを設定
            base.Condition = condition;
            base.MethodCode = methodCode;

            m_SheetTypeFlags = sheetTypeFlags;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ローカルマスターのキャッシュを更新します。
        /// </summary>
        /// <returns>
        /// 呼び出し成否
        /// </returns>
        public bool SyncCacheMasters() {
            // The company must be read first because the department cache is added only when the
            // company manages departments.
            if (!RetrieveComp()) {
                return false;
            }
            var syncCachers = new BCReportLocalMastersSyncCacher();
            syncCachers.SyncCachers.Add(new KmkSyncCacher());
            if (Comp.BuManageMode != BuManageMode.NotManage) {
                syncCachers.SyncCachers.Add(new BuSyncCacher());
            }

            if (!syncCachers.SyncCacheLocalMasters()) {

                this.SetAccConstraintError(syncCachers.Result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 例外制約を満たすかを検証します。
        /// </summary>
        /// <returns>
        /// 例外制約を満たすか
        /// </returns>
        /// <exception cref="TormetoBEException">
        /// </exception>
        /// <exception cref="TormetoBCException">
        /// </exception>
        public bool SatisfiesConstraints() {
            // ExceptionConstraint存在しないID loads the financial deliverables pattern as a side effect
            // when its check succeeds. The report-selection constraint relies on that pattern
            // being loadable.
            var constraints = new List<IBusinessConstraint>() {
                new ExceptionConstraintConditionNotNull(), 
                new ExceptionConstraintCondition(() => Condition.Validate_McaFinancialDeliverables(false)), 
                new ExceptionConstraint存在しないID(),
                new ExceptionConstraint帳票の選択の不正な組み合わせ(m_SheetTypeFlags),
                new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc), 
                new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc),
            };
            // Any status other than Completed counts as failure, including warnings.
            return this.CheckConstraints(constraints).Status == BusinessStatus.Completed;
        }

        /// <summary>
        /// マスター類を読み込みます。
        /// </summary>
        /// <returns>
        /// 呼び出し成否
        /// </returns>
        /// <exception cref="ArgumentException">
        /// </exception>
        /// <exception cref="TormetoBEException">
        /// </exception>
        public bool LoadMasters() {
            // Steps run in order and the first false ends the load. The company comes first
            // because the department list depends on its management mode, and the pattern comes
            // next because its header supplies the attribute pattern and the layout id.
            if (!RetrieveComp()) {
                return false;
            }
            if (!RetrieveFinancialDeliverablesPattern()) {
                return false;
            }
            // FinancialDeliverablesPattern is dereferenced here, which depends on the pattern
            // retrieval just above having succeeded.
            if (!RetrieveKmkList(this.FinancialDeliverablesPattern.Header.KmkAttributePattern, true)) {
                return false;
            }
            if (!RetrieveKmkAttributeGroupList(this.FinancialDeliverablesPattern.Header.KmkAttributePattern)) {
                return false;
            }
            // When departments are not managed, BuList is left unloaded.
            if (Comp.BuManageMode != BuManageMode.NotManage) {
                if (!RetrieveBuList()) {
                    return false;
                }
            }
            if (!RetrieveLayoutList(this.FinancialDeliverablesPattern.Header.Id)) {
                return false;
            }
            // Valuation data is read only when the header's DeductsKmk is set. CreateAxisCondition
            // applies the same test and passes null otherwise.
            if (this.FinancialDeliverablesPattern.Header.DeductsKmk) {
                if (!RetrieveValuationOut(BookType.決算届_法人税等の増減)) {
                    return false;
                }
            }
            if (!RetrieveDatabaseCollation()) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 決算届のレイアウト一覧を読み込みます。
        /// </summary>
        /// <returns>読み込めたか否か</returns>
        private bool RetrieveLayoutList(int headerId) {

            // A cached list is returned as is, so a different headerId on a later call has no
            // effect.
            if (m_FinancialDeliverablesLayoutList != null) {
                return true;
            }
            var condition = new BEMcaFinancialDeliverablesLayoutCondition() {
                HeaderId = headerId
            };
            // Layouts are queried by header id only.
            var result = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().FindLayout_Internal(condition);
            // Only Error aborts. Other non-success statuses still store result.Target.
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                return false;
            }
            m_FinancialDeliverablesLayoutList = result.Target;
            return true;
        }

        /// <summary>
        /// 軸演算に必要な情報を数値計算および軸演算を実施し、軸演算結果を取得します。
        /// </summary>
        /// <returns>
        /// 呼び出し成否
        /// </returns>
        public bool GetAxisResult() {

            // The axis is calculated once per context, and later calls return true without
            // recalculating.
            if (m_AxisResult != null) {
                return true;
            }

            // マスター類を共有する他の方法で読み込み済みの場合、LoadMastersの処理は省かれる
            if (!LoadMasters()) {
                return false;
            }

            // The axis condition is built from the masters that LoadMasters just ensured are
            // present.
            var axisCondition = CreateAxisCondition();
            var result = BCFactory.Instance.CreateBCMcaFinancialDeliverablesInternal().GetAxis_Internal(axisCondition);
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                return false;
            }
            m_AxisResult = result;
            return true;
        }

        private BEMcaFinancialDeliverablesAxisCondition CreateAxisCondition() {
            return new BEMcaFinancialDeliverablesAxisCondition() {
                Header = this.FinancialDeliverablesPattern.Header,
                LayoutList = m_FinancialDeliverablesLayoutList,
                NotesList = this.FinancialDeliverablesPattern.NotesList,
                ValuationOut = this.FinancialDeliverablesPattern.Header.DeductsKmk ? this.ValuationOut : null,
                KmkList = this.KmkList,
                KmkAttributeGroupList = this.KmkAttributeGroupList,
                OutputSheet = m_SheetTypeFlags,
                Option = this.GetAxisOptionFlags(),
                Collation = CollationType,
            };
        }

        /// <summary>
        /// Each true setting in OtherCondition adds its bit to None. For example,
        /// OutputsMedicalCorporationBonds and IsEvaluation both true give
        /// OutputsMedicalCorporationBonds | IsEvaluation.
        /// </summary>
        private FinancialDeliverablesAxisOptionFlags GetAxisOptionFlags() {
            var otherCondition = this.Condition.OtherCondition;
            var axisOptionFlags = FinancialDeliverablesAxisOptionFlags.None;
            if (otherCondition.OutputsMedicalCorporationBonds) {
                axisOptionFlags |= FinancialDeliverablesAxisOptionFlags.OutputsMedicalCorporationBonds;
            }
            if (otherCondition.OutputsAlternateFund) {
                axisOptionFlags |= FinancialDeliverablesAxisOptionFlags.OutputsAlternateFund;
            }
            if (otherCondition.IsEvaluation) {
                axisOptionFlags |= FinancialDeliverablesAxisOptionFlags.IsEvaluation;
            }
            return axisOptionFlags;
        }

        /// <summary>
        /// 残高計算をModelから直接行います
        /// </summary>
        /// <returns>計算成否</returns>
        public bool CalculateZan() {

            // Masters must be loaded before the Requires properties are read, because those
            // properties throw if Comp is missing.
            if (!LoadMasters()) {
                return false;
            }

            // Up to three independent calculations run in a fixed order. Each is skipped when not
            // required or already cached, and the first failure stops the rest.
            if (this.RequiresToCalculateKmk) {
                if (!CalculateKmkZan(this.Comp, this.KmkList)) {
                    return false;
                }
            }
            if (this.RequiresToCalculateKmkBu) {
                if (!CalculateKmkBuZan(this.Comp, this.BuList, this.KmkList)) {
                    return false;
                }
            }
            if (this.RequiresToCalculateKmkRem) {
                if (!CalculateKmkRemZan(this.KmkList)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 科目集計の科目残高を計算します
        /// </summary>
        /// <param name="beComp">会社エンティティ</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>計算成否</returns>
        private bool CalculateKmkZan(BEComp beComp, List<BEKmk> kmkList) {

            if (m_KmkZanCalcList != null) {
                return true;
            }

            // Balances per account use the condition's period and journal class range, not the
            // company's fiscal year.
            var c = CreateZanCalcCondition(CalcWayForZanCalc.科目別);
            var result = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(c, beComp);
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                return false;
            }
            result.Target.Join(kmkList);

            m_KmkZanCalcList = result.Target;

            return true;
        }

        /// <summary>
        /// 科目+部門集計の科目残高を計算します
        /// </summary>
        /// <param name="beComp">会社エンティティ</param>
        /// <param name="buList">部門リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>計算成否</returns>
        private bool CalculateKmkBuZan(BEComp beComp, List<BEBu> buList, List<BEKmk> kmkList) {

            if (m_KmkBuZanCalcList != null) {
                return true;
            }

            var c = CreateZanCalcCondition(CalcWayForZanCalc.科目別＿部門別);
            // The account-by-department calculation is limited to PL accounts.
            c.KmkAttributeType = KmkAttributeType.PL;
            var result = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(c, beComp);
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                return false;
            }
            // Rows are joined with both the department and account lists before caching.
            result.Target.Join(buList, kmkList);

            m_KmkBuZanCalcList = result.Target;

            return true;
        }

        /// <summary>
        /// 資金集計に必要な科目残高を計算します
        /// </summary>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>計算成否</returns>
        private bool CalculateKmkRemZan(List<BEKmk> kmkList) {

            if (m_KmkRemZanCalcList != null) {
                return true;
            }

            var c = CreateZanCalcCondition(CalcWayForZanCalc.科目別);
            // This calculation uses CalcSE_Internal with the account list instead of
            // Calculate_Internal with the company.
            var result = BCFactory.Instance.CreateBCZanCalcInternal().CalcSE_Internal(c, kmkList);
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                return false;
            }
            result.Target.Join(kmkList);

            m_KmkRemZanCalcList = result.Target;

            return true;
        }

        /// <summary>
        /// 残高計算ビジネスコンポーネントのビジネスコンディションエンティティ作成
        /// </summary>
        /// <returns>ビジネスコンディションエンティティ</returns>
        private BEZanCalcCondition CreateZanCalcCondition(CalcWayForZanCalc calcWay) {
            // All three balance calculations share this base condition. Only CalcWay varies, and
            // the department variant also sets KmkAttributeType afterwards.
            return new BEZanCalcCondition() {
                DataType = DataTypeForZanCalc.決算集計,
                CalcWay = calcWay,
                IsOccurInOrder = false,
                CalcTypes = CalcTypeForZanCalcFlags.仕訳Flag | CalcTypeForZanCalcFlags.時限式諸口,
                CalcDateFrom = Condition.CalcDateFrom,
                CalcDateTo = Condition.CalcDateTo,
                JournalClassFrom = Condition.JournalClassFrom,
                JournalClassTo = Condition.JournalClassTo,
                IsInTax = Condition.OtherCondition.IsInTax,
                ManageClassTypes = ManageClassTypeFlags.なし,
            };
        }

        #endregion

        #region 例外制約

        /// <summary>
        /// 存在しないIDを指定した場合の例外制約
        /// </summary>
        private class ExceptionConstraint存在しないID : IBusinessConstraint {
            private const String ErrorMessageFormat = "指定した決算届パターンのID '{0}' に対応するレコードは存在しません。";
            /// <summary>
            /// チェックします。
            /// </summary>
            /// <remarks>異常を検出した場合は例外を発生させてください。</remarks>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <exception cref="TormetoBCException">制約に違反した場合。</exception>
            public void Check(BCMethodContext methodContext) {
                // When given any other context type the check passes silently.
                var localMethodContext = methodContext as CalculateOutputMethodContext;
                if (localMethodContext == null) {
                    return;
                }
                // Retrieving the pattern is the existence test. Success leaves it loaded on the
                // context for later steps.
                if (localMethodContext.RetrieveFinancialDeliverablesPattern()) {
                    return;
                }
                // The message names the pattern id taken from the condition.
                throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage("決算届パターン", localMethodContext.Condition.McaFinancialDeliverablesPattern.ToString()));
            }
        }

        /// <summary>
        /// 帳票の選択が不正な組み合わせであれば発生させる例外制約
        /// </summary>
        private class ExceptionConstraint帳票の選択の不正な組み合わせ : IBusinessConstraint {

            private const string ErrorMessage = "帳票の選択は設定可能な組み合わせではありません。";

            private readonly OutputSheetTypeFlags m_SheetTypeFlags;

            public ExceptionConstraint帳票の選択の不正な組み合わせ(OutputSheetTypeFlags sheetTypeFlags) {
                this.m_SheetTypeFlags = sheetTypeFlags;
            }

            public void Check(BCMethodContext methodContext) {

                var context = methodContext as CalculateOutputMethodContext;
                if (context == null) {
                    return;
                }

                try {
                    // Validates the flags against OutputSheetTypeFlags. A validation failure
                    // becomes the business exception below.
                    AccEntityValidator.CheckFlags(
                        this.m_SheetTypeFlags,
                        true,
                        typeof(OutputSheetTypeFlags),
                        null,
                        this.m_SheetTypeFlags);
                } catch (TormetoBEException) {
                    throw new TormetoBCException(ErrorMessage);
                }

                // If the pattern cannot be loaded the paper-type check is skipped. The missing id
                // is reported by ExceptionConstraint存在しないID.
                if (!context.RetrieveFinancialDeliverablesPattern()) {
                    return;
                }

                // Every paper type derived from the selected flags must be a target of the pattern
                // header, and the first unsupported one throws.
                AxisTool.GetPaperTypeList(this.m_SheetTypeFlags).ForEach(paperType => {
                    if (!context.FinancialDeliverablesPattern.Header.IsTarget(paperType)) {
                        throw new TormetoBCException(ErrorMessage);
                    }
                });
            }
        }

        #endregion
    }
}
