/*
 * Builds the common Hojo list report, in which each column is one common Hojo page entry and each
 * row is one Kmk, with a total row at the end. The caller validates the request with
 * ValidateConstraints, refreshes the local master caches with SyncCacheMasters and loads Comp,
 * HojoList and KmkList with LoadMasters, and then passes those masters to CreateCommonHojoList.
 * That method filters the Kmks and asks CommonHojoItemCreator to run one balance calculation per
 * usable page entry. It then reads one item per column back for each Kmk row and for the total
 * row. Failures are stored on the context through SetAccConstraintError, and the boolean methods
 * return false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.SharedTool;
using TORMETO.Acc.BusinessEntity.Validation;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Instrumentation;
using TORMETO.BaseFramework.Validation;

namespace TORMETO.Acc.BusinessComponent
{
    #region 共通補助一覧表
    internal class BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext : BCReportMethodContext
    {
        #region プロパティ
        public override string EntityName
        {
            get { return "共通補助一覧表"; }
        }

        /// <summary>
        /// Hides the base property with a typed view; the getter casts, so a base Condition that is
        /// not a BEAccCondition makes it throw InvalidCastException.
        /// </summary>
        public new BEAccCondition Condition
        {
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }

        /// <summary>
        /// Each entry supplies an EntryHojoUnionId and a ColumnNumber and yields at most one report
        /// column; the list is only assigned in the constructor and may be null until
        /// ValidateConstraints rejects it.
        /// </summary>
        public List<CommonHojoPageEntry> CommonHojoPageEntryList { get; private set; }
        #endregion

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext(BusinessResult result, List<CommonHojoPageEntry> commonHojoPageEntryList)
            : base(result)
        {
            // The caller's list is stored by reference, and null is accepted here;
            // ExceptionConstraintCommonHojoPageEntryListNotNull reports it later.
            this.CommonHojoPageEntryList = commonHojoPageEntryList;
        }

        /// <summary>
        /// ローカルマスタを最新に同期させます。
        /// </summary>
        public bool SyncCacheMasters()
        {
            // Registers the Bu, BuGroup, Kmk and Hojo cachers and syncs them in one call; on
            // failure the syncer's result becomes this context's error.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());

            if (syncCacher.SyncCacheLocalMasters() == false)
            {
                this.SetAccConstraintError(syncCacher.Result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// パラメータの検証をします。
        /// </summary>
        public bool ValidateConstraints()
        {
            // The two not-null checks come before the constraints that read Condition and the
            // entry list; the lambda body is evaluated only when the constraint invokes it, not
            // while the list is built.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionNotNull());
            constraints.Add(new ExceptionConstraintCommonHojoPageEntryListNotNull());
            constraints.Add(new ExceptionConstraintCondition(() => this.Condition.Validate_TrialBalanceBuList(isOutputCommonHojoList: false, isKmkListOutput: false)));
            constraints.Add(new ExceptionConstraintCommonHojoPageEntryListSpec());
            constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));
            constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition));
            constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None, TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));
            constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuGroupEntryNotExists());

            // Only an Error status rejects the request; warnings still pass.
            return this.CheckConstraints(constraints).Status != BusinessStatus.Error;
        }

        /// <summary>
        /// 各マスタをロードする
        /// </summary>
        public bool LoadMasters()
        {
            // The order matters: the Hojo list must exist before Kmk ids can be taken from it, and
            // Comp supplies the Kmk attribute pattern; the first failure stops the chain.
            if (RetrieveComp() == false)
            {
                return false;
            }

            if (RetrieveTargetHojoList() == false)
            {
                return false;
            }

            if (RetrieveTargetKmkList() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Memoized: a HojoList already loaded is kept and no query is made. It requires a non-null
        /// CommonHojoPageEntryList.
        /// </summary>
        private bool RetrieveTargetHojoList()
        {
            if (this.HojoList != null)
            {
                return true;
            }

            // Duplicate union ids collapse, so entries with ids 5, 5 and 8 give one query for 5
            // and 8.
            IEnumerable<int> hojoIdCollection = this.CommonHojoPageEntryList.ConvertAll<int>((entry) => entry.EntryHojoUnionId).Distinct();

            if (hojoIdCollection.Count() == 0)
            {
                // With no entries there is nothing to look up, so an empty list is cached and the
                // query is skipped.
                this.HojoList = new List<BEHojoSimple>();
                return true;
            }

            // One union id can match several Hojo records; CreateCommonHojoItemCreator groups them
            // back by HojoUnionId.
            var result = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition
                {
                    HojoUnionIdCollection = hojoIdCollection.ToList(),
                    HojoUnionIdOperator = WhereQueryOperator.In,
                    ByCache = true
                });

            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return false;
            }

            this.HojoList = result.Target;
            return true;
        }

        /// <summary>
        /// Also memoized, and it loads Comp and HojoList itself, so it also works when called
        /// without LoadMasters.
        /// </summary>
        private bool RetrieveTargetKmkList()
        {
            if (this.KmkList != null)
            {
                return true;
            }

            if (RetrieveComp() == false || RetrieveTargetHojoList() == false)
            {
                return false;
            }

            // Kmk ids come from the loaded Hojo records, so only Kmks that own a target Hojo are
            // loaded.
            var kmkIdCollection = this.HojoList.ConvertAll<int>((beHojo) => beHojo.KmkId).Distinct();

            if (kmkIdCollection.Count() == 0)
            {
                this.KmkList = new List<BEKmk>();
                return true;
            }

            // 科目リストを取得する
            var result = FindKmk(kmkIdCollection, this.Comp.DefaultKmkAttributePattern);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return false;
            }

            this.KmkList = result.Target;
            return true;
        }

        /// <summary>
        /// Queries the Kmks in blocks of at most the cache IN-parameter limit: with 250 ids and a
        /// limit of 100 it calls Find three times, with 100, 100 and 50 ids. The first error result
        /// is returned as is, and any blocks already read are discarded.
        /// </summary>
        private BusinessEntityResult<List<BEKmk>> FindKmk(IEnumerable<int> kmkIdCollection, int pattern)
        {
            List<BEKmk> beKmkList = new List<BEKmk>();
            IBCKmk bcKmk = BCFactory.Instance.CreateBCKmk();

            BEKmkCondition condition = new BEKmkCondition()
            {
                Pattern = pattern,
                UseMode = true,
                ByCache = true,
                IdOperator = WhereQueryOperator.In
            };

            int maxByParamIdCount = BlockCountDef.GetUseInParamBlockMaxCount(byCache: true, entityTypeName: "Kmk");
            foreach (IEnumerable<int> splitIdCollection in DACommonTool.SplitCollection<int>(kmkIdCollection, maxByParamIdCount))
            {
                // The same condition object is reused, and only its id block is replaced before
                // each sequential Find.
                condition.IdCollection = splitIdCollection.ToList();

                var result = bcKmk.Find(condition);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }

                beKmkList.AddRange(result.Target);
            }

            // The success result carries only Target; its Status keeps its default value.
            return new BusinessEntityResult<List<BEKmk>>() { Target = beKmkList };
        }

        /// <summary>
        /// 共通補助一覧表の繰り返し集計情報リストを作成します
        /// </summary>
        public List<BETrialBalanceBuList> CreateCommonHojoList(BEComp beComp, List<BEKmk> beKmkList, List<BEHojoSimple> beHojoList, DatabaseCollationType collationType)
        {
            // Returns an empty list, with no total row, when no Kmk qualifies or when every row is
            // excluded; otherwise the Kmk rows are sorted by code under the given collation and
            // the total row is appended after sorting, so it is always last.
            List<BETrialBalanceBuList> targetList = new List<BETrialBalanceBuList>();

            // 計算対象の科目を取得し
            List<BEKmk> calcTargetKmkList = GetCalcTargetKmkList(beKmkList, beComp);

            // 計算対象の科目がない場合
            if (calcTargetKmkList.Count == 0)
            {
                // SQL計算をバイパスします。
                return targetList;
            }

            // 共通補助項目の作成機能を作成します。
            CommonHojoItemCreator itemCreator = CreateCommonHojoItemCreator(beComp, calcTargetKmkList, beHojoList);

            // 計算対象科目ごとで作成します。
            calcTargetKmkList.ForEach((beKmk) =>
                {
                    // Each row gets one item per calculated column, in the order the columns were
                    // accepted by the item creator.
                    var targetElement = CreateKmkRow(beKmk, itemCreator);

                    if (!IsKmkRowExcluded(targetElement))
                    {
                        targetList.Add(targetElement);
                    }
                });

            // 明細行がない場合は、合計行を作成せずに返します。
            if (targetList.Count == 0)
            {
                return targetList;
            }

            // 科目をコードでソートします。
            targetList.Sort((kmkRow1, kmkRow2) => StringTool.Compare(kmkRow1.Kmk.Code, kmkRow2.Kmk.Code, collationType));

            // 合計行の作成をします。
            var totalRow = CreateTotalRow(targetList, itemCreator);
            // Added after the sort so that the total row never takes part in the code ordering.
            targetList.Add(totalRow);

            return targetList;
        }

        private List<BEKmk> GetCalcTargetKmkList(List<BEKmk> beKmkList, BEComp beComp)
        {
            return beKmkList.FindAll((beKmk) => IsCalcTargetKmk(beKmk, beComp));
        }

        /// <summary>
        /// In PL-only mode only Kmks in the PL group are kept; in any other mode every Kmk passes.
        /// </summary>
        private bool IsCalcTargetKmk(BEKmk beKmk, BEComp beComp)
        {
            // 本部用帳簿と部門集計用帳簿の場合
            if (IsCalcOnlyPLKmk(beComp.BuManageMode))
            {
                // 損益科目以外の場合
                if (beKmk.IsGroupType(KmkAttributeGroupType.PLGroup) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True only for BuManageMode.PL with a specific Bu selected: PL with BuId 0 still
        /// calculates every Kmk.
        /// </summary>
        private bool IsCalcOnlyPLKmk(BuManageMode buManageMode)
        {
            // 本部用帳簿と部門集計用帳簿で、かつ、本部を使用しない場合
            return buManageMode == BuManageMode.PL && this.Condition.BuCondition.BuId != 0;
        }

        /// <summary>
        /// Walks the page entries in list order and runs one balance calculation for each usable
        /// entry. A failed calculation sets the context error but does not stop the loop, so that
        /// column is simply missing from the result.
        /// </summary>
        private CommonHojoItemCreator CreateCommonHojoItemCreator(BEComp beComp, List<BEKmk> calcTargetKmkList, List<BEHojoSimple> beHojoList)
        {
            CommonHojoItemCreator itemCreator = new CommonHojoItemCreator(this.Condition, calcTargetKmkList);
            var commonHojoLookup = beHojoList.ToLookup<BEHojoSimple, int>((beHojo) => beHojo.HojoUnionId);

            this.CommonHojoPageEntryList.ForEach((entry) =>
                {
                    // The lookup indexer yields an empty sequence for an unknown key, so a union
                    // id with no Hojo records gives an empty list, which IsCalcTargetCommonHojo
                    // rejects.
                    List<BEHojoSimple> commonHojoList = commonHojoLookup[entry.EntryHojoUnionId].ToList();

                    if (IsCalcTargetCommonHojo(commonHojoList, calcTargetKmkList) == false)
                    {
                        // この補助の表示列は全対象科目がロック科目の補助
                        return;
                    }

                    // The calculation is filtered by the individual Hojo ids, not by the union id.
                    BEZanCalcCondition cond = CreateZanCalcCondition(beComp.BuManageMode, commonHojoList.ConvertAll<int>((beHojo) => beHojo.Id));
                    var result = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(cond, beComp);
                    if (result.Status == BusinessStatus.Error)
                    {
                        // A failed balance calculation is recorded as this context's error and
                        // this column is dropped.
                        this.SetAccConstraintError(result);
                        return;
                    }

                    result.Target.Join(calcTargetKmkList);

                    // Column collections are added in call order, and this order defines the
                    // column order of every row and of the total row.
                    itemCreator.SetZanCalcData(entry.ColumnNumber, result.Target);
                });

            return itemCreator;
        }

        /// <summary>
        /// Rejects a column when it has no Hojo records, or when every calculation-target Kmk
        /// owning one of its Hojo records is locked. Example: Hojo Kmks {10, 20} with targets {10
        /// locked, 30} are rejected, while {10 unlocked, 30} are accepted.
        /// </summary>
        private bool IsCalcTargetCommonHojo(List<BEHojoSimple> commonHojoList, List<BEKmk> calcTargetKmkList)
        {
            if (commonHojoList.Count == 0)
            {
                return false;
            }

            HashSet<int> commonHojoKmkIdSet = new HashSet<int>(commonHojoList.ConvertAll<int>((beHojo) => beHojo.KmkId));
            if (IsAllKmkLocked(commonHojoKmkIdSet, calcTargetKmkList) == true)
            {
                return false;
            }

            HashSet<int> calcTargetKmkIdSet = new HashSet<int>(calcTargetKmkList.Select<BEKmk, int>((beKmk) => beKmk.Id));
            // RemoveWhere returns how many ids it removed, so zero means no target Kmk owns any of
            // these Hojo records; only the local set is changed.
            if (calcTargetKmkIdSet.RemoveWhere(commonHojoKmkIdSet.Contains) == 0)
            {
                // calcTargetKmkList と commonHojoList の共通部分科目がない場合
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the ids against the list and tests the lock type of each match; when nothing
        /// matches, All over the empty sequence returns true.
        /// </summary>
        private bool IsAllKmkLocked(IEnumerable<int> kmkIdCollection, List<BEKmk> beKmkList)
        {
            return beKmkList.FindAll((beKmk) => kmkIdCollection.Contains(beKmk.Id)).All((beKmk) => beKmk.KmkLockType == MasterLockType.Locked);
        }

        private BEZanCalcCondition CreateZanCalcCondition(BuManageMode buManageMode, List<int> hojoIdList)
        {
            // Debit and credit are requested together because CalcKmkMoney nets them; the Kmk
            // attribute follows the same PL-only rule as the Kmk filter, and period, journal
            // class, Bu and tax settings are copied from Condition.
            return new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.Zandaka,
                CalcWay = CalcWayForZanCalc.MonthKei1,
                CalcTypes = CalcTypeForZanCalcFlags.Kari | CalcTypeForZanCalcFlags.Kashi,
                KmkAttributeType = IsCalcOnlyPLKmk(buManageMode) ? KmkAttributeType.Pl : KmkAttributeType.Indeterminate,
                IsOccurInOrder = false,
                CalcDateFrom = this.Condition.CalcDateFrom,
                CalcDateTo = this.Condition.CalcDateTo,
                JournalClassFrom = this.Condition.JournalClassFrom,
                JournalClassTo = this.Condition.JournalClassTo,
                ManageClassTypes = this.Condition.ManageClassType,
                BuCondition = this.Condition.BuCondition,
                IsInTax = this.Condition.OtherCondition.IsInTax,
                IsCommonHojo = true,
                HojoIdList = hojoIdList
            };
        }

        /// <summary>
        /// Locked rows keep their items but get a null Total; other rows total their items, so
        /// items of 100 and -30 give a Total of 70.
        /// </summary>
        private BETrialBalanceBuList CreateKmkRow(BEKmk beKmk, CommonHojoItemCreator itemCreator)
        {
            bool isLock = beKmk.KmkLockType == MasterLockType.Locked;

            // Every column holds an item for each calculation-target Kmk, so this lookup finds one
            // for each Kmk in calcTargetKmkList; with no accepted columns the list is empty.
            List<BETrialBalanceBuItem> rowItemList = itemCreator.GetKmkRowItemList(beKmk.Id);

            return new BETrialBalanceBuList
            {
                LayoutId = 0,
                DisplayItemType = DisplayItemType.Both,
                InsertPositionKmkCode = null,
                OrderNumber = 0,
                Lock = isLock,
                KmkId = beKmk.Id,
                ItemName = string.Empty,
                ParentId = 0,
                ItemList = rowItemList,
                Total = isLock == true ? null : itemCreator.GetTotal(rowItemList),
                Kmk = beKmk
            };
        }

        /// <summary>
        /// A row without columns is always dropped. With Is0Yen every other row is kept; without it
        /// a row is dropped only when all its items are 0, so 0 and 0 is dropped, while 0 and 5 is
        /// kept even when its Kmk is locked.
        /// </summary>
        private bool IsKmkRowExcluded(BETrialBalanceBuList row)
        {
            if (row.ItemList.Count == 0)
            {
                return true;
            }

            // 金額0表示の場合
            if (this.Condition.OtherCondition.Is0Yen == true)
            {
                // 除外しない
                return false;
            }
            else
            {
                return row.ItemList.Exists((item) => item.Money != 0) == false;
            }
        }

        /// <summary>
        /// The column sums come from the item creator and cover every calculation-target Kmk,
        /// locked ones included, not only the rows kept in kmkRowList.
        /// </summary>
        private BETrialBalanceBuList CreateTotalRow(List<BETrialBalanceBuList> kmkRowList, CommonHojoItemCreator itemCreator)
        {
            bool isLock = IsTotalRowLocked(kmkRowList);

            var rowItemList = itemCreator.GetTotalRowItemList();
            return new BETrialBalanceBuList
            {
                LayoutId = 0,
                DisplayItemType = DisplayItemType.TotalItem,
                InsertPositionKmkCode = null,
                OrderNumber = 0,
                Lock = isLock,
                KmkId = 0,
                ItemName = isLock ? string.Empty : "合計",
                ParentId = 0,
                ItemList = rowItemList,
                Total = isLock == true ? null : itemCreator.GetTotal(rowItemList),
                Kmk = null
            };
        }

        /// <summary>
        /// With Is0Yen any locked row locks the total. Without it a locked row counts only when it
        /// has a non-zero item.
        /// </summary>
        private bool IsTotalRowLocked(List<BETrialBalanceBuList> kmkRowList)
        {
            if (this.Condition.OtherCondition.Is0Yen)
            {
                return kmkRowList.Exists((row) => row.Lock);
            }
            else
            {
                // 明細行のいずれかがロック科目で、
                // 金額0円フラグをOFFの場合は、計算対象外の明細行を除くので、
                // 計算対象の明細行のうち、１行でもロック科目でなければ、合計行は「合計」表示。
                return kmkRowList.Exists((row) => row.Lock && row.ItemList.Exists((item) => item.Money != 0));
            }
        }

        /// <summary>
        /// Holds one ColumnItemCollection per accepted column, each mapping a Kmk id to that
        /// column's item. SetZanCalcData must be called for every column before any row or total is
        /// read.
        /// </summary>
        public class CommonHojoItemCreator
        {
            private readonly BEAccCondition m_Condition;
            private readonly List<BEKmk> m_CalcTargetKmkList;
            private readonly List<ColumnItemCollection> m_ItemCollectionList = new List<ColumnItemCollection>();

            public CommonHojoItemCreator(BEAccCondition condition, List<BEKmk> rowKmkList)
            {
                m_Condition = condition;
                m_CalcTargetKmkList = rowKmkList;
            }

            /// <summary>
            /// An item is made for every calculation-target Kmk, with 0 when the balance data has
            /// no entry for it. This is why later lookups by Kmk id find a value, and a duplicate
            /// Kmk in the list would throw.
            /// </summary>
            public void SetZanCalcData(int columnNumber, List<BEZanCalc> zanCalcList)
            {
                ColumnItemCollection collection = new ColumnItemCollection();

                m_CalcTargetKmkList.ForEach((beKmk) =>
                    {
                        decimal money = CalcKmkMoney(beKmk, zanCalcList);
                        BETrialBalanceBuItem item = CreateItem(columnNumber, money);

                        collection.AddKmkRowItem(beKmk.Id, item);
                    });

                m_ItemCollectionList.Add(collection);
            }

            /// <summary>
            /// Takes the first balance entry for the Kmk and computes debit minus credit, negating
            /// it for credit-mode Kmks, and then adds the prior balance when CalcType asks for it.
            /// Example: Dr 500 and Cr 200 on a Cr Kmk give -300, and with ZenZanMoney 1000 the
            /// result is 700; the prior balance is added after negation, not negated.
            /// </summary>
            private decimal CalcKmkMoney(BEKmk beKmk, List<BEZanCalc> zanCalcList)
            {
                var target = zanCalcList.Find((zanCalc) => zanCalc.KmkId == beKmk.Id);
                if (target == null)
                {
                    return 0m;
                }

                decimal money = target.DrMoney - target.CrMoney;
                if (NeedNegate(beKmk.DrCrMode))
                {
                    money = decimal.Negate(money);
                }

                if (NeedZenZan())
                {
                    money += target.ZenZanMoney;
                }

                return money;
            }

            /// <summary>
            /// Any DrCrMode other than Dr or Cr throws instead of guessing a sign.
            /// </summary>
            private bool NeedNegate(DrCrMode drCrMode)
            {
                switch (drCrMode)
                {
                    case DrCrMode.Dr: return false;
                    case DrCrMode.Cr: return true;
                    default: throw AccExceptionFactory.CreateInvalidEnumException("DrCrMode");
                }
            }

            /// <summary>
            /// CalcType is read from the shared condition on every call, and an unexpected value
            /// throws.
            /// </summary>
            private bool NeedZenZan()
            {
                switch (m_Condition.CalcType)
                {
                    case CalcType.NoZenZan: return false;
                    case CalcType.IncludeZenZan: return true;
                    default: throw AccExceptionFactory.CreateInvalidEnumException("CalcType");
                }
            }

            private BETrialBalanceBuItem CreateItem(int columnNumber, decimal money)
            {
                // 割合は本システムには無いので、0を設定する
                return new BETrialBalanceBuItem() { ColumnNumber = columnNumber, Money = money, Ratio = 0 };
            }

            /// <summary>
            /// Returns one item per column in insertion order, and throws KeyNotFoundException if a
            /// column lacks the Kmk.
            /// </summary>
            public List<BETrialBalanceBuItem> GetKmkRowItemList(int kmkId)
            {
                return m_ItemCollectionList.ConvertAll<BETrialBalanceBuItem>((itemCollection) => itemCollection.GetKmkRowItem(kmkId));
            }

            /// <summary>
            /// Sums the given items into one item with ColumnNumber 0; an empty list gives 0.
            /// </summary>
            public BETrialBalanceBuItem GetTotal(List<BETrialBalanceBuItem> rowItemList)
            {
                decimal money = rowItemList.Sum((item) => item.Money);
                return CreateItem(columnNumber: 0, money: money);
            }

            /// <summary>
            /// A column with no items would throw from ColumnNumber; CreateCommonHojoList returns
            /// before this point when there are no calculation-target Kmks, so each column here has
            /// at least one item.
            /// </summary>
            public List<BETrialBalanceBuItem> GetTotalRowItemList()
            {
                return m_ItemCollectionList.ConvertAll<BETrialBalanceBuItem>((itemCollection) => CreateItem(itemCollection.ColumnNumber, itemCollection.TotalMoney));
            }

            /// <summary>
            /// All items in one collection are created by SetZanCalcData with the same column
            /// number, so the first item's number stands for the whole column.
            /// </summary>
            private class ColumnItemCollection
            {
                private readonly Dictionary<int, BETrialBalanceBuItem> m_ItemKmkIdDict = new Dictionary<int, BETrialBalanceBuItem>();

                public bool IsKmkItemEmpty
                {
                    get { return m_ItemKmkIdDict.Count == 0; }
                }

                public int ColumnNumber
                {
                    get
                    {
                        if (this.IsKmkItemEmpty)
                        {
                            throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                        }

                        return m_ItemKmkIdDict.Values.First<BETrialBalanceBuItem>().ColumnNumber;
                    }
                }

                public decimal TotalMoney
                {
                    // Sums the items of every Kmk in this column, regardless of lock state or row
                    // exclusion.
                    get { return m_ItemKmkIdDict.Values.Sum((item) => item.Money); }
                }

                public void AddKmkRowItem(int kmkId, BETrialBalanceBuItem item)
                {
                    // Each Kmk may appear only once per column, and a second add throws instead of
                    // overwriting.
                    if (m_ItemKmkIdDict.ContainsKey(kmkId))
                    {
                        throw AccExceptionFactory.CreateInvalidOperationException("kmkId");
                    }

                    m_ItemKmkIdDict.Add(kmkId, item);
                }

                public BETrialBalanceBuItem GetKmkRowItem(int kmkId)
                {
                    BETrialBalanceBuItem item;
                    // A missing Kmk throws KeyNotFoundException instead of returning null.
                    if (m_ItemKmkIdDict.TryGetValue(kmkId, out item) == false)
                    {
                        throw AccExceptionFactory.CreateKeyNotFoundException("kmkId");
                    }

                    return item;
                }
            }
        }

        private class ExceptionConstraintCommonHojoPageEntryListNotNull : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // The type test comes before any use of context, so a wrong context type raises an
                // argument error instead of a null dereference.
                BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext context = methodContext as BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext;
                if (methodContext is BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext == false)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (context.CommonHojoPageEntryList == null)
                {
                    // A null list is reported as a TormetoBCException carrying the Warning event
                    // log entry type.
                    throw new TormetoBCException(
                        ErrorMessageException.GetNotNullMessage("共通補助ページ内容"),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Checks the page entries in list order, and the first invalid entry throws with the
        /// general spec message followed by that entry's own message, so later entries are not
        /// checked. It dereferences the list directly, which is why it is added after the not-null
        /// constraint in ValidateConstraints.
        /// </summary>
        private class ExceptionConstraintCommonHojoPageEntryListSpec : IBusinessConstraint
        {
            /// <summary>
            /// This is an explicit interface implementation, so Check can only be reached through
            /// an IBusinessConstraint reference.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext context = methodContext as BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext;
                if (methodContext is BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext == false)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                context.CommonHojoPageEntryList.ForEach((pageEntry) =>
                    {
                        if (pageEntry.Validate() == false)
                        {
                            StringBuilder builder = new StringBuilder();
                            builder.AppendLine(ErrorMessageException.GetSpecMessage("共通補助ページ内容"));
                            builder.Append(pageEntry.GetInvalidMessage());
                            throw new TormetoBCException(
                                builder.ToString(),
                                EventLogEntryType.Warning);
                        }
                    });
            }
        }
    }
    #endregion
}
