/*
 * Computes foreign-exchange revaluation differences for one currency and period, and builds a
 * report and voucher data from them. CalculateOutput syncs cached masters, runs constraint checks
 * on a shared method context, and then loads the company, the pattern's adjustment accounts and
 * its entry accounts through that context. Balances of the entry accounts are fetched in blocks
 * and converted at the condition's rate. The converted amount is rounded by the company's mode and
 * compared with the booked home-currency balance, which gives a debit or credit difference per
 * account plus a total row. If no normal row's difference is beyond ten digits, each nonzero
 * difference becomes one voucher line against the pattern's adjustment account, and the lines are
 * packed into vouchers of at most 999 lines, each with its own operation-log details.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 為替換算伝票の登録
    /// </summary>
    [ExceptionContext("為替換算伝票の登録", "BCEXD", ServerLayerType.BusinessComponent)]
    [OperationLogContext]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    public class BCExchangeData : ContextBoundObject, IBCExchangeData
    {
        /// <summary>
        /// 勘定科目IDリストの分割ブロック数
        /// </summary>
        private const int KmkIdListBlockCount = 1000;

        #region 名称

        internal const string Name = "為替換算伝票の登録";

        #endregion

        #region コード系

        internal const string Code = "BCEXD";

        #endregion

        #region エラーコード系

        internal const string ExpErrCode = "900";

        #endregion

        #region 処理コード

        #region 基本系

        /// <summary>
        /// Concatenated with Code and ExpErrCode to form the ErrCode of the
        /// MethodExceptionAttribute on CalculateOutput.
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCEXD080";

        #endregion

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 為替換算差額の算出と伝票用データを作成
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>[出力結果]為替換算データ</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = Code + MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIExchangeDataResult CalculateOutput(BEAccCondition beCondition)
        {
            // Every return path hands back a result object, and errors are recorded in it through
            // SetErrorInfo rather than thrown.
            var result = new BIExchangeDataResult();

            // 他端末のログインユーザー情報、CSVレイアウト情報、任意項目、区分マスターのキャッシュ同期
            var cacher = new BCReportLocalMastersSyncCacher();
            // These sync cachers must be registered before SyncCacheLocalMasters runs, because
            // that call works through the SyncCachers collection.
            cacher.SyncCachers.Add(new AreaUserSyncCacher());      // CSVレイアウト情報は、AreaUserSyncCacherに含まれている。
            cacher.SyncCachers.Add(new HojoSyncCacher());           // 任意項目
            cacher.SyncCachers.Add(new KmkSyncCacher());           // 科目
            cacher.SyncCachers.Add(new BuSyncCacher());             // 部門
            cacher.SyncCachers.Add(new TaxCalssSyncCacher());       // 税区分
            // キャッシュ同期メソッドへ。
            if (!cacher.SyncCacheLocalMasters())
            {
                // キャッシュ同期で処理すべき処理中止の情報であればエラー設定。
                result.SetErrorInfo(cacher.Result.ErrorCode.Substring(8), cacher.Result.ErrorMessage);
                // The error code is passed on with its first eight characters dropped, and the
                // cacher's whole result is kept as InnerResult.
                result.InnerResult = cacher.Result;
                return result;
            }

            // メソッドコンテキストの宣言。
            var context = new BCExchangeDataMethodContext(result);
            // The constraints receive this context in Check, so the condition and method code are
            // set before any constraint is added or run.
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            // 制約条件の設定。
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda captures beCondition and evaluates Validate_ExchangeData(false) only when
            // the constraints are checked.
            context.Constraints.Add(new ExceptionConstraintCondition(() =>
            {
                return beCondition.Validate_ExchangeData(false);
            }));

            // 存在チェック
            context.Constraints.Add(new Constraints.ConstraintExsistRefMasterOtherCondition(Constraints.ConstraintExsistRefMasterOtherCondition.CheckType.ForeignCurrency));
            context.Constraints.Add(new Constraints.ConstraintExsistRefMasterOtherCondition(Constraints.ConstraintExsistRefMasterOtherCondition.CheckType.ExchangePattern));
            // The nested constraint classes below call the context's Retrieve methods themselves,
            // so the pattern, accounts and company are loaded onto the context while checking.
            context.Constraints.Add(new ConstraintNecessaryToSpecifyKmk());
            context.Constraints.Add(new ConstraintExistKmkHasHojo());
            context.Constraints.Add(new ConstraintNecessaryToSpecifyBu());
            context.Constraints.Add(new ConstraintNecessaryToSpecifyEntryKmk());

            // ロックされている場合は中断
            context.Constraints.Add(new Constraints.ConstraintRefMasterLock(Constraints.ConstraintRefMasterLock.CheckEntityType.Kmk , Constraints.ConstraintRefMasterLock.MessageType.Calc));
            context.Constraints.Add(new Constraints.ConstraintRefMasterLock(Constraints.ConstraintRefMasterLock.CheckEntityType.Bu, Constraints.ConstraintRefMasterLock.MessageType.Calc));

            // The variable is replaced by the object that CheckConstraints returns, so every later
            // SetErrorInfo and assignment goes to that object.
            result = (BIExchangeDataResult)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            // BEComp, 為替換算パターン、EXP差額科目、EXP付替科目リスト、為替レートを取得。
            if (!context.RetrieveComp() || !context.RetrieveEXPKmk() || !context.RetrieveEXPEntryKmkList())
            {
                // The || chain short-circuits, so the first Retrieve that fails stops the chain,
                // and its error is read from context.BusinessResult.
                result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8), context.BusinessResult.ErrorMessage);
                return result;
            }

            // 換算対象の勘定科目idリスト
            var entryKmkIdList = context.EXPEntryKmkList.ConvertAll(kmk => kmk.Id);

            // 換算対象の勘定科目残高計算結果
            var entryKmkZanCalcs = this.GetZanCalc(context.Comp, entryKmkIdList, beCondition);

            // 帳票作成用辞書
            var reportDict = CreateKmkDict(context);

            // 共通部門の取得。
            var businessResult = BCFactory.Instance.CreateBCBu().GetCommonBu();
            // The common department is fetched before any report data is built, so a failure here
            // returns before ReportList is set.
            if (businessResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                result.InnerResult = businessResult;
                return result;
            }
            // Its Id goes on the entry-account side of every voucher line, and also on the
            // adjustment side unless the pattern orders a specific department.
            BEBu commonBu = businessResult.Target;

            // 帳票用データ作成
            var reportList = this.CreateExchangeDataReportList(entryKmkZanCalcs, reportDict, beCondition, context.Comp.ExchangeRoundMode);
            // ReportList is set before the overflow check, so it is returned even when no vouchers
            // are built.
            result.ReportList = reportList;

            // 入力用データ作成
            if (this.ValidateExchangeDifference(reportList))
            {
                // The tax class with code "00" is read through the cache, and Target[0] takes the
                // first match for every voucher line.
                var taxClassResult = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition() { Code = "00", ByCache = true});
                if (taxClassResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(taxClassResult.ErrorCode.Substring(8), taxClassResult.ErrorMessage);
                    result.InnerResult = taxClassResult;
                    return result;
                }
                BETaxClass taxClass = taxClassResult.Target[0];

                // Vouchers are built only when every normal row's difference is within the
                // ten-digit bound.
                result.InputSlipWithOpLogList = this.CreateInputSlipWithOpLogList(reportList, context.ExchangePattern, context.ForeignCurrency, commonBu, entryKmkIdList, taxClass, beCondition);
            }
            else
            {
                // On overflow the result is flagged as OverFlowDifference with an empty voucher
                // list, and the report rows stay in place.
                result.ResultType = ExchangeDataResultType.OverFlowDifference;
                result.InputSlipWithOpLogList = new List<BIInputSlipWithOpLog>();
                return result;
            }

            return result;   
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 勘定科目情報ディクショナリの生成
        /// </summary>
        /// <param name="context">メソッドコンテキスト</param>
        /// <returns>勘定科目情報ディクショナリ</returns>
        private Dictionary<int, BEKmk> CreateKmkDict(BCExchangeDataMethodContext context)
        {
            // Entry account ids must be unique, because ToDictionary throws ArgumentException on a
            // repeated key.
            var kmkDict = context.EXPEntryKmkList.ToDictionary(kmk => kmk.Id);

            // 差額科目
            if (!kmkDict.ContainsKey(context.EXPDrKmk.Id))
            {
                // An adjustment account that is also an entry account keeps the entry-list
                // instance. Only accounts not yet present are added.
                kmkDict.Add(context.EXPDrKmk.Id, context.EXPDrKmk);
            }

            // 差額科目
            if (!kmkDict.ContainsKey(context.EXPCrKmk.Id))
            {
                kmkDict.Add(context.EXPCrKmk.Id, context.EXPCrKmk);
            }

            return kmkDict;
        }

        /// <summary>
        /// 指定の条件で 残高情報を取得します
        /// </summary>
        /// <param name="comp">会社情報</param>
        /// <param name="kmkIdList">換算対象の勘定科目idリスト</param>
        /// <param name="beCondition">残高計算条件</param>
        /// <returns>残高情報リスト</returns>
        private List<BEZanCalc> GetZanCalc(BEComp comp, List<int> kmkIdList, BEAccCondition beCondition)
        {
            // 残高計算条件を生成
            var zanCalcCondition = this.CreateZanCalcCondition(beCondition);

            // 残高計算結果
            var zanCalcList = new List<BEZanCalc>();

            // 換算対象の科目が1,000件を超える場合、分割して取得する
            for (var skip = 0; skip < kmkIdList.Count; skip += KmkIdListBlockCount)
            {
                // Blocks of KmkIdListBlockCount ids. With 2,500 ids, skip 0 and 1,000 take 1,000
                // each, and skip 2,000 hits the first branch and takes the last 500.
                List<int> targetKmksId;

                // The >= also covers an exact multiple: with 2,000 ids, skip 1,000 takes the
                // remaining 1,000 here and the loop ends. An empty list skips the loop, so an
                // empty list is returned.
                if (skip + KmkIdListBlockCount >= kmkIdList.Count)
                {
                    targetKmksId = kmkIdList.GetRange(skip, kmkIdList.Count - skip);
                }
                else
                {
                    targetKmksId = kmkIdList.GetRange(skip, KmkIdListBlockCount);
                }

                // One condition object is reused for every block, and only KmkIdList changes
                // between calls.
                zanCalcCondition.KmkIdList = targetKmksId;

                var zanCalculateResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, comp);
                if (zanCalculateResult.Target.Count > 0)
                {
                    zanCalcList.AddRange(zanCalculateResult.Target);
                }
            }

            // 並び順を科目の並び順と同じにするために、辞書に変換する
            var zanCalcDict = zanCalcList.ToDictionary(zanCalc => zanCalc.KmkId);

            // Each KmkId must appear in only one balance row across all blocks, or the
            // ToDictionary above throws.
            var returnZanCalcList = new List<BEZanCalc>();
            // Walks kmkIdList in its own order. Ids with no balance row are skipped, so the output
            // can be shorter than the input.
            kmkIdList.ForEach(kmkId =>
            {
                BEZanCalc zanCalc = null;
                zanCalcDict.TryGetValue(kmkId, out zanCalc);

                if (zanCalc != null)
                {
                    returnZanCalcList.Add(zanCalc);
                }
            });

            return returnZanCalcList;
        }

        /// <summary>
        /// 残高計算条件の生成
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition)
        {
            var zanCalcCondition = new BEZanCalcCondition();
            // Period-accumulated calculation over CalcDateFrom to CalcDateTo, limited to the
            // single currency id taken from the rate condition.
            zanCalcCondition.CalcWay = CalcWayForZanCalc.PeriodAccumulate;
            zanCalcCondition.ForeignCurrencyIdList = new List<int>() { beCondition.ForeignCurrencyRateCondition.Id };
            zanCalcCondition.DataType = DataTypeForZanCalc.All;
            zanCalcCondition.CalcDateFrom = beCondition.CalcDateFrom;
            zanCalcCondition.CalcDateTo = beCondition.CalcDateTo;
            zanCalcCondition.JournalClassFrom = beCondition.JournalClassFrom;
            zanCalcCondition.JournalClassTo = beCondition.JournalClassTo;
            zanCalcCondition.ManageClassTypes = beCondition.ManageClassType;
            zanCalcCondition.BuCondition = beCondition.BuCondition;
            // IsInTax is false, so balances are requested without tax.
            zanCalcCondition.IsInTax = false;
            // KansanBm is always requested. BSKmkTotal is added only when IsExchangedBsKmkTotal is
            // set, and the same flag decides in CalculateZan whether the prior balance is counted.
            zanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.KansanBm;
            if (beCondition.OtherCondition.IsExchangedBsKmkTotal)
            {
                zanCalcCondition.CalcTypes |= CalcTypeForZanCalcFlags.BSKmkTotal;
            }

            return zanCalcCondition;
        }

        /// <summary>
        /// 帳票用データ生成
        /// </summary>
        /// <param name="zanCalcList">残高計算結果</param>
        /// <param name="kmkDict">勘定科目情報ディクショナリ</param>
        /// <param name="beCondition">検索条件</param>
        /// <param name="roundType">端数処理</param>
        /// <returns>帳票用データ</returns>
        private List<BEExchangeDataReport> CreateExchangeDataReportList(List<BEZanCalc> zanCalcList, Dictionary<int, BEKmk> kmkDict, BEAccCondition beCondition, FractionRoundType roundType)
        {
            var exchangeDataReportList = new List<BEExchangeDataReport>();

            // 通常行
            var normalRowList = this.CreateExchangeDataReportNormal(zanCalcList, kmkDict, beCondition, roundType);

            // With no normal rows no total row is added and the list stays empty. An empty list
            // then passes ValidateExchangeDifference and produces no vouchers.
            if (normalRowList.Count != 0)
            {
                // 合計行
                var totalRow = this.CreateExchangeDataReportTotal(normalRowList);

                // 合計行は末尾に追加
                exchangeDataReportList.AddRange(normalRowList);
                // The total row is always last, after every normal row.
                exchangeDataReportList.Add(totalRow);
            }

            return exchangeDataReportList;
        }

        /// <summary>
        /// 帳票用データ生成（通常行）
        /// </summary>
        /// <param name="zanCalcList">残高計算結果</param>
        /// <param name="kmkDict">勘定科目情報ディクショナリ</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>帳票用データ</returns>
        private List<BEExchangeDataReport> CreateExchangeDataReportNormal(List<BEZanCalc> zanCalcList, Dictionary<int, BEKmk> kmkDict, BEAccCondition beCondition, FractionRoundType roundType)
        {
            var exchangeDataReportList = new List<BEExchangeDataReport>();

            zanCalcList.ForEach(zanCalc =>
            {
                // The indexer throws KeyNotFoundException for an unknown id. The balance rows come
                // only from entry account ids, and all of those are keys of kmkDict.
                var kmk = kmkDict[zanCalc.KmkId];
                var report = new BEExchangeDataReport
                {
                    KmkId = zanCalc.KmkId,
                    BeforeExchangeMoney = this.CalculateZan(zanCalc.DrMoney, zanCalc.CrMoney, zanCalc.ZenZanMoney, kmk, beCondition.OtherCondition.IsExchangedBsKmkTotal),
                };

                // The foreign-currency balance uses the same Dr/Cr rule as the home-currency
                // balance, but on the FC columns.
                var afterExchangeForeignMoney = this.CalculateZan(zanCalc.DrFCMoney, zanCalc.CrFCMoney, zanCalc.ZenZanFCMoney, kmk, beCondition.OtherCondition.IsExchangedBsKmkTotal);
                // The FC balance times the condition's rate, rounded to zero decimal places. For
                // example, 1,000.00 at a rate of 150.25 gives 150,250.00 before rounding.
                report.AfterExchangeMoney = this.RoundMoney(Decimal.Multiply(afterExchangeForeignMoney, beCondition.ForeignCurrencyRateCondition.Rate), roundType);

                // The sign of resultCompare picks the side: zero or more means the converted
                // amount is at least the booked amount.
                var resultCompare = report.AfterExchangeMoney.CompareTo(report.BeforeExchangeMoney);

                // Debit-nature example: booked 100,000 and converted 103,000 give
                // ExchangeDifferenceDr 3,000, while converted 98,000 gives ExchangeDifferenceCr
                // 2,000. Only one difference side is assigned per row, and equal amounts assign 0
                // to the first branch's side.
                switch (kmk.DrCrMode)
                {
                    case DrCrMode.Dr:
                        report.ForeignCurrencyZanDr = afterExchangeForeignMoney;

                        if (resultCompare >= 0)
                        {
                            report.ExchangeDifferenceDr = Decimal.Subtract(report.AfterExchangeMoney, report.BeforeExchangeMoney);
                        }
                        else
                        {
                            report.ExchangeDifferenceCr = Decimal.Subtract(report.BeforeExchangeMoney, report.AfterExchangeMoney);
                        }
                        break;
                    // Credit-nature accounts mirror this: a rise goes to ExchangeDifferenceCr and
                    // a fall to ExchangeDifferenceDr. A DrCrMode other than Dr or Cr assigns
                    // neither the FC balance nor a difference.
                    case DrCrMode.Cr:
                        report.ForeignCurrencyZanCr = afterExchangeForeignMoney;

                        if (resultCompare >= 0)
                        {
                            report.ExchangeDifferenceCr = Decimal.Subtract(report.AfterExchangeMoney, report.BeforeExchangeMoney);
                        }
                        else
                        {
                            report.ExchangeDifferenceDr = Decimal.Subtract(report.BeforeExchangeMoney, report.AfterExchangeMoney);
                        }
                        break;
                }

                exchangeDataReportList.Add(report);
            });

            return exchangeDataReportList;
        }

        /// <summary>
        /// 帳票用データ生成（合計行）
        /// </summary>
        /// <param name="normalRowList">帳票用データ（通常行）</param>
        /// <returns>帳票用データ</returns>
        private BEExchangeDataReport CreateExchangeDataReportTotal(List<BEExchangeDataReport> normalRowList)
        {
            // The four nullable columns start at 0 so that the += below has a value to add to.
            // Before and after amounts start at their default.
            var total = new BEExchangeDataReport
            {
                Type       = DataType.Total,
                ForeignCurrencyZanDr  = 0,
                ForeignCurrencyZanCr  = 0,
                ExchangeDifferenceDr = 0,
                ExchangeDifferenceCr = 0
            };

            normalRowList.ForEach(exchangeData =>
            {
                // GetValueOrDefault counts unassigned sides as zero. Sides are not netted: rows
                // with Dr 3,000 and Cr 2,000 total Dr 3,000 and Cr 2,000.
                total.ForeignCurrencyZanDr  += exchangeData.ForeignCurrencyZanDr.GetValueOrDefault();
                total.ForeignCurrencyZanCr  += exchangeData.ForeignCurrencyZanCr.GetValueOrDefault();
                total.BeforeExchangeMoney += exchangeData.BeforeExchangeMoney;
                total.AfterExchangeMoney  += exchangeData.AfterExchangeMoney;
                total.ExchangeDifferenceDr += exchangeData.ExchangeDifferenceDr.GetValueOrDefault();
                total.ExchangeDifferenceCr += exchangeData.ExchangeDifferenceCr.GetValueOrDefault();
            });

            return total;
        }

        /// <summary>
        /// 残高計算
        /// </summary>
        /// <param name="drMoney">借方金額</param>
        /// <param name="crMoney">貸方金額</param>
        /// <param name="zenZanMoney">前残高金額</param>
        /// <param name="kmk">勘定科目</param>
        /// <param name="isExchangedBsKmkTotal">換算対象に含める真項目の式1</param>
        /// <returns>残高</returns>
        private decimal CalculateZan(decimal drMoney, decimal crMoney, decimal zenZanMoney, BEKmk kmk, bool isExchangedBsKmkTotal)
        {
            // The prior balance counts only when the option is on and the account is in the
            // BsKmkTotal group. Otherwise only the period movement is used.
            decimal zenZanTokeiMoney = default(decimal);
            if (isExchangedBsKmkTotal && kmk.IsGroupType(KmkAttributeGroupType.BsKmkTotal))
            {
                zenZanTokeiMoney = zenZanMoney;
            }

            var returnMoney = default(decimal);
            switch (kmk.DrCrMode)
            {
                // Debit nature: prior + debit − credit. For example, prior 0, debit 500 and credit
                // 200 give 300.
                case DrCrMode.Dr:
                    returnMoney = Decimal.Subtract(Decimal.Add(zenZanTokeiMoney, drMoney), crMoney);
                    break;
                // Credit nature: prior − debit + credit, so the same figures give −300. Any other
                // DrCrMode returns 0.
                case DrCrMode.Cr:
                    returnMoney = Decimal.Add(Decimal.Subtract(zenZanTokeiMoney, drMoney), crMoney);
                    break;
            }

            return returnMoney;
        }

        /// <summary>
        /// 金額を端数処理する
        /// </summary>
        /// <param name="money">金額</param>
        /// <returns>端数処理を行った後の金額</returns>
        private decimal RoundMoney(decimal money, FractionRoundType roundType)
        {
            // Every branch rounds to zero decimal places, and the company's ExchangeRoundMode
            // picks which Tool method is used.
            var returnValue = default(decimal);
            switch (roundType)
            {
                case FractionRoundType.RoundDown:
                    returnValue = Tool.RoundDown(money, 0);
                    break;
                case FractionRoundType.RoundUp:
                    returnValue = Tool.RoundUp(money, 0);
                    break;
                case FractionRoundType.RoundOff:
                    returnValue = Tool.RoundOff(money, 0);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// 算出された為替差額が10桁を超えていないかチェック
        /// ※差額は9桁までで入力に問題ない。合計が11桁となるケースがあるため、10桁を条件とする
        /// </summary>
        /// <param name="exchangeDataReportList">帳票用データ</param>
        /// <returns>チェック結果</returns>
        private bool ValidateExchangeDifference(List<BEExchangeDataReport> exchangeDataReportList)
        {
            // The total row is left out because only single-row differences become voucher lines.
            // A difference above 9,999,999,999 fails the check.
            var hasOverflow = exchangeDataReportList.Where(report => report.Type == DataType.Normal).ToList().Exists(
                report =>
                {
                    // An unassigned side counts as zero.
                    var exchangeDifferenceDr = report.ExchangeDifferenceDr.GetValueOrDefault();
                    var exchangeDifferenceCr = report.ExchangeDifferenceCr.GetValueOrDefault();
                    // The bound is checked on both signs: 9,999,999,999 and −9,999,999,999 pass,
                    // and 12,345,678,901 fails.
                    if (exchangeDifferenceDr > 9999999999 || exchangeDifferenceDr < -9999999999
                    || exchangeDifferenceCr > 9999999999 || exchangeDifferenceCr < -9999999999)
                    {
                        return true;
                    }

                    return false;
                });

            // Returns true when no normal row overflows, and also for an empty list.
            return !hasOverflow;
        }

        /// <summary>
        /// 伝票データを作成する
        /// </summary>
        /// <param name="exchangeDataReportList">帳票用データ</param>
        /// <param name="exchangePattern">為替換算パターン</param>
        /// <param name="foreignCurrency">外貨通貨</param>
        /// <param name="commonBu">共通部門</param>
        /// <param name="entryKmkIdList">換算対象の勘定科目idリスト</param>
        /// <param name="taxClass">共通税区分（対象外00）</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>伝票リスト</returns>
        private List<BIInputSlipWithOpLog> CreateInputSlipWithOpLogList(List<BEExchangeDataReport> exchangeDataReportList, BEExchangePattern exchangePattern, BEForeignCurrency foreignCurrency, BEBu commonBu, List<int> entryKmkIdList, BETaxClass taxClass, BEAccCondition beCondition)
        {
            var inputSlipWithOpLogList = new List<BIInputSlipWithOpLog>();
            // Only normal rows with a nonzero difference on either side become voucher lines, so
            // zero-difference accounts and the total row are dropped.
            var reportList_差額科目ある = exchangeDataReportList.Where(report =>
            {
                if (report.Type == DataType.Normal)
                {
                    if (report.ExchangeDifferenceDr.GetValueOrDefault() != 0 || report.ExchangeDifferenceCr.GetValueOrDefault() != 0)
                    {
                        return true;
                    }
                }

                return false;
            }).ToList();

            if (reportList_差額科目ある.Count == 0)
            {
                // With no differences at all, an empty list is returned and no voucher is made.
                return inputSlipWithOpLogList;
            }

            // 伝票データディクショナリを生成
            var dataDict = this.CreateInputSlipDataDict(reportList_差額科目ある, exchangePattern, foreignCurrency, commonBu, taxClass);

            // 本伝
            var inputSlip = new BEInputSlip
            {
                InputSlipHeader = CreateInputSlipHeader(beCondition),
                InputSlipDataList = new List<BEInputSlipData>()
            };

            // 伝票操作ログ
            int maxRowCount = 999;
            // Walks entryKmkIdList rather than the report rows, so voucher lines follow entry
            // account order. Ids with no data entry are skipped.
            entryKmkIdList.ForEach(kmkId =>
            {
                List<BEInputSlipData> dataList;
                if (dataDict.TryGetValue(kmkId, out dataList) && dataList != null && dataList.Count != 0)
                {
                    // １伝票に伝票明細を999行まで登録できるため
                    // 999行を超えると 改めて伝票を新規作成する
                    if (inputSlip.InputSlipDataList.Count + dataList.Count > maxRowCount)
                    {
                        // Adding the list would exceed 999 lines, so the current voucher is closed
                        // with its own op-log details and a fresh voucher with a new header takes
                        // over. Because each list holds one line, a voucher with 999 lines gets
                        // closed when the next line arrives.
                        var inputSlipOpLogDetailList = this.CreateInputSlipOpLogDetail(exchangePattern, foreignCurrency, beCondition);
                        inputSlipWithOpLogList.Add(new BIInputSlipWithOpLog()
                        {
                            InputSlip = inputSlip,
                            InputSlipOpLogDetailList = inputSlipOpLogDetailList
                        });

                        inputSlip = new BEInputSlip
                        {
                            InputSlipHeader = CreateInputSlipHeader(beCondition),
                            InputSlipDataList = new List<BEInputSlipData>()
                        };
                    }

                    // The current voucher always has room at this point, because it was either
                    // below the limit or just replaced.
                    inputSlip.InputSlipDataList.AddRange(dataList);
                }
            });

            // 既存の伝票に追加するケースまたは最後の伝票を詰める必要があるため条件、分岐とした
            if (inputSlip.InputSlipDataList.Count != 0)
            {
                // Only a nonempty last voucher is added. For example, 2,000 lines give three
                // vouchers of 999, 999 and 2 lines.
                var inputSlipOpLogDetailList = this.CreateInputSlipOpLogDetail(exchangePattern, foreignCurrency, beCondition);
                inputSlipWithOpLogList.Add(new BIInputSlipWithOpLog()
                {
                    InputSlip = inputSlip,
                    InputSlipOpLogDetailList = inputSlipOpLogDetailList
                });
            }

            return inputSlipWithOpLogList;
        }

        /// <summary>
        /// 伝票ヘッダー情報を作成する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>伝票ヘッダー情報</returns>
        private BEInputSlipHeader CreateInputSlipHeader(BEAccCondition beCondition)
        {
            // Each voucher gets its own header instance, dated at CalcDateTo, the end of the
            // calculation period.
            var inputSlipHeader = new BEInputSlipHeader()
            {
                Date = beCondition.CalcDateTo,
                JournalClass = JournalClass.Exchange,
                ManageClass = ManageClass.NotManage, //管理区分：資産
                InputProgramClass = InputProgramClass.Okaikeionline,
                InputMode = JournalInputMode.Import,
                InputModuleName = "海外会計データ受入オプション(為替換算伝票)"
            };

            return inputSlipHeader;
        }

        /// <summary>
        /// 伝票明細情報ディクショナリを作成する
        /// </summary>
        /// <param name="exchangeDataReportList">帳票用データ</param>
        /// <param name="exchangePattern">為替換算パターン</param>
        /// <param name="foreignCurrency">外貨通貨</param>
        /// <param name="commonBu">共通部門</param>
        /// <param name="taxClass">共通税区分（対象外00）</param>
        /// <returns>伝票明細情報ディクショナリ ※KeyはkmkId</returns>
        private Dictionary<int, List<BEInputSlipData>> CreateInputSlipDataDict(List<BEExchangeDataReport> exchangeDataReportList, BEExchangePattern exchangePattern, BEForeignCurrency foreignCurrency, BEBu commonBu, BETaxClass taxClass)
        {
            // Holds one line per account. Dictionary.Add throws if a KmkId repeats among the rows.
            var dataDict = new Dictionary<int, List<BEInputSlipData>>();

            exchangeDataReportList.ForEach(report =>
            {
                var data = this.CreateInputSlipData(report, exchangePattern, foreignCurrency, commonBu, taxClass);
                dataDict.Add(report.KmkId, new List<BEInputSlipData>() { data });
            });

            return dataDict;
        }

        /// <summary>
        /// 伝票明細情報を作成する
        /// </summary>
        /// <param name="exchangeDataReport">帳票用データ</param>
        /// <param name="exchangePattern">為替換算パターン</param>
        /// <param name="foreignCurrency">外貨通貨</param>
        /// <param name="commonBu">共通部門</param>
        /// <param name="taxClass">共通税区分（対象外00）</param>
        /// <returns>伝票明細情報</returns>
        private BEInputSlipData CreateInputSlipData(BEExchangeDataReport exchangeDataReport, BEExchangePattern exchangePattern, BEForeignCurrency foreignCurrency, BEBu commonBu, BETaxClass taxClass)
        {
            int commonBuId = commonBu.Id;
            // The adjustment side uses the pattern's BuId only when BuOrderType is SyosaiBu, and
            // otherwise the common department.
            int syosaiBuId = exchangePattern.BuOrderType == BuOrderType.SyosaiBu ? exchangePattern.BuId : commonBuId;

            // FC info carries the currency id with zero rate and amounts, and it is attached only
            // to the entry account's side of the line.
            var fcInfoNull = new BEInputSlipDataFCInfo()
            {
                ForeignCurrencyId = foreignCurrency.Id,
                ExchangeRateId = 0,
                Rate = 0,
                Money = 0,
                TaxMoney = 0
            };

            // Both sides get the fixed tax class with zero tax amounts, and the accounts and
            // amounts are filled in below.
            BEInputSlipData data = new BEInputSlipData
            {
                DrTaxCalcMode = TORMETO.BaseFramework.TaxCalcMode.OutTax,
                DrTaxClassId = taxClass.Id,
                DrTaxMoney = 0,
                DrTaxOrgMoney = 0,

                CrTaxCalcMode = TORMETO.BaseFramework.TaxCalcMode.OutTax,
                CrTaxClassId = taxClass.Id,
                CrTaxMoney = 0,
                CrTaxOrgMoney = 0,

                Summary = "為替換算伝票"
            };
            // Debit difference: the entry account is debited and the pattern's CrKmkId credited.
            // For example, Dr 3,000 on account 501 gives Dr 501 3,000 and Cr adjustment 3,000.
            if (exchangeDataReport.ExchangeDifferenceDr.GetValueOrDefault() != 0)
            {
                var exchangeDifference = exchangeDataReport.ExchangeDifferenceDr.GetValueOrDefault();

                data.DrBuId = commonBuId;
                data.DrKmkId = exchangeDataReport.KmkId;
                data.DrMoney = exchangeDifference;
                data.DrFCInfo = fcInfoNull;

                data.CrBuId = syosaiBuId;
                data.CrKmkId = exchangePattern.CrKmkId;
                data.CrMoney = exchangeDifference;
            }
            else if (exchangeDataReport.ExchangeDifferenceCr.GetValueOrDefault() != 0)
            {
                // Credit difference: the pattern's DrKmkId is debited and the entry account
                // credited. The Dr side is tested first, so a row with both sides set uses only
                // the Dr branch.
                var exchangeDifference = exchangeDataReport.ExchangeDifferenceCr.GetValueOrDefault();

                data.DrBuId = syosaiBuId;
                data.DrKmkId = exchangePattern.DrKmkId;
                data.DrMoney = exchangeDifference;

                data.CrBuId = commonBuId;
                data.CrKmkId = exchangeDataReport.KmkId;
                data.CrMoney = exchangeDifference;
                data.CrFCInfo = fcInfoNull;
            }

            return data;
        }

        /// <summary>
        /// 伝票操作ログ明細情報を作成する
        /// </summary>
        /// <param name="exchangePattern">為替換算パターン</param>
        /// <param name="foreignCurrency">外貨通貨</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>伝票操作ログ明細情報</returns>
        private List<BEInputSlipOpLogDetail> CreateInputSlipOpLogDetail(BEExchangePattern exchangePattern, BEForeignCurrency foreignCurrency, BEAccCondition beCondition)
        {
            // Post-increment numbers the four rows 1 to 4. A new list is built for each voucher,
            // with empty old values.
            int rowNumber = 1;

            var inputSlipOpLogDetailList = new List<BEInputSlipOpLogDetail>()
            {
                new BEInputSlipOpLogDetail()
                {
                    RowNumber = rowNumber++,
                    ItemName = "集計期間開始",
                    OldValue = string.Empty,
                    NewValue = beCondition.CalcDateFrom.ToAccSeirekiString()
                },

                new BEInputSlipOpLogDetail()
                {
                    RowNumber = rowNumber++,
                    ItemName = "集計期間終了",
                    OldValue = string.Empty,
                    NewValue = beCondition.CalcDateTo.ToAccSeirekiString()
                },

                new BEInputSlipOpLogDetail()
                {
                    RowNumber = rowNumber++,
                    ItemName = "為替換算パターン",
                    OldValue = string.Empty,
                    NewValue = string.Format("[{0} {1}]", exchangePattern.Code, exchangePattern.Name)
                },

                new BEInputSlipOpLogDetail()
                {
                    RowNumber = rowNumber++,
                    ItemName = string.Format("[{0} {1}]", foreignCurrency.Code, foreignCurrency.Name),
                    OldValue = string.Empty,
                    NewValue = beCondition.ForeignCurrencyRateCondition.Rate.ToString()
                }
            };

            return inputSlipOpLogDetailList;
        }

        #region 制約条件

        /// <summary>
        /// 必須項目チェック：為替換算の差額を調整する勘定科目
        /// </summary>
        private class ConstraintNecessaryToSpecifyKmk : IBusinessConstraint
        {
            /// <summary>
            /// Code 302 is shared with the department and entry-account necessity checks.
            /// </summary>
            private const string ErrorCode = "302";
            private const string ErrorMessageFormat = "為替換算パターンの換算差額を調整する勘定科目({0})を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                // A context of another type makes the check return without an error.
                var context = methodContext as BCExchangeDataMethodContext;
                if (context == null) { return; }

                // 【1.パラメータチェック】為替換算パターンがnullの場合は処理対象外
                if (!context.RetrieveExchangePattern() || context.ExchangePattern == null)
                {
                    // A pattern that cannot be retrieved or is null returns without an error, so
                    // this check passes.
                    return;
                }

                // 【2.為替換算差額を調整する勘定科目が未入力の場合】エラーを発生し、メッセージを通知する
                if (context.ExchangePattern.DrKmkId == 0)
                {
                    // Debit is tested first, so when both ids are 0 only the debit side is
                    // reported.
                    methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessageFormat, "借方"));
                    return;
                }
                else if (context.ExchangePattern.CrKmkId == 0)
                {
                    methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessageFormat, "貸方"));
                    return;
                }

                if (!context.RetrieveEXPKmk())
                {
                    // The side in the message depends only on whether EXPDrKmk is null: debit if
                    // it is, credit otherwise.
                    var targetSide = context.EXPDrKmk == null ? "借方" : "貸方";
                    methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessageFormat, targetSide));
                    return;
                }
            }
        }

        /// <summary>
        /// 必須項目チェック：為替換算の差額を調整する部門
        /// </summary>
        private class ConstraintNecessaryToSpecifyBu : IBusinessConstraint
        {
            private const string ErrorCode = "302";

            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCExchangeDataMethodContext;
                if (context == null) { return; }

                // 【1.パラメータチェック】為替換算パターンがnullの場合は処理対象外
                if (!context.RetrieveExchangePattern() || context.ExchangePattern == null)
                {
                    return;
                }

                // 【2.部門管理有り＆明細次月先の場合】
                if (!context.RetrieveComp())
                {
                    return;
                }

                // Applies only when the company manages departments and the pattern orders a
                // specific department. Otherwise no department is required.
                if (context.Comp.BuManageMode != BuManageMode.NotManage && context.ExchangePattern.BuOrderType == BuOrderType.SyosaiBu)
                {
                    // 【3.為替換算の差額を調整する部門が設定されていない場合】エラーを発生し、メッセージを通知する。
                    if (context.ExchangePattern.BuId == 0)
                    {
                        methodContext.SetConstraintError(ErrorCode, "為替換算パターンの換算差額を調整する部門を指定してください。");
                        return;
                    }

                    // 【4.マスター存在チェック】部門指定がある場合は部門の存在チェックを行う。                        
                    if (!context.RetrieveEXPBu())
                    {
                        // An unset BuId and a department that cannot be retrieved produce the same
                        // message.
                        methodContext.SetConstraintError(ErrorCode, "為替換算パターンの換算差額を調整する部門を指定してください。");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 必須項目チェック：換算対象となる勘定科目
        /// </summary>
        private class ConstraintNecessaryToSpecifyEntryKmk : IBusinessConstraint
        {
            private const string ErrorCode = "302";
            private const string ErrorMessageFormat = "為替換算パターンの換算対象とする勘定科目を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCExchangeDataMethodContext;
                if (context == null) { return; }

                // 【1.パラメータチェック】為替換算パターンがnullの場合は処理対象外
                if (!context.RetrieveExchangePattern() || context.ExchangePattern == null)
                {
                    return;
                }

                // 【2.換算対象となる勘定科目データが未入力の場合】エラーを発生し、メッセージを通知する。
                var exchangePatternEntryList = context.ExchangePattern.ExchangePatternEntryList;
                // The || short-circuits, so RetrieveEXPEntryKmkList runs only when at least one
                // entry has a nonzero KmkId. An empty retrieved list fails as well.
                if (exchangePatternEntryList.Count == 0 ||
                   exchangePatternEntryList.All(entry => entry.KmkId == 0) ||
                   !context.RetrieveEXPEntryKmkList() ||
                   context.EXPEntryKmkList.Count == 0)
                {
                    methodContext.SetConstraintError(ErrorCode, ErrorMessageFormat);
                    return;
                }
            }
        }

        /// <summary>
        /// 制約条件：補助科目を含んだ科目が指定されていないかチェックする
        /// </summary>
        private class ConstraintExistKmkHasHojo : IBusinessConstraint
        {
            private const string ErrorCode = "343";
            /// <summary>
            /// Built once as a static string, with a line break between the two sentences of the
            /// message.
            /// </summary>
            private static readonly string s_ErrorMessageFormat
                = "為替換算パターンの換算差額を調整する勘定科目({0})に、補助科目が設定された勘定科目が指定されています。" + Environment.NewLine +
                    "補助科目が設定されていない勘定科目を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCExchangeDataMethodContext;
                if (context == null) { return; }

                // 【1.パラメータチェック】科目情報が取得出来なかった場合は処理対象外
                if (!context.RetrieveEXPKmk())
                {
                    // Accounts that cannot be retrieved make this check return without an error.
                    return;
                }

                // 【2.補助科目が設定されている場合】エラーを発生し、メッセージを通知する。
                if (context.EXPDrKmk.HojoCount != 0)
                {
                    // Debit is tested before credit, so only one side is reported even when both
                    // accounts have sub-accounts.
                    methodContext.SetConstraintError(ErrorCode, string.Format(s_ErrorMessageFormat, "借方"));
                    return;
                }
                else if (context.EXPCrKmk.HojoCount != 0)
                {
                    methodContext.SetConstraintError(ErrorCode, string.Format(s_ErrorMessageFormat, "貸方"));
                    return;
                }
            }
        }

        #endregion

        #endregion
    }
}
