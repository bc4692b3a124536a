/*
 * Holds the state and steps for calculating the hospital-accounting annexed detailed statement.
 * SyncCacheMasters refreshes the local master caches, ValidateConstraints checks the condition,
 * the report selection and master locks, LoadMasters reads the account list, the attribute groups
 * when needed and the company, and GetZanCalc runs the balance calculation. The pattern header,
 * account lists and company are held on the base context. Each step records any failure on the
 * context through SetAccConstraintError and reports it by returning false or an Error result, so
 * callers stop at the first failure.
 */
#region Using Directives

using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

#endregion

namespace TORMETO.Acc.BusinessComponent.McaAnnexedDetailedStatement {
    /// <summary>
    /// 集計ビジネスコンポーネントで定義した附属明細表（病院会計）計算メソッド用のコンテキスト
    /// </summary>
    internal class BCCalculateOutputHospitalAccountingMethodContext : BCReportMethodContext {

        #region 派生ビジネスエンティティ

        /// <summary>
        /// 条件
        /// </summary>
        public BEAccCondition Condition {
            get {
                // The base class stores the condition untyped. This cast throws
                // InvalidCastException if anything other than a BEAccCondition was assigned there.
                return (BEAccCondition)base.Condition;
            }
            set {
                base.Condition = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        /// <remarks>ビジネスエンティティにアクセスせずにデータアクセスファクトリで作成するため</remarks>
        public override string EntityName {
            get {
                return "附属明細表";
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="beCondition">条件</param>
        public BCCalculateOutputHospitalAccountingMethodContext(BusinessResult result, BEAccCondition beCondition)
            : base(result) {

            // Assigning through the typed setter stores the condition on the base. The method code
            // is fixed for this report, unlike the financial deliverables context, which takes it
            // as a constructor argument.
            this.Condition = beCondition;
            this.MethodCode = "BCMAS080";
        }

        /// <summary>
        /// ローカルマスターのキャッシュを更新します。
        /// </summary>
        /// <returns>
        /// 呼び出し成否
        /// </returns>
        public bool SyncCacheMasters() {
            // Department, department group and account caches are registered on one syncer, so a
            // single SyncCacheLocalMasters call refreshes all three.
            var syncCachers = new BCReportLocalMastersSyncCacher();
            syncCachers.SyncCachers.Add(new BuSyncCacher());
            syncCachers.SyncCachers.Add(new BuGroupSyncCacher());
            syncCachers.SyncCachers.Add(new KmkSyncCacher());

            if (!syncCachers.SyncCacheLocalMasters()) {
                // The syncer's own result carries the failure details. It is copied onto this
                // context so the caller's BusinessResult shows why syncing stopped.
                this.SetAccConstraintError(syncCachers.Result);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 制約の検証
        /// </summary>
        /// <param name="sheetTypeFlags">印刷帳票選択区分</param>
        /// <returns>制約に違反した場合、False</returns>
        public bool ValidateConstraints(MASHaOutputSheetTypeFlags sheetTypeFlags) {

            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda defers Condition.Validate_McaAnnexedDetailedStatementHa until the
            // constraint is checked. That way the not-null constraint listed before it can report
            // a missing condition first.
            constraints.Add(new ExceptionConstraintCondition(() => Condition.Validate_McaAnnexedDetailedStatementHa(false)));
            // The report-selection flags are checked by the nested constraint below, which turns
            // an invalid combination into a warning-level business exception.
            constraints.Add(new ExceptionConstraint帳票の選択の不正な組み合わせ(sheetTypeFlags));
            // The account and PL department masters must not be locked for calculation. The later
            // entries check department and department-group references, management mode and
            // consistency against the condition.
            constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu, ConstraintRefMasterLock.MessageType.Calc));
            constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk, ConstraintBuConsistency.EntityType.Condition));
            constraints.Add(new ConstraintBuGroupEntryNotExists());


            // Only Error fails validation. Warnings and other non-success statuses still
            // return true.
            if (this.CheckConstraints(constraints).Status == BusinessStatus.Error) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 計算に必要な情報を取得及び整形します。
        /// </summary>
        public bool LoadMasters(MASHaOutputSheetTypeFlags sheetTypeFlags) {

            // A single pattern header id selects both the account list and the attribute groups,
            // so both are read for the same layout.
            int headerId = DataPatternTool.GetMcaAnnexedDetailedStatementHospitalAccountingPattern();

            // 科目一覧の取得
            if (!RetrieveKmkList(headerId, true)) {
                return false;
            }
            // Attribute groups are loaded only when the income statement (損益計算書) is among the
            // selected reports. For example, flags without 損益計算書 skip this call and go straight to
            // the company.
            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.損益計算書)) {
                // 科目属性グループ一覧の取得
                if (!RetrieveKmkAttributeGroupList(headerId)) {
                    return false;
                }
            }
            // 会社の取得
            if (!RetrieveComp()) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 残高計算ビジネスコンポーネントの呼び出し
        /// </summary>
        /// <param name="beCondition">集計ビジネスコンディションエンティティ</param>
        /// <param name="comp">会社エンティティ</param>
        /// <param name="kmkList">科目エンティティリスト</param>
        /// <returns>残高計算結果</returns>
        public BusinessEntityResult<List<BEZanCalc>> GetZanCalc(BEAccCondition beCondition, BEComp comp, IList<BEKmk> kmkList) {

            // The balance condition takes its period from the company's StartDate and EndDate, not
            // from dates in the condition entity.
            var c = CreateZanCalcCondition(beCondition, comp);
            var result = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(c, comp);
            if (result.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(result);
                // The result is returned even on Error, with the error also recorded in the
                // context. Callers must check Status before using Target.
                return result;
            }
            // On success the balance rows are joined with the supplied account list before being
            // returned.
            result.Target.Join(kmkList);

            return result;
        }

        /// <summary>
        /// 残高計算ビジネスコンポーネントのビジネスコンディションエンティティ作成
        /// </summary>
        /// <param name="beCondition">ビジネスコンディションエンティティ</param>
        /// <param name="comp">会社</param>
        /// <returns>ビジネスコンディションエンティティ</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BEComp comp) {
            // Balances are calculated per account (科目別), covering journal entries and 時限式諸口.
            // Entries are not ordered by occurrence. The department filter and the tax-inclusive
            // setting come from the caller's condition.
            return new BEZanCalcCondition() {
                CalcWay = CalcWayForZanCalc.科目別,
                CalcTypes = CalcTypeForZanCalcFlags.仕訳Flag | CalcTypeForZanCalcFlags.時限式諸口,
                CalcDateFrom = comp.StartDate,
                CalcDateTo = comp.EndDate,
                IsOccurInOrder = false,
                BuCondition = beCondition.BuCondition,
                IsInTax = beCondition.OtherCondition.IsInTax,
            };
        }

        #endregion

        #region 制約

        /// <summary>
        /// 帳票の選択が不正な組み合わせであれば発生させる例外制約
        /// </summary>
        private class ExceptionConstraint帳票の選択の不正な組み合わせ : IBusinessConstraint {

            /// <summary>
            /// Holds the report-selection flags captured when the constraint list is built in
            /// ValidateConstraints.
            /// </summary>
            private readonly MASHaOutputSheetTypeFlags m_SheetTypeFlags;

            public ExceptionConstraint帳票の選択の不正な組み合わせ(MASHaOutputSheetTypeFlags sheetTypeFlags) {
                m_SheetTypeFlags = sheetTypeFlags;
            }

            public void Check(BCMethodContext methodContext) {
                try {
                    // AccEntityValidator.CheckFlags validates the flags against
                    // MASHaOutputSheetTypeFlags. Any TormetoBEException it throws is converted
                    // below.
                    AccEntityValidator.CheckFlags(
                        this.m_SheetTypeFlags,
                        true,
                        typeof(MASHaOutputSheetTypeFlags),
                        null,
                        this.m_SheetTypeFlags);
                } catch (TormetoBEException) {
                    // The entity-level exception is replaced by a business-component exception
                    // logged as a Warning, with a message saying the report selection is not an
                    // allowed combination.
                    throw new TormetoBCException("帳票の選択は設定可能な組み合わせではありません。", EventLogEntryType.Warning);
                }
            }
        }

        #endregion
    }
}
