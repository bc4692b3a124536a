/*
 * Computes a foreign-currency report from balance calculations and lists the Bu/Kmk pairs worth
 * reporting. CalculateOutput syncs local master caches, runs a constraint list over the condition
 * and loads the Kmk, Bu and currency masters into a MasterManager. Calc then asks the balance
 * component twice, once per Kmk and once per Kmk and currency, and for every target Kmk that
 * passes the output tests emits a Kmk row, its currency rows and a difference row.
 * FindOutputCandidate returns (Bu, Kmk) pairs that have balances, which a caller turns into
 * separate CalculateOutput conditions. Kmk ID lists go to the balance component in blocks of
 * KmkIdListBlockCount.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨集計表のビジネスコンポーネントクラスです。
    /// </summary>
    [ExceptionContext("外貨集計表", "BCFCR", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCForeignCurrencyReport : ContextBoundObject, IBCForeignCurrencyReport
    {
        /// <summary>
        /// ロジック補助クラス
        /// </summary>
        private class MasterManager
        {
            /// <summary>
            /// 科目リストを取得します。
            /// </summary>
            public List<BEKmk> KmkList { get; private set; }

            /// <summary>
            /// 補助リストを取得します。
            /// </summary>
            public List<BEBu> BuList { get; private set; }

            /// <summary>
            /// 部門グループリストを取得します
            /// </summary>
            public List<BEBuGroup> BuGroupList { get; private set; }

            /// <summary>
            /// 外貨情報リストを取得します。
            /// </summary>
            public List<BEForeignCurrency> ForeignCurrencyList { get; private set; }

            /// <summary>
            /// 会社情報を取得します。
            /// </summary>
            public BEComp Comp { get; private set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="kmkList">科目リスト</param>
            /// <param name="buList">補助リスト</param>
            /// <param name="fcList">外貨情報リスト</param>
            /// <param name="comp">会社情報</param>
            public MasterManager(List<BEKmk> kmkList, List<BEBu> buList, List<BEForeignCurrency> fcList, BEComp comp)
            {
                // CalculateOutput uses this constructor. BuGroupList stays null, which is harmless
                // because Calc and GetTargetKmkList only read the Kmk, Bu and currency lists and
                // Comp.
                this.KmkList = kmkList;
                this.BuList = buList;
                this.ForeignCurrencyList = fcList;
                this.Comp = comp;
            }

            /// <summary>
            /// 補助一括抽出用コンストラクタ
            /// </summary>
            /// <param name="kmkList">科目リスト</param>
            /// <param name="buList">補助リスト</param>
            /// <param name="buGroupList">部門グループリスト</param>
            public MasterManager(List<BEKmk> kmkList, List<BEBu> buList, List<BEBuGroup> buGroupList)
            {
                // FindMasters uses this constructor, so ForeignCurrencyList and Comp stay null.
                // Depending on the Bu select type, buList or buGroupList may also be null, and
                // SortOutputCandidateList checks for that before building its code dictionary.
                this.KmkList = kmkList;
                this.BuList = buList;
                this.BuGroupList = buGroupList;
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        internal const string Name = "外貨集計表";

        /// <summary>
        /// 区分コード
        /// </summary>
        internal const string Code = "BCFCR";

        /// <summary>
        /// 例外用メソッドエラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// メソッドコード：出力対象データ集計処理
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";

        /// <summary>
        /// メソッドコード：出力対象データ抽出
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = Code + "450";



        /// <summary>
        /// IDリストの1ブロックの要素数
        /// </summary>
        private const int KmkIdListBlockCount = 1000;

        #region === IBCForeignCurrencyReport メンバ ===


        /// <summary>
        /// 外貨集計表の集計を行います。
        /// </summary>
        /// <param name="beCondition">[in] 勘定の抽出条件</param>
        /// <returns>[out] 外貨集計表（出力対象データ全体）</returns>
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEForeignCurrencyReport>> CalculateOutput(BEAccCondition beCondition)
        {
            // The result is created first so that every early return, and the method context built
            // below, report through the same object.
            var result = new BusinessEntityResult<List<BEForeignCurrencyReport>>();

            // The Kmk, Bu, BuGroup and AreaUser local master caches are synced before any
            // validation or lookup. FindOutputCandidate repeats the same set.
            var localMastersSync = new BCReportLocalMastersSyncCacher();
            localMastersSync.SyncCachers.Add(new KmkSyncCacher());
            localMastersSync.SyncCachers.Add(new BuSyncCacher());
            localMastersSync.SyncCachers.Add(new BuGroupSyncCacher());
            localMastersSync.SyncCachers.Add(new AreaUserSyncCacher());
            if (!localMastersSync.SyncCacheLocalMasters())
            {
                // On a sync failure, the error code is copied without its first eight characters,
                // and the sync result is kept as InnerResult so the caller can still see the full
                // error.
                result.SetErrorInfo(localMastersSync.Result.ErrorCode.Substring(8), localMastersSync.Result.ErrorMessage);
                result.InnerResult = localMastersSync.Result;
                return result;
            }

            // The context holds the condition, the method code, the constraints and the masters it
            // retrieves; later steps read Comp, KmkList, BuList and ForeignCurrencyList from it.
            BCForeignCurrencyReportMethodContext methodContext = new BCForeignCurrencyReportMethodContext(result);

            // 検索条件取得
            methodContext.Condition = beCondition;
            // メソッドコード
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // 定義事項取得
            if (!methodContext.RetrieveComp())
            {
                // Comp has to be loaded before the constraints are added, because the Bu-lock
                // constraint chosen below depends on Comp.BuManageMode.
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // 制約条件追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda runs only when CheckConstraints evaluates it. The arguments (false, true)
            // differ from the (false, false) passed by FindOutputCandidate.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_ForeignCurrencyReport(false, true)));
            methodContext.Constraints.Add(new Constraints.ConstraintExsistRefMasterCondition(
                Constraints.ConstraintExsistRefMasterCondition.CheckType.KmkList, Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new Constraints.ConstraintExsistRefMasterCondition(
                Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new Constraints.ConstraintCollectionExsistRefMasterLockRefMaster());
            methodContext.Constraints.Add(new Constraints.ConstraintRefMasterLockRefMaster(
                Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition));
            // Only the All and PL manage modes add a Bu-lock constraint; any other mode adds none
            // here.
            if (methodContext.Comp.BuManageMode == BuManageMode.All)
            {
                methodContext.Constraints.Add(new Constraints.ConstraintRefMasterLockBuBuManageMode(
                    Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            }
            else if (methodContext.Comp.BuManageMode == BuManageMode.PL)
            {
                methodContext.Constraints.Add(new Constraints.ConstraintRefMasterLockBuPLSpecifiedKmkList());
            }

            // The Bu consistency, PL Kmk-list consistency and BuGroup-entry checks are added for
            // every manage mode.
            methodContext.Constraints.Add(new Constraints.ConstraintBuConsistency(Constraints.ConstraintBuConsistency.CheckBuManageType.None,
                Constraints.ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new Constraints.ConstraintBuKmkListConsistencyPL(Constraints.ConstraintBuKmkListConsistencyPL.EntityType.Condition));
            methodContext.Constraints.Add(new Constraints.ConstraintBuGroupEntryNotExists());

            // The result returned by CheckConstraints replaces result, so every later return
            // carries what the constraints recorded.
            result = (BusinessEntityResult<List<BEForeignCurrencyReport>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 科目マスターを取得
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true))
            {
                // Unlike the RetrieveComp branch, no error info is copied here; result is returned
                // as it stands after the failed retrieval.
                return result;
            }

            // 補助マスターを取得
            List<BEBu> buList = new List<BEBu>();
            // The Bu master is loaded only when no Kmk IDs are given, the mode is PL and no single
            // Bu is chosen (BuId <= 0). In every other case buList stays empty and not null. That
            // is enough, because GetTargetKmkList reads BuList only in exactly this case.
            if (beCondition.KmkList.Count == 0 &&
                methodContext.Comp.BuManageMode == BuManageMode.PL &&
                beCondition.BuCondition.BuId <= 0)
            {
                // 科目抽出条件は指定がなく、会社の補助管理が費用収益のみ、補助内容の指定が全ての場合
                if (!methodContext.RetrieveBuList())
                {
                    return result;
                }
                // The list taken here is what GetTargetKmkList later scans for locked Bu entries.
                buList = methodContext.BuList;
            }

            // 外貨情報リストを取得
            if (!methodContext.RetrieveForeignCurrencyList())
            {
                // ForeignCurrencyList also fixes the row order when Is0ForeignCurrency is set,
                // because zero rows follow the master order.
                return result;
            }

            // 集計元科目
            List<BEKmk> kmkList = new List<BEKmk>();
            if (beCondition.KmkList.Count > 0)
            {
                // The order follows the master list, not the condition, and IDs missing from the
                // master are dropped. Example: a condition of [5, 2] against a master of [2, 3, 5]
                // gives [2, 5].
                kmkList.AddRange(methodContext.KmkList.Where(target => beCondition.KmkList.Exists(kmkId => kmkId == target.Id)));
            }
            else
            {
                // With no Kmk IDs given, every Kmk returned by RetrieveKmkList is a source.
                kmkList.AddRange(methodContext.KmkList);
            }

            // The manager carries the filtered Kmk list, the Bu list (possibly empty), the
            // currency master and Comp into Calc.
            MasterManager masterManager = new MasterManager(kmkList, buList, methodContext.ForeignCurrencyList, methodContext.Comp);

            // Calc can throw InvalidOperationException from FindZanCalc when a balance calculation
            // fails.
            result.Target = Calc(masterManager, beCondition);

            return result;
        }

        /// <summary>
        /// 外貨集計表データを作成します。
        /// </summary>
        /// <param name="masterManager">マスター管理クラス</param>
        /// <param name="beCondition">勘定の抽出条件</param>
        private List<BEForeignCurrencyReport> Calc(MasterManager masterManager, BEAccCondition beCondition)
        {
            // 残高データ取得
            List<BEZanCalc> kmkZans = FindZanCalc(true, beCondition, masterManager);
            // The first call groups balances per Kmk (CalcWay Kmk), and this one groups them per
            // Kmk and currency (CalcWay KmkFC).
            List<BEZanCalc> fcZans = FindZanCalc(false, beCondition, masterManager);

            List<BEForeignCurrencyReport> reportList = new List<BEForeignCurrencyReport>();

            // 残高0件かつ0円のみの出力なしのどちらでもない場合は処理を抜ける
            if (kmkZans.Count == 0 && fcZans.Count == 0 &&
                !beCondition.OtherCondition.Is0Yen && !beCondition.OtherCondition.Is0ForeignCurrency)
            {
                // The method stops early only when both balance lists are empty and neither zero
                // flag is set. With Is0Yen or Is0ForeignCurrency set, rows are still built for Kmk
                // entries that have no balance.
                return reportList;
            }

            // 出力対象の為科目リストを取得
            List<BEKmk> targetKmkList = GetTargetKmkList(masterManager, beCondition);

            // 出力対象科目が取得できない場合は処理を抜ける
            if (targetKmkList.Count == 0)
            {
                // An empty target list, for example a PL company with a locked Bu and no Bu-group
                // Kmk entries, yields an empty report.
                return reportList;
            }

            // 科目＝＞科目残高情報の辞書
            Dictionary<int, BEZanCalc> kmkZanDict = kmkZans.ToDictionary(target => target.KmkId);
            // 科目残高 ＝＞ 外貨残高情報のルックアップ
            ILookup<int, BEZanCalc> fcZanByKmkLookup = fcZans.ToLookup(target => target.KmkId);

            // This variable is shared across iterations as the TryGetValue target and is read only
            // straight after each lookup.
            BEZanCalc kmkZan = null;
            // Rows are appended in targetKmkList order, which follows the Kmk master order. Each
            // Kmk that is kept adds either a single lock row, or a Kmk row, zero or more currency
            // rows and a difference row.
            targetKmkList.ForEach(kmk =>
            {
                // 科目行
                BEForeignCurrencyReport kmkRow = null;
                // A Kmk with no per-Kmk balance gets a row holding only its Id and type, so every
                // amount is zero.
                if (kmkZanDict.TryGetValue(kmk.Id, out kmkZan))
                {
                    kmkRow = CreateKmkRow(kmkZan);
                }
                else
                {
                    // 残高情報が取れない場合は初期化
                    kmkRow = new BEForeignCurrencyReport()
                    {
                        Type = DataType.kmkRow,
                        KmkId = kmk.Id
                    };
                }

                List<BEForeignCurrencyReport> fcRows = null;
                // Is0ForeignCurrency picks the builder. When it is set, there is one row per
                // currency master entry, including zero rows. When it is not, only currency
                // balances that pass IsOutput are kept, sorted by currency code.
                if (beCondition.OtherCondition.Is0ForeignCurrency)
                {
                    // An ILookup returns an empty sequence for a missing key, so a Kmk with no
                    // currency balance still yields one zero row per currency here.
                    fcRows = CreateForeignCurrencyRows_Contains0ForeignCurrency(fcZanByKmkLookup[kmk.Id], masterManager.ForeignCurrencyList, kmk);
                }
                else
                {
                    // With no currency balance for this Kmk, the builder returns an empty list,
                    // and the difference row then equals the Kmk row.
                    fcRows = CreateForeignCurrencyRows_NotContains0ForeignCurrency(fcZanByKmkLookup[kmk.Id], masterManager.ForeignCurrencyList);
                }


                // 0円を出力する以外で出力なしの科目の場合は処理終了
                if (!beCondition.OtherCondition.Is0Yen && !IsOutputKmk(kmkRow, beCondition.OtherCondition.IsZan, fcRows))
                {
                    // Without Is0Yen, a Kmk is kept only if its own row or any currency row passes
                    // IsOutput with the IsZan flag. With Is0Yen, every target Kmk reaches the lock
                    // check.
                    return;
                }

                // ロック対象の場合
                if (kmk.KmkLockType == MasterLockType.Locked)
                {
                    // The lock test runs after the output test, so a locked Kmk with nothing to
                    // show is skipped. One that would show is replaced by this bare row with no
                    // amounts, currency rows or difference row.
                    reportList.Add(new BEForeignCurrencyReport()
                    {
                        Type = DataType.kmkRow,
                        KmkId = kmk.Id,
                        Lock = true
                    });

                    return;
                }

                // The Kmk row goes first, so consumers can read the currency and difference rows
                // that follow as belonging to it.
                reportList.Add(kmkRow);

                // The currency rows go between the Kmk row and the difference row, in the order
                // the chosen builder produced.
                if (fcRows.Count > 0)
                {
                    reportList.AddRange(fcRows);
                }

                // A difference row is added for every Kmk kept unlocked, even when fcRows is
                // empty.
                reportList.Add(CreateDifferenceRow(kmkRow, fcRows, kmk.DrCrMode));
            });

            return reportList;
        }

        /// <summary>
        /// 科目残高または外貨残高取得
        /// </summary>
        /// <param name="isKmkZan">true:科目残高</param>
        /// <param name="beCondition">外貨集計表の条件</param>
        /// <param name="masterManager">マスター管理クラス</param>
        /// <returns></returns>
        private List<BEZanCalc> FindZanCalc(bool isKmkZan, BEAccCondition beCondition, MasterManager masterManager)
        {
            // 残高条件クラスの生成
            BEZanCalcCondition condition = CreateZanCalcCondition(isKmkZan, beCondition);

            // A failed balance calculation raises an exception; only the rows in Target are used.
            List<BEZanCalc> zanList = new List<BEZanCalc>();

            // 科目IDリストの指定がある場合
            if (beCondition.KmkList.Count > 0)
            {
                // takeCount is the start index of the next block. Example: 2,500 IDs are sent as
                // 0–999, 1000–1999 and 2000–2499; the last block takes 500 because 2000 + 1000 >=
                // 2500.
                int takeCount = 0;

                while (takeCount < beCondition.KmkList.Count)
                {
                    // 1000件ずつIDリストを取得
                    List<int> kmkIdList = null;
                    // With exactly 1,000 IDs, the first pass takes all of them through this branch
                    // and the loop ends after one call.
                    if (takeCount + KmkIdListBlockCount >= beCondition.KmkList.Count)
                    {
                        kmkIdList = beCondition.KmkList.GetRange(takeCount, (beCondition.KmkList.Count - takeCount));
                    }
                    else
                    {
                        kmkIdList = beCondition.KmkList.GetRange(takeCount, KmkIdListBlockCount);
                    }
                    // The same condition object is reused, and each block overwrites its KmkIdList
                    // before the call.
                    condition.KmkIdList = kmkIdList;

                    // 勘定残高を計算
                    BusinessEntityResult<List<BEZanCalc>> calcResult =
                        BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                    // A failure in any block throws, so the blocks already added are discarded
                    // with the exception.
                    if (calcResult.Status == BusinessStatus.Error)
                    {
                        throw new InvalidOperationException(calcResult.ErrorMessage);
                    }

                    if (calcResult.Target.Count > 0)
                    {
                        // Blocks are appended in ID-list order, and nothing here removes
                        // duplicates across blocks.
                        zanList.AddRange(calcResult.Target);
                    }

                    // takeCount may step past Count on the last block, which ends the while loop.
                    takeCount += KmkIdListBlockCount;
                }
            }
            else
            {
                // 勘定残高を計算
                BusinessEntityResult<List<BEZanCalc>> calcResult =
                    BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, masterManager.Comp);
                // Without Kmk IDs, one call covers every Kmk the condition allows.
                if (calcResult.Status == BusinessStatus.Error)
                {
                    throw new InvalidOperationException(calcResult.ErrorMessage);
                }

                if (calcResult.Target.Count > 0)
                {
                    // The rows are gathered here and then joined with the masters below. Later
                    // steps read zan.Kmk (Id and DrCrMode), so they rely on that join.
                    zanList.AddRange(calcResult.Target);
                }
            }

            // 科目残高の場合
            if (isKmkZan)
            {
                // 科目情報を結合
                zanList.Join(masterManager.KmkList);
            }
            // 外貨残高の場合
            else
            {
                // 科目情報、外貨情報を結合
                zanList.Join(masterManager.KmkList, masterManager.ForeignCurrencyList);
            }

            // Per-Kmk rows are later keyed by KmkId and currency rows by KmkId and
            // ForeignCurrencyId.
            return zanList;
        }

        /// <summary>
        /// 出力対象科目リストを取得します。
        /// </summary>
        /// <param name="masterManager">マスター管理クラス</param>
        /// <param name="beCondition">勘定残高計算条件</param>
        /// <returns>[out] 科目リスト</returns>
        private List<BEKmk> GetTargetKmkList(MasterManager masterManager, BEAccCondition beCondition)
        {
            // Every Kmk is a target when Kmk IDs were given or the manage mode is not PL. Only the
            // PL mode with no Kmk IDs narrows the list below.
            if (beCondition.KmkList.Count > 0 ||
                masterManager.Comp.BuManageMode != BuManageMode.PL)
            {
                // 科目指定がある場合 || 補助の管理が費用収益のみでない場合 は全ての科目を対象とする
                return masterManager.KmkList;
            }

            // 補助部門指定がある場合は補助部門経費、収益科目のみを対象とする
            if (beCondition.BuCondition.BuId > 0)
            {
                // When a single Bu is chosen (BuId > 0), only Kmk entries of the BuDep group type
                // are reported, whatever the lock state of Bu entries.
                return masterManager.KmkList.FindAll(target => target.IsGroupType(KmkAttributeGroupType.BuDep));
            }

            // ロック補助が存在する場合は補助経費、収益のみ
            if (masterManager.BuList.Exists(target => target.BuLockType == MasterLockType.Locked))
            {
                // With all Bu entries chosen, one locked Bu in BuList is enough to limit the
                // report to Kmk entries of the Bu group type.
                return masterManager.KmkList.FindAll(target => target.IsGroupType(KmkAttributeGroupType.Bu));
            }
            else
            {
                // No locked Bu, or an empty BuList, leaves every Kmk as a target.
                return masterManager.KmkList;
            }
        }

        /// <summary>
        /// 科目行を作成します。
        /// </summary>
        /// <param name="zan">科目残高情報</param>
        private BEForeignCurrencyReport CreateKmkRow(BEZanCalc zan)
        {
            // The currency fields keep their default of zero. Zan comes from CalcZan using the
            // Kmk's own DrCrMode.
            return new BEForeignCurrencyReport()
            {
                Type = DataType.kmkRow,
                KmkId = zan.Kmk.Id,
                ZenZan = zan.ZenZanMoney,
                DrMoney = zan.DrMoney,
                CrMoney = zan.CrMoney,
                Zan = CalcZan(zan.Kmk.DrCrMode, zan.ZenZanMoney, zan.DrMoney, zan.CrMoney)
            };
        }

        /// <summary>
        /// 外貨行を作成します。（0円の場合は0を表示する）
        /// </summary>
        /// <param name="fcZans">外貨残高情報リスト</param>
        /// <param name="fcList">外貨情報リスト</param>
        /// <param name="kmk">科目</param>
        private List<BEForeignCurrencyReport> CreateForeignCurrencyRows_Contains0ForeignCurrency(IEnumerable<BEZanCalc> fcZans, List<BEForeignCurrency> fcList, BEKmk kmk)
        {
            // 外貨ID => 外貨残高情報の辞書
            Dictionary<int, BEZanCalc> fcZanDict = fcZans.ToDictionary(target => target.ForeignCurrencyId);

            // The dictionary above throws on two balances with the same ForeignCurrencyId for one
            // Kmk.
            List<BEForeignCurrencyReport> fcRows = new List<BEForeignCurrencyReport>();

            // Walking the currency master gives exactly one row per currency, in master order,
            // whether or not a balance exists.
            fcList.ForEach(fc =>
            {
                BEForeignCurrencyReport fcRow = null;
                BEZanCalc fcZan = null;
                // A currency with a balance gets full base and foreign amounts from
                // CreateForeignCurrencyRow.
                if (fcZanDict.TryGetValue(fc.Id, out fcZan))
                {
                    fcRow = CreateForeignCurrencyRow(fcZan);
                }
                else
                {
                    // A currency without a balance gets a placeholder that holds only the ids,
                    // with every amount zero.
                    fcRow = new BEForeignCurrencyReport()
                    {
                        Type = DataType.fcRow,
                        KmkId = kmk.Id,
                        ForeignCurrencyId = fc.Id
                    };
                }

                // No IsOutput filter is applied here; zero rows are what this variant is for.
                fcRows.Add(fcRow);
            });

            return fcRows;
        }

        /// <summary>
        /// 外貨行を作成します。（0円の場合は出力しない）
        /// </summary>
        /// <param name="fcZans">外貨残高情報リスト</param>
        /// <param name="fcList">外貨情報リスト</param>
        private List<BEForeignCurrencyReport> CreateForeignCurrencyRows_NotContains0ForeignCurrency(IEnumerable<BEZanCalc> fcZans, List<BEForeignCurrency> fcList)
        {
            // Returning early skips the collation lookup and the dictionary build for a Kmk with
            // no currency balances.
            if (fcZans.Count() == 0)
            {
                return new List<BEForeignCurrencyReport>();
            }

            // The sequence is copied into a list so that it can be sorted in place.
            var fcZanList = fcZans.ToList();

            // 外貨ID => 外貨情報の辞書
            Dictionary<int, BEForeignCurrency> fcDict = fcList.ToDictionary(target => target.Id);

            // 並び替え
            // 外貨情報マスタの外貨コードが昇順となるように、科目行作成時に並び替える。
            BusinessResult<DatabaseCollationType> collationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            // The collation is fetched on every call, which means once for each Kmk that has
            // currency balances.
            DatabaseCollationType collation = collationResult.BusinessValue;

            // Rows are ordered by the currency Code under the database collation. A balance whose
            // currency ID is missing from fcList throws KeyNotFoundException here.
            fcZanList.Sort((x, y) =>
            {
                BEForeignCurrency fcX = fcDict[x.ForeignCurrencyId];
                BEForeignCurrency fcY = fcDict[y.ForeignCurrencyId];
                return StringTool.Compare(fcX.Code, fcY.Code, collation);
            });

            List<BEForeignCurrencyReport> fcRows = new List<BEForeignCurrencyReport>();
            fcZanList.ForEach(fcZan =>
            {
                // Rows are built before filtering because IsOutput tests the row's fields, not the
                // raw balance.
                BEForeignCurrencyReport fcRow = CreateForeignCurrencyRow(fcZan);

                // 出力なしの場合は出力なし
                if (!IsOutput(fcRow, false))
                {
                    // IsOutput is called with false, so only rows whose six amount fields are all
                    // zero are dropped; IsZan does not apply here.
                    return;
                }

                fcRows.Add(fcRow);
            });

            return fcRows;
        }

        /// <summary>
        /// 外貨行を作成します。
        /// </summary>
        /// <param name="zan">外貨残高情報</param>
        private BEForeignCurrencyReport CreateForeignCurrencyRow(BEZanCalc zan)
        {
            // Both base and foreign amounts are copied, and Zan and FcZan use the same Kmk
            // DrCrMode in CalcZan.
            return new BEForeignCurrencyReport()
            {
                Type = DataType.fcRow,
                KmkId = zan.Kmk.Id,
                ForeignCurrencyId = zan.ForeignCurrencyId,
                ZenZan = zan.ZenZanMoney,
                DrMoney = zan.DrMoney,
                CrMoney = zan.CrMoney,
                Zan = CalcZan(zan.Kmk.DrCrMode, zan.ZenZanMoney, zan.DrMoney, zan.CrMoney),
                FcZenZan = zan.ZenZanFCMoney,
                DrFcMoney = zan.DrFCMoney,
                CrFcMoney = zan.CrFCMoney,
                FcZan = CalcZan(zan.Kmk.DrCrMode, zan.ZenZanFCMoney, zan.DrFCMoney, zan.CrFCMoney)
            };
        }

        /// <summary>
        /// 残高計算を行います。
        /// </summary>
        /// <param name="drCrMode">借方貸方</param>
        /// <param name="zenZan">前月残高（勘定科目）</param>
        /// <param name="drMoney">借方金額（勘定科目）</param>
        /// <param name="crMoney">貸方金額（勘定科目）</param>
        private decimal CalcZan(DrCrMode drCrMode, decimal zenZan, decimal drMoney, decimal crMoney)
        {
            // Any DrCrMode other than Dr or Cr falls through the switch and returns 0.
            decimal rtnZan = default(decimal);

            switch (drCrMode)
            {
                case DrCrMode.Dr:
                    // Example for Dr: a ZenZan of 100, Dr 30 and Cr 20 gives 110.
                    rtnZan = zenZan + drMoney - crMoney;
                    break;
                case DrCrMode.Cr:
                    // Example for Cr: the same 100, 30 and 20 give 90.
                    rtnZan = zenZan - drMoney + crMoney;
                    break;
            }

            return rtnZan;
        }

        /// <summary>
        /// 科目差異行を作成します。
        /// </summary>
        /// <param name="kmkRow">科目行</param>
        /// <param name="fcRows">外貨行リスト</param>
        /// <param name="drCrMode">借貸区分</param>
        private BEForeignCurrencyReport CreateDifferenceRow(BEForeignCurrencyReport kmkRow,
            List<BEForeignCurrencyReport> fcRows, DrCrMode drCrMode)
        {
            // Only base amounts are differenced; the foreign fields stay zero. Example: a Kmk
            // ZenZan of 1,000 with currency rows of 600 and 300 gives 100.
            BEForeignCurrencyReport diffRow = new BEForeignCurrencyReport()
            {
                Type = DataType.diffRow,
                KmkId = kmkRow.KmkId,
                ZenZan = kmkRow.ZenZan - fcRows.Sum(target => target.ZenZan),
                DrMoney = kmkRow.DrMoney - fcRows.Sum(target => target.DrMoney),
                CrMoney = kmkRow.CrMoney - fcRows.Sum(target => target.CrMoney),
            };

            // Zan is recomputed from the differenced figures. Because CalcZan is linear, this
            // equals the Kmk Zan minus the sum of the currency Zans when both use the same mode.
            diffRow.Zan = CalcZan(drCrMode, diffRow.ZenZan, diffRow.DrMoney, diffRow.CrMoney);

            return diffRow;
        }

        /// <summary>
        /// 科目行を出力するかどうかを判断します。
        /// </summary>
        /// <param name="kmkRow">科目行</param>
        /// <param name="isZan">残高のみ出力するフラグ</param>
        /// <param name="fcRows">外貨行リスト</param>
        private bool IsOutputKmk(BEForeignCurrencyReport kmkRow, bool isZan, List<BEForeignCurrencyReport> fcRows)
        {
            // The Kmk row alone can make the Kmk visible.
            if (IsOutput(kmkRow, isZan))
            {
                return true;
            }

            // Otherwise, any currency row that passes the same test keeps the Kmk, even when its
            // own totals are zero.
            return fcRows.Exists(target => IsOutput(target, isZan));
        }

        /// <summary>
        /// 出力するかどうかを判断します。
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="isZan">残高のみ出力するフラグ</param>
        private bool IsOutput(BEForeignCurrencyReport row, bool isZan)
        {
            // A row counts only if any of its six ZenZan or money fields is non-zero; the Zan
            // fields are not checked at this point.
            if (
                    (row.ZenZan != 0 || row.DrMoney != 0 || row.CrMoney != 0 ||
                     row.FcZenZan != 0 || row.DrFcMoney != 0 || row.CrFcMoney != 0)
                )
            {
                // With isZan set, movement alone is not enough. Example: ZenZan 50, Dr 0 and Cr 50
                // in Dr mode give a Zan of 0, so the row passes when isZan is false and fails when
                // it is true.
                if (isZan)
                {
                    if (row.Zan != 0 || row.FcZan != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    // Without isZan, any non-zero amount field is enough.
                    return true;
                }
            }

            // A row whose amounts are all zero is never output, whatever isZan says.
            return false;
        }



        /// <summary>
        /// 外貨集計表の出力対象データ抽出を行います。
        /// </summary>
        /// <param name="beCondition">[in] 勘定の抽出条件</param>
        /// <param name="buOutputCondition">部門の出力条件パラメータ</param>
        /// <param name="kmkOutputCondition">科目の出力条件パラメータ</param>
        /// <returns>[out] 抽出結果リスト</returns>
        /// <remarks>
        /// 抽出対象の科目、部門のコードを返します。
        /// 呼出し元が、このリストをもとに、引数の beCondition を複製して、
        /// 科目・補助をそれぞれ設定して、CalculateOutput() の引数とします。
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition,
            BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // The result is shared with the method context, as in CalculateOutput.
            var result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // The same four caches are synced as in CalculateOutput, with the same error copying
            // on failure.
            var localMastersSync = new BCReportLocalMastersSyncCacher();
            localMastersSync.SyncCachers.Add(new KmkSyncCacher());
            localMastersSync.SyncCachers.Add(new BuSyncCacher());
            localMastersSync.SyncCachers.Add(new BuGroupSyncCacher());
            localMastersSync.SyncCachers.Add(new AreaUserSyncCacher());
            if (!localMastersSync.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(localMastersSync.Result.ErrorCode.Substring(8), localMastersSync.Result.ErrorMessage);
                result.InnerResult = localMastersSync.Result;
                return result;
            }

            // Unlike CalculateOutput, this context loads no Kmk, Bu or currency masters;
            // FindMasters does that later if sorting is needed.
            BCForeignCurrencyReportMethodContext methodContext = new BCForeignCurrencyReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            // These constraints check for null on the condition and both output conditions,
            // validate with (false, false) and run the entity-spec checks labelled 条件指示.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_ForeignCurrencyReport(false, false)));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            // Any constraint error is returned before Comp is loaded.
            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 会社情報を取得します。（DataAccess の都合で、CheckConstraints() の後で取得する。）
            if (!methodContext.RetrieveXComp())
            {
                // The company load error is copied with the same trimming as the cache-sync error.
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // 出力候補を抽出します。
            List<BEOutputCandidate> outputCandidateList = CreateOutputCandidateList(beCondition,
                kmkOutputCondition, buOutputCondition, methodContext.Comp);

            // 科目IDリストが複数指定の場合は並び替えを行います。
            if (outputCandidateList.Count > 0 && kmkOutputCondition.KmkIdList.Count > 1)
            {
                // FindMasters returns null after calling this action. The status check below is
                // what stops a null manager from reaching the sort.
                Action<BusinessResult> conditionErrorAction = (targetResult) =>
                {
                    methodContext.SetConstraintError(targetResult.ErrorCode.Substring(8), targetResult.ErrorMessage);
                    result.InnerResult = targetResult;
                };

                // ビジネスロジック内の対処
                MasterManager masterManager = FindMasters(methodContext.Comp.DefaultKmkAttributePattern,
                    buOutputCondition.SelectType, (targetResult) => { conditionErrorAction(targetResult); });
                // An error recorded by conditionErrorAction ends the method before any sort is
                // attempted.
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }

                // The sort runs only when there are candidates and more than one Kmk ID was given.
                // Otherwise candidates stay in BuIdList order, and within a Bu in KmkIdList order.
                SortOutputCandidateList(masterManager, outputCandidateList);
            }

            // Each candidate pairs one BuCondition with one Kmk ID, or with none when no Kmk IDs
            // were given.
            result.Target = outputCandidateList;

            return result;
        }

        /// <summary>
        /// 出力候補リストを作成します。
        /// </summary>
        /// <param name="beCondition">外貨集計表の条件</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <param name="buOutputCondition">補助出力条件</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>出力候補リスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BEAccCondition beCondition,
            KmkOutputCondition kmkOutputCondition, BuOutputCondition buOutputCondition, BEComp beComp)
        {
            // 科目残高条件統一項目設定
            BEZanCalcCondition kmkZanCalcCondition = CreateZanCalcCondition(true, beCondition);

            // 外貨残高条件統一項目設定
            BEZanCalcCondition kmkFCZanCalcCondition = CreateZanCalcCondition(false, beCondition);

            // 出力候補
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            // 選択区分に応じて補助番号リストを設定
            if (buOutputCondition.SelectType == SelectType.None)
            {
                // 全科目の場合は、補助番号リストに「０」（全部門の「０」全件処理化と同様）を追加して出力する。
                buOutputCondition.BuIdList.Clear();
                // This changes the caller's buOutputCondition: with SelectType.None, BuIdList is
                // reduced to a single BuId 0 entry.
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0 });
            }

            // 補助毎に対象科目を集計する。
            Dictionary<int, BEBuGroup> buGroupDict = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // The two condition objects built above are reused for every Bu, and SetBuCondition
            // overwrites their BuCondition each time.
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                // A Bu whose group is missing or has an empty ExpandIdList is skipped without any
                // error.
                if (!SetBuCondition(kmkZanCalcCondition, kmkFCZanCalcCondition, buCondition, buGroupDict))
                {
                    // The skip only ends this ForEach step; the remaining Bu entries are still
                    // processed.
                    return;
                }

                // 0円を出力するなら
                if (beCondition.OtherCondition.Is0Yen)
                {
                    // 科目が指定されていたら
                    if (kmkOutputCondition.KmkIdList.Count > 0)
                    {
                        // Is0Yen skips every balance check. Example: 3 Kmk IDs and 2 Bu entries
                        // give 6 candidates.
                        outputCandidateList.AddRange(kmkOutputCondition.KmkIdList.Select(kmkId =>
                            new BEOutputCandidate { Bu = buCondition, Kmk = kmkId }));
                    }
                    else
                    {
                        // With no Kmk IDs, the candidate's Kmk keeps its default value. The sort,
                        // which reads Kmk, runs only when more than one Kmk ID was given, so such
                        // candidates are never sorted.
                        outputCandidateList.Add(new BEOutputCandidate { Bu = buCondition });
                    }
                }
                else
                {
                    // 科目が指定されていたら
                    if (kmkOutputCondition.KmkIdList.Count > 0)
                    {
                        // The delegate binds the company so that FindTargetKmkIdList can call it
                        // once per block for each condition.
                        Func<BEZanCalcCondition, BusinessEntityResult<List<int>>> existsKmkZanFunc = (zanClacCondition) =>
                        {
                            // ExistsKmkZan_Internal returns the Kmk IDs that have balances under
                            // the given condition.
                            return BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(zanClacCondition, beComp);
                        };

                        // This can throw InvalidOperationException if either existence check fails
                        // for a block.
                        List<int> targetKmkIdList = FindTargetKmkIdList(kmkOutputCondition.KmkIdList, existsKmkZanFunc,
                            kmkZanCalcCondition, kmkFCZanCalcCondition);

                        // A Bu whose Kmk IDs have no balances adds no candidates.
                        if (targetKmkIdList.Count > 0)
                        {
                            // Candidates follow the order of targetKmkIdList, which is not
                            // re-sorted here.
                            outputCandidateList.AddRange(new List<BEOutputCandidate>(targetKmkIdList.Select(kmkId =>
                                new BEOutputCandidate { Bu = buCondition, Kmk = kmkId })));
                        }
                    }
                    // 科目を指定していなかったら
                    else
                    {
                        // 科目残高が存在しているか
                        BusinessBoolResult kmkZanResult =
                            BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(kmkZanCalcCondition, beComp);
                        // Unlike FindTargetKmkIdList, a failed existence check here skips the Bu
                        // quietly instead of throwing.
                        if (kmkZanResult.Status == BusinessStatus.Error)
                        {
                            // Skipping this Bu leaves earlier candidates in place.
                            return;
                        }

                        // 外貨残高が存在しているか
                        BusinessBoolResult kmkFCZanResult =
                            BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(kmkFCZanCalcCondition, beComp);
                        // The currency existence check is made even when the Kmk balance already
                        // exists.
                        if (kmkFCZanResult.Status == BusinessStatus.Error)
                        {
                            // An error here also drops only this Bu.
                            return;
                        }

                        // 科目残高外貨残高どちらも存在していない場合は出力候補対象外
                        if (!kmkZanResult.BusinessValue && !kmkFCZanResult.BusinessValue)
                        {
                            // A Bu with neither Kmk nor currency balances yields no candidate.
                            return;
                        }

                        // One candidate per Bu, with no Kmk, is added when at least one balance
                        // kind exists.
                        outputCandidateList.Add(new BEOutputCandidate { Bu = buCondition });
                    }
                }
            });

            // The order follows BuIdList; sorting happens in the caller.
            return outputCandidateList;
        }

        /// <summary>
        /// 補助番号リストの1件ぶんの条件設定
        /// </summary>
        /// <param name="kmkZanCalcCondition">科目残高条件クラス (設定対象)</param>
        /// <param name="kmkFCZanCalcCondition">外貨残高条件クラス (設定対象)</param>
        /// <param name="buCondition">設定する補助番号リストの1行</param>
        /// <param name="buGroupDict">部門グループマスターの辞書</param>
        /// <returns>異常があれば false</returns>
        private bool SetBuCondition(BEZanCalcCondition kmkZanCalcCondition,
            BEZanCalcCondition kmkFCZanCalcCondition, BuCondition buCondition, Dictionary<int, BEBuGroup> buGroupDict)
        {
            // Both conditions receive the same BuCondition before the group test, so even a failed
            // Bu leaves it set on them.
            kmkZanCalcCondition.BuCondition = buCondition;
            kmkFCZanCalcCondition.BuCondition = buCondition;
            // A plain Bu needs no dictionary lookup.
            if (!buCondition.IsGroup)
            {
                return true;
            }

            BEBuGroup buGroup;
            // A group missing from buGroupDict makes this return false, and the caller skips that
            // Bu.
            if (!buGroupDict.TryGetValue(buCondition.BuId, out buGroup))
            {
                return false;
            }

            // A group with an empty ExpandIdList is treated as unusable and skipped.
            if (buGroup.ExpandIdList.Count == 0)
            {
                return false;
            }

            // The group is attached through each condition's BuCondition for use by the balance
            // checks.
            kmkZanCalcCondition.BuCondition.BuGroup = buGroup;
            kmkFCZanCalcCondition.BuCondition.BuGroup = buGroup;
            return true;
        }

        /// <summary>
        /// 科目抽出の結く取得
        /// </summary>
        /// <param name="kmkIdList">科目IDリスト</param>
        /// <param name="existsKmkZanFunc">存在チェック用のデリゲート</param>
        /// <param name="kmkZanCalcCondition">科目残高条件クラス</param>
        /// <param name="kmkFCZanClacCondition">外貨残高条件クラス</param>
        /// <returns>存在する科目ID</returns>
        private List<int> FindTargetKmkIdList(List<int> kmkIdList, Func<BEZanCalcCondition,
            BusinessEntityResult<List<int>>> existsKmkZanFunc, BEZanCalcCondition kmkZanCalcCondition,
            BEZanCalcCondition kmkFCZanClacCondition)
        {
            // IDs are collected across blocks in block order.
            List<int> kmkIdListInZan = new List<int>();

            // The blocking matches FindZanCalc, for example 2,500 IDs in blocks of 1,000, 1,000
            // and 500.
            int takeCount = 0;

            while (takeCount < kmkIdList.Count)
            {
                List<int> splitKmkIdList = null;

                // 1000件ずつIDリストを取得
                if (takeCount + KmkIdListBlockCount >= kmkIdList.Count)
                {
                    // The last block takes whatever remains, from 1 to 1,000 IDs.
                    splitKmkIdList = kmkIdList.GetRange(takeCount, (kmkIdList.Count - takeCount));
                }
                else
                {
                    splitKmkIdList = kmkIdList.GetRange(takeCount, KmkIdListBlockCount);
                }
                // Both conditions are given the same block so that their results cover the same
                // IDs.
                kmkZanCalcCondition.KmkIdList = splitKmkIdList;
                kmkFCZanClacCondition.KmkIdList = splitKmkIdList;

                // 科目残高存在チェック
                BusinessEntityResult<List<int>> kmkZanResult = existsKmkZanFunc(kmkZanCalcCondition);
                // A failed Kmk balance check stops the whole list.
                if (kmkZanResult.Status == BusinessStatus.Error)
                {
                    // On an error, no partial ID list is returned; the error is raised instead.
                    throw new InvalidOperationException(kmkZanResult.ErrorMessage);
                }

                // 外貨残高存在チェック
                BusinessEntityResult<List<int>> kmkFCZanResult = existsKmkZanFunc(kmkFCZanClacCondition);
                // A failed currency balance check also stops the whole list.
                if (kmkFCZanResult.Status == BusinessStatus.Error)
                {
                    throw new InvalidOperationException(kmkFCZanResult.ErrorMessage);
                }

                // Union removes duplicates within a block. Example: Kmk [1, 3] and currency [3, 4]
                // give [1, 3, 4]. Duplicate IDs that fall in different blocks are not merged.
                kmkIdListInZan.AddRange(kmkZanResult.Target.Union(kmkFCZanResult.Target));

                // takeCount moves on by a full block even when the last block was shorter, which
                // ends the loop.
                takeCount += KmkIdListBlockCount;
            }

            // An empty input list yields an empty result without any call.
            return kmkIdListInZan;
        }

        /// <summary>
        /// 科目、部門リストを取得します。
        /// </summary>
        /// <param name="kmkAttributePattern">会社マスターの科目属性システムパターン番号</param>
        /// <param name="buSelectType">部門の選択区分</param>
        /// <param name="errorAction">エラー時のデリゲート 【targetResult：エラー情報を含むメソッド結果
        /// 】</param>
        /// <returns>外貨集計表の条件のマスター管理クラス</returns>
        private MasterManager FindMasters(int kmkAttributePattern, SelectType buSelectType, Action<BusinessResult> errorAction)
        {
            // Kmk entries are read from the cache with the company's attribute pattern and UseMode
            // true.
            BusinessEntityResult<List<BEKmk>> kmkFindResult = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition() { Pattern = kmkAttributePattern, UseMode = true, ByCache = true });
            if (kmkFindResult.Status == BusinessStatus.Error)
            {
                // On failure, errorAction records the error and null is returned.
                errorAction(kmkFindResult);
                return null;
            }

            // Both lists start as null; the select type decides which one is filled.
            List<BEBu> buList = null;
            List<BEBuGroup> buGroupList = null;
            // None, From and Specified load Bu entries; GroupFrom loads BuGroup entries; any other
            // type loads neither.
            if (buSelectType == SelectType.None ||
                buSelectType == SelectType.From ||
                buSelectType == SelectType.Specified)
            {
                // Bu entries are read from the cache with no further filter.
                BusinessEntityResult<List<BEBu>> buFindResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });
                if (buFindResult.Status == BusinessStatus.Error)
                {
                    errorAction(buFindResult);
                    return null;
                }
                // The Bu list is what SortOutputCandidateList uses for Bu codes.
                buList = buFindResult.Target;
            }
            else if (buSelectType == SelectType.GroupFrom)
            {
                // Group entries are loaded only for GroupFrom, so BuList stays null in that case.
                BusinessEntityResult<List<BEBuGroup>> buGroupFindResult = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition() { ByCache = true });
                if (buGroupFindResult.Status == BusinessStatus.Error)
                {
                    errorAction(buGroupFindResult);
                    return null;
                }
                // Group codes stand in for Bu codes when sorting group candidates.
                buGroupList = buGroupFindResult.Target;
            }

            // The three-list constructor leaves ForeignCurrencyList and Comp unset.
            return new MasterManager(kmkFindResult.Target, buList, buGroupList);
        }

        /// <summary>
        /// 出力候補リストを並び替えを行います。
        /// </summary>
        /// <param name="masterManager">マスター管理クラス</param>
        /// <param name="outputCandidateList">出力候補リスト</param>
        private void SortOutputCandidateList(MasterManager masterManager, List<BEOutputCandidate> outputCandidateList)
        {
            // 補助コードに対する整列順用照合順序を取得
            BusinessResult<DatabaseCollationType> collateResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            // The collation is also applied to the Kmk codes below.
            DatabaseCollationType collation = collateResult.BusinessValue;

            // 部門ID => 部門コードの辞書
            Dictionary<int, string> buConditionDict = new Dictionary<int, string>();
            // Bu codes take priority; group codes are used only when BuList is null. If both are
            // null, the dictionary stays empty.
            if (masterManager.BuList != null)
            {
                // Two Bu entries with the same Id would throw here.
                buConditionDict = masterManager.BuList.ToDictionary(target => target.Id, target => target.Code);
            }
            else if (masterManager.BuGroupList != null)
            {
                // Group IDs and Bu IDs share the same key space in this dictionary.
                buConditionDict = masterManager.BuGroupList.ToDictionary(target => target.Id, target => target.Code);
            }

            // 科目ID => 科目の辞書
            Dictionary<int, BEKmk> kmkDict = masterManager.KmkList.ToDictionary(target => target.Id);

            // Candidates sort by Bu code, then by Kmk code. Example: with Bu codes A < B, (B, k1),
            // (A, k2), (A, k1) sort to (A, k1), (A, k2), (B, k1) when k1 < k2.
            outputCandidateList.Sort((x, y) =>
            {
                int order = 0;
                // Only x's BuId is tested. With SelectType.None, every candidate has BuId 0, so
                // only Kmk codes decide the order.
                if (x.Bu.BuId != 0)
                {
                    // A BuId missing from the dictionary throws KeyNotFoundException during the
                    // sort.
                    string buX = buConditionDict[x.Bu.BuId];
                    string buY = buConditionDict[y.Bu.BuId];
                    order = StringTool.Compare(buX, buY, collation);
                }

                if (order != 0)
                {
                    return order;
                }

                // 部門の順序が一致した場合は
                // 科目コード1（コード１用照合順序設定に基づき整列）の昇順をソートキーとして、
                // ソートを行う。
                BEKmk kmkX = kmkDict[x.Kmk];
                // Every candidate sorted here carries a Kmk ID, because this sort runs only when
                // Kmk IDs were given. The ID must exist in the Kmk master.
                BEKmk kmkY = kmkDict[y.Kmk];

                // Ties on Bu code fall through to the Kmk code.
                return StringTool.Compare(kmkX.Code, kmkY.Code, collation);
            });
        }
        #endregion

        #region === 共通メソッド ===

        /// <summary>
        /// 科目残高条件統一項目設定
        /// </summary>
        /// <param name="isKmkZan">科目残高の場合はtrue</param>
        /// <param name="beCondition">勘定残高計算条件</param>

        private BEZanCalcCondition CreateZanCalcCondition(bool isKmkZan, BEAccCondition beCondition)
        {
            // 指定伝票 かつ 科目単位or外貨単位の場合
            CalcWayForZanCalc calcWay = isKmkZan ? (CalcWayForZanCalc.Kmk) : (CalcWayForZanCalc.KmkFC);

            // A new condition is built on each call, and the two kinds differ only in CalcWay.
            // BuCondition is taken from beCondition, and CreateOutputCandidateList overwrites it
            // for each Bu.
            return new BEZanCalcCondition()
            {
                // 指定伝票
                DataType = DataTypeForZanCalc.Req,

                // 残高だけ
                CalcTypes = CalcTypeForZanCalcFlags.Zen | CalcTypeForZanCalcFlags.Main,
                CalcWay = calcWay,

                // 発生順指定はしない
                IsOccurInOrder = false,

                // 外貨集計表の計算条件でフォームから受取った条件をセット
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
                BuCondition = beCondition.BuCondition
            };
        }


        #endregion
    }
}
