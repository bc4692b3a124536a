/*
 * Builds a totals-and-balances trial balance and prepares for it by syncing local master caches
 * and checking the search condition's constraints. ExecuteCalclate picks a path from the
 * condition's CalculationByType. With Kmk it hands the condition straight to the internal trial
 * balance component. With KmkHojo it runs a fixed pipeline: load the related data into a
 * CalclatingRelationInfo, prime the caches, compute with the HojoId == 0 balances only, then add
 * Hojo child rows, prune rows, zero locked rows, and finally strip master references. The pipeline
 * shares inherited members (Comp, TrialBalanceHeader, KmkList, Bu, BuGroup) and relies on its step
 * order, because later steps read the Kmk, CombineFromKmkList and Axis values that the last step
 * nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// 業務プロセス実装クラスの試算表作成。
    /// このクラスを直接インスタンス化して使用してはいけない。
    /// 業務プロセスファクトリークラス経由でアクセスすること。
    internal class BPTrialBalanceProcessMethodContext : BCReportMethodContext
    {
        #region "定数"

        /// <summary>
        /// 構成比の値の丸め桁。
        /// </summary>
        private const int RatioDigits = 2;

        #endregion

        #region "プロパティ"

        /// <summary>
        /// Fixed literal name for this context's entity; it is not read from any master.
        /// </summary>
        public override string EntityName
        {
            get { return "合計残高試算表"; }
        }

        #endregion

        #region "初期化"

        /// <summary>
        /// メソッドコンテキストを初期化する。
        /// </summary>
        public BPTrialBalanceProcessMethodContext()
            : base()
        {
        }

        /// <summary>
        /// 指定したメソッドコンテキストを初期化する。
        /// </summary>
        /// <param name="result">業務結果</param>
        public BPTrialBalanceProcessMethodContext(BusinessResult result)
            : base(result) { }

        #endregion

        #region "masterキャッシュ更新"

        /// <summary>
        /// 試算表計算結果で使われるローカルマスタをキャッシュへ簡易同期する。
        /// </summary>
        /// <returns>業務結果</returns>
        public BusinessResult SyncCacheMaster_CalculateOutput()
        {
            // Registers one sync cacher each for the Kmk, Hojo, Bu and BuGroup masters, then runs
            // them all in a single SyncCacheLocalMasters call. A master newly used by the output
            // needs its cacher added before that call.
            BCReportLocalMastersSyncCacher localMastersSyncCacher = new BCReportLocalMastersSyncCacher();
            localMastersSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new HojoSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new BuSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            localMastersSyncCacher.SyncCacheLocalMasters();

            // A cacher failure is copied into this context through SetConstraintError. The error
            // code must be at least 11 characters long, because three characters are taken from
            // index 8.
            if (localMastersSyncCacher.Result.Status == BusinessStatus.Error)
            {
                SetConstraintError(
                    localMastersSyncCacher.Result.ErrorCode.Substring(8, 3),
                    localMastersSyncCacher.Result.ErrorMessage);
            }

            // Returns this context's own result, not the cacher's, so the caller sees either the
            // unchanged state or the constraint error set above.
            return this.BusinessResult;
        }

        #endregion

        #region "制約チェック"

        /// <summary>
        /// 試算表作成の検索条件の制約チェックを行う。
        /// </summary>
        /// <param name="sheetTypeFlags">出力帳票種別</param>
        public BusinessResult ValidateConstraints_CalculateOutput(OutputSheetTypeFlags sheetTypeFlags)
        {
            // The as cast leaves condition null for any non-BEAccCondition. The lambda below only
            // dereferences it when the constraint runs, not while the list is being built.
            BEAccCondition condition = this.Condition as BEAccCondition;

            // The list order is the order handed to CheckConstraints. The not-null check comes
            // ahead of the constraint whose lambda calls condition.Validate_TrialBalance.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintCondition(() => condition.Validate_TrialBalance(false, TrialBalanceType.Normal)),

                new ExceptionConstraintInvalidSheetTypeFlags(sheetTypeFlags), 
                new ConstraintExsistRefMasterCondition(
                    ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, 
                    ConstraintExsistRefMasterCondition.ConditionType.Condition), 
                new ConstraintRefMasterLockRefMaster(
                    ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, 
                    ConstraintRefMasterLockRefMaster.EntityType.Condition),
                new ConstraintRefMasterLockBuBuManageMode(
                    ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL), 
                new ConstraintBuConsistency(
                    ConstraintBuConsistency.CheckBuManageType.None, 
                    ConstraintBuConsistency.EntityType.Condition),
                new ConstraintBuReportConsistencyPL(
                    sheetTypeFlags, 
                    ConstraintBuReportConsistencyPL.EntityType.Condition),
                new ConstraintBuGroupEntryNotExists(),
                new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance)
            };

            return this.CheckConstraints(constraints);
        }

        #endregion

        #region "計算出力"

        /// <summary>
        /// 試算表作成結果を計算出力する。
        /// </summary>
        /// <param name="sheetTypeFlags">出力帳票種別</param>
        /// <returns>試算表作成結果</returns>
        public BITrialBalanceResult ExecuteCalclate(OutputSheetTypeFlags sheetTypeFlags)
        {
            // Unlike the validation path, a missing or wrongly typed condition throws here instead
            // of producing an error result.
            var condition = this.Condition as BEAccCondition;
            if (condition == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException("条件指示");
            }

            // Kmk calculates with no precomputed balances. KmkHojo computes the Kmk and Hojo
            // balances itself first. Any other enum value throws.
            switch (condition.CalculationByType)
            {
                case CalculationByType.Kmk:
                    return CalculateTrialBalance(condition, sheetTypeFlags, null);

                case CalculationByType.KmkHojo:
                    return CalclateTrialBalanceWithHojo(condition, sheetTypeFlags);

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("集計種別");
            }
        }

        /// <summary>
        /// Thin wrapper that always uses TrialBalanceType.Normal. kmkZanClacList is null on the Kmk
        /// path and holds only the HojoId == 0 balances on the KmkHojo path.
        /// </summary>
        private BITrialBalanceResult CalculateTrialBalance(
            BEAccCondition condition, 
            OutputSheetTypeFlags sheetTypeFlags, 
            List<BEZanCalc> kmkZanClacList)
        {
            return BCFactory.Instance.CreateBCTrialBalanceInternal()
                .CalculateOutput_Internal(
                    TrialBalanceType.Normal, 
                    condition, 
                    sheetTypeFlags, 
                    kmkZanClacList);
        }

        /// <summary>
        /// Most steps change the same result instance and return it, so each reassignment keeps the
        /// step order explicit. Reordering is unsafe: SetHojoRows needs the Kmk rows in place,
        /// removal checks ExistHojoRows, and ClearMasterReference removes data the earlier steps
        /// read.
        /// </summary>
        private BITrialBalanceResult CalclateTrialBalanceWithHojo(
            BEAccCondition condition, 
            OutputSheetTypeFlags sheetTypeFlags)
        {
            var trialBalanceResult = new BITrialBalanceResult();

            // A retrieval failure returns at once, before anything is cached or calculated. The
            // returned result carries the error and the inner BusinessResult.
            var calcInfo = RetrieveRelationalData_CalclateOutput(condition);
            if (calcInfo.BusinessResult.Status == BusinessStatus.Error)
            {
                // As in the cache sync, the error code must be at least 11 characters long for the
                // Substring(8, 3) call.
                trialBalanceResult.SetErrorInfo(
                    calcInfo.BusinessResult.ErrorCode.Substring(8, 3),
                    calcInfo.BusinessResult.ErrorMessage);
                trialBalanceResult.InnerResult = calcInfo.BusinessResult;
                return trialBalanceResult;
            }

            // Runs only after retrieval succeeded, so the KmkList and TrialBalanceHeader it caches
            // are the ones that retrieval just read.
            SetMasterCache();

            // Only the Kmk-level balances go into the internal calculation. The Hojo balances stay
            // in calcInfo and are attached as child rows by SetHojoRows.
            trialBalanceResult = CalculateTrialBalance(
                condition,
                sheetTypeFlags,
                calcInfo.GetKmkZanCalcList());

            trialBalanceResult = JoinMasterReference(trialBalanceResult, calcInfo.GetKmkList());

            // Must run before RemoveUnnecessaryRow, whose keep rule counts a Kmk row with Hojo
            // rows as output even when the row itself has no money.
            trialBalanceResult = SetHojoRows(
                calcInfo, 
                trialBalanceResult);

            trialBalanceResult = RemoveUnnecessaryRow(
                calcInfo, 
                trialBalanceResult);

            // Runs after removal, so locked rows are judged by their real amounts first and zeroed
            // only for display.
            trialBalanceResult = ClearLockMoneyAndRatioItem(trialBalanceResult);

            trialBalanceResult = ClearMasterReference(trialBalanceResult);

            return trialBalanceResult;
        }

        #region "計算に必要な情報の取得"

        /// <summary>
        /// Holds everything the KmkHojo path loads before calculating: a status result, the header,
        /// and the Kmk, Hojo and balance lists. The getters return new lists made with ToList, so
        /// callers cannot add to or remove from the stored lists, although the element objects are
        /// shared.
        /// </summary>
        private class CalclatingRelationInfo
        {
            /// <summary>
            /// Starts as the instance created in the constructor. SetResult replaces it only when a
            /// retrieval step fails, and ExecuteCalclate's KmkHojo path checks its Status.
            /// </summary>
            public BusinessResult BusinessResult { get; private set; }
            public BETrialBalanceHeader TrialBalanceHeader { get; private set; }

            private BEAccCondition m_Condition;
            private List<BEKmk> m_KmkList;
            private List<BEHojoSimple> m_HojoList;
            private List<BEZanCalc> m_KmkZanClacList;
            private List<BETrialBalanceHojo> m_TrialBalanceHojoList;

            /// <summary>
            /// Read on every access from the stored condition, so m_Condition and its
            /// OtherCondition must be non-null.
            /// </summary>
            public bool Output0YenKmk
            {
                get
                {
                    return m_Condition.OtherCondition.Is0Yen;
                }
            }

            public CalclatingRelationInfo(BEAccCondition condition)
            {
                m_Condition = condition;
                m_KmkList = new List<BEKmk>();
                m_HojoList = new List<BEHojoSimple>();
                m_KmkZanClacList = new List<BEZanCalc>();
                m_TrialBalanceHojoList = new List<BETrialBalanceHojo>();
                BusinessResult = new BusinessResult();
            }

            public void SetResult(BusinessResult result)
            {
                BusinessResult = result;
            }

            public void SetTrialBalanceHeader(BETrialBalanceHeader trialBalanceHeader)
            {
                TrialBalanceHeader = trialBalanceHeader;
            }

            /// <summary>
            /// Clears before adding, so a second call replaces the list rather than appending to
            /// it.
            /// </summary>
            public void SetKmkList(IEnumerable<BEKmk> kmks)
            {
                m_KmkList.Clear();
                m_KmkList.AddRange(kmks);
            }

            public void SetHojoList(IEnumerable<BEHojoSimple> hojos)
            {
                m_HojoList.Clear();
                m_HojoList.AddRange(hojos);
            }

            /// <summary>
            /// Keeps only HojoId == 0 entries. For example, from {Kmk 10/Hojo 0, Kmk 10/Hojo 5, Kmk
            /// 10/Hojo 6} only the first is kept.
            /// </summary>
            public void SetKmkZanCalcList(IEnumerable<BEZanCalc> kmkAndKmkHojoZanCalcs)
            {
                m_KmkZanClacList.Clear();
                m_KmkZanClacList.AddRange(
                    kmkAndKmkHojoZanCalcs.Where(zanClac => zanClac.HojoId == 0));
            }

            /// <summary>
            /// Converts the HojoId &gt; 0 balances into Hojo rows. When 0-yen output is on, it also
            /// appends an empty row for every Hojo master with no balance, so SetHojoList has to be
            /// called before this.
            /// </summary>
            public void SetTrialBalanceHojoList(IEnumerable<BEZanCalc> kmkAndKmkHojoZanCalcs)
            {
                m_TrialBalanceHojoList.Clear();
                IEnumerable<BEZanCalc> hojoFilterZanCalcs = 
                    kmkAndKmkHojoZanCalcs.Where(zanClac => zanClac.HojoId > 0);

                if (hojoFilterZanCalcs.Count() > 0)
                {
                    m_TrialBalanceHojoList.AddRange(
                        ConvertToTrialBalanceHojo(hojoFilterZanCalcs));
                }

                // This must come after the AddRange above, because Get0YenHojoRows skips Hojo ids
                // already present in m_TrialBalanceHojoList.
                if (m_Condition.OtherCondition.Is0Yen)
                {
                    m_TrialBalanceHojoList.AddRange(
                        Get0YenHojoRows());
                }
            }

            /// <summary>
            /// Returns a row for each master Hojo id not yet listed, taking KmkId from the master
            /// and leaving the amounts at their defaults. For example, masters {1, 2, 3} with
            /// balances for {2} yield rows for 1 and 3. ToDictionary throws if two masters share an
            /// Id.
            /// </summary>
            private IEnumerable<BETrialBalanceHojo> Get0YenHojoRows()
            {
                IEnumerable<int> hojoIds =
                    m_HojoList.Select(hojo => hojo.Id);
                IEnumerable<int> outputHojoIds =
                    m_TrialBalanceHojoList.Select(zanClac => zanClac.HojoId);
                Dictionary<int, BEHojoSimple> hojoDict =
                    m_HojoList.ToDictionary(hojo => hojo.Id);

                // Except reads outputHojoIds into its set on the first MoveNext, so the existing
                // list has been fully read before AddRange appends anything.
                return hojoIds.Except(outputHojoIds).Select(hojoId =>
                    {
                        BEHojoSimple hojo;
                        if (!hojoDict.TryGetValue(hojoId, out hojo))
                        {
                            throw AccExceptionFactory.CreateKeyNotFoundException("補助科目ID");
                        }

                        return new BETrialBalanceHojo 
                        { 
                            KmkId = hojo.KmkId, 
                            HojoId = hojo.Id,
                        };
                    });
            }

            /// <summary>
            /// Copies only the identity and the three amounts, renaming ZenZanMoney to ZenZan. Zan
            /// and Ratio are filled in later by SetHojoRows.
            /// </summary>
            private IEnumerable<BETrialBalanceHojo> ConvertToTrialBalanceHojo(
                IEnumerable<BEZanCalc> kmkHojoZanCalcs)
            {
                return kmkHojoZanCalcs.Select(zanCalc =>
                    {
                        return new BETrialBalanceHojo
                        {
                            KmkId = zanCalc.KmkId,
                            HojoId = zanCalc.HojoId,
                            ZenZan = zanCalc.ZenZanMoney,
                            DrMoney = zanCalc.DrMoney,
                            CrMoney = zanCalc.CrMoney
                        };
                    });
            }

            public List<BEKmk> GetKmkList()
            {
                return m_KmkList.ToList();
            }

            public List<BEHojoSimple> GetHojoList()
            {
                return m_HojoList.ToList();
            }

            public List<BEZanCalc> GetKmkZanCalcList()
            {
                return m_KmkZanClacList.ToList();
            }

            public List<BETrialBalanceHojo> GetTrialBalanceHojoList()
            {
                return m_TrialBalanceHojoList.ToList();
            }
        }

        /// <summary>
        /// Returns calcInfo in every case; callers tell failure apart only by
        /// calcInfo.BusinessResult.Status.
        /// </summary>
        private CalclatingRelationInfo RetrieveRelationalData_CalclateOutput(
            BEAccCondition condition)
        {
            CalclatingRelationInfo calcInfo = new CalclatingRelationInfo(condition);

            // The short-circuit order matters. RetrieveKmkList reads TrialBalanceHeader.Pattern,
            // so it runs only after RetrieveTrialBalanceHeader succeeds. On failure the context's
            // own BusinessResult is passed on.
            if (!RetrieveComp() || !RetrieveTrialBalanceHeader()
                || !RetrieveKmkList(TrialBalanceHeader.Pattern, true))
            {
                calcInfo.SetResult(this.BusinessResult);
                return calcInfo;
            }

            // The balance calculation uses this.Comp, which is only reached after RetrieveComp
            // succeeded.
            var zanCalcResult = CalculateKmkAndKmkHojoZanCalc(condition);
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                calcInfo.SetResult(zanCalcResult);
                return calcInfo;
            }

            // Hojo masters are loaded only when 0-yen output is requested or some balance has
            // HojoId > 0. Otherwise the Hojo list stays empty, and the later lookups and comparer
            // work on empty collections.
            if (condition.OtherCondition.Is0Yen
                || zanCalcResult.Target.Exists(zanCalc => zanCalc.HojoId > 0))
            {
                var hojoListResult = RetrieveHojoList();
                if (hojoListResult.Status == BusinessStatus.Error)
                {
                    calcInfo.SetResult(hojoListResult);
                    return calcInfo;
                }
                calcInfo.SetHojoList(hojoListResult.Target);
            }

            // Filled only after every step has succeeded. SetHojoList has already run, as
            // SetTrialBalanceHojoList needs it for the 0-yen rows.
            calcInfo.SetTrialBalanceHeader(TrialBalanceHeader);
            calcInfo.SetKmkList(KmkList);
            calcInfo.SetKmkZanCalcList(zanCalcResult.Target);
            calcInfo.SetTrialBalanceHojoList(zanCalcResult.Target);

            return calcInfo;
        }

        /// <summary>
        /// 試算表作成時に使われる科目・補助科目の残高情報を計算する。
        /// </summary>
        /// <param name="condition">試算表作成条件</param>
        /// <returns>残高計算結果</returns>
        private BusinessEntityResult<List<BEZanCalc>> CalculateKmkAndKmkHojoZanCalc(BEAccCondition condition)
        {
            return BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(
                CreateKmkHojoZanCalcCondition(condition, this.Comp),
                this.Comp);
        }

        private BEZanCalcCondition CreateKmkHojoZanCalcCondition(
            BEAccCondition condition,
            BEComp comp)
        {
            // Journal totals from the beginning of the period to the current one, with debit and
            // credit, are fixed here; everything else comes from the condition. BuCondition uses a
            // nested initializer without new, so it sets properties on the instance that
            // BEZanCalcCondition already holds.
            return new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.JournalTotal,
                CalcWay = CalcWayForZanCalc.BeginningToCurrent,
                CalcTypes = CalcTypeForZanCalcFlags.Dr | CalcTypeForZanCalcFlags.Cr,
                IsOccurInOrder = false,

                CalcDateFrom = condition.CalcDateFrom,
                CalcDateTo = condition.CalcDateTo,
                JournalClassFrom = condition.JournalClassFrom,
                JournalClassTo = condition.JournalClassTo,
                ManageClassTypes = condition.ManageClassType,
                IsInTax = condition.OtherCondition.IsInTax,

                BuCondition =
                {
                    BuId = condition.BuCondition.BuId,
                    IsGroup = condition.BuCondition.IsGroup,
                    BuGroup = condition.BuCondition.BuGroup
                },

                KmkAttributeType = GetKmkAttributeType(condition, comp)
            };
        }

        /// <summary>
        /// BSPL only when a specific Bu is chosen (BuId != 0) and the company's BuManageMode is PL.
        /// For example, BuId 0 gives None whatever the mode.
        /// </summary>
        private KmkAttributeType GetKmkAttributeType(
            BEAccCondition condition,
            BEComp comp)
        {
            if (condition.BuCondition.BuId == 0
                || comp.BuManageMode != BuManageMode.PL)
            {
                return KmkAttributeType.None;
            }

            return KmkAttributeType.BSPL;
        }

        /// <summary>
        /// 補助科目マスタ情報をキャッシュから全件取得する。
        /// </summary>
        /// <returns>補助科目マスタ情報取得結果</returns>
        private BusinessEntityResult<List<BEHojoSimple>> RetrieveHojoList()
        {
            // Sets no filter other than ByCache, so every Hojo master is returned.
            return BCFactory.Instance.CreateBCHojo().FindSimple(
                new BEHojoCondition
                {
                    ByCache = true
                });
        }

        #endregion

        /// <summary>
        /// 試算表作成時に使われる部門マスタ、試算表ヘッダー、科目マスタ
        /// をキャッシュへ事前登録する。
        /// </summary>
        private void SetMasterCache()
        {
            // Each master is cached only when present; a null Bu, BuGroup, KmkList or header is
            // skipped.
            BPContext bpContext = CallContextAccessor.GetBPContext();

            if (Bu != null)
            {
                CacheToolFactory.CreateBuCacheTool().Set(Bu, bpContext, false);
            }

            if (BuGroup != null)
            {
                CacheToolFactory.CreateBuGroupCacheTool().Set(BuGroup, bpContext, false);
            }

            if (KmkList != null)
            {
                CacheToolFactory.CreateKmksCacheTool().Set(KmkList, bpContext, false);
            }

            if (TrialBalanceHeader != null)
            {
                CacheToolFactory.CreateTrialBalanceHeaderCacheTool().Set(TrialBalanceHeader, bpContext, false);
            }
        }

        /// <summary>
        /// Applies the same join to the BS, PL and CR lists, skipping any list that is null. It
        /// runs before SetHojoRows, which reads each row's CombineFromKmkList.
        /// </summary>
        private BITrialBalanceResult JoinMasterReference(
            BITrialBalanceResult trialBalanceResult, 
            List<BEKmk> kmkList)
        {
            if (trialBalanceResult.BSList != null)
            {
                trialBalanceResult.BSList.JoinWithCombineFromKmkList(kmkList);
            }

            if (trialBalanceResult.PLList != null)
            {
                trialBalanceResult.PLList.JoinWithCombineFromKmkList(kmkList);
            }

            if (trialBalanceResult.CRList != null)
            {
                trialBalanceResult.CRList.JoinWithCombineFromKmkList(kmkList);
            }

            return trialBalanceResult;
        }

        /// <summary>
        /// Lookups built once per SetHojoRows call and shared by the BS, PL and CR lists. The
        /// ILookup gives an empty sequence for a KmkId with no Hojo rows. Both dictionaries throw
        /// while being built if a Hojo Id appears twice in the master list.
        /// </summary>
        private class SettingHojoRowInfo
        {
            private readonly ILookup<int, BETrialBalanceHojo> 
                m_TrialBalanceHojoLookupByKmkId;

            private readonly Dictionary<int, BEHojoSimple>
                m_HojoDictionary;

            private readonly Dictionary<int, int> m_HojoIndexDictionary;

            public ILookup<int, BETrialBalanceHojo> TrialBalanceHojoLookupByKmkId
            {
                get { return m_TrialBalanceHojoLookupByKmkId; }
            }

            public Dictionary<int, BEHojoSimple> HojoDictionary
            {
                get { return m_HojoDictionary; }
            }

            public Dictionary<int, int> HojoIndexDictionary
            {
                get { return m_HojoIndexDictionary; }
            }

            public SettingHojoRowInfo(
                List<BETrialBalanceHojo> trialBalanceHojoList,
                List<BEHojoSimple> hojoList)
            {
                m_TrialBalanceHojoLookupByKmkId =
                    GetTrialBalanceHojoLookupByKmkId(trialBalanceHojoList);

                m_HojoDictionary =
                    GetHojoDictionary(hojoList);

                m_HojoIndexDictionary =
                    GetHojoIndexDictionary(hojoList);
            }

            private ILookup<int, BETrialBalanceHojo> GetTrialBalanceHojoLookupByKmkId(
                List<BETrialBalanceHojo> trialBalanceHojoList)
            {
                return trialBalanceHojoList.ToLookup(
                    trialBalanceHojo => trialBalanceHojo.KmkId);
            }

            private Dictionary<int, BEHojoSimple> GetHojoDictionary(
                List<BEHojoSimple> hojoList)
            {
                return hojoList.ToDictionary(hojo => hojo.Id);
            }

            private Dictionary<int, int> GetHojoIndexDictionary(
                List<BEHojoSimple> hojoList)
            {
                // Maps each Hojo Id to its position in master order, which is the sort key for
                // Hojo rows. For example, ids [7, 3, 9] give {7:0, 3:1, 9:2}.
                Dictionary<int, int> hojoIndexDict = new Dictionary<int, int>();

                int index = 0;
                hojoList.ForEach(hojo =>
                {
                    hojoIndexDict.Add(hojo.Id, index++);
                });

                return hojoIndexDict;
            }
        }

        /// <summary>
        /// Orders Hojo rows by where their HojoId sits in the master list. It throws when either id
        /// is not in that list.
        /// </summary>
        private class TrialBalanceHojoCompare : IComparer<BETrialBalanceHojo>
        {
            private readonly Dictionary<int, int> m_HojoIndexDictionary;

            public TrialBalanceHojoCompare(Dictionary<int, int> hojoIndexDict)
            {
                m_HojoIndexDictionary = hojoIndexDict;
            }

            public int Compare(BETrialBalanceHojo trialBalanceHojo1, BETrialBalanceHojo trialBalanceHojo2)
            {
                int index1;
                int index2;
                if (!m_HojoIndexDictionary.TryGetValue(trialBalanceHojo1.HojoId, out index1)
                    || !m_HojoIndexDictionary.TryGetValue(trialBalanceHojo2.HojoId, out index2))
                {
                    throw AccExceptionFactory.CreateKeyNotFoundException("補助科目ID");
                }

                // Indexes are non-negative list positions, so subtracting cannot overflow. For
                // example, HojoId 9 against 7 gives 2 - 0 = 2, which places 9 after 7.
                return index1 - index2;
            }
        }

        private BITrialBalanceResult SetHojoRows(
            CalclatingRelationInfo calcInfo,
            BITrialBalanceResult trialBalanceResult)
        {
            // Built from copies of the lists in calcInfo, so sorting and combining here leave
            // calcInfo's lists unchanged.
            var settingHojoRowInfo = new SettingHojoRowInfo(
                calcInfo.GetTrialBalanceHojoList(),
                calcInfo.GetHojoList());

            if (trialBalanceResult.BSList != null)
            {
                trialBalanceResult.BSList = SetHojoRows(
                    trialBalanceResult.BSList,
                    settingHojoRowInfo);
            }

            if (trialBalanceResult.PLList != null)
            {
                trialBalanceResult.PLList = SetHojoRows(
                    trialBalanceResult.PLList,
                    settingHojoRowInfo);
            }

            if (trialBalanceResult.CRList != null)
            {
                trialBalanceResult.CRList = SetHojoRows(
                    trialBalanceResult.CRList,
                    settingHojoRowInfo);
            }

            return trialBalanceResult;
        }

        private List<BETrialBalance> SetHojoRows(
            List<BETrialBalance> trialBalanceList,
            SettingHojoRowInfo settingHojoRowInfo)
        {
            // Only unlocked Kmk rows get Hojo rows; other rows keep whatever HojoList they already
            // had. Zan is computed before Ratio because the ratio reads the Hojo row's Zan.
            trialBalanceList.ForEach(trialBalance =>
                {
                    if (trialBalance.DisplayItemType != DisplayItemType.Kmk
                        || trialBalance.Lock)
                    {
                        return;
                    }

                    trialBalance.HojoList = GetHojoList(trialBalance, settingHojoRowInfo);

                    trialBalance.HojoList.ForEach(trialBalanceHojo =>
                        {
                            trialBalanceHojo.Zan = CalcHojoRowZanMoney(
                                trialBalance.Kmk,
                                trialBalanceHojo);

                            trialBalanceHojo.Ratio = CalcHojoRowRatio(
                                trialBalance, 
                                trialBalanceHojo);
                        });
                });

            return trialBalanceList;
        }

        private List<BETrialBalanceHojo> GetHojoList(
            BETrialBalance trialBalance,
            SettingHojoRowInfo settingHojoRowInfo)
        {
            // Combines the rows first and then sorts them. Combined rows have distinct HojoIds, so
            // the unstable List.Sort still gives a fixed order.
            List<BETrialBalanceHojo> hojoList = new List<BETrialBalanceHojo>(
                GetIncludedCombineKmkTrialBalanceHojoList(
                    trialBalance,
                    settingHojoRowInfo));

            hojoList.Sort(new TrialBalanceHojoCompare(settingHojoRowInfo.HojoIndexDictionary));

            return hojoList;
        }

        /// <summary>
        /// Gathers Hojo balances from the row's own Kmk and every Kmk combined into it, merging
        /// those that share a master HojoUnionId. The first row found keeps its KmkId and HojoId.
        /// CombineFromKmkList must be non-null, since AddRange throws on null.
        /// </summary>
        private IEnumerable<BETrialBalanceHojo> GetIncludedCombineKmkTrialBalanceHojoList(
            BETrialBalance trialBalance,
            SettingHojoRowInfo settingHojoRowInfo)
        {
            List<BEKmk> kmkList = new List<BEKmk> { trialBalance.Kmk };
            kmkList.AddRange(trialBalance.CombineFromKmkList);

            Dictionary<int, BETrialBalanceHojo> trialBalanceHojoDict =
                new Dictionary<int, BETrialBalanceHojo>();
                
            kmkList.ForEach(kmk =>
                {
                    foreach (BETrialBalanceHojo trialBalanceHojo in
                        settingHojoRowInfo.TrialBalanceHojoLookupByKmkId[kmk.Id])
                    {
                        BEHojoSimple hojo;
                        if (!settingHojoRowInfo.HojoDictionary.TryGetValue(trialBalanceHojo.HojoId, out hojo))
                        {
                            throw AccExceptionFactory.CreateKeyNotFoundException("補助科目ID");
                        }

                        BETrialBalanceHojo combineTrialBalanceHojo;
                        // For example, own Kmk A (Dr) with a Hojo of union 100, ZenZan 500, Dr 20,
                        // and combined Kmk B (Cr) with a Hojo of union 100, ZenZan 300, Cr 50,
                        // when A is not an AddSub Kmk: one row results, with ZenZan 500 - 300 =
                        // 200, Dr 20, Cr 50.
                        if (!trialBalanceHojoDict.TryGetValue(hojo.HojoUnionId, out combineTrialBalanceHojo))
                        {
                            combineTrialBalanceHojo = new BETrialBalanceHojo
                            {
                                KmkId = trialBalanceHojo.KmkId,
                                HojoId = trialBalanceHojo.HojoId,
                            };

                            trialBalanceHojoDict.Add(hojo.HojoUnionId, combineTrialBalanceHojo);
                        }

                        // Only the carried-forward balance changes sign. Debit and credit amounts
                        // are added as they are.
                        combineTrialBalanceHojo.ZenZan += AdjustZenZanMoney(trialBalance.Kmk, kmk, trialBalanceHojo);
                        combineTrialBalanceHojo.DrMoney += trialBalanceHojo.DrMoney;
                        combineTrialBalanceHojo.CrMoney += trialBalanceHojo.CrMoney;
                    }
                });

            return trialBalanceHojoDict.Values;
        }

        private decimal AdjustZenZanMoney(
            BEKmk kmk, 
            BEKmk addKmk, 
            BETrialBalanceHojo trialBalanceHojo)
        {
            // The sign is decided from the row's own Kmk and the Kmk being added, which may be the
            // same Kmk.
            if (RequiresNegateZenZanMoney(kmk, addKmk))
            {
                return decimal.Negate(trialBalanceHojo.ZenZan);
            }

            return trialBalanceHojo.ZenZan;
        }

        /// <summary>
        /// 補助行の前残高を反転するか調べる。
        /// </summary>
        /// <param name="kmk">科目情報</param>
        /// <param name="addKmk">加算する科目情報</param>
        /// <returns>
        /// trueの場合は補助行の前残高を反転。
        /// falseの場合は補助行の前残高はそのまま。
        /// </returns>
        /// <remarks>
        /// 加減科目かつ損益科目の場合は、加算する科目が貸方であれば反転する。
        /// 加減科目かつ貸方科目または損金科目の場合は、加算する科目が借方であれば反転する。
        /// その他の場合は、科目と加算する科目の貸借区分が異なれば反転する。
        /// </remarks>
        private bool RequiresNegateZenZanMoney(
            BEKmk kmk, 
            BEKmk addKmk)
        {
            // The PL test comes first, so a Kmk that is AddSub, Pl and CrCr follows the PL rule.
            // For a Kmk that is not AddSub, adding a Dr Kmk into a Cr Kmk flips the sign, and
            // adding a Cr Kmk into a Cr Kmk keeps it.
            if (kmk.IsGroupType(KmkAttributeGroupType.AddSub)
                && kmk.IsGroupType(KmkAttributeGroupType.Pl))
            {
                if (addKmk.DrCrMode == DrCrMode.Cr)
                {
                    return true;
                }

                return false;
            }
            else if (kmk.IsGroupType(KmkAttributeGroupType.AddSub)
                && (kmk.IsGroupType(KmkAttributeGroupType.CrCr)
                    || kmk.IsGroupType(KmkAttributeGroupType.CostLoss)))
            {
                if (addKmk.DrCrMode == DrCrMode.Dr)
                {
                    return true;
                }

                return false;
            }

            if (kmk.DrCrMode != addKmk.DrCrMode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same branch order as RequiresNegateZenZanMoney so the balance sides stay
        /// consistent. Debit-side rows give ZenZan + Dr - Cr and credit-side rows give ZenZan - Dr
        /// + Cr. For example, ZenZan 1000, Dr 300, Cr 200 gives 1100 on a Dr Kmk and 900 on a Cr
        /// Kmk.
        /// </summary>
        private decimal CalcHojoRowZanMoney(
            BEKmk kmk, 
            BETrialBalanceHojo trialBalanceHojo)
        {
            if (kmk.IsGroupType(KmkAttributeGroupType.AddSub)
                && kmk.IsGroupType(KmkAttributeGroupType.Pl))
            {
                return (trialBalanceHojo.ZenZan + trialBalanceHojo.DrMoney) - trialBalanceHojo.CrMoney;
            }
            else if (kmk.IsGroupType(KmkAttributeGroupType.AddSub)
                && (kmk.IsGroupType(KmkAttributeGroupType.CrCr)
                    || kmk.IsGroupType(KmkAttributeGroupType.CostLoss)))
            {
                return (trialBalanceHojo.ZenZan - trialBalanceHojo.DrMoney) + trialBalanceHojo.CrMoney;
            }
            else if (kmk.DrCrMode == DrCrMode.Dr)
            {
                return (trialBalanceHojo.ZenZan + trialBalanceHojo.DrMoney) - trialBalanceHojo.CrMoney;
            }

            return (trialBalanceHojo.ZenZan - trialBalanceHojo.DrMoney) + trialBalanceHojo.CrMoney;
        }

        /// <summary>
        /// The Hojo balance as a percentage of the parent row's balance, rounded to RatioDigits
        /// places. For example, 250 against 1000 gives 25, and 1 against 3 gives 33.33. A zero
        /// parent balance returns 0, which avoids decimal division by zero. The result is negative
        /// when the two signs differ.
        /// </summary>
        private decimal CalcHojoRowRatio(
            BETrialBalance trialBalance, 
            BETrialBalanceHojo trialBalanceHojo)
        {
            if (trialBalance.Zan == decimal.Zero)
            {
                return decimal.Zero;
            }

            return Tool.RoundOff(
                trialBalanceHojo.Zan * 100 / trialBalance.Zan,
                RatioDigits);
        }

        /// <summary>
        /// Prunes the BS, PL and CR lists with the same calcInfo, skipping any list that is null.
        /// </summary>
        private BITrialBalanceResult RemoveUnnecessaryRow(
            CalclatingRelationInfo calcInfo,
            BITrialBalanceResult trialBalanceResult)
        {
            if (trialBalanceResult.BSList != null)
            {
                trialBalanceResult.BSList = RemoveUnnecessaryRow(
                    calcInfo,
                    trialBalanceResult.BSList);
            }

            if (trialBalanceResult.PLList != null)
            {
                trialBalanceResult.PLList = RemoveUnnecessaryRow(
                    calcInfo, 
                    trialBalanceResult.PLList);
            }

            if (trialBalanceResult.CRList != null)
            {
                trialBalanceResult.CRList = RemoveUnnecessaryRow(
                    calcInfo,
                    trialBalanceResult.CRList);
            }

            return trialBalanceResult;
        }

        private List<BETrialBalance> RemoveUnnecessaryRow(
            CalclatingRelationInfo calcInfo,
            List<BETrialBalance> trialBalanceList)
        {
            // Without 0-yen output, Hojo rows with no money are stripped first. The predicate
            // maker is built afterwards, so the ExistHojoRows it checks reflects only the
            // remaining rows.
            if (!calcInfo.Output0YenKmk)
            {
                trialBalanceList.ForEach(trialBalance =>
                    {
                        trialBalance.RemoveNotExistsMoneyHojoRows();
                    });
            }

            var predicateMaker = new RemovingBETrialBalancePredicateMaker(calcInfo, trialBalanceList);
            // RemoveAll drops every row whose Axis matches none of the axes that survive.
            trialBalanceList.RemoveAll(predicateMaker.Execute());

            return trialBalanceList;
        }

        /// <summary>
        /// Decides which rows survive. It records which Kmk ids and Kmk group types have an output
        /// Kmk row, then filters the axis list against those sets and gives back a predicate for
        /// rows that have no surviving axis.
        /// </summary>
        private class RemovingBETrialBalancePredicateMaker
        {
            private readonly CalclatingRelationInfo m_CalcInfo;

            private readonly List<BETrialBalance> m_TrialBalanceList;

            private readonly HashSet<int> m_OutputsKmkIdHashSet;
            private readonly HashSet<long> m_OutputsGroupTypeHashSet;

            public RemovingBETrialBalancePredicateMaker(
                CalclatingRelationInfo calcInfo,
                List<BETrialBalance> trialBalanceList)
            {
                m_CalcInfo = calcInfo;
                // A snapshot, so the caller's RemoveAll does not change the list this object
                // reads.
                m_TrialBalanceList = trialBalanceList.ToList();

                // Deferred query that is enumerated once for each set below; both sets come from
                // the same rows.
                var kmkRows =
                    m_TrialBalanceList.Where(
                        trialBalance => RequiresOutputKmkRow(trialBalance));

                // Used to keep single Kmk axes and AddKmk axes that have an output child.
                m_OutputsKmkIdHashSet =
                    new HashSet<int>(kmkRows.Select(trialBalance => trialBalance.KmkId));

                // Used to keep Cal axes that share a group type with an output Kmk row.
                m_OutputsGroupTypeHashSet =
                    new HashSet<long>(kmkRows.Select(trialBalance => trialBalance.Kmk.GroupType));
            }

            /// <summary>
            /// A Kmk row is output when it has money or Hojo rows; non-Kmk rows never count.
            /// </summary>
            private bool RequiresOutputKmkRow(BETrialBalance trialBalance)
            {
                if (trialBalance.DisplayItemType != DisplayItemType.Kmk)
                {
                    return false;
                }
                if (trialBalance.ExistsMoney || trialBalance.ExistHojoRows)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// The surviving axis list is built once per call. The predicate then checks each row
            /// against it by linear search.
            /// </summary>
            public Predicate<BETrialBalance> Execute()
            {
                var axisList = GetOutputTrialBalanceAxisList(
                    m_TrialBalanceList,
                    m_CalcInfo);

                return new Predicate<BETrialBalance>(
                    trialBalance => 
                    {
                        return !axisList.Exists(axis => EqualTrialBalanceAxis(axis, trialBalance));
                    });
            }

            private List<BETrialBalanceAxis> GetOutputTrialBalanceAxisList(
                List<BETrialBalance> trialBalanceList,
                CalclatingRelationInfo calcInfo)
            {
                // Reads every row's Axis, so this has to run before ClearMasterReference nulls it.
                List<BETrialBalanceAxis> axisList =
                    new List<BETrialBalanceAxis>(
                        trialBalanceList.Select(trialBalance => trialBalance.Axis));

                axisList.RemoveAxis(axis => RequiresRemoveAxis_CalcKmkHojo(axis, axisList, calcInfo));

                return axisList;
            }

            private bool RequiresRemoveAxis_CalcKmkHojo(
                BETrialBalanceAxis axis,
                List<BETrialBalanceAxis> axisList,
                CalclatingRelationInfo calcInfo)
            {
                // An axis is removed only when all three tests pass: IsDelete allows it, 0-yen
                // output is off, and the local rules agree. IsDelete is always called, and the &&
                // stops at the first false test.
                return
                    BCTrialBalance.IsDelete(
                           TrialBalanceType.Normal,
                           axis,
                           axisList,
                           calcInfo.TrialBalanceHeader.Pattern,
                           axis.PaperType,
                           calcInfo.Output0YenKmk)
                    &&
                    !calcInfo.Output0YenKmk
                    &&
                    RequiresRemoveAxis(axis);
            }

            /// <summary>
            /// Axes other than Kmk or Cal are removed. When no Kmk row has money or Hojo rows,
            /// every axis that reaches this check is removed. Otherwise the decision depends on
            /// CalcWay, and an unknown value throws.
            /// </summary>
            private bool RequiresRemoveAxis(BETrialBalanceAxis axis)
            {
                if (RequiresRemoveDisplayItemType(axis)
                    || !AnyKmkZanMoney())
                {
                    return true;
                }

                switch (axis.CalcWay)
                {
                    case CalcWay.SingleRow:
                        return RequiresRemove_SingleRow(axis);
                    case CalcWay.AddKmk:
                        return RequiresRemove_AddKmk(axis);

                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("計算方法");
                }
            }

            private bool RequiresRemoveDisplayItemType(BETrialBalanceAxis axis)
            {
                if (axis.DisplayItemType != DisplayItemType.Kmk
                    && axis.DisplayItemType != DisplayItemType.Cal)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True when at least one Kmk row has money or Hojo rows. Both sets are built from the
            /// same rows, so they are empty together.
            /// </summary>
            private bool AnyKmkZanMoney()
            {
                if (m_OutputsKmkIdHashSet.Count > 0 || m_OutputsGroupTypeHashSet.Count > 0)
                {
                    return true;
                }

                return false;
            }

            private bool RequiresRemove_SingleRow(BETrialBalanceAxis axis)
            {
                switch (axis.DisplayItemType)
                {
                    case DisplayItemType.Kmk:
                        return RequiresRemove_Kmk(axis);

                    case DisplayItemType.Cal:
                        return RequiresRemove_Calculation(axis);

                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
                }
            }

            /// <summary>
            /// Reads axis.Kmk.Id, so a SingleRow Kmk axis must carry a Kmk.
            /// </summary>
            private bool RequiresRemove_Kmk(BETrialBalanceAxis axis)
            {
                if (m_OutputsKmkIdHashSet.Contains(axis.Kmk.Id))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// For example, an axis with group types [A, B] is kept when the output set contains B.
            /// </summary>
            private bool RequiresRemove_Calculation(BETrialBalanceAxis axis)
            {
                if (axis.GroupTypeList.Exists(groupType => m_OutputsGroupTypeHashSet.Contains(groupType)))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// An AddKmk axis survives when any of its child Kmks has an output row.
            /// </summary>
            private bool RequiresRemove_AddKmk(BETrialBalanceAxis axis)
            {
                if (axis.ChildKmkList.Exists(childKmk => m_OutputsKmkIdHashSet.Contains(childKmk.Id)))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Matches on display type, layout, Kmk id and item name. An axis with no Kmk counts as
            /// id 0, so it matches rows whose KmkId is 0.
            /// </summary>
            private bool EqualTrialBalanceAxis(BETrialBalanceAxis axis, BETrialBalance trialBalance)
            {
                if (axis.DisplayItemType == trialBalance.DisplayItemType
                    && axis.LayoutId == trialBalance.LayoutId)
                {
                    if ((axis.Kmk == null ? 0 : axis.Kmk.Id) == trialBalance.KmkId
                        && axis.ItemName == trialBalance.ItemName)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Applies the locked-row clearing to the BS, PL and CR lists, skipping any list that is
        /// null.
        /// </summary>
        private BITrialBalanceResult ClearLockMoneyAndRatioItem(
            BITrialBalanceResult trialBalanceResult)
        {
            if (trialBalanceResult.BSList != null)
            {
                trialBalanceResult.BSList = ClearLockMoneyAndRatioItem(
                    trialBalanceResult.BSList);
            }

            if (trialBalanceResult.PLList != null)
            {
                trialBalanceResult.PLList = ClearLockMoneyAndRatioItem(
                    trialBalanceResult.PLList);
            }

            if (trialBalanceResult.CRList != null)
            {
                trialBalanceResult.CRList = ClearLockMoneyAndRatioItem(
                    trialBalanceResult.CRList);
            }

            return trialBalanceResult;
        }

        private List<BETrialBalance> ClearLockMoneyAndRatioItem(
            List<BETrialBalance> trialBalanceList)
        {
            // Only Kmk and Cal rows are touched. Locked rows have all five amounts set to zero,
            // while their HojoList stays as it was, since SetHojoRows skipped locked rows.
            trialBalanceList.ForEach(trialBalance =>
                {
                    if (trialBalance.DisplayItemType != DisplayItemType.Kmk
                        && trialBalance.DisplayItemType != DisplayItemType.Cal)
                    {
                        return;
                    }

                    if (trialBalance.Lock)
                    {
                        trialBalance.ZenZan = decimal.Zero;
                        trialBalance.DrMoney = decimal.Zero;
                        trialBalance.CrMoney = decimal.Zero;
                        trialBalance.Zan = decimal.Zero;
                        trialBalance.Ratio = decimal.Zero;
                    }
                });

            return trialBalanceList;
        }

        /// <summary>
        /// Final step on each non-null list. It must stay last, because SetHojoRows and
        /// RemoveUnnecessaryRow read the references it clears.
        /// </summary>
        private BITrialBalanceResult ClearMasterReference(
            BITrialBalanceResult trialBalanceResult)
        {
            if (trialBalanceResult.BSList != null)
            {
                trialBalanceResult.BSList = ClearMasterReference(
                    trialBalanceResult.BSList);
            }

            if (trialBalanceResult.PLList != null)
            {
                trialBalanceResult.PLList = ClearMasterReference(
                    trialBalanceResult.PLList);
            }

            if (trialBalanceResult.CRList != null)
            {
                trialBalanceResult.CRList = ClearMasterReference(
                    trialBalanceResult.CRList);
            }

            return trialBalanceResult;
        }

        private List<BETrialBalance> ClearMasterReference(
            List<BETrialBalance> trialBalanceList)
        {
            // Every row has Kmk, CombineFromKmkList and Axis set to null, so the result returned
            // to the caller carries no master objects.
            trialBalanceList.ForEach(trialBalance =>
                {
                    trialBalance.Kmk = null;
                    trialBalance.CombineFromKmkList = null;

                    trialBalance.Axis = null;
                });

            return trialBalanceList;
        }

        #endregion
    }
}
