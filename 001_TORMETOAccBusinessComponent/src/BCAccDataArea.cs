/*
 * Creates, updates and inspects accounting data areas, and plugs them into the common data-area
 * framework. The two Modify overloads check the same constraints, then open a session, begin a
 * transaction and switch to the target database. They apply their updates in a fixed order and
 * commit only when every step succeeds. GetLegacyDatabases sorts older databases into result lists
 * by name pattern and by which tables or columns exist. The On* plugin methods fill area info,
 * upgrade tax classes and layouts after a conversion, and rewrite stored URLs after a server
 * rename.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Services;
using TORMETO.BaseFramework.DB;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会計データ領域
    /// </summary>
    [ExceptionContext("データ領域", "BCDAR", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    public class BCAccDataArea : System.ContextBoundObject, IBCAppDataAreaPlugin, IBCAppConvertPlugin, IBCAppDataAreaEDocServerPlugin, IBCAccDataArea
    {
        #region 定義宣言

        #region 定数宣言
        internal const string Info = "データ領域";
        internal const string ErrCode = "BCDAR";
        /// <summary>
        /// Appended to each method code in the MethodException attributes, so Modify reports
        /// "BCDAR020" + "900" = "BCDAR020900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// The {0} placeholder receives the data area name, so every failed Modify step reports the
        /// same message naming the area.
        /// </summary>
        internal const string ModifyErrorMesssage = "データ領域 '{0}' の作成に失敗しました。";

        private const string MethodCode_Modify = "BCDAR020";
        private const string MethodCode_GetLegacyDatabases = "BCDAR962";
        private const string MethodCode_IsAllCachesSynchronized = "BCDAR963";
        private const string MethodCode_SynchronizeAllCaches = "BCDAR964";
        private const string MethodCode_GetCacheBehavior = "BCDAR965";
        private const string MethodCode_ClearPreviousAreaSetting = "BCDAR966";
        private const string MethodCode_GetTableCount = "BCDAR968";
        /// <summary>
        /// These version strings are only compared through VersionSettings.Compare in the
        /// conversion helpers near the end of the class; changing one shifts which areas get
        /// tax-class updates.
        /// </summary>
        private const string DataVersion_FirstEditionForAcc20 = "5.00";
        private const string DataVersion_10PercentTaxClassForAcc10 = "4.0";
        private const string DataVersion_10PercentTaxClassForAcc20 = "5.50";
        #endregion
        #endregion

        #region データ取得
        #endregion

        #region データ更新
        /// <summary>
        /// 対象会社情報を作成/更新する
        /// </summary>
        /// <param name="dataArea">更新対象データ領域</param>
        /// <param name="beXComp">対象会社情報</param>
        /// <param name="kmkCodeUnderDigits">科目コードの用途別下1桁指定</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Modify(string dataArea, BEXComp beXComp, Int32 kmkCodeUnderDigits)
        {
            // The method returns this object, and the context built from it below is where errors
            // are set through SetConstraintError.
            BusinessEntityResult<BECommonDataArea> ret = new BusinessEntityResult<BECommonDataArea>();

            BPContext bpCtx = CallContextAccessor.GetBPContext();
            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(ret);
            ctx.TargetName = dataArea;
            ctx.MethodCode = MethodCode_Modify;
            // All four constraints are checked before any session is opened, so a failure here
            // returns without touching the database.
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintTargetName());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintDatabaseExist());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintExist());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaConstraintStatus());
            if (ctx.CheckConstraints().Status == BusinessStatus.Error)
            {
                return ret;
            }

            // The database switch comes after the session and transaction start, so every step
            // below works on the named data area inside one transaction.
            bpCtx.OpenSession();
            bpCtx.BeginTransaction();
            bpCtx.ChangeDatabase(dataArea);
            try
            {
                BusinessEntityWithLockResult<BEComp> beCompWithLockResult = BCFactory.Instance.CreateBCComp().Get();
                BEComp beCompTemp = beCompWithLockResult.Target;
                beCompTemp.Code = beXComp.Comp.Code;
                beCompTemp.Kana = beXComp.Comp.Kana;
                beCompTemp.Name = beXComp.Comp.Name;
                beCompTemp.StartDate = beXComp.Comp.StartDate;
                beCompTemp.EndDate = beXComp.Comp.EndDate;
                beCompTemp.KoyomiMode = beXComp.Comp.KoyomiMode;
                beCompTemp.BuManageMode = beXComp.Comp.BuManageMode;
                beCompTemp.Number = beXComp.Comp.Number;
                // The flag is fixed here whatever the incoming entity carries; only the listed
                // fields are copied from beXComp.
                beCompTemp.CustomState = CustomStateFlags.KmkAttributeDisabled;
                beCompTemp.DefaultKmkAttributePattern = beXComp.Comp.DefaultKmkAttributePattern;

                // 会社情報更新
                BusinessEntityResult<BEComp> compRes = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(beCompWithLockResult.Target);
                if (compRes.Status == BusinessStatus.Error)
                {
                    // The error code is passed on from its ninth character onward, and the failing
                    // inner result is kept as InnerResult for the caller.
                    ctx.SetConstraintError(compRes.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = compRes;
                    return ret;
                }

                // アプリケーションコントロールテーブル「会計バージョン」項目更新
                compRes.Target.DataVersion = beXComp.Comp.DataVersion;
                // The data version is written in a separate step after the company update, using
                // the entity that the first update returned.
                compRes = BCFactory.Instance.CreateBCCompInternal().UpdateDataVersion_Internal(compRes.Target);
                if (compRes.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(compRes.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = compRes;
                    return ret;
                }

                // The code length must be changed before InitializeCode below, which receives the
                // same length and zero-fill setting.
                AccBusinessResult accBizRes = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.Kmk, beXComp.Comp.KmkCodeLength, beXComp.Comp.KmkCodeFillZero);
                if (accBizRes.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(accBizRes.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = accBizRes;
                    return ret;
                }

                // 月データ作成
                BusinessEntityResult<List<BEMonthRange>> mrRes = BCFactory.Instance.CreateBCMonthRangeInternal().Modify_Internal(beXComp.MonthRanges, beCompTemp.StartDate, beCompTemp.EndDate);
                // The month ranges are built within the start and end dates just copied onto the
                // company entity.
                if (mrRes.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(mrRes.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = mrRes;
                    return ret;
                }

                // データ領域情報テーブル更新
                IBCCommonDataArea areaBiz = BCCommonFactory.Instance.CreateBCCommonDataArea();
                // The common area row is linked to the company through its Guid, so this step has
                // to come after the company update.
                BECommonDataArea beDataArea = areaBiz.GetByName_Internal(dataArea);
                beDataArea.IntegrationId = beCompTemp.Guid;
                BusinessEntityResult<BECommonDataArea> areaRes = areaBiz.Modify(beDataArea);
                if (areaRes.Status == BusinessStatus.Error)
                {
                    // Unlike the other steps, this keeps only three characters from the ninth
                    // onward and reuses the area's own error message instead of
                    // ModifyErrorMesssage.
                    ctx.SetConstraintError(areaRes.ErrorCode.Substring(8, 3), areaRes.ErrorMessage);
                    ret.InnerResult = areaRes;
                    return ret;
                }

                // 初期データ作成
                BusinessResult initialDataResult = ctx.CreateInitialData(beXComp.Comp.DefaultKmkAttributePattern);
                // Both the initial data and the follow-up script take the default attribute
                // pattern, and their error codes come from ErrorCodeInfo.ConstraintCode rather
                // than from a substring.
                if (initialDataResult.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(initialDataResult.ErrorCodeInfo.ConstraintCode, string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = initialDataResult;
                    return ret;
                }

                // 追加修正用Script.sqlファイル実行
                BusinessResult modScriptResult = ctx.ExecuteModScriptFile(beXComp.Comp.DefaultKmkAttributePattern);
                if (modScriptResult.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(modScriptResult.ErrorCodeInfo.ConstraintCode, string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = modScriptResult;
                    return ret;
                }

                // 科目コード初期化
                BusinessResult kmkInitCode = BCFactory.Instance.CreateBCKmk().InitializeCode(beXComp.Comp.KmkCodeLength, beXComp.Comp.KmkCodeFillZero, kmkCodeUnderDigits);
                // Uses kmkCodeUnderDigits, the only place the third parameter is used.
                if (kmkInitCode.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(kmkInitCode.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = kmkInitCode;
                    return ret;
                }
                BusinessResult baExpInit = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Initialize();
                if (baExpInit.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(baExpInit.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = baExpInit;
                    return ret;
                }

                // Reached only when every step above succeeded; each early return skips the
                // commit, while the finally block closes the session on every path, including
                // exceptions.
                bpCtx.CommitTransaction();
            }
            finally
            {
                bpCtx.CloseSession();
            }
            return ret;
        }

        /// <summary>
        /// 対象会社情報を更新する
        /// </summary>
        /// <param name="dataArea">更新対象データ領域</param>
        /// <param name="name">会社名</param>
        /// <param name="kana">会社名カナ</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Modify(string dataArea, string name, string kana)
        {
            // Same guard and session order as the other overload, but only the name and kana are
            // changed, so the later setup steps are not run.
            BusinessEntityResult<BECommonDataArea> ret = new BusinessEntityResult<BECommonDataArea>();

            BPContext bpCtx = CallContextAccessor.GetBPContext();
            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(ret);
            ctx.TargetName = dataArea;
            ctx.MethodCode = MethodCode_Modify;
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintTargetName());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintDatabaseExist());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaExceptionConstraintExist());
            ctx.Constraints.Add(new BCAccDataAreaMethodContext.DataAreaConstraintStatus());
            if (ctx.CheckConstraints().Status == BusinessStatus.Error)
            {
                return ret;
            }

            bpCtx.OpenSession();
            bpCtx.BeginTransaction();
            bpCtx.ChangeDatabase(dataArea);
            try
            {
                BusinessEntityWithLockResult<BEComp> beCompWithLockResult = BCFactory.Instance.CreateBCComp().Get();
                BEComp beCompTemp = beCompWithLockResult.Target;
                beCompTemp.Kana = kana;
                beCompTemp.Name = name;

                // 会社情報更新
                BusinessEntityResult<BEComp> compRes = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(beCompWithLockResult.Target);
                if (compRes.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(compRes.ErrorCode.Substring(8), string.Format(ModifyErrorMesssage, dataArea));
                    ret.InnerResult = compRes;
                    return ret;
                }

                bpCtx.CommitTransaction();
            }
            finally
            {
                bpCtx.CloseSession();
            }
            return ret;
        }
        #endregion

        #region バッチ処理
        #endregion

        #region 帳票印刷処理
        #endregion

        #region 統合系
        /// <summary>
        /// 旧会計システムのデータベース情報を返す
        /// </summary>
        /// <returns>統合用旧データベース情報一覧</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_GetLegacyDatabases + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BILegacyDatabasesResult GetLegacyDatabases()
        {
            BILegacyDatabasesResult ret = new BILegacyDatabasesResult();

            BPContext bpCtx = CallContextAccessor.GetBPContext();
            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(ret);

            // The legacy mode is set before the master session opens and is reset in the finally
            // block after the session closes.
            bpCtx.LegacySessionMode = true;
            try
            {
                // マスタ接続
                bpCtx.OpenMasterSession();

                IBCDatabaseManager bizDbManager = BCCommonFactory.Instance.CreateBCDatabaseManager();

                // 全データベース取得
                BusinessEntityResult<List<string>> allDbInfo = bizDbManager.GetAllDatabases_Internal();
                // Returning from inside the try still runs the finally block, so the session is
                // closed and legacy mode cleared.
                if (allDbInfo.Status == BusinessStatus.Error)
                {
                    ctx.SetConstraintError(allDbInfo.ErrorCode, allDbInfo.ErrorMessage);
                    return ret;
                }

                // 旧会計のデータベースだけにフィルタ
                string prefix = "^PKV[6-7]\\d{4}$|^PKM7\\d{4}$";
                // In SaaS mode the default pattern is replaced only when the decrypted profile
                // value parses as an integer; otherwise the default pattern stays.
                if (ServiceHelper.IsSaaS)
                {
                    // Saas版の場合はSaas用のrolePrefixから算出する（Case39939）
                    ServiceManager serviceManager = new ServiceManager();
                    string desText = serviceManager.GetProfileValue(null, "Sequence");
                    int index = 0;
                    if (int.TryParse(serviceManager.Decrypt(desText), out index))
                    {
                        // The index is padded to three digits and the doubled braces keep the
                        // quantifier; index 5 gives "^PKV[6-7]C005\d{4}$|^PKM7C005\d{4}$".
                        prefix = string.Format("^PKV[6-7]C{0:D3}\\d{{4}}$|^PKM7C{0:D3}\\d{{4}}$", index);
                    }
                }
                // Case is ignored, so a name such as "pkv60012" also matches the default pattern.
                Regex filter = new Regex(prefix, RegexOptions.IgnoreCase);
                // Only database names that match the pattern are kept; the rest of the server's
                // databases are ignored.
                List<string> legacyDataAreas = allDbInfo.Target.FindAll(
                    delegate(string dataArea)
                    {
                        return (filter.IsMatch(dataArea));
                    }
                );

                // データから移行情報取得
                DAAccDataArea daDataArea = DAFactory.Instance.CreateDAAccDataArea();
                legacyDataAreas.ForEach(
                    delegate(string dataArea)
                    {
                        // The switch runs before the per-database queries below so that they look
                        // at this entry's database.
                        bpCtx.ChangeDatabase(dataArea);
                        Regex areaNumberFromDatabase = new Regex(@"\d{4}$", RegexOptions.IgnoreCase);
                        Regex mcaPrefix = new Regex("^PKM7", RegexOptions.IgnoreCase);
                        Regex acc9V2Prefix = new Regex("^PKV7", RegexOptions.IgnoreCase);

                        // The area number is the last four digits of the name, for example "0012"
                        // from "PKV60012"; it is used for the column and table checks below.
                        string areaNumber = areaNumberFromDatabase.Match(dataArea).Value;

                        BELegacyDatabaseInformation info = GetLegacyInformation(daDataArea, dataArea, areaNumber);
                        // The first matching branch wins: PKM7 names go to Mca and PKV7 names to
                        // Acc9V2, and only the remaining names reach the version-column and table
                        // checks.
                        if (mcaPrefix.IsMatch(dataArea))
                        {
                            ret.Mca.Add(info);
                        }
                        else if (acc9V2Prefix.IsMatch(dataArea))
                        {
                            ret.Acc9V2.Add(info);
                        }
                        else if (ServiceHelper.IsSaaS || daDataArea.ExistsCompAreaDataVersionColumn(dataArea, areaNumber))
                        {
                            // In SaaS mode every name that reaches this branch is put in Acc9
                            // without checking the column.
                            ret.Acc9.Add(info);
                        }
                        else if (bizDbManager.ExistTable_Internal(string.Format("SE{0}", areaNumber)))
                        {
                            // An "SE" table with the area number, such as "SE0012", puts the area
                            // here ahead of the AREALOG check.
                            ret.Acc8V2AfterCompanyLaw.Add(info);
                        }
                        else if (bizDbManager.ExistTable_Internal(string.Format("AREALOG{0}", areaNumber)))
                        {
                            ret.Acc8V2.Add(info);
                        }
                        else
                        {
                            // Names that match none of the earlier checks fall through to this
                            // last list.
                            ret.Acc8.Add(info);
                        }
                    }
                );

            }
            finally
            {
                bpCtx.CloseSession();
                bpCtx.LegacySessionMode = false;
            }

            // The extra lookup runs only after the legacy session is closed and legacy mode is
            // cleared.
            if (ctx.RetrieveAcc10CommonDataArea())
            {
                ret.Acc10V1.AddRange(ctx.GetAcc10LegacyInformationList());
            }
            return ret;
        }

        /// <summary>
        /// 全マスターが同期済みかを判定する
        /// </summary>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_IsAllCachesSynchronized + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessBoolResult IsAllCachesSynchronized()
        {
            BusinessBoolResult ret = new BusinessBoolResult();

            BPContext bpCtx = CallContextAccessor.GetBPContext();

            // 常時最新キャッシュの場合は、同期済みと判定する
            LocalDatabase db = new LocalDatabase();
            // Any behavior other than Disable reports true at once without opening a session.
            if (db.CacheBehavior != LocalCacheBehavior.Disable)
            {
                ret.BusinessValue = true;
                return ret;
            }

            // マスタのみチェックする
            List<string> mastercode = new List<string>() {
                "Auto",
                "AutoEntry",
                "Bank",
                "BankBranch",
                "BankAccount",
                "BankFeeGroup",
                "BankTransfer",
                "BuGroup",
                "BuGroupEntry",
                "Bu",
                "Comp",
                "Hojo",
                "HojoUnion",
                "Kmk",
                "KmkAttribute",
                "KmkAttributeGroup",
                "MonthRange",
                "Rem",
                "RemEntry",
                "Reserve",
                "ReserveEntry",
                "ReserveUser",
                "TaxClass",
                "Common_App_AreaUser",
                "AccAreaUser",
                "MasterLock"
            };

            bpCtx.OpenSession();
            try
            {
                DAAccDataArea da = DAFactory.Instance.CreateDAAccDataArea();
                // The list above names the table codes passed for checking; only the data access
                // layer decides the answer.
                ret.BusinessValue = da.IsAllCachesSynchronized(mastercode);
            }
            finally
            {
                bpCtx.CloseSession();
            }

            return ret;
        }

        /// <summary>
        /// 全キャッシュを同期する
        /// </summary>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_SynchronizeAllCaches + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult SynchronizeAllCaches()
        {
            BusinessResult retResult = new BusinessResult();
            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(retResult);
            ctx.MethodCode = MethodCode_SynchronizeAllCaches;

            // The caches are synced one after another in this order, and the first failure stops
            // the run, so caches earlier in the list stay synced and later ones are skipped.
            BusinessResult resultComp = BCFactory.Instance.CreateBPXComp().SyncCache();
            if (resultComp.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultComp.ErrorCode, resultComp.ErrorMessage);
                retResult.InnerResult = resultComp;
                return retResult;
            }
            BusinessResult resultAreaUser = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            if (resultAreaUser.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultAreaUser.ErrorCode, resultAreaUser.ErrorMessage);
                retResult.InnerResult = resultAreaUser;
                return retResult;
            }
            BusinessResult resultTaxClass = BCFactory.Instance.CreateBCTaxClass().SyncCache();
            if (resultTaxClass.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultTaxClass.ErrorCode, resultTaxClass.ErrorMessage);
                retResult.InnerResult = resultTaxClass;
                return retResult;
            }
            BusinessResult resultKmk = BCFactory.Instance.CreateBCKmk().SyncCache();
            if (resultKmk.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultKmk.ErrorCode, resultKmk.ErrorMessage);
                retResult.InnerResult = resultKmk;
                return retResult;
            }
            BusinessResult resultKmkAttribute = BCFactory.Instance.CreateBCKmkAttribute().SyncCache();
            if (resultKmkAttribute.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultKmkAttribute.ErrorCode, resultKmkAttribute.ErrorMessage);
                retResult.InnerResult = resultKmkAttribute;
                return retResult;
            }
            BusinessResult resultKmkAttributeGroup = BCFactory.Instance.CreateBCKmkAttributeGroup().SyncCache();
            if (resultKmkAttributeGroup.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultKmkAttributeGroup.ErrorCode, resultKmkAttributeGroup.ErrorMessage);
                retResult.InnerResult = resultKmkAttributeGroup;
                return retResult;
            }
            BusinessResult resultHojo = BCFactory.Instance.CreateBCHojo().SyncCache();
            if (resultHojo.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultHojo.ErrorCode, resultHojo.ErrorMessage);
                retResult.InnerResult = resultHojo;
                return retResult;
            }
            BusinessResult resultBu = BCFactory.Instance.CreateBCBu().SyncCache();
            if (resultBu.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultBu.ErrorCode, resultBu.ErrorMessage);
                retResult.InnerResult = resultBu;
                return retResult;
            }
            BusinessResult resultBuGroup = BCFactory.Instance.CreateBCBuGroup().SyncCache();
            if (resultBuGroup.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultBuGroup.ErrorCode, resultBuGroup.ErrorMessage);
                retResult.InnerResult = resultBuGroup;
                return retResult;
            }
            BusinessResult resultRem = BCFactory.Instance.CreateBCRem().SyncCache();
            if (resultRem.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultRem.ErrorCode, resultRem.ErrorMessage);
                retResult.InnerResult = resultRem;
                return retResult;
            }
            BusinessResult resultAuto = BCFactory.Instance.CreateBCAuto().SyncCache();
            if (resultAuto.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultAuto.ErrorCode, resultAuto.ErrorMessage);
                retResult.InnerResult = resultAuto;
                return retResult;
            }
            BusinessResult resultReserve = BCFactory.Instance.CreateBCReserve().SyncCache();
            if (resultReserve.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultReserve.ErrorCode, resultReserve.ErrorMessage);
                retResult.InnerResult = resultReserve;
                return retResult;
            }
            BusinessResult resultBankAccount = BCFactory.Instance.CreateBPXBankAccount().SyncCache();
            if (resultBankAccount.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultBankAccount.ErrorCode, resultBankAccount.ErrorMessage);
                retResult.InnerResult = resultBankAccount;
                return retResult;
            }
            BusinessResult resultBankTransfer = BCFactory.Instance.CreateBCBankTransfer().SyncCache();
            if (resultBankTransfer.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultBankTransfer.ErrorCode, resultBankTransfer.ErrorMessage);
                retResult.InnerResult = resultBankTransfer;
                return retResult;
            }
            BusinessResult resultJournalErrorMsg = BCFactory.Instance.CreateBCJournalErrorMessage().SyncCache();
            if (resultJournalErrorMsg.Status == BusinessStatus.Error)
            {
                ctx.SetConstraintError(resultJournalErrorMsg.ErrorCode, resultJournalErrorMsg.ErrorMessage);
                retResult.InnerResult = resultJournalErrorMsg;
                return retResult;
            }

            // Reaching here means every SyncCache call reported no error.
            return retResult;
        }

        /// <summary>
        /// キャッシュの運用を返す
        /// </summary>
        /// <returns>キャッシュの運用</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_GetCacheBehavior + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult<LocalCacheBehavior> GetCacheBehavior()
        {
            BusinessResult<LocalCacheBehavior> retResult = new BusinessResult<LocalCacheBehavior>();

            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(retResult);
            ctx.MethodCode = MethodCode_GetCacheBehavior;

            LocalDatabase db = new LocalDatabase();
            // Reads the behavior from a new LocalDatabase without opening a session.
            retResult.BusinessValue = db.CacheBehavior;

            return retResult;
        }

        private BELegacyDatabaseInformation GetLegacyInformation(DAAccDataArea daAccDataArea, string dataArea, string areaNumber)
        {
            // Reads company data for the given area number, then overwrites DatabaseName with the
            // actual database name.
            BELegacyDatabaseInformation ret = daAccDataArea.SelectCompany(dataArea, areaNumber);

            // J-Plus連携があるので、会社情報テーブルから、ではなくデータベース名から、
            ret.DatabaseName = dataArea;

            return ret;
        }

        /// <summary>
        /// 前期会社情報をクリアを行う
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearPreviousAreaSetting + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessBoolResult ClearPreviousAreaSetting(string dataAreaName)
        {
            // The session is opened before the try, and the finally block closes it on every
            // return below.
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            try
            {

            context.ChangeDatabase(dataAreaName);

            BusinessBoolResult result = new BusinessBoolResult();
            // False means nothing was cleared; it stays false for every early return that is not
            // an error.
            result.BusinessValue = false;

            // 会社エンティティ取得
            BusinessEntityWithLockResult<BEComp> compForGetResult = BCFactory.Instance.CreateBCComp().Get();
            if (compForGetResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(compForGetResult.ErrorCode, compForGetResult.ErrorMessage);
                return result;
            }
            BEComp beComp = compForGetResult.Target;

            // A first term (Number of 1 or less) or an empty previous-area name has nothing to
            // check, so nothing is cleared.
            if (beComp.Number <= 1
                || string.IsNullOrEmpty(beComp.PreviousAreaName))
            {
                return result;
            }

            // If the current or previous area is not registered in the common area table, the
            // setting is left as it is.
            BECommonDataArea targetArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(dataAreaName);
            if (targetArea == null)
            {
                return result;
            }

            BECommonDataArea previousArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(beComp.PreviousAreaName);
            if (previousArea == null)
            {
                return result;
            }

            // The link is kept only when both areas share a CompanyChainId and this term starts
            // one day after the previous term's end; for example, a previous end on day D requires
            // a start on D plus 1.
            if (!targetArea.CompanyChainId.Equals(previousArea.CompanyChainId)
                || !beComp.StartDate.Equals((new IntDate(previousArea.CompanyTermEnd)).AddDays(1)))
            {
                // 整合性がとれなかったので、情報を削除
                beComp.PreviousAreaName = string.Empty;

                BusinessEntityResult<BEComp> updResult = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(beComp);
                if (updResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(updResult.ErrorCode, updResult.ErrorMessage);
                    return result;
                }

                // True is set only after the cleared company entity has been saved without error.
                result.BusinessValue = true;
            }

            return result;
            }
            finally
            {
                context.CloseSession();
            }
        }

        /// <summary>
        /// テーブル数を取得する
        /// </summary>
        /// <returns>テーブル数</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetTableCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetTableCount(string databaseName)
        {
            BusinessIntResult ret = new BusinessIntResult();
            BCAccDataAreaMethodContext ctx = new BCAccDataAreaMethodContext(ret);
            ctx.TargetName = databaseName;
            ctx.MethodCode = MethodCode_GetTableCount;
            // Only a non-null target name is checked, and the returned result replaces ret, so on
            // error the constraint's result is returned.
            ret = (BusinessIntResult)ctx.CheckConstraint(new BCAccDataAreaMethodContext.ExceptionConstraintNotNullTargetName());
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            BPContext bpCtx = CallContextAccessor.GetBPContext();
            try
            {
                // A master session is opened and then switched to the given database, so the count
                // is taken from that database.
                bpCtx.OpenMasterSession();
                bpCtx.ChangeDatabase(databaseName);
                ret.BusinessValue = DAFactory.Instance.CreateDAAccDataArea().SelectAllTablesCount();
            }
            finally
            {
                bpCtx.CloseSession();
            }

            return ret;
        }
        #endregion

        #region 標準フレームワークとのプラグイン
        /// <summary>
        /// データ領域に格納する会社情報テーブルから作成する
        /// </summary>
        /// <param name="beDataArea">データ領域エンティティ</param>
        [MethodException(ExceptionVerbType.Execute)]
        public void OnMakeDataAreaInfo(BECommonDataArea beDataArea)
        {
            // Areas already marked Error or Convert are left unchanged.
            if (beDataArea.Status == DataAreaStatus.Error || beDataArea.Status == DataAreaStatus.Convert)
            {
                return;
            }

            // Without a "Comp" table the area cannot describe a company and is marked Error.
            if (!BCCommonFactory.Instance.CreateBCDatabaseManager().ExistTable_Internal("Comp"))
            {
                beDataArea.Status = DataAreaStatus.Error;
                return;
            }

            // The area becomes Normal only when the read succeeds and returns a company; a read
            // error or a null company both end as Error.
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCCompInternal().GetOriginal_Internal();
            if (compResult.Status != BusinessStatus.Error)
            {
                if (compResult.Target == null)
                {
                    beDataArea.Status = DataAreaStatus.Error;
                    return;
                }

                // The version and Guid copied here let the framework link the area to its company.
                beDataArea.DataVersion = compResult.Target.DataVersion;
                beDataArea.IntegrationId = compResult.Target.Guid;

                beDataArea.CompanyCode = compResult.Target.Code;
                beDataArea.CompanyName = compResult.Target.Name;
                beDataArea.CompanyKana = compResult.Target.Kana;
                // Dates and combination mode are narrowed by explicit casts to fit the area
                // entity's field types.
                beDataArea.CompanyTerm = compResult.Target.Number;
                beDataArea.CompanyTermStart = (int)compResult.Target.StartDate;
                beDataArea.CompanyTermEnd = (int)compResult.Target.EndDate;
                beDataArea.CompanyType = (short)(int)compResult.Target.CombinationMode;
                beDataArea.Status = DataAreaStatus.Normal;

                return;
            }

            beDataArea.Status = DataAreaStatus.Error;
        }

        /// <summary>
        /// 会計データベースの変換後に行う処理
        /// </summary>
        /// <param name="beDataArea">バージョンアップを行うデータ領域エンティティ</param>
        /// <param name="version">バージョン情報</param>
        [MethodException(ExceptionVerbType.Execute)]
        public void OnConvertDataArea(BECommonDataArea beDataArea, VersionSettings version)
        {
            // A missing company raises an exception instead of returning a result, which is the
            // convention used for failures throughout this plugin method.
            BusinessEntityResult<BEComp> compResult = BCFactory.Instance.CreateBCCompInternal().GetOriginal_Internal();
            if (compResult.Target == null)
            {
                throw new TormetoBCException(Organization.ReplaceCompanyText("会社基本情報の取得に失敗しました。"));
            }
            BEComp comp = compResult.Target;
            // The company's data version is raised to the new version before any upgrade step
            // runs.
            comp.DataVersion = version.AreaDataVersion;

            BusinessEntityResult<BEComp> updResult = BCFactory.Instance.CreateBCCompInternal().UpdateDataVersion_Internal(comp);
            if (updResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException(updResult.ErrorMessage);
            }

            // The old version is read from the area entity, which was not changed above, so it
            // still holds the pre-conversion value.
            string oldAreaVersion = beDataArea.DataVersion;
            string newAreaVersion = version.AreaDataVersion;

            // Areas older than DataVersion_FirstEditionForAcc20 take the separate conversion path
            // and skip the check below.
            if (HasConvertedFromAcc10(oldAreaVersion))
            {
                OnConvertDataAreaForDataConvert(beDataArea, newAreaVersion, comp);
                return;
            }

            if (RequireUpdate8PercentTaxClass(oldAreaVersion, newAreaVersion, comp))
            {
                // Passes true here, while the conversion path below passes false for the same
                // update.
                BusinessResult result = BCFactory.Instance.CreateBCMaintenance().BatchUpdate8PercentTaxClass(true);
                if (result.Status == BusinessStatus.Error)
                {
                    throw new TormetoBCException(result.ErrorMessage);
                }
            }
        }

        private bool HasConvertedFromAcc10(string oldDataVersion)
        {
            // A negative compare means the old version is lower; for example "4.0" against "5.00"
            // sends the area down the conversion path.
            return (VersionSettings.Compare(oldDataVersion, DataVersion_FirstEditionForAcc20) < 0);
        }

        /// <summary>
        /// Each step runs only when the upgrade crosses its border version, and any error result is
        /// raised as an exception, which stops the remaining steps.
        /// </summary>
        private void OnConvertDataAreaForDataConvert(BECommonDataArea beDataArea, string newDataVersion, BEComp comp)
        {
            string oldDataVersion = beDataArea.DataVersion;

            // ユーザープロファイルをシステムから変換
            string border = "1.2";
            // Runs only when the border is crossed, for example old "1.0" to new "1.2"; an area
            // already at "1.2" or above skips it.
            if (VersionSettings.Compare(oldDataVersion, border) < 0 && 0 <= VersionSettings.Compare(newDataVersion, border))
            {
                BusinessResult profileResult = new BCCommonUserProfile().ConvertFromSystem_Internal(beDataArea.Name);
                if (profileResult.Status == BusinessStatus.Error)
                {
                    throw new TormetoBCException(profileResult.ErrorMessage);
                }
            }

            // 8％適用日以降の決算日であれば5％消費税区分を更新
            border = "2.0";
            // Needs both the "2.0" border to be crossed and a term end date on or after
            // BETaxClass.Applied8PercentDate.
            if (VersionSettings.Compare(oldDataVersion, border) < 0 && VersionSettings.Compare(newDataVersion, border) >= 0 && comp.EndDate >= BETaxClass.Applied8PercentDate)
            {
                BusinessResult taxResult = BCFactory.Instance.CreateBCMaintenance().BatchUpdate5PercentTaxClass(false);
                if (taxResult.Status == BusinessStatus.Error)
                {
                    throw new TormetoBCException(taxResult.ErrorMessage);
                }
            }

            // The layout update always runs on this path and is given both versions to work from.
            BusinessResult modifyLayoutResult = BCFactory.Instance.CreateBCMaintenanceInternal().BatchUpdateLayoutVersion_Internal(oldDataVersion, newDataVersion);
            if (modifyLayoutResult.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException(modifyLayoutResult.ErrorMessage);
            }

            // 会計20だった場合の消費税区分は8％で追加されているのでチェック対象外
            border = DataVersion_10PercentTaxClassForAcc20;
            // Gated by the Acc10-specific check, so only areas below
            // DataVersion_10PercentTaxClassForAcc10 can get this update.
            if (RequireUpdate8PercentTaxClassConvertFromAcc20(oldDataVersion, newDataVersion, comp))
            {
                BusinessResult result = BCFactory.Instance.CreateBCMaintenance().BatchUpdate8PercentTaxClass(false);
                if (result.Status == BusinessStatus.Error)
                {
                    throw new TormetoBCException(result.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// 会計20用消費税区分更新が必要かどうよ判断する
        /// </summary>
        private static bool RequireUpdate8PercentTaxClassConvertFromAcc20(string oldDataVersion, string newDataVersion, BEComp beComp)
        {
            // 会計10から来たのではないので不要
            if (VersionSettings.Compare(oldDataVersion, DataVersion_10PercentTaxClassForAcc10) >= 0)
            {
                // For example, old "4.0" returns false here, while old "3.0" goes on to the
                // general check.
                return false;
            }

            // The remaining conditions are the same as in the non-conversion path.
            return RequireUpdate8PercentTaxClass(oldDataVersion, newDataVersion, beComp);
        }

        /// <summary>
        /// 消費税区分更新が必要かどうよ判断する
        /// </summary>
        private static bool RequireUpdate8PercentTaxClass(string oldDataVersion, string newDataVersion, BEComp beComp)
        {
            // 10％用（会計10だったら3％）の消費税区分が存在するのでチェックしない
            if (VersionSettings.Compare(oldDataVersion, DataVersion_10PercentTaxClassForAcc20) >= 0)
            {
                // For example, old "5.50" or above returns false, old "5.00" with new "5.50"
                // passes both version checks, and then the term end date decides.
                return false;
            }

            // 変換後も10％用消費税区分が存在しないので不要
            if (VersionSettings.Compare(newDataVersion, DataVersion_10PercentTaxClassForAcc20) < 0)
            {
                // A target version below "5.50" never needs the update, whatever the dates are.
                return false;
            }

            // 適用日よりも決算日が大きければ8％へ更新する
            return (BETaxClass.Applied10PercentDate <= beComp.EndDate);
        }

        /// <summary>
        /// サーバー名置換え後に行う処理
        /// </summary>
        /// <param name="oldName">古いサーバー名</param>
        /// <param name="newName">新しいサーバー名</param>
        [MethodException(ExceptionVerbType.Execute)]
        public BusinessIntResult OnReplaceServerName(string oldName, string newName)
        {
            // ECM紐付元情報のURL列
            string tableName = "EDocLink";
            string columnName = "URL";
            // The surrounding "://" and "/" tie the match to a whole host segment; for example,
            // "srv1" becomes "://srv1/", which does not occur inside "://srv10/".
            string oldValue = string.Format("://{0}/", oldName);
            string newValue = string.Format("://{0}/", newName);
            return BCCommonFactory.Instance.CreateBCDatabaseManager().ReplaceColumnValue_Internal(tableName, columnName, oldValue, newValue);
        }
        #endregion
    }
}
