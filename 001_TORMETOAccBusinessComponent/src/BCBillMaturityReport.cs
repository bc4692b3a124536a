/*
 * Builds the four row lists of a bill-maturity report (receivable, payable, discounted and
 * endorsed) for either paper bills or electronic records, from journal headers, remarks and data
 * lines of the current database and, when asked, of the previous-period database. Both public
 * entry points delegate to CalculateOutputCore, which checks the sheet flags, loads company info,
 * syncs master caches, checks constraints and then reads headers, remarks and data through the
 * data-access object. Each remark's Number1 is parsed by ConvertRemNumber into a maturity date,
 * and the remark is kept only when that date lies in the requested slip-date range. CalcOutput
 * classifies the matching data lines with one of two link-number tables and turns them into rows
 * with CreateRow. SortBillMaturityReport then orders each list with a chained comparer built by
 * CustomCompare. Reads from the previous period happen inside a session switched to that database,
 * and the session is closed before those rows are computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 手形期日管理帳票のビジネスコンポーネントクラスです。
    /// </summary>
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCBillMaturityReport : ContextBoundObject, IBCBillMaturityReport
    {
        // コンポーネント名称
        internal const string Name = "手形期日管理帳票";
        // コンポーネントコード
        internal const string Code = "BCBMR";
        // 例外エラーコード
        internal const string ExpErrCode = "900";

        // 出力メソッドコード
        internal const string MethodCode_CalculateOutput = "BCBMR080";

        /// <summary>
        /// 手形期日管理帳票を作成する。
        /// </summary>
        /// <param name="beCondition">[In] 会計条件</param>
        /// <param name="sheetTypeFlags">[In] 帳票種別</param>
        /// <returna>作成結果</returna>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIBillMaturityReportResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // Paper-bill variant: CalcOutput classifies lines with SelectBillType.
            return CalculateOutputCore(beCondition, sheetTypeFlags, ReportType.Bill);
        }

        /// <summary>
        /// 手形記録期日管理帳票を作成する。
        /// </summary>
        /// <param name="beCondition">[In] 会計条件</param>
        /// <param name="sheetTypeFlags">[In] 帳票種別</param>
        /// <returna>作成結果</returna>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIBillMaturityReportResult CalculateOutput_ElectronicRecords(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // Electronic-records variant: CalcOutput classifies lines with
            // SelectBillType_ElectronicRecords. It shares the error code and the whole pipeline
            // with the paper-bill variant.
            return CalculateOutputCore(beCondition, sheetTypeFlags, ReportType.ElectronicRecords);
        }

        /// <summary>
        /// 手形期日管理帳票、又は手形記録期日管理帳票_電子記録債権用帳票を作成する。
        /// </summary>
        /// <param name="beCondition">[In] 会計条件</param>
        /// <param name="sheetTypeFlags">[In] 帳票種別</param>
        /// <param name="reportType">[In] 帳票種別</param>
        /// <returna>作成結果</returna>
        private BIBillMaturityReportResult CalculateOutputCore(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, ReportType reportType)
        {

            // Both entry points log under the CalculateOutput name, so the log does not show which
            // variant ran. The Lap calls below mark the end of each stage.
            AccLog.Start(string.Empty, nameof(BCBillMaturityReport), nameof(CalculateOutput), "開始");

            // 引数「展開帳票種別」が不正な組み合わせの場合は例外発生
            try
            {
                // The flags value is checked against the allowed combinations of
                // OutputSheetTypeFlags.
                EntityValidator.CheckFlags(sheetTypeFlags, typeof(OutputSheetTypeFlags), string.Empty, sheetTypeFlags);
            }
            catch (TormetoBEException)
            {
                // Only TormetoBEException is converted here. The caller receives an argument
                // exception for a bad flag combination, and any other exception type propagates
                // unchanged.
                throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
            }
            AccLog.Lap("引数の例外チェック完了");

            // 結果格納用の変数を用意
            BIBillMaturityReportResult result = new BIBillMaturityReportResult()
            {
                NotesReceivable = new List<BEBillMaturityReport>(),
                NotesPayable = new List<BEBillMaturityReport>(),
                NotesDiscounted = new List<BEBillMaturityReport>(),
                NotesEndorsed = new List<BEBillMaturityReport>()
            };

            // メソッドコンテキストの作成
            BCBillMaturityReportMethodContext methodContext = new BCBillMaturityReportMethodContext(result);
            // The context is built around the pre-made result with four empty lists. Errors
            // recorded through SetAccConstraintError go onto that context, and every early return
            // below hands back this same object with its lists still empty.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // 会社基本情報の取得
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCComp().GetCache();
            // On an Error status the failure is recorded and no database reads have happened yet.
            if (compResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(compResult);
                return result;
            }
            BEComp beComp = compResult.Target;
            methodContext.Comp = beComp;
            AccLog.Lap("会社基本情報の取得完了");

            //マスターキャッシュ同期を行う
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // 勘定科目
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            // 簡易版補助科目
            syncCacher.SyncCachers.Add(new HojoSyncCacher());

            // The first sync covers the account and simplified sub-account masters. The same
            // syncCacher is reused for the previous period, so these two entries stay in its list
            // and run again there.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                methodContext.SetAccConstraintError(syncCacher.Result);
                return result;
            }
            AccLog.Lap("マスター同期完了");

            // 制約チェック
            if (!methodContext.ValidateConstraints()) 
            { 
                // When the constraint check fails, the method stops before any journal data is
                // read.
                return result; 
            }

            AccLog.Lap("制約チェック完了");

            // 勘定科目の取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = beComp.DefaultKmkAttributePattern, UseMode = true, ByCache = true });
            // The accounts are fetched with the company's default attribute pattern, with UseMode
            // set and from cache. An account outside this set produces no report row.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(kmkResult);
                return result;
            }
            // Keyed by Id so that CalcOutput can resolve both KmkId and MatchKmkId of a data line.
            // ToDictionary throws ArgumentException if two accounts share an Id.
            Dictionary<int, BEKmk> kmkDictionary = kmkResult.Target.ToDictionary(kmk => kmk.Id);
            AccLog.Lap("勘定科目の取得完了");

            // 簡易版補助科目の取得
            BusinessEntityResult<List<BEHojoSimple>> hojoSimpleResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition { ByCache = true });
            // The list is passed to CreateRow, which searches it by Id to fill the payer, payee
            // and bank-name columns.
            if (hojoSimpleResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(hojoSimpleResult);
                return result;
            }
            AccLog.Lap("簡易版補助科目の取得完了");

            // 照合順設定
            DatabaseCollationType dbCollationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
            // The collation type is used only by the bank-name comparison in
            // SortBillMaturityReport.
            AccLog.Lap("データベース照合順序の取得完了");

            // 伝票日付 自
            IntDate calcDateFrom = beCondition.CalcDateFrom;
            // 伝票日付 至
            IntDate calcDateTo = beCondition.CalcDateTo;

            // 会計期間 自の年下二桁取得
            int periodDateFromYearLower2Digit = beCondition.CalcDateFrom.Year % 100;
            // 会計期間 至の年下二桁取得
            int periodDateToYearLower2Digit = beCondition.CalcDateTo.Year % 100;

            // 会計期間 自の年下二桁が 会計期間 至の年下二桁より大きく、西暦モードの場合。
            if (periodDateFromYearLower2Digit > periodDateToYearLower2Digit && beCondition.KoyomiModeSetting == KoyomiMode.Seireki)
            {
                // 伝票日付範囲を広く見ておくため、 calcDateFrom に 1900/01/01 、 calcDateTo に 2099/12/31 を設定
                beCondition.CalcDateFrom = new IntDate(19000101);
                // This applies when the two-digit year of the start is greater than that of the
                // end, as with a 1999 start and a 2000 end (99 > 0). The condition passed to the
                // queries is then widened to the full 1900–2099 span. The locals calcDateFrom and
                // calcDateTo were captured before this change, so the maturity filter below still
                // uses the requested range. The widened condition also reaches the previous-period
                // queries.
                beCondition.CalcDateTo = new IntDate(20991231);
            }

            // One data-access instance serves the header, remark and data queries for both the
            // current and the previous database.
            DABillMaturityReport daBillMaturityReport = DAFactory.Instance.CreateDABillMaturityReport();
            List<BEJournalHeader> headerList = daBillMaturityReport.SelectHeader(beCondition, beComp);
            // Id-keyed headers are read by CalcOutput for each remark and by the voucher-number
            // sort key.
            Dictionary<int, BEJournalHeader> headerDictionary = headerList.ToDictionary(header => header.Id);
            AccLog.Lap("仕訳ヘッダーの取得完了");

            // Maps remark Id to its parsed maturity date. It is filled only by the RemoveAll
            // predicate below and read by CalcOutput.
            Dictionary<int, IntDate> billMaturityDictionary = new Dictionary<int, IntDate>(); //手形期日, 摘要データ
            List<BEJournalRem> remList = new List<BEJournalRem>();
            // This stays null when there are no headers. In that case remList stays empty, so
            // CalcOutput never indexes the lookup.
            ILookup<int, BEJournalData> dataLookup = null;
            // With no headers, the remark and data queries are skipped entirely.
            if (headerList.Count != 0)
            {
                // 摘要データの取得
                List<int> headerIdList = new List<int>();
                headerList.ForEach(header => { headerIdList.Add(header.Id); });
                // Only remarks belonging to the selected header ids are read.
                remList = daBillMaturityReport.SelectRem(beCondition, headerIdList, beComp);
                AccLog.Lap("仕訳摘要の取得完了");
                // The predicate both filters and records. A remark is removed when its date does
                // not parse or lies outside the range. A kept remark's maturity is stored by Id,
                // so the dictionary matches remList exactly after this call.
                remList.RemoveAll(delegate (BEJournalRem rem)
                    {
                        // The current company's start date sets the first era searched in wareki
                        // mode.
                        IntDate billMaturity = ConvertRemNumber(rem, beCondition.KoyomiModeSetting, calcDateFrom, calcDateTo, beComp);
                        // A default IntDate is the marker ConvertRemNumber returns for any remark
                        // it cannot parse.
                        if (billMaturity == default)
                        {
                            return true;
                        }
                        // The bounds are inclusive: a maturity equal to either bound is kept.
                        if (billMaturity < calcDateFrom || billMaturity > calcDateTo)
                        {
                            return true;
                        }
                        // Dictionary.Add throws if two remarks share an Id.
                        billMaturityDictionary.Add(rem.Id, billMaturity);
                        return false;
                    }
                );

                // 摘要データに紐づくデータの取得
                List<int> remIdList = new List<int>();
                // The data query is driven by the surviving remark ids, so filtered-out remarks
                // never load their data lines.
                remList.ForEach(rem => { remIdList.Add(rem.Id); });
                // The lookup is keyed by header id, not remark id. CalcOutput takes a remark's
                // header group and then matches the line number inside it.
                dataLookup = daBillMaturityReport.SelectData(remIdList).ToLookup(data => data.JournalHeaderId);
                AccLog.Lap("仕訳データの取得完了");
            }
            // 結果格納用の変数を用意
            BIBillMaturityReportResult currentAreaResult = new BIBillMaturityReportResult()
            {
                NotesReceivable = new List<BEBillMaturityReport>(),
                NotesPayable = new List<BEBillMaturityReport>(),
                NotesDiscounted = new List<BEBillMaturityReport>(),
                NotesEndorsed = new List<BEBillMaturityReport>()
            };

            // 前期データ処理開始
            // 参照中の会社基本情報に保持されいる前期データベース名が設定されている場合のみ、以下の処理を行う。
            Dictionary<int, BEJournalHeader> previousAreaHeaderDictionary = new Dictionary<int, BEJournalHeader>(); //前期データベース
            // The previous-period pass runs only when the condition requests it and the company
            // has a previous-area database name.
            if (beCondition.IsCalcPreviousArea && !string.IsNullOrEmpty(beComp.PreviousAreaName))
            {
                // The session is opened and then switched to the previous database. Every
                // business-component and data-access call until CloseSession reads that database.
                // Each early return inside this block closes the session first.
                BPContext bpContext = CallContextAccessor.GetBPContext();
                bpContext.OpenSession();
                bpContext.ChangeDatabase(beComp.PreviousAreaName);
                AccLog.Lap("前期のセッション確立完了");

                //マスターキャッシュ同期を行う
                // 勘定科目
                syncCacher.SyncCachers.Add(new KmkSyncCacher());
                // 勘定科目属性
                syncCacher.SyncCachers.Add(new KmkAttributeCacher());
                // 補助科目
                syncCacher.SyncCachers.Add(new HojoSyncCacher());

                // Three cachers are appended to the list that already holds the two from the first
                // sync. This call therefore runs five cachers against the previous database.
                if (!syncCacher.SyncCacheLocalMasters())
                {
                    methodContext.SetAccConstraintError(syncCacher.Result);
                    // The session is closed before returning so the context is not left pointed at
                    // the previous database.
                    bpContext.CloseSession();
                    return result;
                }
                AccLog.Lap("前期のマスター同期完了");

                // 会社情報の取得
                BusinessEntityWithLockResult<BEComp> previousAreaCompResult = BCFactory.Instance.CreateBCComp().Get(false);
                // The previous-period company info supplies the account pattern. It is also passed
                // to SelectHeader, SelectRem and ConvertRemNumber for that database.
                AccLog.Lap("前期の会社情報を取得完了");

                // 勘定科目の取得
                BusinessEntityResult<List<BEKmk>> previousAreaKmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = previousAreaCompResult.Target.DefaultKmkAttributePattern, UseMode = true, ByCache = true });
                if (previousAreaKmkResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetAccConstraintError(previousAreaKmkResult);
                    bpContext.CloseSession();
                    return result;
                }
                // Previous-period accounts get their own dictionary, so previous-period lines are
                // classified with that database's link numbers and lock states.
                Dictionary<int, BEKmk> previousAreaKmkDictionary = previousAreaKmkResult.Target.ToDictionary(kmk => kmk.Id);
                AccLog.Lap("前期の勘定科目の取得完了");

                // 簡易版補助科目の取得
                BusinessEntityResult<List<BEHojoSimple>> previousAreaHojoSimpleResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition { ByCache = true });
                if (previousAreaHojoSimpleResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetAccConstraintError(previousAreaHojoSimpleResult);
                    bpContext.CloseSession();
                    return result;
                }
                AccLog.Lap("前期の補助科目の取得完了");

                // 仕訳ヘッダーの取得
                List<BEJournalHeader> previousAreaHeaderList = DAFactory.Instance.CreateDABillMaturityReport().SelectHeader(beCondition, previousAreaCompResult.Target);
                // These defaults reach CalcOutput when there are no previous headers. The remark
                // list is then empty and the null lookup is never read.
                List<BEJournalRem> previousAreaRemList = new List<BEJournalRem>();
                ILookup<int, BEJournalData> previousAreaDataLookup = null;
                
                // Holds previous-period remark maturities; it plays the same role as
                // billMaturityDictionary for the current database.
                Dictionary<int, IntDate> previousAreaBillMaturityDictionary = new Dictionary<int, IntDate>();
                // previousAreaHeaderDictionary stays empty unless headers exist. The sort also
                // reads it for voucher numbers of rows dated outside the current company period.
                if (previousAreaHeaderList.Count != 0)
                {
                    // 仕訳ヘッダー辞書の作成
                    previousAreaHeaderDictionary = previousAreaHeaderList.ToDictionary(header => header.Id);
                    AccLog.Lap("前期の仕訳ヘッダーの取得完了");

                    // 摘要データの取得
                    List<int> previousAreaHeaderIdList = new List<int>();
                    previousAreaHeaderList.ForEach(header => { previousAreaHeaderIdList.Add(header.Id); });
                    // The widened or original condition is reused, as in the current-period query.
                    previousAreaRemList = daBillMaturityReport.SelectRem(beCondition, previousAreaHeaderIdList, previousAreaCompResult.Target);
                    AccLog.Lap("前期の仕訳摘要の取得完了");
                    previousAreaRemList.RemoveAll(delegate (BEJournalRem rem)
                        {
                            // The era search starts from the previous company's start date. The
                            // result is still filtered against the current request's original date
                            // range.
                            IntDate billMaturity = ConvertRemNumber(rem, beCondition.KoyomiModeSetting, calcDateFrom, calcDateTo, previousAreaCompResult.Target);
                            if (billMaturity == default)
                            {
                                return true;
                            }
                            if (billMaturity < calcDateFrom || billMaturity > calcDateTo)
                            {
                                return true;
                            }
                            // Keys are the previous database's remark ids. They stay separate from
                            // the current-period dictionary, so equal ids in both databases do not
                            // collide.
                            previousAreaBillMaturityDictionary.Add(rem.Id, billMaturity);
                            return false;
                        }
                    );

                    // 摘要データに紐づくデータの取得
                    List<int> previousAreaRemIdList = new List<int>();
                    previousAreaRemList.ForEach(rem => { previousAreaRemIdList.Add(rem.Id); });
                    // Same header-id grouping as the current-period lookup.
                    previousAreaDataLookup = daBillMaturityReport.SelectData(previousAreaRemIdList).ToLookup(data => data.JournalHeaderId);
                    AccLog.Lap("前期の仕訳データの取得完了");
                }

                // 前期のセッション確立解除
                bpContext.CloseSession();
                AccLog.Lap("前期のセッション解除完了");

                // 帳票種別で指定された手形の情報を設定する
                currentAreaResult = CalcOutput(sheetTypeFlags, previousAreaHeaderDictionary, previousAreaRemList, previousAreaDataLookup,
                                        previousAreaBillMaturityDictionary, previousAreaKmkDictionary, previousAreaHojoSimpleResult.Target, reportType);
                // Despite its name, currentAreaResult holds the previous-period rows. It is
                // computed after the session is closed, from data already in memory.
                AccLog.Lap("前期の手形の設定完了");
            }
            // 前期データ作成終了

            
            // 帳票種別で指定された手形の情報を設定する
            result = CalcOutput(sheetTypeFlags, headerDictionary, remList, dataLookup, billMaturityDictionary, kmkDictionary, hojoSimpleResult.Target, reportType);

            // 前期データを結合
            result.NotesReceivable.AddRange(currentAreaResult.NotesReceivable);
            // These AddRange calls append previous-period rows after the current rows. When the
            // previous branch did not run, the four lists are empty and nothing is added. From
            // here result is the CalcOutput object, not the one the method context was built with.
            // Final order comes from the sorts below.
            result.NotesPayable.AddRange(currentAreaResult.NotesPayable);
            result.NotesDiscounted.AddRange(currentAreaResult.NotesDiscounted);
            result.NotesEndorsed.AddRange(currentAreaResult.NotesEndorsed);
            AccLog.Lap("手形の設定がすべて完了");

            // データのソート
            // 手形種別が受取手形情報のデータのソート
            SortBillMaturityReport(BillType.NotesReceivable, result.NotesReceivable, headerDictionary, previousAreaHeaderDictionary, beComp, dbCollationType);
            // 手形種別が支払手形情報のデータのソート
            SortBillMaturityReport(BillType.NotesPayable, result.NotesPayable, headerDictionary, previousAreaHeaderDictionary, beComp, dbCollationType);
            // 手形種別が割引手形情報情報のデータのソート
            SortBillMaturityReport(BillType.NotesDiscounted, result.NotesDiscounted, headerDictionary, previousAreaHeaderDictionary, beComp, dbCollationType);
            // 手形種別が裏書手形情報のデータのソート
            SortBillMaturityReport(BillType.NotesEndorsed, result.NotesEndorsed, headerDictionary, previousAreaHeaderDictionary, beComp, dbCollationType);

            // Reached only on success. Every early return above skips this End log.
            AccLog.End(nameof(BCBillMaturityReport), nameof(CalculateOutput), "終了");
            return result;
        }

        /// <summary>
        /// 手形期日管理帳票の算出
        /// </summary>
        /// <param name="sheetTypeFlags">帳票種別</param>
        /// <param name="headerDictionary">仕訳ヘッダー辞書</param>
        /// <param name="beRemList">摘要データ</param>
        /// <param name="dataLookup">仕訳データのルックアップテーブル</param>
        /// <param name="billMaturityDictionary">手形期日辞書</param>
        /// <param name="kmkDictionary">勘定科目辞書</param>
        /// <param name="hojoSimpleList">簡易版補助科目一覧</param>
        /// <param name="reportType">帳票種別</param>
        /// <returna>手形期日管理帳票</returna>
        private BIBillMaturityReportResult CalcOutput(OutputSheetTypeFlags sheetTypeFlags, Dictionary<int, BEJournalHeader> headerDictionary, List<BEJournalRem> beRemList, ILookup<int, BEJournalData> dataLookup,
                                                       Dictionary<int, IntDate> billMaturityDictionary, Dictionary<int, BEKmk> kmkDictionary, List<BEHojoSimple> hojoSimpleList, ReportType reportType)
        {
            // Fresh lists are built for each call, so current and previous passes never share list
            // instances.
            BIBillMaturityReportResult result = new BIBillMaturityReportResult();
            List<BEBillMaturityReport> NotesReceivable = new List<BEBillMaturityReport>();
            List<BEBillMaturityReport> NotesPayable = new List<BEBillMaturityReport>();
            List<BEBillMaturityReport> NotesDiscounted = new List<BEBillMaturityReport>();
            List<BEBillMaturityReport> NotesEndorsed = new List<BEBillMaturityReport>();

            // 摘要の件数分ループする
            beRemList.ForEach(delegate (BEJournalRem beRem)
            {
                // ヘッダーの取得
                BEJournalHeader beHeader = null;
                // The header is looked up by the remark's header id and stays null if absent.
                headerDictionary.TryGetValue(beRem.JournalHeaderId, out beHeader);

                //手形期日の取得
                IntDate billMaturity = default;
                // The maturity stays default if the remark has no entry, which cannot happen for
                // remarks kept by the RemoveAll filter.
                billMaturityDictionary.TryGetValue(beRem.Id, out billMaturity);

                // データの件数分ループする
                foreach (BEJournalData beData in dataLookup[beRem.JournalHeaderId])
                {
                    // All data lines of the remark's header are scanned, but only those whose line
                    // number equals the remark's are used. An ILookup returns an empty sequence
                    // for a header with no data.
                    if (beData.LineNumber == beRem.LineNumber)
                    {
                        // 科目IDから科目情報の取得
                        BEKmk kmk = null;
                        // A row needs both the line's account and its counter account in the
                        // dictionary; otherwise the line is silently skipped.
                        if (kmkDictionary.TryGetValue(beData.KmkId, out kmk))
                        {
                            // 相手科目IDから相手科目情報の取得
                            BEKmk matchKmk = null;
                            if (kmkDictionary.TryGetValue(beData.MatchKmkId, out matchKmk))
                            {
                                // 手形種別を取得する
                                BillType billType = BillType.None;
                                // The report type chooses the link-number table. Classification
                                // uses the line's own account link number and its debit/credit
                                // side, not the counter account.
                                switch (reportType)
                                {
                                    case ReportType.Bill:
                                        billType = SelectBillType(beData.DrCrMode, kmk.KmkAttributeLinkNumber);
                                        break;
                                    case ReportType.ElectronicRecords:
                                        billType = SelectBillType_ElectronicRecords(beData.DrCrMode, kmk.KmkAttributeLinkNumber);
                                        break;
                                }
                                // BillType.None matches no case, so unclassified lines add
                                // nothing.
                                switch (billType)
                                {
                                    case BillType.NotesReceivable:
                                        if ((sheetTypeFlags & OutputSheetTypeFlags.受取手形) == 0)
                                        {
                                            // Inside the foreach, continue skips this data line
                                            // when its sheet flag is off and moves to the next
                                            // line.
                                            continue;
                                        }
                                        NotesReceivable.Add(CreateRow(billType, beHeader, beData, beRem, billMaturity, kmk, matchKmk, hojoSimpleList));
                                        break;

                                    case BillType.NotesPayable:
                                        if ((sheetTypeFlags & OutputSheetTypeFlags.支払手形) == 0)
                                        {
                                            continue;
                                        }
                                        NotesPayable.Add(CreateRow(billType, beHeader, beData, beRem, billMaturity, kmk, matchKmk, hojoSimpleList));
                                        break;

                                    case BillType.NotesDiscounted:
                                        if ((sheetTypeFlags & OutputSheetTypeFlags.割引手形) == 0)
                                        {
                                            continue;
                                        }
                                        NotesDiscounted.Add(CreateRow(billType, beHeader, beData, beRem, billMaturity, kmk, matchKmk, hojoSimpleList));
                                        break;

                                    case BillType.NotesEndorsed:
                                        if ((sheetTypeFlags & OutputSheetTypeFlags.裏書手形) == 0)
                                        {
                                            continue;
                                        }
                                        NotesEndorsed.Add(CreateRow(billType, beHeader, beData, beRem, billMaturity, kmk, matchKmk, hojoSimpleList));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            );
            // Lists left empty stay empty rather than null, so the caller's AddRange and Sort
            // calls always have a list.
            result.NotesReceivable = NotesReceivable;
            result.NotesPayable = NotesPayable;
            result.NotesDiscounted = NotesDiscounted;
            result.NotesEndorsed = NotesEndorsed;
            return result;
        }

        /// <summary>
        /// 和暦を西暦変換を行う
        /// </summary>
        /// <param name="beRem">摘要事項の値</param>
        /// <param name="mode">表示列</param>
        /// <param name="calcDateFrom">伝票日付自</param>
        /// <param name="calcDateTo">伝票日付至</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>西暦</returns>
        private IntDate ConvertRemNumber(BEJournalRem beRem, KoyomiMode mode, IntDate calcDateFrom, IntDate calcDateTo, BEComp beComp)
        {
            // A default IntDate is returned whenever parsing fails.
            IntDate result = new IntDate();
            int seirekiNumber = 0;
            try
            {
                // 6桁であるかを判定
                if (beRem.Number1.Length != 6)
                {
                    // Only exactly six characters are accepted. A null Number1 throws here and is
                    // caught below, also giving default.
                    return result;  // 該当しない場合は0を返却
                }

                // 数字以外が含まれる場合は0を返却
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]");
                // Any non-digit character, including a sign or a space, rejects the value.
                if (regex.Match(beRem.Number1).Success)
                {
                    return result;
                }

                // Six digits always fit in an int. The value has the form yymmdd in seireki mode,
                // or an era-year form handled by ConvertToSeirekiNumber otherwise.
                int alongNumber = Convert.ToInt32(beRem.Number1);
                // 入力モードに合わせて変換を行う(6 月型)
                if (mode == KoyomiMode.Seireki)
                {
                    // 手形期日の文字列が 600000 と等しいか小さい場合は、
                    // 2000年 の西暦変換を行う
                    if (alongNumber.CompareTo(600000) <= 0)
                    {
                        // Values up to 600000 get the 2000s, for example 050115 → 20000000 + 50115
                        // = 20050115. Larger values get the 1900s, so 991231 → 19991231.
                        seirekiNumber = 2000 * 10000 + alongNumber;
                    }
                    else
                    {
                        seirekiNumber = 1900 * 10000 + alongNumber;
                    }
                }
                else
                {
                    // 西暦に変換
                    seirekiNumber = ConvertToSeirekiNumber(alongNumber, calcDateFrom, calcDateTo, beComp);
                }
                // 算出した年月日が 日付として正しい値かを判定
                int year = seirekiNumber / 10000;
                // Splits yyyymmdd, for example 20050115 → year 2005, month 01, day 15. For 600000
                // itself the result is 20600000, so the month is 0 and the day is 0.
                int year2 = seirekiNumber % 10000;
                int month = year2 / 100;
                int day = year2 % 100;
                // 月が 12 より大きい値の場合は 0 を返却
                if (month > 12)
                {
                    // A month above 12 is rejected directly.
                    return result;
                }
                // 日がその月の最終日より大きい値
                if (day > DateTime.DaysInMonth(year, month))
                {
                    // DateTime.DaysInMonth throws for month 0 or a year below 1, and the catch
                    // then returns default. This covers 20600000 and a 0 returned by
                    // ConvertToSeirekiNumber.
                    return result;
                }
                // ここまで来たら、正常に変換出来ていると判定し、変換後の値を返却
                result = (IntDate)seirekiNumber;
            }
            catch
            {
                // 例外発生時は 数値の型の0を返却する
                result = new IntDate();
            }
            // The result is either a validated yyyymmdd value or the default marker.
            return result;
        }

        /// <summary>
        /// 和暦の西暦変換を行う
        /// </summary>
        /// <param name="warekiNumber">摘要事項の値</param>
        /// <param name="calcDateFrom">伝票日付自</param>
        /// <param name="calcDateTo">伝票日付至</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>西暦</returns>
        private int ConvertToSeirekiNumber(int warekiNumber, IntDate calcDateFrom, IntDate calcDateTo, BEComp beComp)
        {
            // Stays 0 if no era accepts the number, and ConvertRemNumber then rejects it.
            int convertNumber = 0;

            // The eras searched run from the one containing the company's start date to the one
            // containing the period end, in index order.
            int startGengouIndex = GetGengoIndex(beComp.StartDate);
            int endGengouIndex = GetGengoIndex(calcDateTo);

            for (int gengouIndex = startGengouIndex; gengouIndex <= endGengouIndex; gengouIndex++)
            {
                // An era is tried only if CheckDateWareki accepts the number as a valid date in
                // that era.
                if (Tool.CheckDateWareki(warekiNumber, gengouIndex))
                {
                    // 和暦->西暦変換
                    convertNumber = Tool.ConvertToSeireki(warekiNumber, gengouIndex);
                    // The loop stops at the first valid conversion that is not before the period
                    // start. Otherwise a later valid era overwrites it, so without such a match
                    // the last valid conversion is returned.
                    if (calcDateFrom <= (IntDate)convertNumber)
                    {
                        break;
                    }
                }
            }

            return convertNumber;
        }

        /// <summary>
        /// 元号インデックスを返す
        /// </summary>
        /// <param name="intDate">日付</param>
        /// <returns>元号インデックス</returns>
        private int GetGengoIndex(IntDate intDate)
        {
            // The IntDate must hold a valid calendar date, or the DateTime constructor throws
            // ArgumentOutOfRangeException.
            return WarekiDateInfo.Instance.GetIndex(new DateTime(intDate.Year, intDate.Month, intDate.Day));
        }


        /// <summary>
        /// 手形情報を模索し、その情報を取得する
        /// </summary>
        /// <param name="drCrMode">借方貸方区分</param>
        /// <param name="kmkAttributeLinkNumber">リンク番号</param>
        /// <returns>手形種別</returns>
        private BillType SelectBillType(DrCrMode drCrMode, int kmkAttributeLinkNumber)
        {
            // The debit side can only yield receivable bills; the credit side yields payable,
            // discounted or endorsed bills. Any other DrCrMode value returns None.
            BillType billType = BillType.None;

            // 借方
            if (drCrMode == DrCrMode.Dr)
            {
                // The link numbers are matched by value. Anything not listed gives None.
                switch (kmkAttributeLinkNumber)
                {
                    case 11120010:
                    case 11150160:
                    case 11150161:
                    case 11230095:
                    case 11230165:
                        // 受取手形
                        billType = BillType.NotesReceivable;
                        break;

                    default:
                        // 該当なし
                        break;
                }
            }
            // 貸方
            else if (drCrMode == DrCrMode.Cr)
            {
                // Several link numbers map to payable, but only one maps to discounted and one to
                // endorsed.
                switch (kmkAttributeLinkNumber)
                {
                    case 12110010:
                    case 12120440:
                    case 12120443:
                    case 12120442:
                    case 12200055:
                    case 12200095:
                    case 12200060:
                    case 12200080:
                        // 支払手形
                        billType = BillType.NotesPayable;
                        break;

                    case 12120510:
                        // 割引手形
                        billType = BillType.NotesDiscounted;
                        break;

                    case 12120520:
                        // 裏書手形
                        billType = BillType.NotesEndorsed;
                        break;

                    default:
                        // 該当なし
                        break;
                }
            }
            // None here means CalcOutput creates no row for the line.
            return billType;
        }

        /// <summary>
        /// 手形記録情報を模索し、その情報を取得する
        /// </summary>
        /// <param name="drCrMode">借方貸方区分</param>
        /// <param name="kmkAttributeLinkNumber">リンク番号</param>
        /// <returns>手形種別</returns>
        private BillType SelectBillType_ElectronicRecords(DrCrMode drCrMode, int kmkAttributeLinkNumber)
        {
            // Same structure as SelectBillType with a separate set of link numbers. No number
            // appears in both tables, so a line is classified by at most one of the two report
            // types.
            BillType billType = BillType.None;

            // 借方
            if (drCrMode == DrCrMode.Dr)
            {
                // Debit lines with these link numbers become receivable rows.
                switch (kmkAttributeLinkNumber)
                {
                    case 11120040:
                    case 11150155:
                    case 11230097:
                    case 11230167:
                        // 受取手形
                        billType = BillType.NotesReceivable;
                        break;

                    default:
                        // 該当なし
                        break;
                }
            }
            // 貸方
            else if (drCrMode == DrCrMode.Cr)
            {
                // Credit lines split into payable, discounted and endorsed as in the paper-bill
                // table.
                switch (kmkAttributeLinkNumber)
                {
                    case 12110040:
                    case 12120438:
                    case 12200057:
                    case 12200097:
                        // 支払手形
                        billType = BillType.NotesPayable;
                        break;

                    case 12120530:
                        // 割引手形
                        billType = BillType.NotesDiscounted;
                        break;

                    case 12120540:
                        // 裏書手形
                        billType = BillType.NotesEndorsed;
                        break;

                    default:
                        // 該当なし
                        break;
                }
            }
            // None makes CalcOutput skip the line.
            return billType;
        }

        /// <summary>
        /// 手形期日管理帳票作成情報データを作成する
        /// </summary>
        /// <param name="beData">仕訳データ</param>
        /// <param name="beRem">摘要</param>
        /// <param name="beKmk">対象勘定科目マスター</param>
        /// <param name="beMatchKmk">相手勘定科目マスター</param>
        /// <param name="hojoSimpleList">簡易版補助科目一覧</param>
        /// <returna>手形期日管理帳票作成情報データ</returna>
        private BEBillMaturityReport CreateRow(BillType billType, BEJournalHeader beHeader, BEJournalData beData, BEJournalRem beRem, IntDate billMaturity, BEKmk beKmk, BEKmk beMatchKmk, List<BEHojoSimple> hojoSimpleList)
        {
            // Each call creates a new row. Every column is set from the header, data line, remark,
            // accounts and the sub-account list.
            BEBillMaturityReport beRow = new BEBillMaturityReport();

            // 制約有りのため、相手科目を模索
            BEHojoSimple beHojoSimple = null;
            string matchHojoName = string.Empty;
            // The counter sub-account name comes from MatchHojoId, or is empty when no entry in
            // the list matches. List.Find scans the list once per row.
            beHojoSimple = hojoSimpleList.Find(target => target.Id == beData.MatchHojoId);
            matchHojoName = beHojoSimple == null ? string.Empty : beHojoSimple.Name;

            string hojoName = string.Empty;
            // The line's own sub-account name is looked up only for payable and discounted bills;
            // for other types hojoName stays empty.
            if (billType == BillType.NotesPayable || billType == BillType.NotesDiscounted)
            {
                // 仕訳の借貸が貸方で、手形種別が支払手形か、手形種別が割引手形の場合
                // 制約有りのため、科目固定補助を模索
                beHojoSimple = hojoSimpleList.Find(target => target.Id == beData.HojoId);
                hojoName = beHojoSimple == null ? string.Empty : beHojoSimple.Name;
            }

            // 手形期日
            beRow.BillMaturity = billMaturity;
            // 手形番号
            beRow.BillNumber = beRem.Number2;
            // 手形発行日
            beRow.Date = beHeader.Date;
            // 振出人
            if (billType == BillType.NotesReceivable)
            {
                // Payer is the counter sub-account for receivable bills, the own sub-account for
                // discounted bills, and empty otherwise.
                beRow.Payer = matchHojoName;
            }
            else if(billType == BillType.NotesDiscounted)
            {
                beRow.Payer = hojoName;
            }
            else
            {
                beRow.Payer = string.Empty;
            }

            // 受取人
            if (billType == BillType.NotesPayable || billType == BillType.NotesEndorsed)
            {
                // Payee is the counter sub-account for payable and endorsed bills.
                beRow.Payee = matchHojoName;
            }
            else
            {
                beRow.Payee = string.Empty;
            }

            // 金額
            beRow.Money = beData.Money;
            // 摘要
            beRow.Summary = beRem.Summary;
            // 銀行名
            if(billType == BillType.NotesPayable)
            {
                // Bank name is the own sub-account for payable bills and the counter sub-account
                // for discounted bills, which the discounted sort keys on.
                beRow.BankName = hojoName;
            }
            else if (billType == BillType.NotesDiscounted)
            {
                beRow.BankName = matchHojoName;
            }
            else
            {
                beRow.BankName = string.Empty;
            }
            // 発行らん
            beRow.IssueReason = billType == BillType.NotesEndorsed? beMatchKmk.Name: string.Empty;
            // 勘定科目ロック
            beRow.Lock = beKmk.KmkLockType == MasterLockType.Complete || beMatchKmk.KmkLockType == MasterLockType.Complete;
            // 仕訳ヘッダーID
            beRow.JournalHeaderId = beHeader.Id;
            // 仕訳データID
            beRow.JournalDataId = beData.Id;
            // 仕訳種別
            beRow.JournalClass = beHeader.JournalClass;
            // 行番号
            beRow.LineNumber = beData.LineNumber;
            // 入力プログラム種別
            beRow.InputProgramClass = beHeader.InputProgramClass;
            // IssueReason is filled only for endorsed bills, with the counter account's name. Lock
            // is true when either account is completely locked. The header and data ids set here
            // are what the voucher-number sort key resolves later.
            return beRow;
        }

        /// <summary>
        /// 手形期日管理帳票のソート
        /// </summary>
        /// <param name="billMaturityReportList">手形期日管理帳票作成情報データリスト</param>
        /// <param name="headerDictionary">仕訳ヘッダー辞書</param>
        /// <param name="previousAreaHeaderDictionary">前期仕訳ヘッダー辞書</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="collationType">データベース照合順序</param>
        private void SortBillMaturityReport(BillType billType, List<BEBillMaturityReport> billMaturityReportList, Dictionary<int, BEJournalHeader> headerDictionary, Dictionary<int, BEJournalHeader> previousAreaHeaderDictionary, BEComp beComp, DatabaseCollationType collationType)
        {
            // ソート条件を管理する変数のリスト
            List<Comparison<BEBillMaturityReport>> comparisonList = new List<Comparison<BEBillMaturityReport>>();

            // 第1ソート条件（手形期日 昇順）を追加
            comparisonList.Add((row1, row2) =>
            {
                // First key, ascending by maturity as an int yyyymmdd. For example, 20050115 sorts
                // before 20050120.
                return (int)row1.BillMaturity - (int)row2.BillMaturity;
            });

            // 手形種別が割引の場合
            if (billType == BillType.NotesDiscounted)
            {
                // 第2ソート条件（銀行名 昇順）を追加
                comparisonList.Add((row1, row2) =>
                {
                    // Only discounted lists get this second key. It compares bank names with the
                    // database collation so the order follows the database's rules.
                    return StringTool.Compare(row1.BankName, row2.BankName, collationType);
                });
            }

            // 第3ソート条件 (手形発行日 昇順) を追加
            comparisonList.Add((row1, row2) =>
            {
                // The issue date breaks maturity and bank-name ties.
                return (int)row1.Date - (int)row2.Date;
            });

            // 第4ソート条件（伝票ｎｏ 昇順）を追加
            comparisonList.Add((row1, row2) =>
            {
                Dictionary<int, BEJournalHeader> headerDictionary1 = null;
                Dictionary<int, BEJournalHeader> headerDictionary2 = null;

                // A row dated within the current company's start and end dates (inclusive) is
                // resolved from the current headers; any other date is resolved from the
                // previous-period headers.
                if (IntDate.Compare(beComp.StartDate, row1.Date) <= 0 && IntDate.Compare(beComp.EndDate, row1.Date) >= 0)
                {
                    headerDictionary1 = headerDictionary;
                }
                else
                {
                    headerDictionary1 = previousAreaHeaderDictionary;
                }

                if (IntDate.Compare(beComp.StartDate, row2.Date) <= 0 && IntDate.Compare(beComp.EndDate, row2.Date) >= 0)
                {
                    headerDictionary2 = headerDictionary;
                }
                else
                {
                    headerDictionary2 = previousAreaHeaderDictionary;
                }

                // The indexer throws KeyNotFoundException if the chosen dictionary lacks the
                // header id.
                BEJournalHeader header1 = headerDictionary1[row1.JournalHeaderId];
                BEJournalHeader header2 = headerDictionary2[row2.JournalHeaderId];
                // Voucher numbers are compared as ints, ascending.
                return header1.Number - header2.Number;
            });

            // 第5ソート条件（仕訳データID 昇順）を追加
            comparisonList.Add((row1, row2) =>
            {
                // The data id is the final tiebreak, so rows from the same voucher keep line
                // order.
                return row1.JournalDataId - row2.JournalDataId;
            });

            // 追加したソート条件リストを引数にカスタム比較オブジェクトを取得する
            Comparison<BEBillMaturityReport> customComp = CustomCompare(comparisonList);

            // カスタム比較オブジェクトを使いソートを行う
            billMaturityReportList.Sort(customComp);
        }

        /// <summary>
        /// カスタマイズした、比較メソッドを返します。
        /// </summary>
        /// <param name="comparisonList">比較メソッドリスト</param>
        /// <returns>カスタマイズした、比較メソッド</returns>
        private Comparison<BEBillMaturityReport> CustomCompare(List<Comparison<BEBillMaturityReport>> comparisonList)
        {
            // The returned delegate closes over the list, so keys added later would also take
            // part.
            return (x, y) =>
            {
                int result = 0;
                // Keys are tried in list order. The first nonzero result decides, and all zeros
                // give 0.
                for (int i = 0; i < comparisonList.Count; i++)
                {
                    result = comparisonList[i].Invoke(x, y);
                    // 比較した結果、差分が出た場合はforを抜ける
                    if (result != 0)
                    {
                        // Later keys are not evaluated once an earlier key separates the rows.
                        break;
                    }
                }
                // A result of 0 means the rows tie on every key, and List.Sort may place them in
                // either order.
                return result;
            };
        }

        /// <summary>
        /// 手形種別
        /// </summary>
        private enum BillType
        {
            /// <summary>なし</summary>
            None = 0,
            /// <summary>受取手形</summary>
            NotesReceivable,
            /// <summary>支払手形</summary>
            NotesPayable,
            /// <summary>割引手形</summary>
            NotesDiscounted,
            /// <summary>裏書手形</summary>
            NotesEndorsed
        }

        /// <summary>
        /// 帳票種別
        /// </summary>
        private enum ReportType
        {
            /// <summary>手形</summary>
            Bill,
            /// <summary>手形記録</summary>
            ElectronicRecords
        }
    }
}
