/*
 * Builds a foreign-currency report, and the list of output candidates for it, from balance
 * calculations. CalculateOutput and FindOutputCandidate both first check the local master caches.
 * They then run registered constraints through a BCForeignCurrencyReportListMethodContext and stop
 * with an error result on a failure. CalculateOutput loads Comp, Kmk, Bu and foreign-currency
 * masters into a MasterManager, and Calc fetches plain Kmk balances and Kmk-by-currency balances
 * in ID blocks. Calc then turns each target Kmk into a row of currency columns, an optional
 * difference column and a total column with ratios. FindOutputCandidate keeps the Bu and Kmk
 * combinations that have balances (or all of them when zero figures are requested) and, for more
 * than one Kmk ID, sorts them by Bu code then Kmk code under the database collation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨一覧表
    /// </summary>
    [ExceptionContext(BCForeignCurrencyReportList.Name, BCForeignCurrencyReportList.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCForeignCurrencyReportList : ContextBoundObject, IBCForeignCurrencyReportList
    {
        /// <summary>
        /// Most IDs sent to one balance calculation call: FindKmkZanCalc splits Kmk IDs into blocks
        /// of this size, and the currency paths share it between currency IDs and Kmk IDs.
        /// </summary>
        private const int BlockCount = 1000;
        /// <summary>
        /// Largest block of currency IDs; once currency IDs exceed this, each Kmk block is limited
        /// to BlockCount minus 500, which is 500 IDs.
        /// </summary>
        private const int FCIdBlockCount = 500;
        /// <summary>
        /// Decimal places passed to Tool.RoundOff when each item's percentage ratio is computed.
        /// </summary>
        private const int RatioDigits = 2;
        /// <summary>
        /// Count of leading characters dropped from an inner error code before it is set on the
        /// outer result; the inner code must be at least this long or Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private const int ErrorCodeLength = 8;

        /// <summary>
        /// Name and Code feed the ExceptionContext attribute; Code, a method code and ExpErrCode
        /// are concatenated into each public method's ErrCode, e.g. BCFRL + BCFRL080 + 900 gives
        /// BCFRLBCFRL080900.
        /// </summary>
        internal const string Name = "外貨一覧表";
        internal const string Code = "BCFRL";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Method codes, also stored on the method context as MethodCode by the matching public
        /// method.
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCFRL080";
        internal const string MethodCode_FindOutputCandidate = "BCFRL450";

        /// <summary>
        /// Bundles the master lists one operation needs; each constructor fills a different subset
        /// of the properties and leaves the others null.
        /// </summary>
        private class MasterManager
        {
            /// <summary>勘定科目リスト</summary>
            public List<BEKmk> KmkList { get; private set; }
            /// <summary>部門リスト</summary>
            public List<BEBu> BuList { get; private set; }
            /// <summary>部門グループリスト</summary>
            public List<BEBuGroup> BuGroupList { get; private set; }
            /// <summary>外貨リスト</summary>
            public List<BEForeignCurrency> ForeignCurrencyList { get; private set; }
            /// <summary>会社パラメータ</summary>
            public BEComp Comp { get; private set; }

            /// <summary>
            /// Used by CalculateOutput: kmkList is already narrowed to the Kmk condition, and
            /// buList is empty unless GetTargetKmkList will read it.
            /// </summary>
            public MasterManager(List<BEKmk> kmkList, List<BEBu> buList, List<BEForeignCurrency> fcList, BEComp comp)
            {
                this.KmkList = kmkList;
                this.BuList = buList;
                this.ForeignCurrencyList = fcList;
                this.Comp = comp;
            }
            /// <summary>
            /// Used by FindMasters for sorting; at most one of buList and buGroupList is non-null,
            /// depending on the Bu select type.
            /// </summary>
            public MasterManager(List<BEKmk> kmkList, List<BEBu> buList, List<BEBuGroup> buGroupList)
            {
                this.KmkList = kmkList;
                this.BuList = buList;
                this.BuGroupList = buGroupList;
            }
        }

        /// <summary>見出し項目作成処理</summary>
        /// <param name="beCondition">BEAccCondition 一覧表条件エンティティ</param>
        /// <returns>実行結果</returns>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Other, ErrCode = BCForeignCurrencyReportList.Code + BCForeignCurrencyReportList.MethodCode_CalculateOutput + BCForeignCurrencyReportList.ExpErrCode)]
        public BusinessEntityResult<List<BEForeignCurrencyReportList>> CalculateOutput
            (BEAccCondition beCondition)
        {
            BusinessEntityResult<List<BEForeignCurrencyReportList>> ret = new BusinessEntityResult<List<BEForeignCurrencyReportList>>();

            // 局所マスタキャッシュの整合性確認
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            // The caches must agree before any master is read; on failure the cacher's error is
            // copied onto ret and nothing else runs.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // The shortened code goes on ret while the full inner result stays reachable
                // through InnerResult.
                ret.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(ErrorCodeLength), syncCacher.Result.ErrorMessage);
                ret.InnerResult = syncCacher.Result;
                return ret;
            }
            // メソッドコンテキスト
            BCForeignCurrencyReportListMethodContext methodContext = new BCForeignCurrencyReportListMethodContext(ret);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCForeignCurrencyReportList.MethodCode_CalculateOutput;

            // 会社パラメータ読み込み |排他制御は非対応
            if (!methodContext.RetrieveComp())
            {
                ret.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(ErrorCodeLength)
                    , methodContext.BusinessResult.ErrorMessage);
                ret.InnerResult = methodContext.BusinessResult;
                return ret;
            }
            // 制約を登録
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // OtherCondition is required here; Calc reads IsOutputDifference and Is0Yen from it.
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(() =>
                {
                    return beCondition.Validate_ForeignCurrencyReportList(isRequireItem: false, isRequireOtherCondition: true);
                }));
            methodContext.Constraints.Add
                (new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.KmkList,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add
                (new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add
                (new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.ForeignCurrencyList,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add
                (new ConstraintCollectionExsistRefMasterLockRefMaster());
            methodContext.Constraints.Add
                (new ConstraintRefMasterLockRefMaster(
                    ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                    ConstraintRefMasterLockRefMaster.EntityType.Condition));
            // All mode checks Bu locks over all Kmk entries, PL mode over the PL-specified Kmk
            // list; any other mode adds neither constraint.
            if (methodContext.Comp.BuManageMode == BuManageMode.All)
            {
                methodContext.Constraints.Add
                    (new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            }
            else if (methodContext.Comp.BuManageMode == BuManageMode.PL)
            {
                methodContext.Constraints.Add
                    (new ConstraintRefMasterLockBuPLSpecifiedKmkList());
            }
            methodContext.Constraints.Add
                (new ConstraintBuConsistency
                    (ConstraintBuConsistency.CheckBuManageType.None,
                    ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add
                (new ConstraintBuKmkListConsistencyPL(
                ConstraintBuKmkListConsistencyPL.EntityType.Condition));
            methodContext.Constraints.Add
                (new ConstraintBuGroupEntryNotExists());
            // Constraints run in the order added; ret is replaced by the context's result, and
            // that object is what the caller receives from here on.
            ret = methodContext.CheckConstraints();
            // 制約違反がある場合は、処理終了
            if (ret.Status == BusinessStatus.Error) return ret;
            // Loads Kmk entries for the company's default attribute pattern; on failure the method
            // ends, returning ret as it stands.
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true)) return ret;
            List<BEBu> buList = new List<BEBu>();
            // BuList is loaded only in the one case where GetTargetKmkList reads it: no Kmk
            // condition, PL mode and no specific Bu (BuId <= 0); otherwise an empty list is
            // passed.
            if (beCondition.KmkList.Count == 0 && methodContext.Comp.BuManageMode == BuManageMode.PL && beCondition.BuCondition.BuId <= 0)
            {
                if (!methodContext.RetrieveBuList()) return ret;
                buList = methodContext.BuList;
            }
            if (!methodContext.RetrieveForeignCurrencyList()) return ret;

            List<BEKmk> kmkList = new List<BEKmk>();
            // Filtering the master list keeps master order and silently drops condition IDs that
            // are not in the master; with no Kmk condition every loaded Kmk is used.
            if (beCondition.KmkList.Count > 0)
            {
                kmkList.AddRange(methodContext.KmkList
                                    .Where(
                                        target =>
                                        beCondition.KmkList.Exists(
                                            kmkId =>
                                            kmkId == target.Id)));
            }
            else
            {
                kmkList.AddRange(methodContext.KmkList);
            }
            var masterManager = new MasterManager(kmkList, buList, methodContext.ForeignCurrencyList, methodContext.Comp);

            ret.Target = Calc(masterManager, beCondition);
            return ret;
        }

        /// <summary>
        /// Builds the rows: fetches balances, picks the target Kmk entries, numbers the currency
        /// columns, then turns each Kmk into one row, skipping rows whose figures are all zero
        /// unless Is0Yen is set.
        /// </summary>
        private List<BEForeignCurrencyReportList> Calc(MasterManager masterManager, BEAccCondition beCondition)
        {
            List<BEZanCalc> kmkZans = new List<BEZanCalc>();
            // Plain Kmk balances feed only the difference column, so they are not fetched when
            // IsOutputDifference is off.
            if (beCondition.OtherCondition.IsOutputDifference)
            {
                kmkZans = FindKmkZanCalc(beCondition, masterManager);
            }
            List<BEZanCalc> kmkFCZans = FindKmkFCZanCalc(beCondition, masterManager);
            var reportList = new List<BEForeignCurrencyReportList>();
            // No balances at all gives an empty report, unless zero figures were requested, in
            // which case every target Kmk still gets a row of zeros.
            if (kmkZans.Count == 0 && kmkFCZans.Count == 0 && !beCondition.OtherCondition.Is0Yen)
            {
                return reportList;
            }
            List<BEKmk> targetKmkList = GetTargetKmkList(masterManager, beCondition);
            if (targetKmkList.Count == 0) return reportList;
            // Expects at most one plain balance per KmkId, since ToDictionary throws
            // ArgumentException on a duplicate key; the lookup, by contrast, groups many currency
            // balances under one Kmk and yields an empty sequence for a Kmk with none.
            var kmkZanDict = kmkZans.ToDictionary(target => target.KmkId);
            var fcZanByKmkLookup = kmkFCZans.ToLookup(target => target.KmkId);
            // colIndex numbers currency columns from 1 in master order, not condition order: with
            // master currencies of ids 3, 5 and 9 and a condition of [9, 3], fcDict becomes {1: id
            // 3, 2: id 9}.
            int colIndex = 1;
            var fcDict = new Dictionary<int, BEForeignCurrency>();
            // An empty currency condition selects every currency in the master.
            var targetFCIdList = beCondition.ForeignCurrencyList.Count > 0 ? beCondition.ForeignCurrencyList :
                                        masterManager.ForeignCurrencyList.Select(target => target.Id).ToList();
            // 外貨条件の外貨情報をディクショナリに格納
            masterManager.ForeignCurrencyList
                .FindAll(target => targetFCIdList.Exists(id => id == target.Id))
                .ForEach(target =>
                    {
                        fcDict.Add(colIndex, target);
                        colIndex++;
                    });

            targetKmkList.ForEach(kmk =>
            {
                var currentRow = new BEForeignCurrencyReportList
                    {
                        KmkId = kmk.Id,
                    };
                // BEForeignCurrencyItemのリストを作る
                var fcItemList = CreateForeignCurrencyItemList(fcZanByKmkLookup[kmk.Id], fcDict, beCondition.CalcType, kmk);
                // 差異数字情報のBEForeignCurrencyItemを作る
                BEForeignCurrencyItem differenceItem = new BEForeignCurrencyItem();
                if (beCondition.OtherCondition.IsOutputDifference)
                {
                    // kmkZan stays null when the Kmk has no plain balance; CreateDifferenceItem
                    // then leaves the difference money unset.
                    BEZanCalc kmkZan = null;
                    kmkZanDict.TryGetValue(kmk.Id, out kmkZan);
                    differenceItem = CreateDifferenceItem(fcItemList, kmkZan, beCondition.CalcType, kmk);
                }
                // "0円数字を出力する"設定か、BEForeignCurrencyItemか差異BEForeignCurrencyItemのいずれかのMoneyがゼロではない場合だけ一覧表に追加
                if (!beCondition.OtherCondition.Is0Yen && !IsOutput(fcItemList, beCondition.OtherCondition.IsOutputDifference, differenceItem))
                {
                    // return inside the ForEach lambda only skips this Kmk; later Kmk entries are
                    // still processed.
                    return;
                }
                // ロックされている科目の場合は外貨数字はゼロ
                if (kmk.KmkLockType == MasterLockType.Child)
                {
                    // The zero test above used the real figures, so a locked Kmk with balances
                    // still gets a row, shown as zeros with Lock set; in AddItemList, Lock also
                    // stops ratios and zeroes the total.
                    currentRow.Lock = true;
                    fcItemList.ForEach(target =>
                    {
                        target.Money = decimal.Zero;
                        target.FcMoney = decimal.Zero;
                        target.Rate = decimal.Zero;
                    });
                    differenceItem.Money = decimal.Zero;
                }
                AddItemList(currentRow, fcItemList, beCondition.OtherCondition.IsOutputDifference, differenceItem);
                reportList.Add(currentRow);
            });
            return reportList;
        }

        /// <summary>
        /// Gets plain Kmk balances: one call without a Kmk filter when there is no Kmk condition,
        /// otherwise one call per block of at most BlockCount IDs, with the results concatenated
        /// and then passed through Join with the Kmk master list.
        /// </summary>
        private List<BEZanCalc> FindKmkZanCalc(BEAccCondition beCondition, MasterManager masterManager)
        {
            // 科目残高計算
            BEZanCalcCondition condition = CreateZanCalcCondition(true, beCondition);
            // 科目条件がなしの場合は部門残高条件に対応付加しているデータ件数が1000件を超えるため、
            // 科目条件を伴わないConditionの設定を行う
            if (beCondition.KmkList.Count == 0)
            {
                var zans = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                zans.Target.Join(masterManager.KmkList);
                return zans.Target;
            }
            var zanList = new List<BEZanCalc>();
            // Example: 2500 Kmk IDs give GetRange(0, 1000), GetRange(1000, 1000) and
            // GetRange(2000, 500); the same condition object is reused, with its KmkIdList
            // replaced on each pass.
            for (int i = 0; i < beCondition.KmkList.Count; i += BlockCount)
            {
                List<int> targetKmkIdList = null;
                if (i + BlockCount >= beCondition.KmkList.Count)
                {
                    targetKmkIdList = beCondition.KmkList.GetRange(i, beCondition.KmkList.Count - i);
                }
                else
                {
                    targetKmkIdList = beCondition.KmkList.GetRange(i, BlockCount);
                }
                condition.KmkIdList = targetKmkIdList;
                var zanCalcs = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                if (zanCalcs.Target.Count > 0)
                {
                    zanList.AddRange(zanCalcs.Target);
                }
            }
            zanList.Join(masterManager.KmkList);
            return zanList;
        }

        /// <summary>
        /// Gets balances per Kmk and currency. Currency blocks are nested outside Kmk blocks, with
        /// one call per pair, so the Kmk IDs plus currency IDs in a call stay within BlockCount;
        /// with neither condition given, a single unfiltered call is made.
        /// </summary>
        private List<BEZanCalc> FindKmkFCZanCalc(BEAccCondition beCondition, MasterManager masterManager)
        {
            var condition = CreateZanCalcCondition(false, beCondition);
            // 科目条件がなし、外貨条件がなしの場合は部門残高条件に対応付加しているデータ件数が1000件を超えるため、
            // 科目・外貨条件を伴わないConditionの設定を行う
            if (beCondition.KmkList.Count == 0 && beCondition.ForeignCurrencyList.Count == 0)
            {
                var zanCalcs = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                zanCalcs.Target.Join(masterManager.KmkList, masterManager.ForeignCurrencyList);
                return zanCalcs.Target;
            }
            var fcIdListBlocks = GetIdListBolcks(beCondition.ForeignCurrencyList, FCIdBlockCount);
            // Worked sizes: 1200 currency IDs split into 500, 500 and 200 and leave 500 per Kmk
            // block; 30 currency IDs form one block and leave 970; an empty currency condition
            // leaves 1000, because the Count used here is then 0.
            var fcIdBlockCount = fcIdListBlocks.Count > 1 ? FCIdBlockCount : beCondition.ForeignCurrencyList.Count;
            var kmkIdListBlocks = GetIdListBolcks(beCondition.KmkList, BlockCount - fcIdBlockCount);
            var zanCalcList = new List<BEZanCalc>();         
            fcIdListBlocks.ForEach(fcIdList =>
            {
                // A block whose first ID is 0 is the placeholder GetIdListBolcks returns for an
                // empty list, so that filter is left unset and the query is not restricted on that
                // side.
                if (fcIdList[0] != 0)
                {
                    condition.ForeignCurrencyIdList = fcIdList;
                }
                kmkIdListBlocks.ForEach(kmkIdList =>
                {
                    if (kmkIdList[0] != 0)
                    {
                        condition.KmkIdList = kmkIdList;
                    }
                    // The call count is currency blocks times Kmk blocks, e.g. 3 × 4 gives 12
                    // calls, all appended to one list.
                    var zanCalcs = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                    if (zanCalcs.Target.Count > 0)
                    {
                        zanCalcList.AddRange(zanCalcs.Target);
                    }
                });
            });                     
            
            zanCalcList.Join(masterManager.KmkList, masterManager.ForeignCurrencyList);
            return zanCalcList;
        }

        /// <summary>
        /// Chooses which Kmk entries get rows. A Kmk condition or a non-PL mode keeps the whole
        /// list; the list is narrowed only in PL mode with no Kmk condition.
        /// </summary>
        private List<BEKmk> GetTargetKmkList(MasterManager masterManager, BEAccCondition beCondition)
        {
            if (beCondition.KmkList.Count > 0 || masterManager.Comp.BuManageMode != BuManageMode.PL)
            {
                return masterManager.KmkList;
            }
            // With a specific Bu, the Kmk entries kept are those matching the combined General,
            // AssetsLiabilities and PLGroup flags.
            if (beCondition.BuCondition.BuId > 0)
            {
                return masterManager.KmkList.FindAll(
                    target => target.IsGroupType
                        (KmkAttributeGroupType.General
                        | KmkAttributeGroupType.AssetsLiabilities
                        | KmkAttributeGroupType.PLGroup
                    )
                );
            }
            // With no specific Bu, any Bu with a Child lock limits rows to PLGroup Kmk entries; if
            // none is locked, all Kmk entries stay.
            if (masterManager.BuList.Exists(target => target.BuLockType == MasterLockType.Child))
            {
                return masterManager.KmkList.FindAll(
                    target => target.IsGroupType(KmkAttributeGroupType.PLGroup)
                );
            }
            return masterManager.KmkList;
        }

        /// <summary>
        /// 外貨情報のリストから一覧表用の外貨情報項目のリストを作成する。
        /// </summary>
        /// <param name="fcZans">外貨情報の残高リスト</param>
        /// <param name="fcDict">外貨情報のディクショナリ。一覧表の列順を定義する。</param>
        /// <param name="calcType">集計方法</param>
        /// <param name="kmk">科目</param>
        /// <returns>外貨情報項目のリスト</returns>
        private List<BEForeignCurrencyItem> CreateForeignCurrencyItemList(
            IEnumerable<BEZanCalc> fcZans, Dictionary<int, BEForeignCurrency> fcDict, CalcType calcType, BEKmk kmk)
        {
            // No selected currencies means no currency columns; the row can still carry the
            // difference and total items.
            if (fcDict.Count == 0) return new List<BEForeignCurrencyItem>(); ;
            // Keyed by currency ID so that each fcDict column finds its balance; ToDictionary
            // throws if one Kmk has two balances for the same currency. A currency with no balance
            // still gets an item, with Money, FcMoney and Rate unset.
            var zanDict = fcZans.ToDictionary(target => target.ForeignCurrency.Id);
            var itemList = new List<BEForeignCurrencyItem>();
            // 外貨数字の辞書の順に項目を作成
            foreach (var keyValuePair in fcDict)
            {
                BEZanCalc fcZan;
                zanDict.TryGetValue(keyValuePair.Value.Id, out fcZan);
                itemList.Add(CreateForeignCurrencyItem( keyValuePair, calcType, kmk, fcZan));
            }
            return itemList;
        }

        /// <summary>
        /// 外貨一覧表に出力する外貨情報項目を作成する。
        /// </summary>
        /// <param name="fc">キー：外貨一覧表で出力する列番号、値：外貨エンティティ</param>
        /// <param name="calcType">集計方法</param>
        /// <param name="kmk">科目</param>
        /// <param name="fcZan">外貨残高情報</param>
        /// <returns>外貨情報項目</returns>
        private BEForeignCurrencyItem CreateForeignCurrencyItem(
            KeyValuePair<int, BEForeignCurrency> fc, CalcType calcType, BEKmk kmk, BEZanCalc fcZan)
        {
            var item = new BEForeignCurrencyItem
                {
                    ColumnNmuber = fc.Key,
                    Type = DataType.ForeignCurrency,
                    ForeignCurrencyId = fc.Value.Id
                };
            
            // Money and FcMoney use the same CalcMoney rule, so Rate compares like-for-like
            // amounts; without a balance the item keeps only its column, type and currency ID.
            if (fcZan != null)
            {
                item.Money = CalcMoney(calcType, kmk.DrCrMode, fcZan.ZenZanMoney, fcZan.DrMoney, fcZan.CrMoney);
                item.FcMoney = CalcMoney(calcType, kmk.DrCrMode, fcZan.ZenZanFCMoney, fcZan.DrFCMoney, fcZan.CrFCMoney);
                item.Rate = CalcRate(item.Money, item.FcMoney, fc.Value);
            }
            
            return item;
        }

        /// <summary>
        /// 差異数字情報の外貨情報項目を作る
        /// </summary>
        /// <param name="fcItemList">外貨情報項目のリスト</param>
        /// <param name="kmkZan">科目残高計算情報</param>
        /// <param name="calcType">集計方法</param>
        /// <param name="kmk">科目</param>
        /// <returns>差異数字情報の外貨情報項目</returns>
        private BEForeignCurrencyItem CreateDifferenceItem(
            List<BEForeignCurrencyItem> fcItemList, BEZanCalc kmkZan, CalcType calcType, BEKmk kmk)
        {
            // The difference column comes right after the currency columns, e.g. three currency
            // items give it ColumnNmuber 4.
            BEForeignCurrencyItem differenceItem = new BEForeignCurrencyItem
                    {
                        ColumnNmuber = fcItemList.Count + 1,
                        Type = DataType.Difference
                    };
            if (kmkZan != null)
            {
                // Example: a Kmk total of 10000 with currency items of 6000 and 3000 gives a
                // difference of 1000, the part of the Kmk balance not covered by the selected
                // currencies.
                decimal generalForeignCurrencySum = CalcMoney(calcType, kmk.DrCrMode, kmkZan.ZenZanMoney, kmkZan.DrMoney, kmkZan.CrMoney);                
                differenceItem.Money = generalForeignCurrencySum - fcItemList.Sum(target => target.Money);
            }
            return differenceItem;
        }

        /// <summary>
        /// 一覧表に出力するかどうかを判定する
        /// </summary>
        /// <param name="fcItemList">外貨情報項目のリスト</param>
        /// <param name="isOutputDifference">差異数字を出力するかどうかのフラグ</param>
        /// <param name="differenceItem">差異数字情報</param>
        /// <returns></returns>
        private bool IsOutput(
            List<BEForeignCurrencyItem> fcItemList, bool isOutputDifference, BEForeignCurrencyItem differenceItem)
        {
            // 外貨金額・外貨数字のどちらかがゼロではない外貨情報項目があれば出力
            if (fcItemList.Exists(target => target.Money != decimal.Zero || target.FcMoney != decimal.Zero))
            {
                return true;
            }
            // 差異数字情報があり、その金額がゼロではなければ出力
            if (isOutputDifference && differenceItem.Money != decimal.Zero)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the currency items, then the difference item if requested, then the total.
        /// Ratios are set on every item before the total is added, so the total item gets no Ratio
        /// here.
        /// </summary>
        private void AddItemList(BEForeignCurrencyReportList report, List<BEForeignCurrencyItem> fcItemList, bool isOutputDifference, BEForeignCurrencyItem differenceItem)
        {
            if (fcItemList.Count > 0)
            {
                report.ItemList.AddRange(fcItemList);
            }

            // 差異を出力する場合は差異項目を追加
            if (isOutputDifference)
            {
                report.ItemList.Add(differenceItem);
            }
            // 合計列情報作成
            var totalItem = CreateTotalItem(fcItemList, isOutputDifference, report.Lock, differenceItem.Money);
            // ロックされていたら比率を表示しない
            if (!report.Lock)
            {
                // Each ratio is the item's percentage share of the total; with the difference
                // column shown, the total equals the Kmk balance, so the ratios add up to about
                // 100.
                report.ItemList.ForEach(target => target.Ratio = CalcRatio(target.Money, totalItem.Money));
            }
            report.ItemList.Add(totalItem);
        }

        /// <summary>
        /// The total column follows the last item: count + 2 with a difference column, count + 1
        /// without. Money is the currency items plus differenceMoney, or zero when locked;
        /// continuing the difference example, 6000 + 3000 + 1000 = 10000.
        /// </summary>
        private BEForeignCurrencyItem CreateTotalItem(List<BEForeignCurrencyItem> fcItemList, bool isOutputDifference, bool isLock, decimal differenceMoney)
        {
            BEForeignCurrencyItem totalItem = new BEForeignCurrencyItem
                {
                    ColumnNmuber = isOutputDifference ? fcItemList.Count + 2 : fcItemList.Count + 1,
                    Type = DataType.Total,
                    Money = isLock ? decimal.Zero : (fcItemList.Select(target => target.Money).Sum() + differenceMoney),
                };
            return totalItem;
        }

        /// <summary>
        /// CalcType.All uses only the period movements; any other type adds the opening balance
        /// zenZan. DrCrMode sets the sign: with zenZan 100, dr 50 and cr 20, a Dr Kmk gives 30
        /// under All and 130 otherwise, and a Cr Kmk gives -30 and 70.
        /// </summary>
        private decimal CalcMoney(CalcType type, DrCrMode drCrMode, decimal zenZan, decimal drMoney, decimal crMoney)
        {
            decimal money = decimal.Zero;
            if (type == CalcType.All)
            {
                if (drCrMode == DrCrMode.Dr)
                {
                    money = drMoney - crMoney;
                }
                else
                {
                    money = crMoney - drMoney;
                }
            }
            else
            {
                if (drCrMode == DrCrMode.Dr)
                {
                    money = zenZan + drMoney - crMoney;
                }
                else
                {
                    money = zenZan + crMoney - drMoney;
                }
            }
            return money;
        }

        /// <summary>
        /// The rate is money per unit of foreign money, passed to Tool.RoundDown with the
        /// currency's DecimalPlaces, e.g. 15000 / 120 = 125. A zero FcMoney returns 0, so the
        /// decimal division never throws DivideByZeroException.
        /// </summary>
        private decimal CalcRate(decimal money, decimal fcMoney, BEForeignCurrency fc)
        {
            if (fcMoney == decimal.Zero) return decimal.Zero;
            return Tool.RoundDown(money / fcMoney, (int)fc.DecimalPlaces);
        }

        /// <summary>
        /// The ratio is a percentage share: money 250 of a total of 1000 gives 25, rounded by
        /// Tool.RoundOff to RatioDigits places. A zero total returns 0 instead of dividing by zero.
        /// </summary>
        private decimal CalcRatio(decimal money, decimal totalMoney)
        {
            if (totalMoney == decimal.Zero) return decimal.Zero;
            return Tool.RoundOff((money * 100) / totalMoney, BCForeignCurrencyReportList.RatioDigits);
        }

        /// <summary>
        /// Returns the Bu and Kmk pairs that would produce report output. Unlike CalculateOutput,
        /// this checks constraints before reading company parameters, and it validates the
        /// condition and the three output conditions rather than master references and locks.
        /// </summary>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Other, ErrCode = BCForeignCurrencyReportList.Code + BCForeignCurrencyReportList.MethodCode_FindOutputCandidate + BCForeignCurrencyReportList.ExpErrCode)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate
            (BEAccCondition beCondition, BuOutputCondition buOutputCondition,
            KmkOutputCondition kmkOutputCondition, ForeignCurrencyOutputCondition foreignCurrencyOutputCondition)
        {
            // 戻り値
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // 局所マスタキャッシュの整合性確認
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(ErrorCodeLength), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            // メソッドコンテキスト
            BCForeignCurrencyReportListMethodContext methodContext
                = new BCForeignCurrencyReportListMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCForeignCurrencyReportList.MethodCode_FindOutputCandidate;

            // 制約を登録
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, foreignCurrencyOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() =>
            {
                return beCondition.Validate_ForeignCurrencyReportList(isRequireItem: false, isRequireOtherCondition: false);
            }));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(foreignCurrencyOutputCondition, "条件指示"));
            // 制約違反がある場合は、処理終了
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            // 会社パラメータ読み込み |排他制御は非対応
            if (!methodContext.RetrieveXComp())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(ErrorCodeLength)
                    , methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            //出力候補リスト作成
            List<BEOutputCandidate> outputCandidateList
                = CreateOutputCandidateList(beCondition, buOutputCondition, kmkOutputCondition, foreignCurrencyOutputCondition, methodContext.Comp);

            //ソート処理
            if (outputCandidateList.Count > 0 && kmkOutputCondition.KmkIdList.Count > 1)
            {
                // Sorting is skipped for zero candidates or for one Kmk ID or fewer, which leaves
                // the candidates in Bu-list order. errorAction records a master load failure on
                // the context and keeps the inner result, so the Status check below can end the
                // call.
                Action<BusinessResult> errorAction = targetResult =>
                {
                    methodContext.SetConstraintError(targetResult.ErrorCode.Substring(ErrorCodeLength), targetResult.ErrorMessage);
                    result.InnerResult = targetResult;
                };
                var masterManager =FindMasters(methodContext.Comp.DefaultKmkAttributePattern, buOutputCondition.SelectType, errorAction);
                if (result.Status == BusinessStatus.Error) return result;
                SortOutputCandidateList(masterManager, outputCandidateList);
            }
            result.Target = outputCandidateList;
            return result;
        }

        /// <summary>
        /// Walks the Bu conditions and adds candidates for each Bu. The two balance conditions are
        /// created once and changed for each Bu, so every check reads the Bu set by the latest
        /// SetBuCondition.
        /// </summary>
        private List<BEOutputCandidate> CreateOutputCandidateList(BEAccCondition beCondition,
            BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition,
            ForeignCurrencyOutputCondition fcCoutputCondition, BEComp beComp)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();
            BEZanCalcCondition kmkZanCalcCondition = CreateZanCalcCondition(true, beCondition);
            BEZanCalcCondition kmkFCZanCalcCondition = CreateZanCalcCondition(false, beCondition);
            //選択タイプ「すべて」の場合は部門条件、部門グループ条件を使用しない [#53416]
            if (buOutputCondition.SelectType == SelectType.All)
            {
                // This changes the caller's buOutputCondition: its list is replaced by a single
                // BuId 0 entry, so one pass covers all Bu together.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0 });
            }
            var buGroupDict = BCReportTool.LoadBuGroup
                (900, buOutputCondition);

            // "0円数字を出力する"設定でなく、明細が存在しない場合は候補に加えない
            buOutputCondition.BuIdList.ForEach(buCondition =>
                {
                    // A group Bu that is unknown or has no member Bu is skipped without a
                    // candidate.
                    if (!SetBuCondition(kmkZanCalcCondition, kmkFCZanCalcCondition, buCondition, buGroupDict))
                    {
                        return;
                    }
                    // When zero figures are requested, candidates are built without any balance
                    // query: one per Kmk ID, or a single Bu-only candidate when no Kmk IDs are
                    // given.
                    if (beCondition.OtherCondition.Is0Yen)
                    {
                        // "0円数字を出力する"設定なら科目・部門だけで候補作成
                        if (kmkOutputCondition.KmkIdList.Count > 0)
                        {
                            outputCandidateList.AddRange(kmkOutputCondition.KmkIdList.Select(kmkId => new BEOutputCandidate() { Bu = buCondition, Kmk = kmkId }));
                        }
                        else
                        {
                            outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition });
                        }
                        return;
                    }
                    
                    if (kmkOutputCondition.KmkIdList.Count > 0)
                    {
                        // 科目ループの場合, 科目残高計算が成功するだけでなく結果が0件の場合も候補外とする
                        Func<BEZanCalcCondition, BusinessEntityResult<List<int>>> existsKmkZanFunc
                            = zanClacCondition => BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(zanClacCondition, beComp);
                        // Only Kmk IDs with a plain or currency balance under this Bu survive; an
                        // empty result leaves this Bu out.
                        var targetKmkIdList = FindTargetKmkIdList(kmkOutputCondition.KmkIdList, fcCoutputCondition.ForeignCurrencyIdList, kmkZanCalcCondition, kmkFCZanCalcCondition, existsKmkZanFunc);
                        if (targetKmkIdList.Count > 0)
                        {
                            outputCandidateList.AddRange(targetKmkIdList.Select(kmkId => new BEOutputCandidate() { Bu = buCondition, Kmk = kmkId }));
                        }
                        // 残高計算の結果科目リストが空ならば候補に含めない
                    }
                    else
                    {
                        // 残高があるか確認する
                        var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(kmkZanCalcCondition, beComp);
                        // A failed existence check skips this Bu silently instead of failing the
                        // whole call.
                        if (zanResult.Status == BusinessStatus.Error)
                        {
                            return;
                        }
                        var fcZanResult = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(kmkFCZanCalcCondition, beComp);
                        if (fcZanResult.Status == BusinessStatus.Error)
                        {
                            return;
                        }
                        // 科目残高か外貨科目残高のいずれかが存在する時のみリストに入れる
                        if (!(zanResult.BusinessValue == true || fcZanResult.BusinessValue == true))
                        {
                            return;
                        }
                        outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition });
                    }
                });
            return outputCandidateList;
        }

        /// <summary>
        /// Both balance conditions receive the same BuCondition instance, so the BuGroup set below
        /// is one write seen by both, and it stays on the caller's BuCondition object. Returns
        /// false when the group ID is missing from buGroupDict or its ExpandIdList is empty; a
        /// non-group Bu returns true at once.
        /// </summary>
        private bool SetBuCondition(BEZanCalcCondition kmkZanCalcCondition, BEZanCalcCondition kmkFCZanCalcCondition, BuCondition buCondition, Dictionary<int, BEBuGroup> buGroupDict)
        {
            kmkZanCalcCondition.BuCondition = buCondition;
            kmkFCZanCalcCondition.BuCondition = buCondition;
            if (!buCondition.IsGroup)
            {
                return true;
            }
            BEBuGroup group = null;
            if (!buGroupDict.TryGetValue(buCondition.BuId, out group))
            {
                return false;
            }
            if (group.ExpandIdList.Count == 0)
            {
                //部門グループに部門が登録されていない場合は、スキップ
                return false;
            }
            kmkZanCalcCondition.BuCondition.BuGroup = group;
            kmkFCZanCalcCondition.BuCondition.BuGroup = group;
            return true;
        }

        /// <summary>
        /// Uses the same block layout as FindKmkFCZanCalc but asks existsKmkZanFunc which Kmk IDs
        /// have a balance. The plain condition gets no currency IDs, so it is queried again for
        /// each currency block. Each block's two ID sets are unioned, Distinct removes repeats
        /// across blocks, and a failed call drops only its own block.
        /// </summary>
        private List<int> FindTargetKmkIdList(List<int> kmkIdList, List<int> fcIdList, BEZanCalcCondition kmkZanCalcCondition, BEZanCalcCondition kmkFCZanCalcCondition, Func<BEZanCalcCondition, BusinessEntityResult<List<int>>> existsKmkZanFunc)
        {
            var fcIdListBlocks = GetIdListBolcks(fcIdList, FCIdBlockCount);
            var fcIdBlockCount = fcIdListBlocks.Count > 1 ? FCIdBlockCount : fcIdList.Count;
            var kmkIdListBlocks = GetIdListBolcks(kmkIdList, BlockCount - fcIdBlockCount);
            var targetKmkIdList = new List<int>();
            fcIdListBlocks.ForEach(currentFcIdList =>
            {
                if (currentFcIdList[0] != 0)
                {
                    kmkFCZanCalcCondition.ForeignCurrencyIdList = currentFcIdList;
                }
                kmkIdListBlocks.ForEach(currentKmkIdList =>
                {     //ブロック分けされた科目IDを設定
                    // Both conditions get the same Kmk block, so their results cover the same IDs.
                    kmkZanCalcCondition.KmkIdList = currentKmkIdList;
                    kmkFCZanCalcCondition.KmkIdList = currentKmkIdList;
                    var zanResult = existsKmkZanFunc(kmkZanCalcCondition);
                    if (zanResult.Status == BusinessStatus.Error)
                    {
                        return;
                    }
                    var fcZanResult = existsKmkZanFunc(kmkFCZanCalcCondition);
                    if (fcZanResult.Status == BusinessStatus.Error)
                    {
                        return;
                    }
                    targetKmkIdList.AddRange(zanResult.Target.Union(fcZanResult.Target));
                });
            });                     
            return targetKmkIdList.Distinct().ToList();
        }

        /// <summary>
        /// Loads masters for sorting through the cache. Kmk entries are always loaded; Bu entries
        /// are loaded for All, Details and All_Details, and Bu groups for Group. On any failure
        /// errorAction receives the failing result and null is returned, so the caller checks
        /// status before using the return value.
        /// </summary>
        private MasterManager FindMasters(int kmkAttributePattern, SelectType buSelectType, Action<BusinessResult> errorAction)
        {   //科目リスト作成
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition
            {
                Pattern = kmkAttributePattern,
                UseMode = true,
                ByCache = true
            });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                errorAction(kmkResult);
                return null;
            }

            //部門リスト作成
            List<BEBu> buList = null;
            List<BEBuGroup> buGroupList = null;
            if (buSelectType == SelectType.All
                || buSelectType == SelectType.Details
                || buSelectType == SelectType.All_Details)
            {
                var buResult = BCFactory.Instance.CreateBCBu().Find(
                    new BEBuCondition
                    {
                        ByCache = true,
                    });
                if (buResult.Status == BusinessStatus.Error)
                {
                    errorAction(buResult);
                    return null;
                }
                buList = buResult.Target;
            }
            else if (buSelectType == SelectType.Group)
            {
                var buGroupResult = BCFactory.Instance.CreateBCBuGroup().Find(
                    new BEBuGroupCondition
                    {
                        ByCache = true,
                    });
                if (buGroupResult.Status == BusinessStatus.Error)
                {
                    errorAction(buGroupResult);
                    return null;
                }
                buGroupList = buGroupResult.Target;
            }

            return new MasterManager(kmkResult.Target, buList, buGroupList);
        }

        /// <summary>
        /// Sorts the list in place by Bu code, then by Kmk code, both compared with
        /// StringTool.Compare under the database collation. Bu codes come from the Bu list or, in
        /// group mode, from the group list, keyed by ID; each candidate's Bu and Kmk ID must be in
        /// these dictionaries, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void SortOutputCandidateList(MasterManager masterManager, List<BEOutputCandidate> outputCandidateList)
        {
            var collationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            DatabaseCollationType collation = collationResult.BusinessValue;
            var buConditionDict = new Dictionary<int, string>();
            if (masterManager.BuList != null)
            {
                buConditionDict = masterManager.BuList.ToDictionary(target => target.Id, target => target.Code);
            }
            else if (masterManager.BuGroupList != null)
            {
                buConditionDict = masterManager.BuGroupList.ToDictionary(target => target.Id, target => target.Code);
            }
            var kmkDict = masterManager.KmkList.ToDictionary(target => target.Id);
            outputCandidateList.Sort((x, y) =>
            {
                int cmpVal = 0;
                //「すべて」の場合は未計上部門0をセットしてあるので比較不要
                if (x.Bu.BuId != 0)
                {
                    string buX = buConditionDict[x.Bu.BuId];
                    string buY = buConditionDict[y.Bu.BuId];
                    cmpVal = StringTool.Compare(buX, buY, collation);
                }
                if (cmpVal != 0) return cmpVal;
                BEKmk kmkX = kmkDict[x.Kmk];
                BEKmk kmkY = kmkDict[y.Kmk];
                return StringTool.Compare(kmkX.Code, kmkY.Code, collation);
            });
        }

        /// <summary>
        /// 科目残高計算条件の設定作成
        /// </summary>
        /// <param name="isKmkZan">科目残高か</param>
        /// <param name="beCondition">一覧表条件</param>
        /// <returns>科目残高計算条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(bool isKmkZan, BEAccCondition beCondition)
        {
            // 科目残高か外貨科目残高かで計算方法が違う
            CalcWayForZanCalc calcWay = isKmkZan ? CalcWayForZanCalc.None : CalcWayForZanCalc.ExcludeStartDate | CalcWayForZanCalc.IgnoreKmkUsage;
            
            CalcTypeForZanCalcFlags calcTypes = CalcTypeForZanCalcFlags.MainLedger;
            // Every calc type except NotCount_Carrayover adds the carryover flag to the main ledger data.
            if (beCondition.CalcType != CalcType.NotCount_Carrayover)
            {
                calcTypes |= CalcTypeForZanCalcFlags.Carrayover;
            }

            // A new condition is built on every call, so callers can replace its KmkIdList,
            // ForeignCurrencyIdList and BuCondition without affecting other callers; the two kinds
            // differ only in CalcWay.
            var condition = new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.Voucher,
                CalcWay = calcWay,
                CalcTypes = calcTypes,
                IsOccurInOrder = false,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
                BuCondition = beCondition.BuCondition
            };
            return condition;
        }

        /// <summary>
        /// IDリストをブロック分けしたリストを取得
        /// </summary>
        /// <param name="conditionIdList">IDリスト</param>
        /// <param name="blockCount">分割数</param>
        /// <returns>ブロック分けされたIDリスト</returns>
        private List<List<int>> GetIdListBolcks(List<int> conditionIdList, int blockCount)
        {
            // Splits IDs into consecutive blocks of at most blockCount, e.g. 2300 IDs with 1000
            // give 1000, 1000 and 300. A list within the limit is returned as the same instance in
            // a single block, and an empty list yields one placeholder block {0}, which callers
            // treat as no ID filter.
            List<List<int>> idListBlocks = new List<List<int>>();
            int i = 0;
            if (conditionIdList.Count > blockCount)
            {
                for (; i < conditionIdList.Count; i += blockCount)
                {
                    if (i + blockCount >= conditionIdList.Count)
                    {
                        idListBlocks.Add(conditionIdList.GetRange(i, conditionIdList.Count - i));
                    }
                    else
                    {
                        idListBlocks.Add(conditionIdList.GetRange(i, blockCount));
                    }
                }
            }
            else if (conditionIdList.Count > 0)
            {
                idListBlocks.Add(conditionIdList);
            }
            else
            {
                idListBlocks.Add(new List<int> { 0 });
            }
            return idListBlocks;
        }
    }
}
