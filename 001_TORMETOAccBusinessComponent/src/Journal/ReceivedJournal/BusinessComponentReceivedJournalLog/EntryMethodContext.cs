/*
 * Registers received journal log records, inserting those whose Id is not yet stored and updating
 * the rest, once a chain of constraints has checked them. The base class runs the yielded
 * constraints: the null and spec checks, the lock step, master-lock checks on 勘定科目 and 部門, and
 * then existence checks for each kind of referenced master id. The constraint classes call back
 * into private helpers. These helpers gather distinct non-zero ids from each target's
 * MainElements, MatchElements and FeeElements and compare them with what other business components
 * return. Master locks and 補助科目 records are loaded once per context and kept in fields for the
 * later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalLog {
    // EntryMethodContextの実装を行うクラス
    partial class EntryMethodContext : WriteCollectionMethodContextBase<BEReceivedJournalLog> {

        /// <summary>
        /// Filled on first access through MasterLockCollection and then reused by both the 勘定科目 and
        /// the 部門 lock checks.
        /// </summary>
        private IEnumerable<BEMasterLock> m_MasterLockCollection = null;
        /// <summary>
        /// Filled on first access through HojoCollection and shared by the 補助科目 existence check and
        /// the combination check, so the 補助科目 lookup runs once per context.
        /// </summary>
        private IEnumerable<BEHojoSimple> m_HojoCollection = null;

        public override string EntityName {
            get { return "受入仕訳ログ"; }
        }
        public override string LockName {
            get { return "ReceivedJournalLog"; }
        }

        public EntryMethodContext(string methodCode, IEnumerable<BEReceivedJournalLog> targets)
            : base(methodCode, targets) {

        }

        // この登録処理に対する制約条件を定義する
        // 制約条件の違反が発生した場合にどのように対処するかはスーパークラスに定義されている。
        protected override IEnumerable<IBusinessConstraint> Constraints {
            get {
                yield return new ExceptionConstraintCollectionNotNull<BEReceivedJournalLog>();
                yield return new ExceptionConstraintCollectionSpec<BEReceivedJournalLog>();
                // The constraints are produced lazily in the order written: the lock step comes
                // after the collection checks and before the master-lock and reference checks.
                yield return new ConstraintBeginAllLocks();
                yield return new ConstraintCollectionマスターロック2_勘定科目();
                yield return new ConstraintCollectionマスターロック2_部門();
                yield return new ConstraintCollection参照先1_勘定科目();
                yield return new ConstraintCollection参照先1_補助科目();
                yield return new Constraint参照先1_勘定科目と補助科目の組み合わせ<EntryMethodContext>("受入仕訳ログ");
                yield return new ConstraintCollection参照先1_部門();
                yield return new ConstraintCollection参照先1_税区分();
                yield return new ConstraintCollection参照先1_手数料区分();
            }
        }

        // 業務処理を実行して、登録方法の結果情報を返す
        protected override BusinessEntityResult<List<BEReceivedJournalLog>> ExecuteBusinessMethod() {
            // Reads the already stored records whose Id matches any target Id, so that each target
            // can be routed to either insert or update.
            var sourceRecords = DAFactory.Instance.CreateDAReceivedJournalLog().Select(new BEReceivedJournalLogCondition(Targets.Select(target => target.Id)), true);
            var sourceIds = new HashSet<MLTransactionDetailId>(sourceRecords.Select(source => source.Id));
            // Keys the targets by whether their Id is already stored: false means insert and true
            // means update. Example: for targets A, B and C with only A stored, B and C are
            // inserted and A is updated.
            var detailLookup = Targets.ToLookup(target => sourceIds.Contains(target.Id));
            var insertionTargets = detailLookup[false];
            var updateTargets = detailLookup[true];

            List<BEReceivedJournalLog> insertedCollection;
            List<BEReceivedJournalLog> updatedCollection;
            try {
                // Insert runs before Update, and either call may raise one of the constraint
                // exceptions handled below.
                insertedCollection = DAFactory.Instance.CreateDAReceivedJournalLog().Insert(insertionTargets);
                updatedCollection = DAFactory.Instance.CreateDAReceivedJournalLog().Update(updateTargets);
            } catch (ReferenceConstraintException ex) {
                // Only the foreign key on the transaction detail key becomes a constraint error,
                // with code 007, the same code the reference checks use; any other constraint name
                // is rethrown unchanged.
                switch (ex.Constraint) {
                    case "FK_ReceivedJournalLog_TransactionDetailKeyId":
                        IBusinessConstraintError constraintError = new ConstraintReferenceTo(
                            "007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("受入仕訳ログ", "取引明細キー"));
                        return SetConstraintError(constraintError);
                    default:
                        throw;
                }
            } catch (DuplicateKeyConstraintException ex) {
                // A clash on the unique key over detail type and detail id becomes a code 010
                // error, and any other unique key is rethrown.
                switch (ex.Constraint) {
                    case "UK_ReceivedJournalLog_DetailType_DetailId":
                        IBusinessConstraintError constraintError = new ConstraintUnique(
                            "010", ErrorMessageConstraint.GetUniqueIdMessage2("受入仕訳ログ"));
                        return SetConstraintError(constraintError);
                    default:
                        throw;
                }
            }

            // The result lists the inserted records first and the updated ones after them, so its
            // order can differ from the order of Targets.
            BusinessResult.Target = new List<BEReceivedJournalLog>(insertedCollection);
            BusinessResult.Target.AddRange(updatedCollection);

            return BusinessResult;
        }

        /// <summary>
        /// Calls the base Unlock only when LockResult exists, has no error status, reports a lock
        /// and is not a repeated lock; in every other case it returns without releasing anything.
        /// </summary>
        public override void Unlock() {
            // 登録処理は次の条件を満たさないとロック解除できない。
            // ・LockResultがnullでないこと
            if (LockResult == null || LockResult.Status == BusinessStatus.Error) {
                return;
            }

            // ・IsLockedがTrueであること
            // ・IsRepeatedLockがFalseであること
            if (!LockResult.IsLocked || LockResult.IsRepeatedLock) {
                return;
            }
            base.Unlock();
        }
    }

    // EntryMethodContextの実装を行うクラス
    partial class EntryMethodContext : IKmkHojoCombinationMethodContext {
        /// <summary>
        /// LoadMasterLock runs on the first read, and its result is kept in m_MasterLockCollection
        /// for the life of this context.
        /// </summary>
        IEnumerable<BEMasterLock> MasterLockCollection {
            get { return m_MasterLockCollection ?? (m_MasterLockCollection = LoadMasterLock()); }
        }

        IEnumerable<BEMasterLock> LoadMasterLock() {
            // Without 部門 management only 勘定科目 locks are requested; otherwise locks covering both
            // 勘定科目 and 部門 are requested.
            var lockItemType = (Comp.Comp.BuManageMode == BuManageMode.NotManage)
                ? MasterLockItemType.Kmk
                : MasterLockItemType.KmkBu;

            // The cached locks for the current call context are tried first. In 勘定科目-only mode,
            // entries with LockKmkId 0 are filtered out; otherwise the whole cached list is
            // returned.
            var masterLockCollection = CacheToolFactory.CreateMasterLocksCacheTool().Get(CallContextAccessor.GetBPContext());
            if (masterLockCollection != null) {
                return (lockItemType == MasterLockItemType.Kmk)
                    ? masterLockCollection.FindAll(masterLock => masterLock.LockKmkId != 0)
                    : masterLockCollection;
            }

            // Falls back to the area user component when the cache returns null, and turns an
            // error status into an exception rather than a constraint error.
            var masterLockResult = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(lockItemType);
            if (masterLockResult.Status == BusinessStatus.Error) {
                throw new TormetoBCException("マスターロックの取得に失敗しました。");
            }

            return masterLockResult.Target;
        }

        /// <summary>
        /// True when any lock entry with a non-zero LockKmkId matches a 勘定科目 used by the targets.
        /// Example: if the targets use ids 5 and 8 and the locks hold LockKmkId 0 and 8, the result
        /// is true and constraint 011 fails.
        /// </summary>
        bool HasLockedKmkTarget() {
            var kmkIdSet = new HashSet<int>(TargetsKmkIds);
            return MasterLockCollection.Any(masterLock => masterLock.LockKmkId != 0 && kmkIdSet.Contains(masterLock.LockKmkId));
        }

        bool HasLockedBuTarget() {
            // When 部門 is not managed, 部門 locks are not checked, so this test returns false and its
            // constraint passes.
            if (Comp.Comp.BuManageMode == BuManageMode.NotManage) {
                return false;
            }

            var buIdSet = new HashSet<int>(TargetsBuIds);
            return MasterLockCollection.Any(masterLock => masterLock.LockBuId != 0 && buIdSet.Contains(masterLock.LockBuId));
        }

        /// <summary>
        /// Collects 勘定科目 ids from all three element groups of every target, dropping zero ids and
        /// duplicates. Example: Main 5, Match 0 and Fee 5 give {5}. The query is re-run each time
        /// it is enumerated.
        /// </summary>
        IEnumerable<int> TargetsKmkIds {
            get {
                return Targets
                    .SelectMany(target => new[] { target.MainElements, target.MatchElements, target.FeeElements })
                    .Select(target => target.KmkId)
                    .Where(id => id != 0)
                    .Distinct();
            }
        }

        bool ExistsAllTargetKmk() {
            var kmkIds = TargetsKmkIds;
            if (kmkIds.Count() == 0) {
                // 参照項目がない場合は参照不正が無いので問題ない。
                return true;
            }

            // Counts the 勘定科目 among the ids that belong to the default attribute pattern with
            // UseMode true. Because the ids are distinct, a count below the number of ids means at
            // least one id is missing or excluded by these filters.
            var condition = new BEKmkCondition() {
                Pattern = Comp.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                IdCollection = kmkIds.ToList(),
                IdOperator = WhereQueryOperator.In,
            };

            var result = BCFactory.Instance.CreateBCKmk().GetCount(condition);
            if (result.Status == BusinessStatus.Error) {
                throw new TormetoBCException("勘定科目の件数取得に失敗しました。");
            }

            // Example: ids {5, 8} with a count of 1 return false, which fails constraint 007 for
            // 勘定科目.
            return result.BusinessValue == kmkIds.Count();
        }

        /// <summary>
        /// Applies the same collection rule as TargetsKmkIds, using HojoId.
        /// </summary>
        IEnumerable<int> TargetsHojoIds {
            get {
                return Targets
                    .SelectMany(target => new[] { target.MainElements, target.MatchElements, target.FeeElements })
                    .Select(target => target.HojoId)
                    .Where(id => id != 0)
                    .Distinct();
            }
        }

        IEnumerable<BEHojoSimple> HojoCollection {
            get { return m_HojoCollection ?? (m_HojoCollection = LoadAllTargetHojo()); }
        }

        /// <summary>
        /// Returns an empty sequence without a query when no target names a 補助科目.
        /// ExistsAllTargetHojo then compares 0 with 0 and passes.
        /// </summary>
        IEnumerable<BEHojoSimple> LoadAllTargetHojo() {
            var hojoIds = TargetsHojoIds;
            if (hojoIds.Count() == 0) {
                // 参照項目がない場合は参照不正が無いので問題ない。
                return Enumerable.Empty<BEHojoSimple>();
            }

            var condition = new BEHojoCondition() {
                IdCollection = hojoIds.ToList(),
                IdOperator = WhereQueryOperator.In,
            };

            var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (result.Status == BusinessStatus.Error) {
                throw new TormetoBCException("補助科目の取得に失敗しました。");
            }

            return result.Target;
        }

        /// <summary>
        /// Compares the number of records found with the number of distinct requested ids, so a
        /// missing id shows up as a smaller count.
        /// </summary>
        bool ExistsAllTargetHojo() {
            return HojoCollection.Count() == TargetsHojoIds.Count();
        }

        /// <summary>
        /// Applies the same collection rule as TargetsKmkIds, using BuId.
        /// </summary>
        IEnumerable<int> TargetsBuIds {
            get {
                return Targets
                    .SelectMany(target => new[] { target.MainElements, target.MatchElements, target.FeeElements })
                    .Select(target => target.BuId)
                    .Where(id => id != 0)
                    .Distinct();
            }
        }

        bool ExistsAllTargetBu() {
            var buIds = TargetsBuIds;
            if (buIds.Count() == 0) {
                // 参照項目がない場合は参照不正が無いので問題ない。
                return true;
            }

            var condition = new BEBuCondition() {
                IdCollection = buIds.ToList(),
                IdOperator = WhereQueryOperator.In,
            };

            // Unlike the 勘定科目 count, this count uses no pattern or mode filter, only the id list.
            var result = BCFactory.Instance.CreateBCBu().GetCount(condition);
            if (result.Status == BusinessStatus.Error) {
                throw new TormetoBCException("部門の件数取得に失敗しました。");
            }

            return result.BusinessValue == buIds.Count();
        }

        /// <summary>
        /// Applies the same collection rule as TargetsKmkIds, using TaxClassId.
        /// </summary>
        IEnumerable<int> TargetsTaxClassIds {
            get {
                return Targets
                    .SelectMany(target => new[] { target.MainElements, target.MatchElements, target.FeeElements })
                    .Select(target => target.TaxClassId)
                    .Where(id => id != 0)
                    .Distinct();
            }
        }

        bool ExistsAllTargetTaxClass() {
            var taxClassIds = TargetsTaxClassIds;
            if (taxClassIds.Count() == 0) {
                // 参照項目がない場合は参照不正が無いので問題ない。
                return true;
            }

            var condition = new BETaxClassCondition() {
                IdCollection = taxClassIds.ToList(),
                IdOperator = WhereQueryOperator.In,
            };

            var result = BCFactory.Instance.CreateBCTaxClass().Find(condition);
            if (result.Status == BusinessStatus.Error) {
                throw new TormetoBCException("税区分の取得に失敗しました。");
            }

            // The matching tax classes are fetched in full, and only their count is compared with
            // the number of distinct ids.
            return result.Target.Count == taxClassIds.Count();
        }

        /// <summary>
        /// Only FeeElements supply a fee class id, so MainElements and MatchElements are not read
        /// here.
        /// </summary>
        IEnumerable<int> TargetsFeeClassIds {
            get {
                return Targets
                    .Select(target => target.FeeElements.FeeId)
                    .Where(id => id != 0)
                    .Distinct();
            }
        }

        bool ExistsAllTargetFeeClass() {
            var feeClassIds = TargetsFeeClassIds;
            if (feeClassIds.Count() == 0) {
                // 参照項目がない場合は参照不正が無いので問題ない。
                return true;
            }

            var condition = new BEFeeClassCondition() {
                IdCollection = feeClassIds.ToList(),
                IdOperator = WhereQueryOperator.In,
            };

            var result = BCFactory.Instance.CreateBCFeeClass().Find(condition);
            if (result.Status == BusinessStatus.Error) {
                throw new TormetoBCException("手数料区分の取得に失敗しました。");
            }

            return result.Target.Count == feeClassIds.Count();
        }

        /// <summary>
        /// Passes every element of every target, together with the cached 補助科目 records, to
        /// KmkHojoConbinationContext and returns its Validate result.
        /// </summary>
        public bool ValidateKmkHojoCombination() {
            var elements = Targets
                .SelectMany(target => new[] { target.MainElements, target.MatchElements, target.FeeElements });
            return new KmkHojoConbinationContext(elements, HojoCollection).Validate();
        }
    }

    partial class EntryMethodContext {
        /// <summary>
        /// Shared base of the master-lock constraints. It uses code 011 and a message built from
        /// the master name given by the subclass and 登録.
        /// </summary>
        private abstract class ConstraintCollectionマスターロック2 : BusinessConstraintBase<EntryMethodContext> {
            // イニシャライザのように使用するコンストラクタ
            public ConstraintCollectionマスターロック2(string masterName) {
                m_MasterName = masterName;
            }

            string m_MasterName = null;

            protected override string ConstraintCode {
                get { return "011"; }
            }

            protected override string ErrorMessage {
                get { return ErrorMessageConstraint.GetMasterLockMessage2("受入仕訳ログ", m_MasterName, "登録"); }
            }
        }

        private class ConstraintCollectionマスターロック2_勘定科目 : ConstraintCollectionマスターロック2 {
            public ConstraintCollectionマスターロック2_勘定科目()
                : base("勘定科目") { }

            /// <summary>
            /// Passes when none of the targeted 勘定科目 is locked.
            /// </summary>
            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return (methodContext.HasLockedKmkTarget() == false);
            }
        }

        private class ConstraintCollectionマスターロック2_部門 : ConstraintCollectionマスターロック2 {
            public ConstraintCollectionマスターロック2_部門()
                : base("部門") { }

            /// <summary>
            /// Passes when none of the targeted 部門 is locked, and also whenever 部門 is not managed.
            /// </summary>
            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return (methodContext.HasLockedBuTarget() == false);
            }
        }

        /// <summary>
        /// Shared base of the reference checks. It uses code 007 and a not-found message naming the
        /// master, and each subclass supplies the master name and the existence test.
        /// </summary>
        private abstract class ConstraintCollection参照先1 : BusinessConstraintBase<EntryMethodContext> {
            // イニシャライザのように使用するコンストラクタ
            public ConstraintCollection参照先1(string masterName) {
                m_MasterName = masterName;
            }

            string m_MasterName = null;

            protected override string ConstraintCode {
                get { return "007"; }
            }

            protected override string ErrorMessage {
                get { return ErrorMessageConstraint.GetNotExistRefMasterMessage1("受入仕訳ログ", m_MasterName); }
            }
        }

        private class ConstraintCollection参照先1_勘定科目 : ConstraintCollection参照先1 {
            public ConstraintCollection参照先1_勘定科目()
                : base("勘定科目") { }

            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return methodContext.ExistsAllTargetKmk();
            }
        }

        private class ConstraintCollection参照先1_補助科目 : ConstraintCollection参照先1 {
            public ConstraintCollection参照先1_補助科目()
                : base("補助科目") { }

            /// <summary>
            /// This is the first read of HojoCollection in the constraint order, so the records
            /// loaded here are reused by the combination check that follows.
            /// </summary>
            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return methodContext.ExistsAllTargetHojo();
            }
        }

        private class ConstraintCollection参照先1_部門 : ConstraintCollection参照先1 {
            public ConstraintCollection参照先1_部門()
                : base("部門") { }

            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return methodContext.ExistsAllTargetBu();
            }
        }

        private class ConstraintCollection参照先1_税区分 : ConstraintCollection参照先1 {
            public ConstraintCollection参照先1_税区分()
                : base("税区分") { }

            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                return methodContext.ExistsAllTargetTaxClass();
            }
        }

        private class ConstraintCollection参照先1_手数料区分 : ConstraintCollection参照先1 {
            public ConstraintCollection参照先1_手数料区分()
                : base("手数料区分") { }

            protected override bool SafeConstraint(EntryMethodContext methodContext) {
                // Checks only the fee class ids taken from FeeElements.
                return methodContext.ExistsAllTargetFeeClass();
            }
        }
    }
}
