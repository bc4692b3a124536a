/*
 * Builds a cash and deposit balance report, and lists the departments or department groups that
 * have data for it. CalculateOutput refreshes local master caches, runs constraint checks through
 * a method context, loads accounts in an attribute-link range and their sub-accounts, and fetches
 * balances twice with one shared condition object, first per account and then per sub-account.
 * CalcOutput then merges these into account rows with nested sub-account rows, inserts subtotals
 * at group boundaries, and appends a total and percentage ratios. FindOutputCandidate syncs only
 * the department-group cache, checks its constraints, and probes each requested department for
 * existing balance data. Every stage that fails copies its error into the result and returns at
 * once.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 現預金管理表ビジネスコンポーネント
    /// </summary>
    [ExceptionContext(Name, Code, TORMETO.BaseFramework.ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(TORMETO.BaseFramework.SessionMode.None)]
    public class BCCashDepositReport : ContextBoundObject, IBCCashDepositReport
    {
        /// <summary>現預金管理表</summary>
        internal const string Name = "現預金管理表";

        /// <summary>BCCDR</summary>
        internal const string Code = "BCCDR";

        /// <summary>
        /// Appended to a method code to form the MethodException error code, e.g. "BCCDR080" +
        /// "900" gives "BCCDR080900".
        /// </summary>
        internal const string ExpErrCode = "900";
        internal const string MethodCode_CalculateOutput = "BCCDR080";
        internal const string MethodCode_FindOutputCandidate = "BCCDR450";
        #region IBCCashDepositReport メンバ

        /// <summary>
        /// 出力情報を計算します
        /// </summary>
        /// <param name="beCondition">条件クラスインスタンス</param>
        /// <param name="isOmitHojo">補助科目を出力しない場合 true</param>
        /// <returns>現預金管理表リストを返します</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        public BusinessEntityResult<List<BECashDepositReport>> CalculateOutput(BEAccCondition beCondition, bool isOmitHojo)
        {
            // The method context wraps this result, so constraint failures are recorded on it;
            // CheckConstraints later hands it back as a base type that is cast again.
            BusinessEntityResult<List<BECashDepositReport>> result = new BusinessEntityResult<List<BECashDepositReport>>();
            BCCashDepositReportMethodContext methodContext = new BCCashDepositReportMethodContext(result);

            //ローカルマスターキャッシュ更新
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // All four caches are synced before any check, because the department and group
            // constraints and the later account loads read from cache (ByCache = true).
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // Substring(8) keeps the error code from its ninth character on, so the code must
                // have at least eight characters; the full sync result stays available through
                // InnerResult.
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            //業務チェック処理開始
            methodContext.Condition = beCondition;
            // The method code must be set before CheckConstraints runs.
            methodContext.MethodCode = MethodCode_CalculateOutput;
            //［例外制約］条件情報が設定されていること
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            //［例外制約］条件項目の「集計終了年月日」が入力されていること
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_CashDepositReport(false)));
            //［例外制約］部門マスター・部門グループマスターに存在すること
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));
            //［例外制約］部門マスター・部門グループマスターの廃止が混在していないこと
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition));
            //［例外制約］科目部門管理方式に対して、部門の廃止状態の整合性がとれていること
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            //［例外制約］指定部門が、単一部門／複数部門／「全社(全部門)」に対しての整合性がとれていること
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None,
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));
            //［例外制約］PL科目の部門管理方式に対して、指定部門の整合性がとれていること
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.PLKmk,
                            TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));
            //［事前制約検査］部門グループマスター明細情報排他チェック
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            //制約の検査を行う
            result = (BusinessEntityResult<List<BECashDepositReport>>)methodContext.CheckConstraints();
            // result now refers to the object returned by CheckConstraints; any constraint error
            // stops processing here.
            if (result.Status == BusinessStatus.Error) return result;

            // Accounts are selected with the company's default attribute pattern, taken from the
            // method context.
            BusinessEntityResult<List<BEKmk>> kmkResult = LoadKmk(methodContext.Comp.DefaultKmkAttributePattern);
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                return result;
            }

            // 出力対象の科目がない場合、処理を終了。
            if (kmkResult.Target.Count == 0)
            {
                // An empty list rather than null, so callers receive an empty report when no
                // account qualifies.
                result.Target = new List<BECashDepositReport>();
                return result;
            }

            // Only sub-accounts that belong to the accounts just loaded are fetched.
            BusinessEntityResult<List<BEHojoSimple>> hojoResult = LoadHojo(kmkResult.Target);
            if (hojoResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(hojoResult.ErrorCode, hojoResult.ErrorMessage);
                return result;
            }

            //ここからデータ作成処理
            //残高計算条件情報構築
            BEZanCalcCondition beCashDepositReportCondition = CreateZanCalcCondition(beCondition);

            //科目の残高情報取得
            BusinessEntityResult<List<BEZanCalc>> kmkZanResult = (BCFactory.Instance.CreateBCZanCalcInternal()).Calculate_Internal(beCashDepositReportCondition, methodContext.Comp);
            if (kmkZanResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkZanResult.ErrorCode, kmkZanResult.ErrorMessage);
                return result;
            }
            //補助科目の残高情報取得
            beCashDepositReportCondition.CalcWay = CalcWayForZanCalc.Hojo;
            // The same condition object is reused with CalcWay switched to Hojo, so the
            // per-account call above must run first, while CalcWay is still Kmk.
            BusinessEntityResult<List<BEZanCalc>> hojoZanResult = (BCFactory.Instance.CreateBCZanCalcInternal()).Calculate_Internal(beCashDepositReportCondition, methodContext.Comp);
            if (hojoZanResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(hojoZanResult.ErrorCode, hojoZanResult.ErrorMessage);
                return result;
            }

            //集計処理。
            result = CalcOutput(kmkResult.Target, hojoResult.Target, kmkZanResult.Target, hojoZanResult.Target, isOmitHojo);
            //結果情報返却
            return result;
        }

        /// <summary>
        /// 現預金管理表出力候補部門取得処理
        /// </summary>
        /// <param name="beCondition">条件クラスインスタンス</param>
        /// <param name="buOutputCondition">出力指示情報</param>
        /// <returns>出力候補リストを返します</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(
            BEAccCondition beCondition,
            BuOutputCondition buOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();
            BCCashDepositReportMethodContext methodContext = new BCCashDepositReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            //ローカルマスターキャッシュ更新
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            //［例外制約］条件情報は必ず存在していること
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            //［例外制約］出力指示情報は必ず存在していること
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            //［例外制約］条件項目の「集計終了年月日」が入力されていること
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_CashDepositReport(false)));
            //[仕様例外制約] 出力指示.選択タイプ
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            //業務制約検査
            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            if (!methodContext.RetrieveComp()) return result;

            //取得条件情報構築
            BEZanCalcCondition beZanCalcCondition = CreateZanCalcCondition(beCondition);
            //出力部門一覧取得
            result.Target = CreateOutputBuList(buOutputCondition, beZanCalcCondition, methodContext.Comp);

            //結果情報返却
            return result;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Finds accounts from cache whose attribute link number lies between the two listed
        /// bounds, for the given pattern, and sorts them only when the lookup completed.
        /// </summary>
        private BusinessEntityResult<List<BEKmk>> LoadKmk(int pattern)
        {
            BEKmkCondition beKmkCondition = new BEKmkCondition()
            {
                Pattern = pattern,
                KmkAttributeLinkNumberCollection = new List<int>()
                    {
                        11110000,
                        11119999
                    },
                KmkAttributeLinkNumberOperator = WhereQueryOperator.Between,
                ByCache = true
            };
            //科目を抽出
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);
            //科目を区分属性グループ順、コード順に並び変える
            if (kmkResult.Status == BusinessStatus.Completed)
            {
                SortByKmkAttributeGroup(kmkResult.Target);
            }
            return kmkResult;
        }
        /// <summary>
        /// Orders accounts by GroupType ascending and, within a group, by Code under the database's
        /// collation; CalcOutput relies on this order to detect group boundaries for subtotals.
        /// </summary>
        private void SortByKmkAttributeGroup(List<BEKmk> collection)
        {
            // The collation is looked up by the current context's database name so that code
            // comparison matches the database ordering.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            BusinessResult<DatabaseCollationType> result = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);
            DatabaseCollationType collationType = result.BusinessValue;

            collection.Sort(delegate(BEKmk x, BEKmk y)
            {
                if (x.GroupType > y.GroupType)
                    return 1;
                else if (x.GroupType < y.GroupType)
                    return -1;
                else
                    return StringTool.Compare(x.Code, y.Code, collationType);
            });
        }
        /// <summary>
        /// Loads sub-accounts whose KmkId is in the account list, ordered by code; CalcOutput keeps
        /// this order when it groups them under each account.
        /// </summary>
        private BusinessEntityResult<List<BEHojoSimple>> LoadHojo(List<BEKmk> kmkList)
        {
            BEHojoCondition beHojoCondition = new BEHojoCondition();
            beHojoCondition.OrderBy = BEHojoCondition.OrderByType.Code;
            List<int> idCollection = new List<int>();
            kmkList.ForEach(kmk => idCollection.Add(kmk.Id));
            beHojoCondition.KmkIdCollection = idCollection;
            beHojoCondition.KmkIdOperator = WhereQueryOperator.In;
            beHojoCondition.ByCache = true;
            //補助科目一覧取得
            return (BCFactory.Instance.CreateBCHojo()).FindSimple(beHojoCondition);
        }

        /// <summary>
        /// 残高データ取得
        /// </summary>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="hojoList">補助科目リスト</param>
        /// <param name="kmkZanList">科目残高リスト</param>
        /// <param name="hojoZanList">補助科目残高リスト</param>
        /// <param name="isOmitHojo">補助科目を出力しない場合 true</param>
        /// <returns>科目残高リストを返します</returns>
        private BusinessEntityResult<List<BECashDepositReport>> CalcOutput(List<BEKmk> kmkList, List<BEHojoSimple> hojoList,
            List<BEZanCalc> kmkZanList, List<BEZanCalc> hojoZanList, bool isOmitHojo)
        {
            //結果状態オブジェクトを宣言する
            BusinessEntityResult<List<BECashDepositReport>> result = new BusinessEntityResult<List<BECashDepositReport>>();
            //変数定義
            List<BECashDepositReport> report = new List<BECashDepositReport>();
            // total is the final row. subtotal accumulates until it is emitted and is then
            // replaced by a fresh object, which also clears its Lock flag.
            BECashDepositReport total = new BECashDepositReport() { Type = DataType.Total };
            BECashDepositReport subtotal = new BECashDepositReport();
            // totalCache is a scratch row that SetMoney fills for every account, locked or not, so
            // zan, the ratio denominator, includes the balances of locked accounts even though
            // their rows show no amounts.
            BECashDepositReport totalCache = new BECashDepositReport();
            decimal zan = 0;

            BEKmk currentKmk = null;
            BEKmk previousKmk = null;

            // ToDictionary throws on a duplicate key, so each balance list must hold at most one
            // entry per KmkId, and the sub-account list at most one per HojoId.
            Dictionary<int, BEZanCalc> kmkZanDictionary = kmkZanList.ToDictionary(kmkZan => kmkZan.KmkId);
            Dictionary<int, BEZanCalc> hojoZanDictionary = hojoZanList.ToDictionary(hojoZan => hojoZan.HojoId);
            // Groups sub-accounts by their account id, keeping the code order from LoadHojo.
            Dictionary<int, List<BEHojoSimple>> kmkHojoSimpleDictionary = new Dictionary<int, List<BEHojoSimple>>();
            hojoList.ForEach(hojo =>
            {
                if (!kmkHojoSimpleDictionary.ContainsKey(hojo.KmkId))
                {
                    kmkHojoSimpleDictionary.Add(hojo.KmkId, new List<BEHojoSimple>());
                }
                kmkHojoSimpleDictionary[hojo.KmkId].Add(hojo);
            });

            kmkList.ForEach(kmk =>
            {
                // An account with no balance of its own gets a placeholder balance only when at
                // least one of its sub-accounts has one; otherwise it is skipped entirely and adds
                // no row, no totals and no previousKmk.
                BEZanCalc zan_Kmk = null;
                if (kmkZanDictionary.ContainsKey(kmk.Id))
                {
                    zan_Kmk = kmkZanDictionary[kmk.Id];
                }
                zan_Kmk = zan_Kmk ?? CreateEmptyZan(kmk, kmkHojoSimpleDictionary, hojoZanDictionary);
                if (zan_Kmk == null)
                {
                    return;
                }

                // HINT: 小計は科目の区分属性が変更した場合。
                currentKmk = kmk;

                // 科目区分属性が次が『借入金』、前が『短期金融商品』、『売買目的有価証券』の場合、小計を追加
                if (report.Count > 0 && previousKmk.IsGroupType(KmkAttributeGroupType.ShortTermFinancialStuffOrTradingSecurities) && currentKmk.IsGroupType(KmkAttributeGroupType.LongTermDebt))
                {
                    subtotal.Type = DataType.Subtotal;
                    report.Add(subtotal);
                    subtotal = new BECashDepositReport();
                }

                // A locked account marks both subtotal and total locked, and from then on AddTotal
                // zeroes their amounts instead of adding to them; the subtotal is unlocked again
                // only when it is replaced after being emitted.
                if (currentKmk.KmkLockType == MasterLockType.Locked)
                {
                    subtotal.Lock = total.Lock = true;
                }

                // For a locked account the row carries Lock = true and no amounts, so it adds
                // zeros to subtotal and total.
                BECashDepositReport row = CreateBECashDepositReport(DataType.Kmk, kmk, zan_Kmk);
                report.Add(row);
                previousKmk = kmk;
                AddTotal(row, subtotal);
                AddTotal(row, total);

                // Reuses totalCache for each account, so zan sums the computed balances of all
                // processed accounts.
                SetMoney(totalCache, kmk, zan_Kmk);
                zan += totalCache.Zan;

                // Sub-account rows are attached only for unlocked accounts, only when they are not
                // omitted, and only for sub-accounts with a balance entry; sub-accounts without
                // one are dropped silently.
                if (currentKmk.KmkLockType != MasterLockType.Locked && !isOmitHojo && kmkHojoSimpleDictionary.ContainsKey(kmk.Id))
                {
                    kmkHojoSimpleDictionary[kmk.Id].ForEach(hojo =>
                    {
                        if (hojoZanDictionary.ContainsKey(hojo.Id))
                        {
                            row.HojoList.Add(CreateBECashDepositReportHojo(kmk, hojoZanDictionary[hojo.Id]));
                        }
                    });
                }
            });

            // With no account rows the report stays empty, with no subtotal, no total and no
            // ratios.
            if (report.Count > 0)
            {
                // The closing subtotal is marked
                // SubtotalExclShortTermFinancialStuffAndTradingSecurities when the last account is
                // LongTermDebt, and plain Subtotal otherwise.
                if (report[report.Count - 1].Type == DataType.Kmk)
                {
                    // HINT: 最後の科目区分属性が『借入金』の場合、『短期金融商品』、『売買目的有価証券』を除く小計行を表示
                    //       それ以外は通常小計行を表示する。
                    subtotal.Type = currentKmk.IsGroupType(KmkAttributeGroupType.LongTermDebt) ? DataType.SubtotalExclShortTermFinancialStuffAndTradingSecurities : DataType.Subtotal;
                    report.Add(subtotal);
                }

                total.Type = DataType.Total;
                report.Add(total);

                // Ratios are calculated only once every row exists, because each ratio needs the
                // final zan.
                CalcRatio(report, zan);
            }

            result.Target = report;

            return result;
        }

        /// <summary>
        /// Account and subtotal rows get their share of zan; sub-account rows get their share of
        /// their own account's balance. For example, a sub-account at 50 under an account at 200
        /// gets 25.00, and that account, against a zan of 1000, gets 20.00.
        /// </summary>
        private void CalcRatio(List<BECashDepositReport> report, decimal zan)
        {
            report.ForEach(item =>
            {
                switch (item.Type)
                {
                    case DataType.Kmk:
                        item.Ratio = GetRatio(item.Zan, zan);

                        item.HojoList.ForEach(hojo =>
                        {
                            hojo.Ratio = GetRatio(hojo.Zan, item.Zan);
                        });
                        break;
                    case DataType.Subtotal:
                    case DataType.SubtotalExclShortTermFinancialStuffAndTradingSecurities:
                        item.Ratio = GetRatio(item.Zan, zan);
                        break;
                    case DataType.Total:
                        // The total shows 100 only when its balance is nonzero and it is not
                        // locked; otherwise its ratio keeps its default.
                        if (item.Zan != 0 && !item.Lock)
                        {
                            item.Ratio = 100;
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Returns 0 when total is zero, avoiding a division by zero; otherwise the percentage is
        /// rounded to two decimals, e.g. 1 of 3 gives 33.33.
        /// </summary>
        private decimal GetRatio(decimal zan, decimal total)
        {
            decimal r = 0;
            if (total != 0)
            {
                r = Tool.RoundOff(zan * 100 / total, 2);
            }
            return r;
        }

        /// <summary>
        /// 合計に足し込む
        /// </summary>
        /// <param name="row"></param>
        /// <param name="total"></param>
        private void AddTotal(BECashDepositReport row, BECashDepositReport total)
        {
            // Once Lock is set, each further call resets the four amounts to zero, so a locked
            // subtotal or total always reports zero.
            if (!total.Lock)
            {
                total.ZenZan += row.ZenZan;
                total.DrMoney += row.DrMoney;
                total.CrMoney += row.CrMoney;
                total.Zan += row.Zan;
            }
            else
            {
                total.ZenZan = 0;
                total.DrMoney = 0;
                total.CrMoney = 0;
                total.Zan = 0;
            }
        }

        /// <summary>
        /// KmkId comes from the balance record; a placeholder from CreateEmptyZan carries kmk.Id,
        /// so the row still identifies the account.
        /// </summary>
        private BECashDepositReport CreateBECashDepositReport(DataType type, BEKmk kmk, BEZanCalc zan)
        {
            BECashDepositReport result = new BECashDepositReport();

            result.Type = type;
            result.KmkId = zan.KmkId;
            // The Lock flag is set on the row before amounts are filled, and a locked row keeps
            // its default amounts.
            result.Lock = kmk.KmkLockType == MasterLockType.Locked;
            if (!result.Lock)
            {
                SetMoney(result, kmk, zan);
            }

            return result;
        }

        /// <summary>
        /// The opening balance is negated for credit-mode accounts so the balance reads positive on
        /// the account's normal side. For example, a Cr account with ZenZanMoney 500, DrMoney 100
        /// and CrMoney 30 gets ZenZan -500 and Zan -500 + 100 - 30 = -430. For any other mode
        /// ZenZan is not assigned here.
        /// </summary>
        private void SetMoney(BECashDepositReport row, BEKmk kmk, BEZanCalc zan)
        {
            if (kmk.DrCrMode == DrCrMode.Cr)
            {
                row.ZenZan = -zan.ZenZanMoney;
            }
            else if (kmk.DrCrMode == DrCrMode.Dr)
            {
                row.ZenZan = zan.ZenZanMoney;
            }

            row.DrMoney = zan.DrMoney;
            row.CrMoney = zan.CrMoney;
            row.Zan = row.ZenZan + row.DrMoney - row.CrMoney;

        }

        /// <summary>
        /// Uses the same sign rule and formula as SetMoney, with the parent account's DrCrMode
        /// applied to the sub-account.
        /// </summary>
        private BECashDepositReportHojo CreateBECashDepositReportHojo(BEKmk kmk, BEZanCalc zan)
        {
            BECashDepositReportHojo result = new BECashDepositReportHojo();

            result.HojoId = zan.HojoId;
            if (kmk.DrCrMode == DrCrMode.Cr)
            {
                result.ZenZan = -zan.ZenZanMoney;
            }
            else if (kmk.DrCrMode == DrCrMode.Dr)
            {
                result.ZenZan = zan.ZenZanMoney;
            }

            result.DrMoney = zan.DrMoney;
            result.CrMoney = zan.CrMoney;
            result.Zan = result.ZenZan + result.DrMoney - result.CrMoney;

            return result;
        }

        /// <summary>
        /// 計算用Conditionを作成して返す。
        /// </summary>
        /// <param name="con">帳票から渡ってきたcondition</param>
        /// <returns></returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition con)
        {
            // Requests accounting data for zan-type attributes with monthly and cumulative
            // calculation. CalcWay starts as Kmk and CalculateOutput changes it later. The nested
            // BuCondition initializer assigns members of the instance the new object already holds
            // rather than creating a new one.
            return new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.Accounting,
                CalcWay = CalcWayForZanCalc.Kmk,
                CalcTypes = CalcTypeForZanCalcFlags.Month | CalcTypeForZanCalcFlags.Month_Acc,
                KmkAttributeType = KmkAttributeType.Zan,
                IsOccurInOrder = false,
                IsInTax = con.OtherCondition.IsInTax,
                CalcDateFrom = con.CalcDateFrom,
                CalcDateTo = con.CalcDateTo,
                JournalClassFrom = con.JournalClassFrom,
                JournalClassTo = con.JournalClassTo,
                ManageClassTypes = con.ManageClassType,
                BuCondition =
                {
                    BuId = con.BuCondition.BuId,
                    IsGroup = con.BuCondition.IsGroup,
                    BuGroup = con.BuCondition.BuGroup
                }
            };
        }
        /// <summary>
        /// 出力部門リスト
        /// </summary>
        /// <param name="buOutputCondition">出力指示情報</param>
        /// <param name="zanCondition">出力条件情報</param>
        /// <param name="comp">会社オブジェクト</param>
        /// <returns>出力部門リストを返します</returns>
        private List<BEOutputCandidate> CreateOutputBuList(BuOutputCondition buOutputCondition, BEZanCalcCondition zanCondition, BEComp comp)
        {
            // Candidates keep the order of BuIdList.
            List<BEOutputCandidate> outputCanditates = new List<BEOutputCandidate>();
            //単一部門モードの場合には1回のみ検査
            if (buOutputCondition.SelectType == SelectType.SingleBu)
            {
                // In single-department mode the caller's BuIdList is cleared and replaced by one
                // entry, so the buOutputCondition passed in is changed and only one existence
                // check runs.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0, BuGroup = null, IsGroup = false });
            }

            // Groups are loaded once, keyed by id, for lookup inside the loop.
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                // zanCondition and the candidate share this same BuCondition object, so the
                // BuGroup set below also appears on the candidate that is returned.
                zanCondition.BuCondition = buCondition;
                //部門グループの部門数が0の場合は存在チェックしない
                if (buCondition.IsGroup)
                {
                    // A group is skipped when it is not among the loaded groups or when it expands
                    // to no departments.
                    if (beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        BEBuGroup buGroup = beBuGroups[buCondition.BuId];
                        if (buGroup.ExpandIdList.Count == 0)
                        {
                            return;
                        }
                        zanCondition.BuCondition.BuGroup = buGroup;
                    }
                    else
                    {
                        return;
                    }
                }
                //対象となる科目が登録されているか
                BusinessBoolResult hasOutputKmkResult = (BCFactory.Instance.CreateBCZanCalcInternal()).IsExist_Internal(zanCondition, comp);
                // Only a completed probe that returns true adds a candidate; a failed probe counts
                // the same as having no data.
                if (hasOutputKmkResult.Status == BusinessStatus.Completed && hasOutputKmkResult.BusinessValue)
                {
                    outputCanditates.Add(new BEOutputCandidate { Bu = buCondition });
                }
            });

            return outputCanditates;
        }

        /// <summary>
        /// Returns null, which drops the account, when it has no sub-accounts or none of them has a
        /// balance. Otherwise it returns a balance with only KmkId set, so the account row still
        /// appears and its sub-account rows can be attached.
        /// </summary>
        private BEZanCalc CreateEmptyZan(BEKmk kmk, Dictionary<int, List<BEHojoSimple>> kmkHojoDictionary, Dictionary<int, BEZanCalc> hojoZanDictionary)
        {
            BEZanCalc result = null;

            if (!kmkHojoDictionary.ContainsKey(kmk.Id))
            {
                return null;
            }

            BEHojoSimple filteredHojo = kmkHojoDictionary[kmk.Id].Find(hojo =>
            {
                if (hojoZanDictionary.ContainsKey(hojo.Id))
                {
                    return true;
                }
                return false;
            });

            if (filteredHojo != null)
            {
                // HINT: 科目の残高がない場合、補助からZanCalcを仮に作る
                result = new BEZanCalc { KmkId = kmk.Id };
            }
            return result;
        }
        #endregion
    }
}
