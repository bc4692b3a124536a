/*
 * Reads and writes opening balances that live as daily-balance rows whose Date is IntDate.Empty,
 * in a yen table and a foreign-currency table. It covers single and batch edits, single reads and
 * screen-style list reports, per-account totals, bulk erase and bulk create, lookup by slip, and
 * transfer simulation and execution. Each public method builds a method context that holds its
 * result and its target or condition, adds constraints in order, runs CheckConstraints and stops
 * on Error. Only then does it call other components through BCFactory. Master entities fetched by
 * constraints or Retrieve* calls stay on the context and are reused by later steps, and writes
 * take the "DateZan" sync lock first.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ExceptionContext gets Info and ErrCode from the constants below. Each method's own
    /// MethodException code is ErrCode, then the three-digit method number, then ExpErrCode; for
    /// Modify that gives "BCBBA" + "020" + "900" = "BCBBA020900".
    /// </summary>
    [TORMETO.BaseFramework.SessionContext(TORMETO.BaseFramework.SessionMode.None)]
    [TORMETO.BaseFramework.LoggingContext()]
    [TORMETO.BaseFramework.ExceptionContext(BCBeginningBalance.Info, BCBeginningBalance.ErrCode, ServerLayerType.BusinessComponent)]
    [TORMETO.BaseFramework.OperationLogContext()]
    public class BCBeginningBalance : System.ContextBoundObject, IBCBeginningBalanceInternal, IBCBeginningBalance
    {
        #region コンスタント
        /// <summary>
        /// Info is the entity name used in three places: as TargetEntityName in the operation logs
        /// built by CreateLog, in the class-level ExceptionContext, and in the lock message of
        /// ExecuteTransfer_Internal.
        /// </summary>
        internal const string Info = "期首残高";
        /// <summary>
        /// ErrCode is the five-character prefix shared by all method codes and MethodException
        /// codes in this class.
        /// </summary>
        internal const string ErrCode = "BCBBA";
        /// <summary>
        /// ExpErrCode is the three-character suffix appended after the method number in every
        /// MethodException ErrCode here.
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Each MethodCode is ErrCode plus the same three digits used in that method's
        /// MethodException attribute, so each is eight characters long. "BCBBA020" pairs with
        /// "BCBBA020900". This eight-character length is what the Substring(8) calls below strip:
        /// "BCBBA020900".Substring(8) leaves "900".
        /// </summary>
        private const string MethodCode_Modify = "BCBBA020";
        private const string MethodCode_BatchModify = "BCBBA603";
        private const string MethodCode_Get = "BCBBA060";
        private const string MethodCode_GetBalanceList = "BCBBA305";
        private const string MethodCode_GetKmkHojoList = "BCBBA304";
        private const string MethodCode_BatchErase_Internal = "BCBBA701";
        private const string MethodCode_BatchCreate = "BCBBA601";
        private const string MethodCode_FindHs = "BCBBA056";
        private const string MethodCode_CalcTransferSimulation = "BCBBA359";
        private const string MethodCode_ExecuteTransfer = "BCBBA665";
        #endregion
        #region 修正
        /// <summary>
        /// 修正
        /// </summary>
        /// <param name="beBeginningBalance">BEBeginningBalance:期首残高エンティティ</param>
        /// <returns>BusinessEntityResult:修正結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Erase, ErrCode = ErrCode + "020" + ExpErrCode)]
        public BusinessEntityResult<BEBeginningBalance> Modify(BEBeginningBalance beBeginningBalance)
        {
            // The result object is handed to the context, and the context records constraint and
            // lookup failures there. The early returns below hand back result without changing it,
            // which relies on that recording.
            BusinessEntityResult<BEBeginningBalance> result = new BusinessEntityResult<BEBeginningBalance>();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.Target = beBeginningBalance;
            methodContext.MethodCode = MethodCode_Modify;

            /*--- 引数チェック ---*/
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // The constraints run in the order they are added. ExceptionConstraintNotNull comes
            // first, so the later checks can read fields of Target. ExceptionConstraintRefId,
            // defined below, throws when the Bu, Hojo or foreign-currency ids do not match the
            // balance type.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintRefId());
            methodContext.Constraints.Add(new ExceptionConstraintBeginningBalanceLocked());
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            // CheckConstraints returns the result that the constraints filled in. Only the Error
            // status stops the method here. In that case no lock has been taken and no master has
            // been loaded by this method yet.
            if ((result = (BusinessEntityResult<BEBeginningBalance>)methodContext.CheckConstraints()).Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 同期処理 ---*/
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("DateZan");

            /*--- 存在チェック ---*/
            if (!RetrieveRelationMaster(beBeginningBalance, methodContext))
            {
                // RetrieveRelationMaster has already recorded on the context why the account,
                // sub-account, department or currency could not be loaded, so the caller gets that
                // error and no row is touched.
                return result;
            }

            /*--- 業務処理 ---*/
            if ((result = ModifyCore(beBeginningBalance, methodContext.Kmk, methodContext.Hojo, methodContext.Bu, methodContext.ForeignCurrency)).Status == BusinessStatus.Error)
            {
                // ModifyCore builds its own context and result, so the object returned here on
                // failure is the one ModifyCore produced, not the one checked above.
                return result;
            }

            /*--- 事後処理 ---*/
            BCCommonFactory.Instance.CreateBCOperationLog().Entry(CreateLog(beBeginningBalance.BeginningBalanceType, methodContext.Bu, methodContext.Kmk, methodContext.Hojo, methodContext.ForeignCurrency));

            // The operation log entry written just above is reached only on the success path;
            // every earlier failure returns before it.
            return result;
        }

        /// <summary>
        /// 依存マスタ情報を取得します。
        /// </summary>
        /// <param name="beBeginningBalance"></param>
        /// <param name="methodContext"></param>
        /// <returns></returns>
        private bool RetrieveRelationMaster(BEBeginningBalance beBeginningBalance, BCBeginningBalanceMethodContext methodContext)
        {
            // The account is always loaded. The sub-account, department and currency are loaded
            // only for the types that use them. Otherwise they are set to null, so a value left on
            // the context from an earlier item (BatchModify reuses one context for every item)
            // cannot reach ModifyCore or CreateLog.
            if (!methodContext.RetrieveKmk(beBeginningBalance.KmkId))
            {
                return false;
            }
            // Only these four types take a sub-account: Hojo and BuHojo, without a foreign
            // currency or with one.
            if (beBeginningBalance.BeginningBalanceType == BeginningBalanceType.Hojo ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojo ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.HojoFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC)
            {
                // A failed lookup stops the whole method, so the department and currency are not
                // tried once the sub-account is missing.
                if (!methodContext.RetrieveHojo(beBeginningBalance.HojoId))
                {
                    return false;
                }
            }
            else
            {
                // Clearing Hojo matters for the batch path, where the same context held the
                // previous item's sub-account.
                methodContext.Hojo = null;
            }
            // The four department-bearing types are BuKmk, BuHojo, BuKmkFC and BuHojoFC; for the
            // others the department slot is cleared.
            if (beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmk ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojo ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmkFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC)
            {
                // RetrieveBu replaces methodContext.Bu with the department for this id, and the
                // caller reads it afterwards.
                if (!methodContext.RetrieveBu(beBeginningBalance.BuId))
                {
                    return false;
                }
            }
            else
            {
                methodContext.Bu = null;
            }
            // The four foreign-currency types are KmkFC, BuKmkFC, HojoFC and BuHojoFC; for yen
            // types the currency slot is cleared.
            if (beBeginningBalance.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmkFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.HojoFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC)
            {
                if (!methodContext.RetrieveForeignCurrency(beBeginningBalance.ForeignCurrencyId))
                {
                    return false;
                }
            }
            else
            {
                methodContext.ForeignCurrency = null;
            }

            // Returning true means every master that the type needs is now on the context, and
            // every master it does not need is null.
            return true;
        }

        /// <summary>
        /// 修正（共通処理）
        /// </summary>
        /// <param name="beBeginningBalance">期首残高エンティティ</param>
        /// <param name="beKmk">勘定科目エンティティ</param>
        /// <param name="beHojo">補助科目エンティティ</param>
        /// <param name="beBu">部門エンティティ</param>
        /// <param name="beForeignCurrency">外貨エンティティ</param>
        /// <returns>修正結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Erase, ErrCode = ErrCode + "020" + ExpErrCode)]
        private BusinessEntityResult<BEBeginningBalance> ModifyCore(BEBeginningBalance beBeginningBalance, BEKmk beKmk, BEHojoSimple beHojo, BEBu beBu, BEForeignCurrency beForeignCurrency)
        {
            // A fresh context is filled with the masters the caller already loaded, so the
            // business constraints below can use them without the Modify argument checks. Both
            // Modify and ModifyCoreWrapper land here.
            BusinessEntityResult<BEBeginningBalance> result = new BusinessEntityResult<BEBeginningBalance>();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.Target = beBeginningBalance;
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Kmk = beKmk;
            methodContext.Hojo = beHojo;
            methodContext.Bu = beBu;
            methodContext.ForeignCurrency = beForeignCurrency;

            /*--- 業務チェック ---*/
            methodContext.Constraints.Add(new ConstraintDrCrMode());
            // ConstraintKmkAttributePL rejects an account whose KmkAttributeLinkNumber lies
            // between 20000000 and 39999999 inclusive. ConstraintDrCrMode before it rejects a
            // debit/credit side that differs from the account's.
            methodContext.Constraints.Add(new ConstraintKmkAttributePL());
            // The string passed in is inserted as the last placeholder of the error text, the verb
            // of the failed action. It only has an effect for the four foreign-currency types.
            methodContext.Constraints.Add(new ConstraintNotFCManageKmkHojo("登録"));
            // The flag passed to ConstraintBeginningBalanceRefTo is true only when an entity is
            // present and its BuId is not zero.
            methodContext.Constraints.Add(new ConstraintBeginningBalanceRefTo(beBeginningBalance != null && beBeginningBalance.BuId != 0));
            // These checks run before any row is read or written, so a rejected item leaves both
            // balance tables unchanged.
            methodContext.Constraints.Add(new ConstraintRefKmkHojo());
            if ((result = (BusinessEntityResult<BEBeginningBalance>)methodContext.CheckConstraints()).Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 業務処理 ---*/
            /*-- マスタロックのチェック --*/
            BusinessResult innerResult = new BusinessResult();
            // Foreign-currency types write to the FC table and yen types write to the yen table.
            // If a row already exists it is updated in place. Otherwise a row is created only when
            // some amount is non-zero. For example, with no existing row and Money 0 and FCMoney
            // 0, nothing is written and innerResult stays the newly constructed result.
            if (beBeginningBalance.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmkFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.HojoFC ||
                beBeginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC)
            {
                if (methodContext.RetrieveModifyDateZanTargetFCInfo(beBeginningBalance))
                {
                    // RetrieveModifyDateZanTargetFCInfo leaves the stored row on the context.
                    // MargeToDateZanFCInfo overwrites its fields from the input and returns the
                    // same object, so the stored Id is kept for the update.
                    innerResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().Modify_Internal(MargeToDateZanFCInfo(methodContext.ModifyTargetSourceFCInfo, beBeginningBalance));
                }
                //外貨用期首残高 取得出来なく、かつ入力値が全てゼロでない場合は、新規作成
                else if (beBeginningBalance.Money != 0 || beBeginningBalance.FCMoney != 0)
                {
                    // Id 0 on a new entity marks it for Create_Internal, which takes a list and
                    // here gets a single item.
                    innerResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(new List<BEDateZanFCInfo> { MargeToDateZanFCInfo(new BEDateZanFCInfo() { Id = 0 }, beBeginningBalance) });
                }
            }
            else
            {
                // Same pattern for yen rows: update the existing row found on the context, or
                // create one only when Money is non-zero.
                if (methodContext.RetrieveModifyDateZanTarget(beBeginningBalance))
                {
                    innerResult = BCFactory.Instance.CreateBCDateZanInternal().Modify_Internal(MargeToDateZan(methodContext.ModifyTargetSource, beBeginningBalance));
                }
                else if (beBeginningBalance.Money != 0)
                {
                    // A zero Money with no existing row writes nothing, so zero balances are not
                    // stored as new rows.
                    innerResult = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(new List<BEDateZan> { MargeToDateZan(new BEDateZan() { Id = 0 }, beBeginningBalance) });
                }
            }
            // An inner failure is copied onto this context with the leading eight characters
            // removed from its code, one method code's length, so "BCBBA020900" would become
            // "900".
            if (innerResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(innerResult.ErrorCode.Substring(8), innerResult.ErrorMessage);
                result.InnerResult = innerResult;
                return result;
            }
            /*-- 外貨管理の処理 --*/
            if (!methodContext.RetrieveFCManageState())
            {
                // RetrieveFCManageState fills FCManageState, which decides whether the related
                // foreign-currency rows are maintained below.
                return result;
            }

            // Related foreign-currency rows are adjusted only when foreign-currency management is
            // off and the input is a yen balance. A zero amount removes them. A non-zero amount
            // adjusts them, but only in Pure combination mode.
            if (!methodContext.FCManageState && beBeginningBalance.IsJapaneseYen())
            {
                /*- 期首残高をゼロに設定した場合 -*/
                if (beBeginningBalance.Money == 0)
                {
                    // EraseRelationFCZan returns its own result; on Error that result replaces
                    // this method's result as the return value.
                    BusinessEntityResult<BEBeginningBalance> p = methodContext.EraseRelationFCZan(beBeginningBalance);
                    if (p.Status == BusinessStatus.Error)
                    {
                        return p; //処理を抜けて返却
                    }
                }
                /*- その他の場合 -*/ 
                else
                {
                    // RetrieveComp loads the company settings onto the context; its
                    // CombinationMode selects whether the converted rows are adjusted.
                    if (!methodContext.RetrieveComp())
                    {
                        return result;
                    }

                    // In any other combination mode, a non-zero yen balance leaves the related
                    // foreign-currency rows as they are.
                    if (methodContext.Comp.CombinationMode == CombinationMode.Pure)
                    {
                        // AdjustConvertedFCZan reports its own result; only Error is acted on, and
                        // it is returned to the caller as is.
                        var p = methodContext.AdjustConvertedFCZan(beBeginningBalance);
                        if (p.Status == BusinessStatus.Error)
                        {
                            return p; //処理を抜けて返却
                        }
                    }
                }
            }

            // Target is set only after both table writes and the foreign-currency follow-up
            // succeed; callers on the error paths get no Target from this method.
            result.Target = beBeginningBalance;
            return result;
        }

        /// <summary>
        /// 期首残高と日次残高を統合
        /// </summary>
        /// <param name="beBeginningBalance"></param>
        /// <param name="beDateZan"></param>
        /// <returns></returns>
        private BEDateZan MargeToDateZan(BEDateZan beDateZan, BEBeginningBalance beBeginningBalance)
        {
            // Date = IntDate.Empty is what makes the row an opening balance: every query in this
            // class looks for rows with Date equal to IntDate.Empty. Tax fields, TaxClassId and
            // the classification fields are reset, so an updated row loses any values it had
            // there.
            beDateZan.Date = IntDate.Empty;
            beDateZan.JournalClass = JournalClass.NoAutoTax;
            beDateZan.DateClass = 0;
            beDateZan.ManageClass = ManageClass.NotManage;
            beDateZan.BuId = beBeginningBalance.BuId;
            beDateZan.KmkId = beBeginningBalance.KmkId;
            beDateZan.HojoId = beBeginningBalance.HojoId;
            beDateZan.HsId = beBeginningBalance.HsId;
            beDateZan.TaxClassId = 0;
            // When DrCrMode is neither Dr nor Cr, the money fields are left as they were. A
            // new entity therefore keeps its defaults, and an existing one keeps its old amounts.
            if (beBeginningBalance.DrCrMode == DrCrMode.Dr)
            {
                // For example, DrCrMode Dr with Money 5000 gives DrMoney 5000 and CrMoney 0. The
                // opposite side is zeroed, so an existing row cannot keep amounts on both sides.
                beDateZan.DrMoney = beBeginningBalance.Money;
                beDateZan.CrMoney = 0;
            }
            else if (beBeginningBalance.DrCrMode == DrCrMode.Cr)
            {
                beDateZan.DrMoney = 0;
                beDateZan.CrMoney = beBeginningBalance.Money;
            }
            // Tax amounts are zeroed whatever the DrCrMode, including when the money fields were
            // left unchanged.
            beDateZan.DrTaxMoney = 0;
            beDateZan.CrTaxMoney = 0;
            beDateZan.CombinationMode = CombinationMode.Pure;
            // UpdateTime comes from the input, which for an edit is the value Get read from the
            // stored row.
            beDateZan.UpdateTime = beBeginningBalance.UpdateTime;
            return beDateZan;
        }

        /// <summary>
        /// 期首残高(外貨)と日次残高(外貨)を統合
        /// </summary>
        /// <param name="beBeginningBalance"></param>
        /// <param name="beDateZan"></param>
        /// <returns></returns>
        private BEDateZanFCInfo MargeToDateZanFCInfo(BEDateZanFCInfo beDateZan, BEBeginningBalance beBeginningBalance)
        {
            // 基本情報取得
            beDateZan.Date = IntDate.Empty;
            // Fills the same fields as MargeToDateZan, plus the currency id and the four FC
            // amounts. Both the update path and the create path of ModifyCore go through it.
            beDateZan.JournalClass = JournalClass.NoAutoTax;
            beDateZan.DateClass = 0;
            beDateZan.ManageClass = ManageClass.NotManage;
            beDateZan.BuId = beBeginningBalance.BuId;
            beDateZan.KmkId = beBeginningBalance.KmkId;
            beDateZan.HojoId = beBeginningBalance.HojoId;
            beDateZan.HsId = beBeginningBalance.HsId;
            beDateZan.TaxClassId = 0;
            // The currency id is copied only here; the yen variant has no such field.
            beDateZan.ForeignCurrencyId = beBeginningBalance.ForeignCurrencyId;
            // 外貨残高設定
            if (beBeginningBalance.DrCrMode == DrCrMode.Dr)
            {
                // For example, Cr with Money 1200 and FCMoney 10 gives CrMoney 1200 and CrFCMoney
                // 10, with both debit fields zero. Dr mirrors this on the debit side.
                beDateZan.DrMoney = beBeginningBalance.Money;
                beDateZan.CrMoney = 0;
                beDateZan.DrFCMoney = beBeginningBalance.FCMoney;
                beDateZan.CrFCMoney = 0;
            }
            else if (beBeginningBalance.DrCrMode == DrCrMode.Cr)
            {
                beDateZan.DrMoney = 0;
                beDateZan.CrMoney = beBeginningBalance.Money;
                beDateZan.DrFCMoney = 0;
                beDateZan.CrFCMoney = beBeginningBalance.FCMoney;
            }
            // Yen and FC tax amounts are cleared together, so an opening balance row carries no
            // tax.
            beDateZan.DrTaxMoney = 0;
            beDateZan.CrTaxMoney = 0;
            beDateZan.DrFCTaxMoney = 0;
            beDateZan.CrFCTaxMoney = 0;
            beDateZan.CombinationMode = CombinationMode.Pure;
            beDateZan.UpdateTime = beBeginningBalance.UpdateTime;

            return beDateZan;
        }

		/// <summary>
		/// 操作ログを作成します。
		/// </summary>
		/// <param name="type"></param>
		/// <param name="beBu"></param>
		/// <param name="beKmk"></param>
		/// <param name="beHojo"></param>
		/// <param name="beForeignCurrency"></param>
		/// <returns></returns>
		private BEOperationLog CreateLog(BeginningBalanceType type, BEBu beBu, BEKmk beKmk, BEHojoSimple beHojo, BEForeignCurrency beForeignCurrency)
        {
            // The target text joins code and name pairs in a fixed order: department, account,
            // sub-account, currency. A single space separates each part, and null masters are
            // skipped. For example, a department "01 Sales" with account "100 Cash" gives "01
            // Sales 100 Cash".
            StringBuilder targetname = new StringBuilder();

            if (beBu != null)
            {
                targetname.Append(beBu.Code);
                targetname.Append(" ");
                targetname.Append(beBu.Name);
            }
            if (beKmk != null)
            {
                // The separator is added only when something precedes, so a log with no department
                // starts directly with the account code.
                if (targetname.Length > 0)
                    targetname.Append(" ");
                targetname.Append(beKmk.Code);
                targetname.Append(" ");
                targetname.Append(beKmk.Name);
            }
            if (beHojo != null)
            {
                if (targetname.Length > 0)
                    targetname.Append(" ");
                targetname.Append(beHojo.Code);
                targetname.Append(" ");
                targetname.Append(beHojo.Name);
            }

            if (beForeignCurrency != null)
            {
                if (targetname.Length > 0)
                    targetname.Append(" ");
                targetname.Append(beForeignCurrency.Code);
                targetname.Append(" ");
                targetname.Append(beForeignCurrency.Name);
            }

            // The type's display text gets "別" appended and is placed before the bracketed target
            // in the summary, e.g. "{type}別期首残高[01 Sales 100 Cash]を修正".
            string beginningBalanceType = BeginningBalanceTypeEx.ToStringEx(type) + "別";
            string message = string.Format("{0}期首残高[{1}]を修正", beginningBalanceType, targetname);
            BEOperationLog beOpLog = new BEOperationLog();
            // Every log built here is of type Modify at level Necessary, also when BatchModify
            // collects them.
            beOpLog.Type = OperationLogType.Modify;
            beOpLog.TargetEntityName = Info;
            beOpLog.Level = OperationLogLevel.Necessary;
            beOpLog.Summary = message;

            return beOpLog;
        }

        /// <summary>
        /// Projects each item to the chosen id and drops values of zero or less, which mean not
        /// set. Duplicates are kept. For example, ids [3, 0, 3, 7] give [3, 3, 7]. An empty result
        /// lets BatchModify skip that master lookup.
        /// </summary>
        private static List<int> CreateRefMasterIdList(List<BEBeginningBalance> beBeginningBalanceList, Func<BEBeginningBalance, int> funcGetTargetId)
        {
            return beBeginningBalanceList.Select(target => { return funcGetTargetId(target); }).Where(target => { return target > 0; }).ToList();
        }

        /// <summary>
        /// 一括修正
        /// </summary>
        /// <param name="beBeginningBalanceList">BEBeginningBalanceList:期首残高エンティティリスト</param>
        /// <param name="continueInError">BEBeginningBalanceResultList:失敗時の処理継続の有無</param>
        /// <returns>BEBeginningBalanceResultList:一括修正結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Erase, ErrCode = ErrCode + "603" + ExpErrCode)]
        public BEBeginningBalanceResultList BatchModify(List<BEBeginningBalance> beBeginningBalanceList, bool continueInError)
        {
            // Each item's change goes through ModifyCoreWrapper on this separate instance rather
            // than on this. The wrapper asks for TransactionMode.RequiresNew, while BatchModify
            // itself is NotSupported.
            BCBeginningBalance bcBeginningBalance = new BCBeginningBalance();

            BEBeginningBalanceResultList resultList = new BEBeginningBalanceResultList();
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();

            // One context is shared by all items. The master dictionaries are loaded into it once
            // here, and RetrieveRelationMaster then fills its single-entity slots per item.
            BusinessResult innerResult = new BusinessResult();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(innerResult);
            methodContext.MethodCode = MethodCode_BatchModify;

            /*-- 勘定科目を取得 --*/
            List<int> kmkIdList = CreateRefMasterIdList(beBeginningBalanceList, (target) => { return target.KmkId; });
            // The account dictionary is requested even when no item has an account id. The
            // sub-account, department and currency lookups below run only when at least one id was
            // collected.
            if (!methodContext.RetrieveKmkDictionary(kmkIdList))
            {
                // A failed master load stops the whole batch before any item is processed; the
                // error goes on the list result, not on an item.
                resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                return resultList;
            }

            /*-- 補助科目を取得 --*/
            List<int> hojoIdList = CreateRefMasterIdList(beBeginningBalanceList, (target) => { return target.HojoId; });
            // An empty list means no item names a sub-account, so the dictionary call is skipped.
            if (hojoIdList.Count > 0)
            {
                if (!methodContext.RetrieveHojoDictionary(hojoIdList))
                {
                    resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return resultList;
                }
            }

            /*-- 部門を取得 --*/
            List<int> buIdList = CreateRefMasterIdList(beBeginningBalanceList, (target) => { return target.BuId; });
            // Departments are loaded only for items with BuId greater than zero, matching
            // CreateRefMasterIdList's filter.
            if (buIdList.Count > 0)
            {
                if (!methodContext.RetrieveBuDictionary(buIdList))
                {
                    resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return resultList;
                }
            }

            /*-- 外貨管理科目を取得 --*/
            List<int> foreignCurrencyIdList = CreateRefMasterIdList(beBeginningBalanceList, (target) => { return target.ForeignCurrencyId; });
            // The currency dictionary follows the same rule, keyed by ForeignCurrencyId.
            if (foreignCurrencyIdList.Count > 0)
            {
                if (!methodContext.RetrieveForeignCurrencyDictionary(foreignCurrencyIdList))
                {
                    resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return resultList;
                }
            }

            // The finally block writes the logs of the items that succeeded, even when an
            // exception leaves the loop part way through.
            try
            {
                /*-- 期首残高エンティティリストの個数分処理 --*/
                beBeginningBalanceList.Exists(delegate(BEBeginningBalance beBeginningBalance)
                {
                    /*-- 結果クラス生成 --*/
                    BusinessEntityResult <BEBeginningBalance> result = new BusinessEntityResult<BEBeginningBalance>();

                    /*--- 存在チェックヘルパ ---*/
                    if (!this.RetrieveRelationMaster(beBeginningBalance, methodContext))
                    {
                        // The lookup error is copied onto this item's result together with the
                        // entity, so the caller can see which input failed.
                        result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                        result.InnerResult = methodContext.BusinessResult;
                        result.Target = beBeginningBalance;
                        resultList.Target.Add(result);
                        // List.Exists stops as soon as the predicate returns true. A failure
                        // therefore ends the batch when continueInError is false and goes on when
                        // it is true. For example, with three items, a failing second item and
                        // continueInError false, resultList holds two results and the third item
                        // is never tried.
                        return !continueInError;
                    }

                    /*--- 修正 ---*/
                    result = bcBeginningBalance.ModifyCoreWrapper(beBeginningBalance, methodContext.Kmk, methodContext.Hojo, methodContext.Bu, methodContext.ForeignCurrency);

                    /*-- 結果判定 --*/
                    if (result.Status == BusinessStatus.Error)
                    {
                        // The item result is its own InnerResult here, and Target is pointed back
                        // at the input entity so the caller can match failures to inputs.
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.InnerResult = result;
                        result.Target = beBeginningBalance;
                        resultList.Target.Add(result);

                        return !continueInError;
                    }
                    // Successful items are added too, so resultList holds one entry per item that
                    // was processed, in input order.
                    resultList.Target.Add(result);
                    // The log uses the masters that RetrieveRelationMaster placed on the shared
                    // context for this item, before the next item replaces them.
                    beOpLogList.Add(this.CreateLog(beBeginningBalance.BeginningBalanceType, methodContext.Bu, methodContext.Kmk, methodContext.Hojo, methodContext.ForeignCurrency));
                    // Returning false keeps Exists going after a success.
                    return false;
                });
            }
            finally
            {
                // BatchEntry receives only the logs of successful items, possibly none.
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            return resultList;
        }

        /// <summary>
        /// 修正ラッパーを提供します。
        /// </summary>
        /// <param name="beBeginningBalance"></param>
        /// <param name="beKmk"></param>
        /// <param name="beHojo"></param>
        /// <param name="beBu"></param>
        /// <param name="beForeignCurrency"></param>
        /// <returns></returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.RequiresNew)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Erase, ErrCode = ErrCode + "603" + ExpErrCode)]
        private BusinessEntityResult<BEBeginningBalance> ModifyCoreWrapper(BEBeginningBalance beBeginningBalance, BEKmk beKmk, BEHojoSimple beHojo, BEBu beBu, BEForeignCurrency beForeignCurrency)
        {
            /*--- 同期処理 ---*/
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("DateZan");

            // The DateZan lock is taken per item inside this method and then ModifyCore runs;
            // Modify takes the same lock itself before its lookups.
            return ModifyCore(beBeginningBalance, beKmk, beHojo, beBu, beForeignCurrency);
        }
        #endregion

        #region 取得
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="beCondition">BEBeginningBalanceCondition:期首残高検索条件エンティティ</param>
        /// <param name="forUpdate">bool:更新目的か否かのフラグ</param>
        /// <returns>BIBeginningBalanceWithOtherLockResult:取得結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = ErrCode + "060" + ExpErrCode)]
        public BIBeginningBalanceWithOtherLockResult Get(BEBeginningBalanceCondition beCondition, bool forUpdate)
        {
            // Get fills one opening balance entity from the stored row for the condition's type
            // and ids, then adds the master lock state for the screen.
            BIBeginningBalanceWithOtherLockResult result = new BIBeginningBalanceWithOtherLockResult();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Get;

            /*--- 引数チェック ---*/
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintGetCondition());
            // The lock constraint is added only for reads that precede an update; plain reads skip
            // it.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLockBeginningBalanceType());
            }

            // Passing true to ConstraintBeginningBalanceRefTo sets the same flag that ModifyCore
            // computes from BuId.
            methodContext.Constraints.Add(new ConstraintBeginningBalanceRefTo(true));
            // ConstraintGetBalancePL checks the account range for every type, unlike
            // ConstraintGetBalanceListPL, which only checks the sub-account types.
            methodContext.Constraints.Add(new ConstraintGetBalancePL());
            methodContext.Constraints.Add(new ConstraintNotFCManageKmkHojo("取得"));
            if ((result = (BIBeginningBalanceWithOtherLockResult)methodContext.CheckConstraints()).Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 残高取得 ---*/
            BEBeginningBalance beBeginningBalance = new BEBeginningBalance();
            // The entity starts from the condition's ids. DrCrMode comes from the account that the
            // constraints loaded onto the context, not from any stored row.
            beBeginningBalance.BeginningBalanceType = beCondition.BeginningBalanceType;
            beBeginningBalance.BuId = beCondition.BuId;
            beBeginningBalance.KmkId = beCondition.KmkId;
            beBeginningBalance.HojoId = beCondition.HojoId;
            beBeginningBalance.ForeignCurrencyId = beCondition.ForeignCurrencyId;
            beBeginningBalance.DrCrMode = methodContext.Kmk.DrCrMode;

            // Yen types read the yen table and the four foreign-currency types read the FC table.
            if (beBeginningBalance.BeginningBalanceType != BeginningBalanceType.KmkFC &&
                beBeginningBalance.BeginningBalanceType != BeginningBalanceType.BuKmkFC &&
                beBeginningBalance.BeginningBalanceType != BeginningBalanceType.HojoFC &&
                beBeginningBalance.BeginningBalanceType != BeginningBalanceType.BuHojoFC)
            {
                // The query matches Date, account, department and sub-account exactly, so a zero
                // id matches rows stored with zero in that column.
                BusinessEntityResult<List<BEDateZan>> resultDateZan = BCFactory.Instance.CreateBCDateZan().Find(CreateDateZanConditionGet(beCondition));
                if (resultDateZan.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultDateZan.ErrorCode.Substring(8), resultDateZan.ErrorMessage);
                    result.InnerResult = resultDateZan;
                    return result;
                }

                // Only the first matching row is used. With none, Money stays at its default and
                // HsId and UpdateTime are not set.
                if (resultDateZan.Target.Count > 0)
                {
                    BEDateZan beDoteatukiDateZan = resultDateZan.Target[0];
                    beBeginningBalance.HsId = beDoteatukiDateZan.HsId;
                    beBeginningBalance.UpdateTime = beDoteatukiDateZan.UpdateTime;
                    // Only the amount on the account's own side is read; an amount stored on the
                    // other side is not returned.
                    if (methodContext.Kmk.DrCrMode == DrCrMode.Dr)
                    {
                        beBeginningBalance.Money = beDoteatukiDateZan.DrMoney;
                    }
                    else if (methodContext.Kmk.DrCrMode == DrCrMode.Cr)
                    {
                        beBeginningBalance.Money = beDoteatukiDateZan.CrMoney;
                    }
                }
            }
            else
            {
                // The FC query also pins the currency id, so rows of other currencies for the same
                // account are not read.
                BusinessEntityResult<List<BEDateZanFCInfo>> resultDateZan = BCFactory.Instance.CreateBCDateZanFCInfo().Find(CreateDateZanFCInfoConditionGet(beCondition));
                if (resultDateZan.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultDateZan.ErrorCode.Substring(8), resultDateZan.ErrorMessage);
                    result.InnerResult = resultDateZan;
                    return result;
                }

                if (resultDateZan.Target.Count > 0)
                {
                    // Both the yen and FC amounts come from the side given by the account's
                    // DrCrMode, as in the yen branch.
                    BEDateZanFCInfo beDoteatukiDateZanFcInfo = resultDateZan.Target[0];
                    beBeginningBalance.HsId = beDoteatukiDateZanFcInfo.HsId;
                    beBeginningBalance.UpdateTime = beDoteatukiDateZanFcInfo.UpdateTime;
                    if (methodContext.Kmk.DrCrMode == DrCrMode.Dr)
                    {
                        beBeginningBalance.Money = beDoteatukiDateZanFcInfo.DrMoney;
                        beBeginningBalance.FCMoney = beDoteatukiDateZanFcInfo.DrFCMoney;
                    }
                    else if (methodContext.Kmk.DrCrMode == DrCrMode.Cr)
                    {
                        beBeginningBalance.Money = beDoteatukiDateZanFcInfo.CrMoney;
                        beBeginningBalance.FCMoney = beDoteatukiDateZanFcInfo.CrFCMoney;
                    }
                }
            }

            /*--- 他端末使用中チェック用のマスタロック情報を取得 ---*/
            if (!methodContext.RetrieveMasterLocks())
            {
                // RetrieveMasterLocks loads the lock records that the two CheckMasterLock calls
                // compare against.
                return result;
            }

            /*--- 他端末使用中チェック ---*/
            methodContext.CheckMasterLock((IKmkMasterLock)beBeginningBalance);
            // The entity is checked through both lock interfaces, once for the account and once
            // for the department.
            methodContext.CheckMasterLock((IBuMasterLock)beBeginningBalance);
            result.Target = beBeginningBalance;
            // All four exclusive records are copied onto the result, together with the filled
            // entity.
            result.ExclusiveRecordBu = methodContext.ExclusiveRecordBu;
            result.ExclusiveRecordKmk = methodContext.ExclusiveRecordKmk;
            result.ExclusiveRecordHojo = methodContext.ExclusiveRecordHojo;
            result.ExclusiveRecordForeignCurrency = methodContext.ExclusiveRecordForeignCurrency;

            return result;
        }

        /// <summary>
        /// 残高取得のためのパラメタを作成
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        private BEDateZanCondition CreateDateZanConditionGet(BEBeginningBalanceCondition beCondition)
        {
            // Builds an exact-match condition on Date, account, department and sub-account, with
            // no currency filter. For example, type Kmk with BuId 0 and HojoId 0 matches only the
            // account-level row that has no department.
            BEDateZanCondition dateZanCondition = new BEDateZanCondition();
            dateZanCondition.Date = IntDate.Empty;
            dateZanCondition.DateOperator = WhereQueryOperator.Equal;
            dateZanCondition.KmkId = beCondition.KmkId;
            dateZanCondition.KmkIdOperator = WhereQueryOperator.Equal;
            dateZanCondition.BuId = beCondition.BuId;
            dateZanCondition.BuIdOperator = WhereQueryOperator.Equal;
            dateZanCondition.HojoId = beCondition.HojoId;
            dateZanCondition.HojoIdOperator = WhereQueryOperator.Equal;
            return dateZanCondition;
        }

        /// <summary>
        /// 残高取得のためのパラメタを作成
        /// </summary>
        /// <param name="beCondition">期首残高検索条件エンティティ</param>
        /// <returns></returns>
        private BEDateZanFCInfoCondition CreateDateZanFCInfoConditionGet(BEBeginningBalanceCondition beCondition)
        {
            // Same as CreateDateZanConditionGet plus an exact currency match, for the FC table.
            BEDateZanFCInfoCondition dateZanFCInfoCondition = new BEDateZanFCInfoCondition();
            dateZanFCInfoCondition.Date = IntDate.Empty;
            dateZanFCInfoCondition.DateOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.KmkId = beCondition.KmkId;
            dateZanFCInfoCondition.KmkIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.BuId = beCondition.BuId;
            dateZanFCInfoCondition.BuIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.HojoId = beCondition.HojoId;
            dateZanFCInfoCondition.HojoIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.ForeignCurrencyId = beCondition.ForeignCurrencyId;
            dateZanFCInfoCondition.ForeignCurrencyIdOperator = WhereQueryOperator.Equal;

            return dateZanFCInfoCondition;
        }
        #endregion

        #region 期首残高の集計
        /// <summary>
        /// 期首残高の集計を取得
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <param name="forUpdate">更新目的か否かのフラグ</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = ErrCode + "305" + ExpErrCode)]
        public BusinessEntityWithLockResult<List<BEBeginningBalanceReport>> GetBalanceList(BEBeginningBalanceCondition beCondition, bool forUpdate)
        {
            // GetBalanceList builds the row list for an opening balance screen. That list has
            // account or sub-account rows, calculation lines, subtotal rows and a trailing total
            // row, from either the yen table or the FC table.
            BusinessEntityWithLockResult<List<BEBeginningBalanceReport>> result = new BusinessEntityWithLockResult<List<BEBeginningBalanceReport>>();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetBalanceList;

            // 引数チェック、単項目チェック
            result = CheckConstraintsGetBalanceList(methodContext, forUpdate);
            // CheckConstraintsGetBalanceList runs in two passes; any Error from either pass ends
            // the method here.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            /*-- 部門別管理の設定を取得 --*/
            /*-- マスタロック情報取得 --*/
            if (!methodContext.RetrieveComp() ||
                !methodContext.RetrieveMasterLocks())
            {
                // RetrieveComp provides BuManageMode and the company settings used by the FC path.
                // RetrieveMasterLocks provides the list scanned just below.
                return result;
            }

            /*-- 未入力時のロックされていているかどうか判定 --*/
            bool isEmptyBuIdReferenceLock = methodContext.MasterLocks.Exists(target => (target.LockBuId > 0 && target.LockType == MasterLockType.RefLock));
            bool isEmptyBuIdCorrectLock = methodContext.MasterLocks.Exists(target => (target.LockBuId > 0 && target.LockType == MasterLockType.Correct));
            // The default None applies when department management is off or when no department
            // lock record exists.
            MasterLockType emptyBuLockType = MasterLockType.None;
            // When departments are not managed, department locks are ignored. Otherwise RefLock
            // takes precedence over Correct, because it is tested first.
            if (methodContext.Comp.BuManageMode == BuManageMode.NotManage)
            {
                emptyBuLockType = MasterLockType.None;
            }
            else if (isEmptyBuIdReferenceLock)
            {
                emptyBuLockType = MasterLockType.RefLock;
            }
            else if (isEmptyBuIdCorrectLock)
            {
                emptyBuLockType = MasterLockType.Correct;
            }

            /*-- 処理 --*/
            BusinessEntityResult<List<BEBeginningBalanceReport>> resultFindBeginningBalance = new BusinessEntityResult<List<BEBeginningBalanceReport>>();
            // The four foreign-currency types use the FC table and the FC aggregation. The yen
            // types use the daily-balance table.
            if (beCondition.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                beCondition.BeginningBalanceType == BeginningBalanceType.BuKmkFC ||
                beCondition.BeginningBalanceType == BeginningBalanceType.HojoFC ||
                beCondition.BeginningBalanceType == BeginningBalanceType.BuHojoFC)
            {
                // 期首残高(外貨)取得
                BusinessEntityResult<List<BEDateZanFCInfo>> businessResultBEDateZanFCInfoList = BCFactory.Instance.CreateBCDateZanFCInfo().Find(CreateDateZanFCInfoConditionGetBalanceList(beCondition));
                if (businessResultBEDateZanFCInfoList.Status == BusinessStatus.Error)
                {
                    // The inner code is shortened by the eight-character method-code prefix before
                    // it is stored on this context.
                    methodContext.SetConstraintError(businessResultBEDateZanFCInfoList.ErrorCode.Substring(8), businessResultBEDateZanFCInfoList.ErrorMessage);
                    result.InnerResult = businessResultBEDateZanFCInfoList;
                    return result;
                }

                // 外貨管理勘定科目・補助科目取得
                if (!methodContext.RetrieveFCManageKmkHojo())
                {
                    // RetrieveFCManageKmkHojo loads the list of foreign-currency-managed accounts
                    // and sub-accounts that CalcBeginningBalanceFCInfo filters by.
                    return result;
                }
                // 期首残高集計(外貨)
                resultFindBeginningBalance =
                    CalcBeginningBalanceFCInfo(
                        businessResultBEDateZanFCInfoList.Target,  // 残高情報
                        beCondition.BeginningBalanceType,          // 期首残高タイプ
                        methodContext.FCManageKmkHojoList,        // 外貨管理科目・補助科目リスト
                        methodContext.Comp,                       // 会社情報エンティティ
                        methodContext.Kmk,                        // 勘定科目
                        methodContext.Bu,                         // 部門
                        emptyBuLockType,                          // 未登録の部門のロック情報
                        beCondition.IsOmit0Yen);                  // 0円を対象外とするかどうか

                // A failure in the aggregation is copied onto this context with the same
                // eight-character trim.
                if (resultFindBeginningBalance.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultFindBeginningBalance.ErrorCode.Substring(8), resultFindBeginningBalance.ErrorMessage);
                    result.InnerResult = resultFindBeginningBalance;
                    return result;
                }
            }
            else
            {
                // 日次残高取得
                BusinessEntityResult<List<BEDateZan>> businessResultBEDateZanList = BCFactory.Instance.CreateBCDateZan().Find(CreateDateZanConditionGetBalanceList(beCondition));
                // The yen query comes from CreateDateZanConditionGetBalanceList, which fetches all
                // accounts when the condition has no account id.
                if (businessResultBEDateZanList.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResultBEDateZanList.ErrorCode.Substring(8), businessResultBEDateZanList.ErrorMessage);
                    result.InnerResult = businessResultBEDateZanList;
                    return result;
                }

                // 期首残高集計
                resultFindBeginningBalance = CalcBeginningBalance(businessResultBEDateZanList.Target, beCondition.BeginningBalanceType, methodContext.Kmk, methodContext.Bu, emptyBuLockType, beCondition.IsOmit0Yen);
                // CalcBeginningBalance already ran the total lines, so the list needs no further
                // work after this check.
                if (resultFindBeginningBalance.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultFindBeginningBalance.ErrorCode.Substring(8), resultFindBeginningBalance.ErrorMessage);
                    result.InnerResult = resultFindBeginningBalance;
                    return result;
                }
            }

            // The report rows and the single exclusive record from the context are returned
            // together.
            result.Target = resultFindBeginningBalance.Target;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        #region GetBalanceListの補助メソッド

        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <param name="forUpdate">更新目的か否かのフラグ</param>
        /// <returns>制約判定結果</returns>
        private BusinessEntityWithLockResult<List<BEBeginningBalanceReport>> CheckConstraintsGetBalanceList(BCBeginningBalanceMethodContext methodContext, bool forUpdate)
        {
            // The first pass runs only the argument and format checks, which throw on bad input.
            // Clearing the list and starting a second pass keeps the lock and lookup checks from
            // running on a condition that failed the first pass.
            BusinessEntityWithLockResult<List<BEBeginningBalanceReport>> result;
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

            // 引数チェック、単項目チェック
            constraints.Add(new ExceptionConstraintConditionNotNull());                     // 引数チェック
            constraints.Add(new ExceptionConstraintConditionSpec());                        // 単項目チェック
            constraints.Add(new ExceptionConstraintGetBalanceListCondition());              // 引数のクラスに設定された値チェック
            if ((result = methodContext.CheckConstraints<BusinessEntityWithLockResult<List<BEBeginningBalanceReport>>>(constraints)).Status == BusinessStatus.Error)
            {
                return result;
            }
            constraints.Clear();

            // Only forUpdate reads take the opening balance lock. KmkFC and BuKmkFC switch the
            // context's LockType to BeginningBalanceFC first, while the sub-account FC types keep
            // the context's existing LockType.
            if (forUpdate)
            {
                // The condition was validated in the first pass, so the cast is used without a
                // null check.
                BEBeginningBalanceCondition condition = methodContext.Condition as BEBeginningBalanceCondition;
                if (condition.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                    condition.BeginningBalanceType == BeginningBalanceType.BuKmkFC)
                {
                    methodContext.LockType = BeginningBalanceLockType.BeginningBalanceFC;
                }
                /*--- 同期処理(期首残高用ロック) ---*/
                constraints.Add(new ConstraintBeginLockBeginningBalance());
            }

            // The lookup checks go after the lock constraint in the second pass.
            constraints.Add(new ConstraintGetBalanceListRefTo());   // 存在チェック
            constraints.Add(new ConstraintGetBalanceListPL());      // 引数の勘定科目がP/L科目でないかどうかチェック
            constraints.Add(new ConstraintNotFCManageKmkHojo("取得"));      // 外貨管理科目補助科目かどうかのチェック
            return methodContext.CheckConstraints<BusinessEntityWithLockResult<List<BEBeginningBalanceReport>>>(constraints);
        }

        /// <summary>
        /// 日次残高取得の条件を作成
        /// </summary>
        /// <param name="beCondition">検索条件エンティティ</param>
        /// <returns>日次残高取得の条件</returns>
        private BEDateZanCondition CreateDateZanConditionGetBalanceList(BEBeginningBalanceCondition beCondition)
        {
            // The account filter is applied only when an id is given; otherwise the Kmk and BuKmk
            // lists fetch every account's rows. The department always matches exactly. For the
            // account types the sub-account is pinned to 0. For the sub-account types no
            // sub-account filter is set here, so the account-level row (HojoId 0) comes back along
            // with the sub-account rows.
            BEDateZanCondition dateZanCondition = new BEDateZanCondition();
            dateZanCondition.Date = IntDate.Empty;
            dateZanCondition.DateOperator = WhereQueryOperator.Equal;
            if (beCondition.KmkId > 0)
            {
                dateZanCondition.KmkId = beCondition.KmkId;
                dateZanCondition.KmkIdOperator = WhereQueryOperator.Equal;
            }
            dateZanCondition.BuId = beCondition.BuId;
            dateZanCondition.BuIdOperator = WhereQueryOperator.Equal;
            if (beCondition.BeginningBalanceType == BeginningBalanceType.Kmk || beCondition.BeginningBalanceType == BeginningBalanceType.BuKmk)
            {
                dateZanCondition.HojoId = 0;
                dateZanCondition.HojoIdOperator = WhereQueryOperator.Equal;
            }
            return dateZanCondition;
        }

        /// <summary>
        /// 期首残高を計算します。
        /// </summary>
        /// <param name="dateZanList">日次残高リスト</param>
        /// <param name="type">期首残高区分</param>
        /// <param name="beKmk">勘定科目情報</param>
        /// <param name="beBu">部門情報</param>
        /// <param name="emptyBuLockType">未登録コードの部門のロック情報</param>
        /// <param name="isOmit0Yen">0円を対象外とするかどうか</param>
        /// <returns>期首残高リスト</returns>
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CalcBeginningBalance(List<BEDateZan> dateZanList, BeginningBalanceType type, BEKmk beKmk, BEBu beBu, MasterLockType emptyBuLockType, bool isOmit0Yen)
        {
            // Chooses the account-level or sub-account-level builder by type. It then runs the
            // total-line calculation on the rows that the builder returned.
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = null;
            switch (type)
            {
                case BeginningBalanceType.Kmk:
                case BeginningBalanceType.BuKmk:
                    result = CreateBeginningBalanceKmk(dateZanList, beBu, emptyBuLockType, isOmit0Yen);
                    break;
                case BeginningBalanceType.Hojo:
                case BeginningBalanceType.BuHojo:
                    result = CreateBeginningBalanceHojo(dateZanList, beKmk, beBu, emptyBuLockType, isOmit0Yen);
                    break;
            }

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Total lines are worked out after all rows exist and after zero rows were dropped, so
            // the totals cover only the rows that are returned.
            BEBeginningBalanceReport.CalcTotalLine(result.Target, type);

            //科目ヘッダ行の科目情報を削除
            if (type == BeginningBalanceType.Kmk || type == BeginningBalanceType.BuKmk)
            {
                // CreateBeginningBalanceKmk set Kmk on header rows for its group test. The account
                // types remove it from every returned row after the totals are calculated.
                result.Target.ForEach(delegate(BEBeginningBalanceReport item) { item.Kmk = null; });
            }

            return result;
        }

        /// <summary>
        /// 科目別の期首残高を作成します
        /// </summary>
        /// <param name="dateZanList">日次残高リスト</param>
        /// <param name="beBu">部門エンティティ</param>
        /// <param name="emptyBuLockType">未登録コードの部門のロック情報</param>
        /// <param name="isOmit0Yen">0円を対象外とするかどうか</param>
        /// <returns>期首残高リスト</returns>
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CreateBeginningBalanceKmk(List<BEDateZan> dateZanList, BEBu beBu, MasterLockType emptyBuLockType, bool isOmit0Yen)
        {
            // Builds the account rows in the order of a trial balance layout. It loads the
            // company, then the accounts and attribute groups of the default attribute pattern.
            // Next come the pattern's trial balance header and its Width8 layout, and finally the
            // axis derived from all of these. Any failed load returns that error.
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = new BusinessEntityResult<List<BEBeginningBalanceReport>>();

            BusinessEntityResult<BEComp> bizResultBEComp = BCFactory.Instance.CreateBCComp().Get(false);
            if (bizResultBEComp.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEComp.ErrorCode, bizResultBEComp.ErrorMessage);
                return result;
            }

            /*--- 勘定科目取得 ---*/
            BusinessEntityResult<List<BEKmk>> bizResultBEKmkList = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition
                {
                    Pattern = bizResultBEComp.Target.DefaultKmkAttributePattern,
                    UseMode = true
                });
            if (bizResultBEKmkList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEKmkList.ErrorCode, bizResultBEKmkList.ErrorMessage);
                return result;
            }

            /*--- 勘定科目属性グループ取得 ---*/
            BusinessEntityResult<List<BEKmkAttributeGroup>> bizResultBEKmkAttributeGroupList = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(
                new BEKmkAttributeGroupCondition
                {
                    Pattern = bizResultBEComp.Target.DefaultKmkAttributePattern
                });
            if (bizResultBEKmkAttributeGroupList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEKmkAttributeGroupList.ErrorCode, bizResultBEKmkAttributeGroupList.ErrorMessage);
                return result;
            }

            /*--- 試算表ヘッダ取得 ---*/
            BusinessEntityResult<List<BETrialBalanceHeader>> bizResultBETrialBalanceHeaderList = BCFactory.Instance.CreateBCTrialBalancePattern().Find(
                new BETrialBalancePatternCondition
                {
                    DataPattern = bizResultBEComp.Target.DefaultKmkAttributePattern
                });
            if (bizResultBETrialBalanceHeaderList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBETrialBalanceHeaderList.ErrorCode, bizResultBETrialBalanceHeaderList.ErrorMessage);
                return result;
            }

            /*--- 試算表レイアウト取得 ---*/
            BusinessEntityResult<List<BETrialBalanceLayout>> bizResultBETrialBalanceLayoutList = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(
                new BETrialBalanceLayoutAndEditCondition
                {
                    TrialBalanceHeaderId = bizResultBETrialBalanceHeaderList.Target[0].Id,
                    PaperType = PaperType.Width8
                });
            if (bizResultBETrialBalanceLayoutList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBETrialBalanceLayoutList.ErrorCode, bizResultBETrialBalanceLayoutList.ErrorMessage);
                return result;
            }

            /*--- 試算表軸情報取得 ---*/
            BETrialBalanceAxisCondition bizResultBETrialBalanceAxisCondition = new BETrialBalanceAxisCondition
            {
                Header = bizResultBETrialBalanceHeaderList.Target[0],
                LayoutList = bizResultBETrialBalanceLayoutList.Target,
                KmkList = bizResultBEKmkList.Target,
                KmkAttributeGroupList = bizResultBEKmkAttributeGroupList.Target,
                Option = (AxisOptionFlags.PLData | AxisOptionFlags.Title | AxisOptionFlags.Item),
                Comp = bizResultBEComp.Target
            };

            // The axis combines header, layout, accounts and groups into the display sequence
            // walked below, with P/L data, titles and items requested by the option flags.
            BusinessEntityResult<List<BETrialBalanceAxis>> bizResultBETrialBalanceAxis = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(bizResultBETrialBalanceAxisCondition);
            if (bizResultBETrialBalanceAxis.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBETrialBalanceAxis.ErrorCode, bizResultBETrialBalanceAxis.ErrorMessage);
                return result;
            }

            List<BETrialBalanceAxis> targetList = bizResultBETrialBalanceAxis.Target;
            List<BEBeginningBalanceReport> beBeginningBalanceReportList = new List<BEBeginningBalanceReport>();
            List<BEBeginningBalanceReport> calculateLineList = new List<BEBeginningBalanceReport>();
            // ToDictionary throws on a duplicate KmkId. The query for Kmk and
            // BuKmk pins Date to Empty, BuId to one value and HojoId to 0, so
            // at most one row per account is expected.
            var dateZanDic = dateZanList.ToDictionary(d => d.KmkId);
            // Each axis entry becomes one report row. Account entries become header rows with
            // amounts, and calculation entries become calculation lines. Any other display type is
            // added as a row with all defaults.
            targetList.ForEach(delegate(BETrialBalanceAxis target)
            {
                BEBeginningBalanceReport outputItem = new BEBeginningBalanceReport();
                if (target.DisplayItemType == DisplayItemType.Kmk)
                {
                    outputItem.Type = DataType.KmkHeader;
                    outputItem.KmkId = target.Kmk.Id;
                    outputItem.KmkLockType = target.Kmk.KmkLockType;
                    // With a department given, its lock state is used; otherwise the state derived
                    // from the lock records in GetBalanceList is used.
                    if (beBu != null)
                    {
                        outputItem.BuLockType = beBu.BuLockType;
                    }
                    else
                    {
                        outputItem.BuLockType = emptyBuLockType;
                    }
                    outputItem.Kmk = target.Kmk;
                    // A reference-locked row has its amounts zeroed, whatever is stored.
                    if (outputItem.IsReferenceLock())
                    {
                        outputItem.DrMoney = 0;
                        outputItem.CrMoney = 0;
                    }
                    else
                    {
                        BEDateZan beDateZan = null;
                        // An account without a stored row keeps default amounts, so it shows as
                        // zero.
                        if (dateZanDic.TryGetValue(target.Kmk.Id, out beDateZan))
                        {
                            outputItem.DrMoney = beDateZan.DrMoney;
                            outputItem.CrMoney = beDateZan.CrMoney;
                        }
                    }
                    // The zero test runs after the lock step, so with isOmit0Yen a
                    // reference-locked account is dropped even when it has stored amounts.
                    if (isOmit0Yen && outputItem.DrMoney == 0 && outputItem.CrMoney == 0)
                    {
                        return;
                    }
                }
                else if (target.DisplayItemType == DisplayItemType.Calc)
                {
                    outputItem.Type = DataType.KmkCalculateLine;
                    outputItem.DrCrMode = target.DrCrMode;
                    outputItem.GroupTypeList = target.GroupTypeList;
                    outputItem.ItemName = target.ItemName;
                    // Calculation lines are also collected separately, so the omit step below can
                    // remove them.
                    calculateLineList.Add(outputItem);
                }
                beBeginningBalanceReportList.Add(outputItem);
            });

            // With isOmit0Yen, a calculation line is kept only when some surviving account header
            // belongs to one of its groups. For example, a line with groups [A] where every
            // group-A account was omitted is removed.
            if (isOmit0Yen)
            {
                calculateLineList.ForEach(delegate(BEBeginningBalanceReport calcReport)
                {
                    if (!beBeginningBalanceReportList.Exists(delegate(BEBeginningBalanceReport target)
                    {
                        if (target.Type == DataType.KmkHeader)
                        {
                            // This group test is why header rows still carry Kmk at this point.
                            return calcReport.GroupTypeList.Exists(delegate(long groupType) { return (target.Kmk.IsGroupType(groupType)); });
                        }
                        return false;
                    })) 
                    {
                        beBeginningBalanceReportList.Remove(calcReport);
                    }
                });
            }

            // The Offset and KmkOffset rows are appended only when at least one row survived, so
            // an empty list stays empty.
            if (beBeginningBalanceReportList.Count > 0)
            {
                BEBeginningBalanceReport calculateLineResult = new BEBeginningBalanceReport();
                calculateLineResult.Type = DataType.Offset;
                beBeginningBalanceReportList.Add(calculateLineResult);

                BEBeginningBalanceReport endLine = new BEBeginningBalanceReport();
                endLine.Type = DataType.KmkOffset;
                beBeginningBalanceReportList.Add(endLine);
            }

            result.Target = beBeginningBalanceReportList;
            return result;
        }

        /// <summary>
        /// 補助科目別の期首残高を作成します
        /// </summary>
        /// <param name="dateZanList">日次残高リスト</param>
        /// <param name="beKmk">勘定科目エンティティ</param>
        /// <param name="beBu">部門エンティティ</param>
        /// <param name="emptyBuLockType">未登録コードの部門のロック情報</param>
        /// <param name="isOmit0Yen">0円を対象外とするかどうか</param>
        /// <returns>期首残高リスト</returns>
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CreateBeginningBalanceHojo(List<BEDateZan> dateZanList, BEKmk beKmk, BEBu beBu, MasterLockType emptyBuLockType, bool isOmit0Yen)
        {
            // Builds one row per sub-account of the account, in code order, and then the subtotal,
            // account-level and total rows.
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = new BusinessEntityResult<List<BEBeginningBalanceReport>>();

            // A failure to read the sub-accounts returns that error with no rows.
            BusinessEntityResult<List<BEHojoSimple>> bizResultBEHojoSimpleList = BCFactory.Instance.CreateBCHojo().FindSimple(
                new BEHojoCondition()
                {
                    KmkId = beKmk.Id,
                    OrderBy = BEHojoCondition.OrderByType.Code
                });
            if (bizResultBEHojoSimpleList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEHojoSimpleList.ErrorCode, bizResultBEHojoSimpleList.ErrorMessage);
                return result;
            }

            List<BEBeginningBalanceReport> beBeginningBalanceReportList = new List<BEBeginningBalanceReport>();
            bizResultBEHojoSimpleList.Target.ForEach(delegate(BEHojoSimple beHojo)
            {
                BEBeginningBalanceReport report = new BEBeginningBalanceReport();
                report.Type = DataType.KmkHeader;
                report.KmkId = beHojo.KmkId;
                report.HojoId = beHojo.Id;
                report.KmkLockType = beHojo.KmkLockType;
                if (beBu != null)
                {
                    report.BuLockType = beBu.BuLockType;
                }
                else
                {
                    report.BuLockType = emptyBuLockType;
                }
                // The match is by HojoId only. The query already fixed the account, department and
                // date, so at most one row per sub-account is expected.
                BEDateZan beDateZan = dateZanList.Find(delegate(BEDateZan dateZan) { return dateZan.HojoId == report.HojoId; });
                // Unlike the account builder, this zero test reads the stored row before the lock
                // step. With isOmit0Yen, a reference-locked sub-account with stored amounts is
                // kept, but it shows zeros.
                if (isOmit0Yen && (beDateZan == null || (beDateZan.DrMoney == 0 && beDateZan.CrMoney == 0)))
                {
                    return;
                }
                if (report.IsReferenceLock())
                {
                    report.DrMoney = 0;
                    report.CrMoney = 0;
                }
                else
                {
                    if (beDateZan != null)
                    {
                        report.DrMoney = beDateZan.DrMoney;
                        report.CrMoney = beDateZan.CrMoney;
                    }
                }
                beBeginningBalanceReportList.Add(report);
            });

            // The row with HojoId 0 holds the balance booked on the account itself, without a
            // sub-account.
            BEDateZan dateZanBlank = dateZanList.Find(delegate(BEDateZan target) { return target.HojoId == 0; });
            // The three trailer rows are added unless isOmit0Yen is set and nothing remains. For
            // example, with isOmit0Yen, no sub-account rows kept and an account-level row of Dr 0
            // and Cr 300, the trailer is still added.
            if (!isOmit0Yen || beBeginningBalanceReportList.Count > 0 || (dateZanBlank != null && (dateZanBlank.DrMoney != 0 || dateZanBlank.CrMoney != 0)))
            {
                //小計
                BEBeginningBalanceReport offset = new BEBeginningBalanceReport();
                offset.Type = DataType.Offset;
                offset.KmkId = beKmk.Id;
                beBeginningBalanceReportList.Add(offset);

                //未登録(科目直下)
                BEBeginningBalanceReport noRegister = new BEBeginningBalanceReport();
                noRegister.Type = DataType.BlankHojoData;
                noRegister.KmkId = beKmk.Id;
                noRegister.KmkLockType = beKmk.KmkLockType;
                // The account-level row takes the department's lock state only when a department
                // was given. The emptyBuLockType fallback used for sub-account rows is not applied
                // here.
                if (beBu != null)
                {
                    noRegister.BuLockType = beBu.BuLockType;
                }
                // Without an account-level row, the BlankHojoData row keeps default amounts.
                if (dateZanBlank != null)
                {
                    if (noRegister.IsReferenceLock())
                    {
                        noRegister.DrMoney = 0;
                        noRegister.CrMoney = 0;
                    }
                    else
                    {
                        noRegister.DrMoney = dateZanBlank.DrMoney;
                        noRegister.CrMoney = dateZanBlank.CrMoney;
                    }
                }
                // The order of subtotal, account-level row and account total here is the same
                // order the FC builder below uses.
                beBeginningBalanceReportList.Add(noRegister);

                //科目計
                BEBeginningBalanceReport offsetKmk = new BEBeginningBalanceReport();
                offsetKmk.Type = DataType.KmkOffset;
                offsetKmk.KmkId = beKmk.Id;
                beBeginningBalanceReportList.Add(offsetKmk);
            }

            result.Target = beBeginningBalanceReportList;
            return result;
        }
        #endregion

        #region 期首残高(外貨)の集計

        /// <summary>
        /// Like the yen condition, with an exact currency match added. The sub-account is pinned to
        /// 0 only for KmkFC and BuKmkFC.
        /// </summary>
        private BEDateZanFCInfoCondition CreateDateZanFCInfoConditionGetBalanceList(BEBeginningBalanceCondition beCondition)
        {
            BEDateZanFCInfoCondition dateZanFCInfoCondition = new BEDateZanFCInfoCondition();
            dateZanFCInfoCondition.Date = IntDate.Empty;
            dateZanFCInfoCondition.DateOperator = WhereQueryOperator.Equal;
            if (beCondition.KmkId > 0)
            {
                dateZanFCInfoCondition.KmkId = beCondition.KmkId;
                dateZanFCInfoCondition.KmkIdOperator = WhereQueryOperator.Equal;
            }
            dateZanFCInfoCondition.BuId = beCondition.BuId;
            dateZanFCInfoCondition.BuIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.ForeignCurrencyId = beCondition.ForeignCurrencyId;
            dateZanFCInfoCondition.ForeignCurrencyIdOperator = WhereQueryOperator.Equal;
            if (beCondition.BeginningBalanceType == BeginningBalanceType.KmkFC || beCondition.BeginningBalanceType == BeginningBalanceType.BuKmkFC)
            {
                dateZanFCInfoCondition.HojoId = 0;
                dateZanFCInfoCondition.HojoIdOperator = WhereQueryOperator.Equal;
            }
            return dateZanFCInfoCondition;
        }

        /// <summary>
        /// Resolves the department lock state once and passes it to the chosen builder. Only the
        /// sub-account FC types run CalcTotalLine here.
        /// </summary>
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CalcBeginningBalanceFCInfo(
            IEnumerable<BEDateZanFCInfo> dateZanList,            BeginningBalanceType type,
            IEnumerable<BEFCManageKmkHojo> fcManageKmkHojoList,  BEComp beComp,
            BEKmk beKmk,                                         BEBu beBu,
            MasterLockType emptyBuLockType,                      bool isOmit0Yen)
        {
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = null;

            // 部門取得
            MasterLockType buLockType = (beBu != null ? beBu.BuLockType : emptyBuLockType);
            // 期首残高(外貨)集計メソッド呼び出し
            switch (type)
            {
                // 残高区分が「勘定科目別（外貨管理科目外を除く）」
                case BeginningBalanceType.KmkFC:
                // KmkFC and BuKmkFC produce plain account rows with no trailer rows added.
                case BeginningBalanceType.BuKmkFC:
                    result = CalcBeginningBalanceForeignCurrency(dateZanList, fcManageKmkHojoList, beComp, buLockType, isOmit0Yen);
                    break;
                // 残高区分が「補助科目別（外貨管理科目外を除く）」
                case BeginningBalanceType.HojoFC:
                case BeginningBalanceType.BuHojoFC:
                    result = CalcBeginningBalanceHojoForeignCurrency(dateZanList, fcManageKmkHojoList, beKmk, buLockType, isOmit0Yen);
					// Totals are calculated right after the sub-account rows and the trailer rows
					// are built.
					BEBeginningBalanceReport.CalcTotalLine(result.Target, type);
					break;
                default:
                    // Any yen type reaching this method throws an argument exception instead of
                    // returning an error result.
                    throw AccExceptionFactory.CreateArgumentException("type");
            }

            // Whether or not the status is Error, the same result object is returned.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return result;
        }

        // 期首残高(外貨)集計メソッド
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CalcBeginningBalanceForeignCurrency(
            IEnumerable<BEDateZanFCInfo> dateZanList,           IEnumerable<BEFCManageKmkHojo> fcManageKmkHojoList,
            BEComp beComp,                                      MasterLockType buLockType,
            bool isOmit0Yen)
        {
            // Loads in-use accounts of the company's default pattern in code order, keeps those in
            // the FcManage group, and then narrows them by the managed account/sub-account list.
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = new BusinessEntityResult<List<BEBeginningBalanceReport>>();

            // 勘定科目取得条件作成
            BusinessEntityResult<List<BEKmk>> bizResultBEKmkList  = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition()
                {
                    Pattern = beComp.DefaultKmkAttributePattern,
                    UseMode = true,
                    OrderBy = BEKmkCondition.OrderByType.Code
                });
            if (bizResultBEKmkList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEKmkList.ErrorCode, bizResultBEKmkList.ErrorMessage);
                result.InnerResult = bizResultBEKmkList;
                return result;
            }

            //  外貨管理の勘定科目と外貨管理科目外の補助科目でない勘定科目を外す
            var resultFilterdBEKmkList = bizResultBEKmkList.Target.FindAll(kmk => kmk.IsGroupType(KmkAttributeGroupType.FcManage));

            // IDのみのSetを作る
            var resultFilterdKmkIdSet = new HashSet<int>(fcManageKmkHojoList.Select(fcManageKmkHojo => fcManageKmkHojo.KmkId));
            // 補助科目が存在する勘定科目IDのみのSetを作る
            var resultFilterdKmkHasHojoIdSet = new HashSet<int>(fcManageKmkHojoList.Where(fcManageKmkHojo => fcManageKmkHojo.HojoId != 0).Select(fcManageKmkHojo => fcManageKmkHojo.KmkId));

            // KmkIDで比較して、両方あたったらのみ残す。
            resultFilterdBEKmkList = resultFilterdBEKmkList.FindAll(kmk => 
                {
                    // An account without sub-accounts is kept when any managed entry names it. An
                    // account with sub-accounts is kept only when a managed entry names one of its
                    // sub-accounts. For example, account 5 with HojoCount 2 and only the entry (5,
                    // 0) is dropped.
                    if (kmk.HojoCount <= 0)
                        return resultFilterdKmkIdSet.Contains(kmk.Id);
                    else
                        return resultFilterdKmkHasHojoIdSet.Contains(kmk.Id);
                });

            // 作成処理呼び出し
            result.Target = CreateBeginningBalanceReportForeignCurrency(resultFilterdBEKmkList, dateZanList, buLockType,isOmit0Yen);
            // Only a failure to load the accounts is reported as an error; the builder's output is
            // placed on the result.
            return result;
        }

        //期首残高(外貨)作成メソッド
        private List<BEBeginningBalanceReport> CreateBeginningBalanceReportForeignCurrency(
            IEnumerable<BEKmk> kmkList,                 IEnumerable<BEDateZanFCInfo> dateZanList,
            MasterLockType buLockType,                  bool isOmit0Yen)
        {
            // Builds one header row per account in the filtered list, in the order received, so
            // the code order from the account query is kept.
            List<BEBeginningBalanceReport> beBeginningBalanceReportList = new List<BEBeginningBalanceReport>();

            // Keyed by KmkId. For KmkFC and BuKmkFC the query pins HojoId to 0,
            // as well as the department and currency, so at most one row per account should come
            // back. A duplicate would throw.
            var dateZanDic = dateZanList.ToDictionary(dateZan => dateZan.KmkId);
            // 勘定科目リストの個数分処理
            foreach (BEKmk beKmk in kmkList)
            {
                BEBeginningBalanceReport report = new BEBeginningBalanceReport();
                report.Type = DataType.KmkHeader;
                report.KmkId = beKmk.Id;
                report.KmkLockType = beKmk.KmkLockType;
                // Every row gets the same department lock state that CalcBeginningBalanceFCInfo
                // resolved.
                report.BuLockType = buLockType;

                // 参照ロックの場合はクリア
                if (report.IsReferenceLock())
                {
                    // All four amounts are zeroed for a reference-locked account.
                    report.DrMoney = 0;
                    report.CrMoney = 0;
                    report.DrFCMoney = 0;
                    report.CrFCMoney = 0;
                }
                else
                {
                    BEDateZanFCInfo fCInfo = null;
                    // 日次残高リストと勘定科目リストをセレクトして、期首残高エンティティを作成しリストに追加
                    if (dateZanDic.TryGetValue(beKmk.Id, out fCInfo))
                    {
                        report.DrMoney = fCInfo.DrMoney;
                        report.CrMoney = fCInfo.CrMoney;
                        report.DrFCMoney = fCInfo.DrFCMoney;
                        report.CrFCMoney = fCInfo.CrFCMoney;
                    }
                }
                // A row is kept unless isOmit0Yen is set and all four amounts are zero. The test
                // comes after the lock step, so locked accounts are dropped under isOmit0Yen.
                if (!isOmit0Yen || !(report.DrMoney == 0) || !(report.CrMoney == 0) || !(report.DrFCMoney == 0) || !(report.CrFCMoney == 0)) {
                    beBeginningBalanceReportList.Add(report);
                }
            }
            return beBeginningBalanceReportList;
        }

        // 期首残高(外貨補助)集計メソッド
        private BusinessEntityResult<List<BEBeginningBalanceReport>> CalcBeginningBalanceHojoForeignCurrency(
            IEnumerable<BEDateZanFCInfo> dateZanList, IEnumerable<BEFCManageKmkHojo> fcManageKmkHojoList,
            BEKmk beKmk,                              MasterLockType buLockType,
            bool isOmit0Yen)
        {
            BusinessEntityResult<List<BEBeginningBalanceReport>> result = new BusinessEntityResult<List<BEBeginningBalanceReport>>();

            // 補助科目取得条件作成
            BusinessEntityResult<List<BEHojoSimple>> bizResultBEHojoSimpleList = BCFactory.Instance.CreateBCHojo().FindSimple(
                new BEHojoCondition()
                {
                    KmkId = beKmk.Id,
                    OrderBy = BEHojoCondition.OrderByType.Code
                });
            // A failed sub-account read returns the error with the inner result attached and no
            // rows.
            if (bizResultBEHojoSimpleList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bizResultBEHojoSimpleList.ErrorCode, bizResultBEHojoSimpleList.ErrorMessage);
                result.InnerResult = bizResultBEHojoSimpleList;
                return result;
            }

            // HojoIDのみのSetを作る
            var hojoIdSet = new HashSet<int>(fcManageKmkHojoList.Select(fcManageKmkHojo => fcManageKmkHojo.HojoId));
            // 外貨管理科目の補助科目のみ残す
            var resultFilterdBEHojoSimpleList = bizResultBEHojoSimpleList.Target.FindAll(hojo => hojoIdSet.Contains(hojo.Id));

            // 作成処理呼び出し
            List<BEBeginningBalanceReport> beBeginningBalanceReportList = CreateBeginningBalanceHojoForeignCurrencyNormal(resultFilterdBEHojoSimpleList, dateZanList, buLockType, isOmit0Yen);

            // 補助科目id=0の残高情報
            BEDateZanFCInfo dateZanBlank = dateZanList.FirstOrDefault(dateZan => dateZan.HojoId == 0);
            // 条件付きでリストに追加
            if (!isOmit0Yen || beBeginningBalanceReportList.Count > 0 || (dateZanBlank != null && (dateZanBlank.DrMoney != 0 || dateZanBlank.CrMoney != 0 || dateZanBlank.CrFCMoney != 0 || dateZanBlank.DrFCMoney != 0)))
            {
                // 小計
                beBeginningBalanceReportList.Add(CreateBeginningBalanceHojoForeignCurrencyTotal(beKmk));
                // 科目補助科目返却
                beBeginningBalanceReportList.Add(CreateBeginningBalanceHojoForeignCurrencyKmkTotal(dateZanBlank, beKmk, buLockType));
                // 補助差額
                beBeginningBalanceReportList.Add(CreateBeginningBalanceHojoForeignCurrencyDifference(beKmk));
            }
            // The result holds the sub-account rows followed, when added, by subtotal,
            // account-level row and difference row, in that order.
            result.Target = beBeginningBalanceReportList;
            return result;
        }

        // 期首残高(外貨補助)作成(通常)メソッド
        private List<BEBeginningBalanceReport> CreateBeginningBalanceHojoForeignCurrencyNormal(
            IEnumerable<BEHojoSimple> hojoList,         IEnumerable<BEDateZanFCInfo> dateZanList,
            MasterLockType buLockType,                  bool isOmit0Yen)
        {
            List<BEBeginningBalanceReport> beBeginningBalanceReportList = new List<BEBeginningBalanceReport>();

            // Keyed by HojoId. A repeated HojoId makes ToDictionary throw. The query here has the
            // account, department, currency and date pinned, so at most one row per sub-account
            // should come back.
            var dateZanDic = dateZanList.ToDictionary(dateZan => dateZan.HojoId);

            // 補助科目リストの個数分処理
            foreach (BEHojoSimple beHojo in hojoList)
            {
                // 期首残高エンティティ作成
                BEBeginningBalanceReport report = new BEBeginningBalanceReport();
                report.Type = DataType.KmkHeader;
                report.KmkId = beHojo.KmkId;
                report.HojoId = beHojo.Id;
                report.KmkLockType = beHojo.KmkLockType;
                report.BuLockType = buLockType;

                BEDateZanFCInfo dateZanFCInfo = null;
                if (dateZanDic.ContainsKey(beHojo.Id))
                {
                    dateZanFCInfo = dateZanDic[beHojo.Id];
                }

                // フィルタして画面に反映するかどうかの判定フラグに0円を入れている場合
                if (isOmit0Yen && (dateZanFCInfo == null || (dateZanFCInfo.DrMoney == 0 && dateZanFCInfo.CrMoney == 0 && dateZanFCInfo.DrFCMoney == 0 && dateZanFCInfo.CrFCMoney == 0)))
                {
                    continue;
                }
                // 参照ロックの場合はクリア
                if (report.IsReferenceLock())
                {
                    report.DrMoney = 0;
                    report.CrMoney = 0;
                    report.DrFCMoney = 0;
                    report.CrFCMoney = 0;
                }
                else if (dateZanFCInfo != null)
                {
                    report.DrMoney = dateZanFCInfo.DrMoney;
                    report.CrMoney = dateZanFCInfo.CrMoney;
                    report.DrFCMoney = dateZanFCInfo.DrFCMoney;
                    report.CrFCMoney = dateZanFCInfo.CrFCMoney;
                }

                // リストに格納
                beBeginningBalanceReportList.Add(report);
            }
            return beBeginningBalanceReportList;
        }

        // 小計作成
        private BEBeginningBalanceReport CreateBeginningBalanceHojoForeignCurrencyTotal(BEKmk beKmk)
        {
            // The subtotal row carries only its type and account id; its amounts are left to the
            // total-line calculation.
            BEBeginningBalanceReport report = new BEBeginningBalanceReport();
            report.Type = DataType.Offset;
            report.KmkId = beKmk.Id;

            return report;
        }

        // 科目(補助なし)作成
        private BEBeginningBalanceReport CreateBeginningBalanceHojoForeignCurrencyKmkTotal(BEDateZanFCInfo dateZan, BEKmk beKmk, MasterLockType buLockType)
        {
            // エンティティ作成、セット
            BEBeginningBalanceReport report = new BEBeginningBalanceReport();
            // The account-level row uses the account's own lock state and the resolved department
            // lock state.
            report.Type = DataType.BlankHojoData;
            report.KmkId = beKmk.Id;
            report.KmkLockType = beKmk.KmkLockType;
            report.BuLockType = buLockType;

            // With no HojoId 0 row, the amounts stay at their defaults.
            if (dateZan != null)
            {
                if (report.IsReferenceLock())
                {
                    report.DrMoney = 0;
                    report.CrMoney = 0;
                    report.DrFCMoney = 0;
                    report.CrFCMoney = 0;
                }
                else
                {
                    report.DrMoney = dateZan.DrMoney;
                    report.CrMoney = dateZan.CrMoney;
                    report.DrFCMoney = dateZan.DrFCMoney;
                    report.CrFCMoney = dateZan.CrFCMoney;
                }
            }
            return report;
        }

        // 補助差額作成
        private BEBeginningBalanceReport CreateBeginningBalanceHojoForeignCurrencyDifference(BEKmk beKmk)
        {
            // The difference row, typed KmkOffset, has only the account id; like the subtotal, it
            // gets amounts from CalcTotalLine.
            BEBeginningBalanceReport report = new BEBeginningBalanceReport();
            report.Type = DataType.KmkOffset;
            report.KmkId = beKmk.Id;

            return report;
        }
        #endregion
        #endregion

        #region 科目補助科目取得
        /// <summary>
        /// 科目・補助科目の取得
        /// </summary>
        /// <param name="buId">int:部門ID</param>
        /// <returns>List：科目補助科目のリスト</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Supported)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = ErrCode + "304" + ExpErrCode)]
        public BusinessEntityResult<List<BEBeginningBalanceKmkZan>> GetKmkHojoList(int buId, int foreignCurrencyId, bool fcManage)
        {
            /*--- 処理 ---*/
            // 科目の取得、取得できなかったらメソッドを抜ける
            BusinessEntityResult<List<BEBeginningBalanceKmkZan>> result = new BusinessEntityResult<List<BEBeginningBalanceKmkZan>>();
            // Returns per-account totals for accounts that have sub-accounts and are in the
            // FcManage group. Each total holds the account-level amount and the sum of its
            // sub-accounts. The fcManage flag selects the FC table or the yen table.
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.MethodCode = MethodCode_GetKmkHojoList;

            BusinessEntityResult<List<BEKmk>> resultKmk = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                                                                                                {
                                                                                                    ExistHojo = true,
                                                                                                    ExistHojoOperator = WhereQueryOperator.Equal
                                                                                                });
            if (resultKmk.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultKmk.ErrorCode.Substring(8), resultKmk.ErrorMessage);
                result.InnerResult = resultKmk;
                return result;
            }

            // The FcManage group filter applies to both branches, so the yen totals are also
            // limited to these accounts.
            List<BEKmk> beKmkList = resultKmk.Target.FindAll(item => item.IsGroupType(KmkAttributeGroupType.FcManage));
            // 部門の取得
            if (buId > 0)
            {
                // The return value of RetrieveBu is not used; the status check on the next line
                // reads the result, where the context records a failure.
                methodContext.RetrieveBu(buId);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            /*-- 表示処理 --*/
            if(fcManage)
            {
                // 期首残高（外貨）を取得
                BusinessEntityResult<List<BEDateZanFCInfo>> resultDateZanFCInfoList = BCFactory.Instance.CreateBCDateZanFCInfo().Find(new BEDateZanFCInfoCondition()
                                                                                                                                 {
                                                                                                                                     BuId = buId,
                                                                                                                                     ForeignCurrencyId = foreignCurrencyId,
                                                                                                                                     Date = IntDate.Empty
                                                                                                                                 });
                // The FC query filters on department, currency and empty date only; the managed
                // list loaded next narrows the accounts.
                if (resultDateZanFCInfoList.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultDateZanFCInfoList.ErrorCode.Substring(8), resultDateZanFCInfoList.ErrorMessage);
                    result.InnerResult = resultDateZanFCInfoList;
                    return result;
                }

                // 外貨管理勘定科目・補助科目取得
                if (!methodContext.RetrieveFCManageKmkHojo())
                {
                    // Without the managed list the method stops; the context has already recorded
                    // why.
                    return result;
                }
                // 取得した期首残高(外貨)から科目別残高を算出
                result.Target = CalcKmkZanFCInfo(resultDateZanFCInfoList.Target, methodContext.FCManageKmkHojoList, beKmkList, methodContext.Bu);
            }
            else
            {
                // 期首残高を取得
                BusinessEntityResult<List<BEDateZan>> resultDateZanList = BCFactory.Instance.CreateBCDateZan().Find(new BEDateZanCondition()
                                                                                                                    {
                                                                                                                        BuId = buId,
                                                                                                                        Date = IntDate.Empty
                                                                                                                    });
                // The yen query filters on department and empty date; each account's rows are
                // picked out of this list in CalcKmkZan.
                if (resultDateZanList.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(resultDateZanList.ErrorCode.Substring(8), resultDateZanList.ErrorMessage);
                    result.InnerResult = resultDateZanList;
                    return result;
                }

                // 取得した期首残高から科目別残高を算出
                result.Target = CalcKmkZan(resultDateZanList.Target, beKmkList, methodContext.Bu);
            }

            // When buId is zero, methodContext.Bu was never set, so the totals carry no department
            // lock state.
            return result;
        }

        /// <summary>
        /// 科目別残高を算出する
        /// </summary>
        /// <param name="dateZanList">日次残高リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>算出した科目別残高リスト</returns>
        private List<BEBeginningBalanceKmkZan> CalcKmkZan(List<BEDateZan> dateZanList, List<BEKmk> kmkList, BEBu beBu)
        {
            /*-- 科目数分ループ --*/
            return kmkList.ConvertAll<BEBeginningBalanceKmkZan>(delegate(BEKmk beKmk)
            {
                //値の返却クラス作成
                BEBeginningBalanceKmkZan beKmkZan = new BEBeginningBalanceKmkZan();
                // Each account gets its own total object. Reference-locked accounts or departments
                // are returned with no amounts at all.
                beKmkZan.KmkId = beKmk.Id;
                beKmkZan.KmkLockType = beKmk.KmkLockType;
                if (beBu != null)
                {
                    beKmkZan.BuLockType = beBu.BuLockType;
                }
                // Only reference locks suppress amounts; a correction lock still shows the totals.
                if (beKmkZan.KmkLockType == MasterLockType.RefLock || beKmkZan.BuLockType == MasterLockType.RefLock)
                {
                    return beKmkZan;
                }

                /*-- 日次残高数分ループ --*/
                dateZanList.ForEach(delegate(BEDateZan dateZan)
                {
                    // 期首残高科目コードの一致判定
                    if (dateZan.KmkId == beKmkZan.KmkId)
                    {
                        // 補助無し残高の場合
                        if (dateZan.HojoId == 0)
                        {
                            // 貸借区分の判定
                            if (beKmk.DrCrMode == DrCrMode.Dr)
                            {
                                // 借方残高
                                beKmkZan.KmkMoney = dateZan.DrMoney;
                            }
                            else if (beKmk.DrCrMode == DrCrMode.Cr)
                            {
                                // 貸方残高
                                beKmkZan.KmkMoney = dateZan.CrMoney;
                            }
                        }
                        else
                        {
                            // 貸借区分の判定
                            if (beKmk.DrCrMode == DrCrMode.Dr)
                            {
                                // 借方残高加算
                                beKmkZan.HojoTotalMoney += dateZan.DrMoney;
                            }
                            else if (beKmk.DrCrMode == DrCrMode.Cr)
                            {
                                // 貸方残高加算
                                beKmkZan.HojoTotalMoney += dateZan.CrMoney;
                            }
                        }
                    }
                });
                // An account with no rows at all is returned with default amounts.
                return beKmkZan;
            });
        }

        /// <summary>
        /// 科目別残高(外貨)を算出する
        /// </summary>
        /// <param name="dateZanList">日次残高情報リスト</param>
        /// <param name="fcManageKmkHojoList">外貨管理科目・補助科目リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>科目別残高</returns>
        private List<BEBeginningBalanceKmkZan> CalcKmkZanFCInfo(IEnumerable<BEDateZanFCInfo> dateZanList, IEnumerable<BEFCManageKmkHojo> fcManageKmkHojoList, List<BEKmk> kmkList, BEBu beBu)
        {
            // A lookup groups the rows by account and allows duplicates, unlike the dictionaries
            // used in the report builders.
            var dateZanLookup = dateZanList.ToLookup(dateZan => dateZan.KmkId);
            // Only accounts with at least one managed sub-account entry appear in the output; the
            // account list is filtered to that set.
            var fcManageKmkIdSet = new HashSet<int>(fcManageKmkHojoList.Where(fcManageKmkHojo => fcManageKmkHojo.HojoId != 0).Select(fcManageKmkHojo => fcManageKmkHojo.KmkId));
            // Rows for sub-accounts missing from this set are skipped and do not count toward the
            // sub-account totals.
            var fcManageHojoIdSet = new HashSet<int>(fcManageKmkHojoList.Select(fcManageKmkHojo => fcManageKmkHojo.HojoId));

            return
                kmkList.FindAll(kmk => fcManageKmkIdSet.Contains(kmk.Id)) // 表示する科目で検索
                    .ConvertAll<BEBeginningBalanceKmkZan>(
                    delegate
                    (BEKmk beKmk)
                    {
                        // 戻り値用の期首残高科目エンティティ作成
                        BEBeginningBalanceKmkZan beKmkZan = new BEBeginningBalanceKmkZan();
                        beKmkZan.KmkId = beKmk.Id;
                        beKmkZan.KmkLockType = beKmk.KmkLockType;
                        if (beBu != null)
                        {
                            beKmkZan.BuLockType = beBu.BuLockType;
                        }

                        //参照ロック状態の場合は取得しない
                        if (beKmkZan.KmkLockType == MasterLockType.RefLock || beKmkZan.BuLockType == MasterLockType.RefLock)
                        {
                            return beKmkZan;
                        }

                        // An account with no FC rows is returned with default amounts.
                        if (!dateZanLookup.Contains(beKmk.Id))
                            return beKmkZan;
                        foreach (BEDateZanFCInfo beDateZanFCInfo in dateZanLookup[beKmk.Id])
                        {
                            // 補助科目ID=0の場合は科目の残高を取得
                            if (beDateZanFCInfo.HojoId == 0)
                            {
                                // 貸借区分の判定
                                if (beKmk.DrCrMode == DrCrMode.Dr)
                                {
                                    // 借方残高
                                    beKmkZan.KmkMoney = beDateZanFCInfo.DrMoney;
                                    // Both the yen and FC amounts of the account-level row are
                                    // taken from the account's own side.
                                    beKmkZan.KmkFCMoney = beDateZanFCInfo.DrFCMoney;
                                }
                                else if (beKmk.DrCrMode == DrCrMode.Cr)
                                {
                                    // 貸方残高
                                    beKmkZan.KmkMoney = beDateZanFCInfo.CrMoney;
                                    beKmkZan.KmkFCMoney = beDateZanFCInfo.CrFCMoney;
                                }
                            }
                            else if (fcManageHojoIdSet.Contains(beDateZanFCInfo.HojoId))// 補助科目ID!=0の場合は補助科目の残高
                            {
                                // 貸借区分の判定
                                if (beKmk.DrCrMode == DrCrMode.Dr)
                                {
                                    // 借方残高
                                    beKmkZan.HojoTotalMoney += beDateZanFCInfo.DrMoney;
                                    // The sub-account yen and FC amounts add up separately, on the
                                    // account's own side.
                                    beKmkZan.HojoTotalFCMoney += beDateZanFCInfo.DrFCMoney;
                                }
                                else if (beKmk.DrCrMode == DrCrMode.Cr)
                                {
                                    // 貸方残高
                                    beKmkZan.HojoTotalMoney += beDateZanFCInfo.CrMoney;
                                    beKmkZan.HojoTotalFCMoney += beDateZanFCInfo.CrFCMoney;
                                }
                            }
                        }
                        return beKmkZan;
                    }
                    );
        }

       
        #endregion

        #region 残高一括初期化
        /// <summary>
        /// 残高一括初期化
        /// </summary>
        /// <param name="type">期首残高区分</param>
        /// <param name="buId">部門ID</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = ErrCode + "701" + ExpErrCode)]
        AccBusinessResult IBCBeginningBalanceInternal.BatchErase_Internal(BeginningBalanceType type, int buId)
        {
            // Erases opening balances of one type, optionally for one department, from the yen
            // table. When foreign-currency management is off, it also erases the matching
            // foreign-currency rows.
            AccBusinessResult result = new AccBusinessResult();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.MethodCode = MethodCode_BatchErase_Internal;

            /*--- 制約チェック ---*/
            methodContext.LockType = BeginningBalanceLockType.DateZan;
            // KmkFC and BuKmkFC throw here. The other foreign-currency types pass this check.
            methodContext.Constraints.Add(new ExceptionConstraintBatchEraseNotFC(type));
            /*--- 同期処理 ---*/
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            // The sync lock is taken before CheckConstraints runs, while the lock constraint has
            // only been added to the list.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("DateZan");

            /*--- 制約チェック ---*/
            if ((result = (AccBusinessResult)methodContext.CheckConstraints()).Status == BusinessStatus.Error)
            {
                // On a constraint failure, the user holding the exclusive lock is passed back with
                // the error.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            /*--- 一括消去 ---*/
            BEDateZanCondition condition = CreateBatchEraseCondition(type, buId);
            // The yen rows are erased first; a failure here returns before the FC rows are
            // touched.
            BusinessResult innerResult = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(condition, false);
            if (innerResult.Status == BusinessStatus.Error)
            {
                // Only three characters are kept after the eight-character prefix, so
                // "BCBBA020900" would give "900".
                methodContext.SetConstraintError(innerResult.ErrorCode.Substring(8, 3), innerResult.ErrorMessage);
                result.InnerResult = innerResult;
                return result;
            }

            /*-- 外貨用日次残高を消去 --*/
            if (!methodContext.RetrieveFCManageState())
            {
                return result;
            }
            
            // When foreign-currency management is on, the FC rows are left as they are. When it is
            // off, they are erased to match the yen erase.
            if (!methodContext.FCManageState)
            {
                switch (type)
                {
                    case BeginningBalanceType.Kmk:
                    case BeginningBalanceType.BuKmk:
                    case BeginningBalanceType.Hojo:
                    case BeginningBalanceType.BuHojo:
                        {
                            // The FC condition repeats the yen erase condition for the same type
                            // and matches every non-zero currency.
                            BEDateZanFCInfoCondition dateZanFCinfoCondition = new BEDateZanFCInfoCondition();
                            dateZanFCinfoCondition.Date = IntDate.Empty;
                            // HojoId 0 means the account rows for the account types and, with
                            // NotEqual, the sub-account rows for the sub-account types.
                            dateZanFCinfoCondition.HojoId = 0;
                            if (type == BeginningBalanceType.Hojo || type == BeginningBalanceType.BuHojo)
                            {
                                dateZanFCinfoCondition.HojoIdOperator = WhereQueryOperator.NotEqual;
                            }
                            if (type == BeginningBalanceType.Kmk || type == BeginningBalanceType.Hojo)
                            {
                                // The types without a department erase only rows with BuId 0.
                                dateZanFCinfoCondition.BuId = 0;
                            }
                            else if (type == BeginningBalanceType.BuKmk || type == BeginningBalanceType.BuHojo)
                            {
                                dateZanFCinfoCondition.BuId = buId;
                                // buId 0 with NotEqual erases rows of every department. For
                                // example, BuKmk with buId 0 erases all rows with BuId other than
                                // 0 and HojoId 0.
                                if (buId == 0)
                                {
                                    dateZanFCinfoCondition.BuIdOperator = WhereQueryOperator.NotEqual;
                                }
                            }
                            dateZanFCinfoCondition.ForeignCurrencyId = 0;
                            dateZanFCinfoCondition.ForeignCurrencyIdOperator = WhereQueryOperator.NotEqual;
                            BusinessResult innerResultFC = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(dateZanFCinfoCondition, false);

                            if (innerResultFC.Status == BusinessStatus.Error)
                            {
                                methodContext.SetConstraintError(innerResultFC.ErrorCode.Substring(8), innerResultFC.ErrorMessage);
                                result.InnerResult = innerResultFC;
                                return result;
                            }
                            break;
                        }
                }
            }
            // The context's locks are released on the success path.
            methodContext.Unlock();

            return result;
        }


        /// <summary>
        /// 消去条件の作成
        /// </summary>
        /// <param name="type">残高区分</param>
        /// <param name="buId">部門ID</param>
        /// <returns>消去条件</returns>
        private BEDateZanCondition CreateBatchEraseCondition(BeginningBalanceType type, int buId)
        {
            // Maps each type to a department and sub-account filter on top of the empty date. For
            // example, BuHojo with buId 7 gives BuId = 7 and HojoId != 0.
            BEDateZanCondition beCondition = new BEDateZanCondition();
            beCondition.Date = IntDate.Empty;
            beCondition.DateOperator = WhereQueryOperator.Equal;

            switch (type)
            {
                case BeginningBalanceType.Kmk:
                    beCondition.BuId = 0;
                    beCondition.BuIdOperator = WhereQueryOperator.Equal;
                    beCondition.HojoId = 0;
                    beCondition.HojoIdOperator = WhereQueryOperator.Equal;
                    break;
                case BeginningBalanceType.Hojo:
                    beCondition.BuId = 0;
                    beCondition.BuIdOperator = WhereQueryOperator.Equal;
                    beCondition.HojoId = 0;
                    beCondition.HojoIdOperator = WhereQueryOperator.NotEqual;
                    break;
                case BeginningBalanceType.BuKmk:
                    beCondition.BuId = buId;
                    // buId 0 switches the department filter to NotEqual, so the erase covers every
                    // department.
                    if (beCondition.BuId == 0)
                    {
                        beCondition.BuIdOperator = WhereQueryOperator.NotEqual;
                    }
                    else
                    {
                        beCondition.BuIdOperator = WhereQueryOperator.Equal;
                    }
                    beCondition.HojoId = 0;
                    beCondition.HojoIdOperator = WhereQueryOperator.Equal;
                    break;
                case BeginningBalanceType.BuHojo:
                    beCondition.BuId = buId;
                    if (beCondition.BuId == 0)
                    {
                        beCondition.BuIdOperator = WhereQueryOperator.NotEqual;
                    }
                    else
                    {
                        beCondition.BuIdOperator = WhereQueryOperator.Equal;
                    }
                    beCondition.HojoId = 0;
                    beCondition.HojoIdOperator = WhereQueryOperator.NotEqual;
                    break;
            }
            return beCondition;
        }

        #endregion

        #region 残高一括作成
        /// <summary>
        /// 残高一括作成
        /// </summary>
        /// <param name="beComp">BEComp:会社エンティティ</param>
        /// <param name="beBeginningBalanceList">List<BEBeginningBalance>:期首残高エンティティリスト</param>
        /// <returns>BusinessResult:一括作成結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Execute, ErrCode = ErrCode + "601" + ExpErrCode)]
        public BusinessResult BatchCreate(BEComp beComp, List<BEBeginningBalance> beBeginningBalanceList)
        {
            // Creates yen opening balance rows from a list in one call. It first validates every
            // item, takes all locks and checks the masters.
            BusinessResult result = new BusinessResult();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.Targets = beBeginningBalanceList;
            methodContext.Comp = beComp;

            /*--- メソッド情報の設定 ---*/
            methodContext.MethodCode = MethodCode_BatchCreate;

            /*--- 制約チェック ---*/
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBeginningBalance>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBeginningBalance>());
            // KmkFC and BuKmkFC cannot be bulk-created, and a violation throws
            // rather than returning an error.
            methodContext.Constraints.Add(new ExceptionConstraintBatchCreateNotFC());
            /*--- 同期処理 ---*/
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            /*--- 制約チェック ---*/
            methodContext.Constraints.Add(new ConstraintBatchCreateBeginLockBuKmkHojo());
            // The collection constraints apply the single-item checks to each item in turn on the
            // shared context.
            methodContext.Constraints.Add(new ConstraintCollectionBeginningBalanceMasterLock());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionRefId());
            methodContext.Constraints.Add(new ConstraintCollectionDrCrMode());
            methodContext.Constraints.Add(new ConstraintCollectionKmkAttributePL());
            methodContext.Constraints.Add(new ConstraintCollectionBeginningBalanceRefKmkHojo());
            // The return value is not kept; the status check reads the result that the context
            // holds.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 一括作成 ---*/
            List<BEDateZan> beDateZanList = beBeginningBalanceList.ConvertAll<BEDateZan>(delegate(BEBeginningBalance target) { return MargeToDateZan(new BEDateZan(), target); });
            // Each item becomes a new row through MargeToDateZan, so every row gets the empty date
            // and zero tax fields.
            BusinessEntityResult<List<BEDateZan>> resultDateZan = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(beDateZanList);
            if (resultDateZan.Status == BusinessStatus.Error)
            {
                // The inner code is trimmed by eight characters and put on this context's result.
                methodContext.SetConstraintError(resultDateZan.ErrorCode.Substring(8), resultDateZan.ErrorMessage);
                return result;
            }

            /*--- 解除 ---*/
            methodContext.Unlock();

            // Each exclusive record is released only when its IsRepeatedLock flag is false.
            IBCExclusiveRecord excl = BCCommonFactory.Instance.CreateBCExclusiveRecord();
            if (!methodContext.IsRepeatedLockKmk)
            {
                excl.Unlock(methodContext.ExclusiveRecordKmk);
            }
            if (!methodContext.IsRepeatedLockHojo)
            {
                excl.Unlock(methodContext.ExclusiveRecordHojo);
            }
            if (!methodContext.IsRepeatedLockBu)
            {
                excl.Unlock(methodContext.ExclusiveRecordBu);
            }

            return result;
        }
        #endregion

        #region 検索
        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="excludeHsId">int:除外伝表書ID</param>
        /// <param name="updateTime">DateTime:更新時刻（排他）</param>
        /// <returns>BusinessEntityResult:検索結果</returns>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Supported)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = ErrCode + "056" + ExpErrCode)]
        public BusinessEntityResult<List<BEBeginningBalance>> FindHs(int excludeHsId, DateTime updateTime)
        {
            // Lists the yen opening balance rows that do not belong to the given slip and have an
            // UpdateTime before the given time. Each row becomes an entity with its type, amount
            // and lock state.
            BusinessEntityResult<List<BEBeginningBalance>> result = new BusinessEntityResult<List<BEBeginningBalance>>();
            BCBeginningBalanceMethodContext methodContext = new BCBeginningBalanceMethodContext(result);
            methodContext.MethodCode = MethodCode_FindHs;

            /*--- 存在チェックヘルパ ---*/
            if (!methodContext.RetrieveKmkDictionary() ||
                !methodContext.RetrieveMasterLocks())
            {
                return result;
            }

            /*--- 検索 ---*/
            /*-- 日次残高エンティティの作成 --*/
            BEDateZanCondition beCondition = new BEDateZanCondition();
            beCondition.HsId = excludeHsId;
            beCondition.HsIdOperator = WhereQueryOperator.NotEqual;
            beCondition.Date = IntDate.Empty;
            beCondition.DateOperator = WhereQueryOperator.Equal;
            beCondition.UpdateTime = updateTime;
            // Only rows updated strictly before updateTime match.
            beCondition.UpdateTimeOperator = WhereQueryOperator.LessThan;
            /*-- 並び順設定 --*/
            beCondition.OrderBy = BEDateZanCondition.OrderByType.Date;
            beCondition.OrderByDirection = true;

            BusinessEntityResult<List<BEDateZan>> businessResult = BCFactory.Instance.CreateBCDateZan().Find(beCondition);
            if (businessResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                result.InnerResult = businessResult;
                return result;
            }

            result.Target = businessResult.Target.ConvertAll<BEBeginningBalance>(delegate(BEDateZan target)
            {
                BEBeginningBalance beBeginningBalance = new BEBeginningBalance();
                // The type is taken from which ids are zero. For example, HojoId 4 with BuId 0
                // gives Hojo, and both ids non-zero gives BuHojo. The foreign-currency types are
                // not produced because this reads the yen table.
                if (target.HojoId == 0 && target.BuId == 0)
                {
                    beBeginningBalance.BeginningBalanceType = BeginningBalanceType.Kmk;
                }
                else if (target.HojoId != 0 && target.BuId == 0)
                {
                    beBeginningBalance.BeginningBalanceType = BeginningBalanceType.Hojo;
                }
                else if (target.HojoId == 0 && target.BuId != 0)
                {
                    beBeginningBalance.BeginningBalanceType = BeginningBalanceType.BuKmk;
                }
                else
                {
                    beBeginningBalance.BeginningBalanceType = BeginningBalanceType.BuHojo;
                }
                beBeginningBalance.BuId = target.BuId;
                beBeginningBalance.HojoId = target.HojoId;
                beBeginningBalance.HsId = target.HsId;
                beBeginningBalance.KmkId = target.KmkId;
                beBeginningBalance.UpdateTime = target.UpdateTime;

                // The indexer throws if a row's account is not in the dictionary loaded above.
                BEKmk kmk = methodContext.KmkDic[beBeginningBalance.KmkId];
                beBeginningBalance.DrCrMode = kmk.DrCrMode;
                // The amount on the account's own side becomes Money, as in Get.
                switch (beBeginningBalance.DrCrMode)
                {
                    case DrCrMode.Dr:
                        beBeginningBalance.Money = target.DrMoney;
                        break;
                    case DrCrMode.Cr:
                        beBeginningBalance.Money = target.CrMoney;
                        break;
                }
                // Each entity is checked against the master locks loaded at the start.
                methodContext.CheckMasterLockHelper(beBeginningBalance);

                return beBeginningBalance;
            });


            /*--- 結果整形、返却 ---*/
            return result;
        }
        #endregion

        /// <summary>
        /// Validates a transfer condition, takes all locks when forUpdate, and runs the simulation
        /// on the transfer context. The exclusive record is returned only when it completes.
        /// </summary>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Execute, ErrCode = ErrCode + "359" + ExpErrCode)]
        BIBeginningBalanceTransferResult IBCBeginningBalanceInternal.CalcTransferSimulation_Internal(BEBeginningBalanceTransferCondition beCondition, bool forUpdate)
        {
            BIBeginningBalanceTransferResult result = new BIBeginningBalanceTransferResult();
            BCBeginningBalanceTransferMethodContext methodContext = new BCBeginningBalanceTransferMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalcTransferSimulation;

            /*--- 制約チェック ---*/
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // Passing false to ExceptionConstraintConditionSpec selects a variant of the format
            // check; the same call is used by ExecuteTransfer_Internal.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec(false));
            if (forUpdate)
            {
                // Only update-intent calls take all locks before the simulation.
                methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            }
            methodContext.Constraints.Add(new Constraints.ConstraintTopLevelUserCurrentDataArea()); // 主体Lvユーザからの処理要求以外を排除
            // For department transfers, ConstraintBuPatternConsistency requires department
            // management to be on. ConstraintSameTransferSourceAndDestination rejects equal ids.
            methodContext.Constraints.Add(new ConstraintBuPatternConsistency());
            methodContext.Constraints.Add(new ConstraintSameTransferSourceAndDestination());
            // ConstraintRefToTransfer loads the source and destination onto the context, and the
            // simulation and the log details read them from there.
            methodContext.Constraints.Add(new ConstraintRefToTransfer());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 振替シミュレーション ---*/
            result = methodContext.CalcTransferSimulation();

            /*--- 終了 ---*/
            if (result.Status == BusinessStatus.Completed)
            {
                // ExclusiveRecord is attached only for Completed; other statuses return without
                // it.
                result.ExclusiveRecord = methodContext.ExclusiveRecord;
            }
            return result;
        }

        #region [期首残高の一括振替]

        /// <summary>
        /// Runs the bulk transfer after the same checks as the simulation. Instead of taking locks,
        /// it requires all ids to be locked already. It then adds source and destination details to
        /// the current operation log.
        /// </summary>
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(OperationLogType.Export, "[期首残高の一括振替]を実行", ForceTarget = true)]
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Modify, ErrCode = ErrCode + "665" + ExpErrCode)]
        BusinessResult IBCBeginningBalanceInternal.ExecuteTransfer_Internal(BEBeginningBalanceTransferCondition beCondition)
        {
            /*--- 共有変数 ---*/
            BusinessResult result = new BusinessResult();
            BCBeginningBalanceTransferMethodContext methodContext = new BCBeginningBalanceTransferMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_ExecuteTransfer;

            /*--- 制約チェック ---*/
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec(false));
            // ConstraintLocked with AllIdLocked set fails with code "023", using the lock message
            // built from Info.
            methodContext.Constraints.Add(new ConstraintLocked("023", ErrorMessageConstraint.GetLockedMessage(Info)) { AllIdLocked = true });
            methodContext.Constraints.Add(new Constraints.ConstraintTopLevelUserCurrentDataArea()); // 主体Lvユーザからの処理要求以外を排除
            methodContext.Constraints.Add(new ConstraintBuPatternConsistency());
            methodContext.Constraints.Add(new ConstraintSameTransferSourceAndDestination());
            methodContext.Constraints.Add(new ConstraintRefToTransfer());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            /*--- 一括振替 ---*/
            result = methodContext.ExecuteTransfer();

            /*--- 特定データを、詳細情報に設定します。 ---*/
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The source text goes into the first value slot of its detail entry and the
            // destination text into the second. SourceData and DestinationData were set by
            // ConstraintRefToTransfer.
            switch (beCondition.TransferType)
            {
                case BeginningBalanceTransferType.Bu:
                    bpContext.CurrentOpLog.AddDetailValue("振替元部門", string.Format("{0} {1}", methodContext.SourceData.Code, methodContext.SourceData.Name), string.Empty);
                    bpContext.CurrentOpLog.AddDetailValue("振替先部門", string.Empty, string.Format("{0} {1}", methodContext.DestinationData.Code, methodContext.DestinationData.Name));
                    break;
                case BeginningBalanceTransferType.Hojo:
                    bpContext.CurrentOpLog.AddDetailValue("振替元補助科目", string.Format("{0} {1}", methodContext.SourceData.Code, methodContext.SourceData.Name), string.Empty);
                    bpContext.CurrentOpLog.AddDetailValue("振替先補助科目", string.Empty, string.Format("{0} {1}", methodContext.DestinationData.Code, methodContext.DestinationData.Name));
                    break;
            }

            /*--- 終了 ---*/
            return result;
        }

        #endregion


        #region 制約チェック用クラス
        /// <summary>
        /// Throws when the department, sub-account or currency id does not fit the balance type.
        /// The first mismatch found ends the check.
        /// </summary>
        private sealed class ExceptionConstraintRefId : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalance beBeginningBalance = methodContext.Target as BEBeginningBalance;
                if (beBeginningBalance == null)
                {
                    return;
                }

                // An unknown type leaves all three flags false, so any positive department or
                // sub-account id, and any non-zero currency id, is refused.
                bool requiredBuId = false;
                bool requiredHojoId = false;
                bool requiredForeignCurrencyId = false;

                string name = BeginningBalanceTypeEx.ToStringEx(beBeginningBalance.BeginningBalanceType);

                switch (beBeginningBalance.BeginningBalanceType)
                {
                    case BeginningBalanceType.Kmk:
                        requiredBuId = false;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.Hojo:
                        requiredBuId = false;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuKmk:
                        requiredBuId = true;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuHojo:
                        requiredBuId = true;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.KmkFC:
                        requiredBuId = false;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuKmkFC:
                        requiredBuId = true;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.HojoFC:
                        requiredBuId = false;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuHojoFC:
                        requiredBuId = true;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = true;
                        break;
                }
                // A required id must be non-zero. A forbidden department or sub-account id must
                // not be positive, so only a value of zero or less passes. A forbidden currency id
                // must be exactly zero.
                if (requiredBuId && beBeginningBalance.BuId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredBuId && beBeginningBalance.BuId > 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDは指定できません。", name), EventLogEntryType.Warning);
                }
                if (requiredHojoId && beBeginningBalance.HojoId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "補助IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredHojoId && beBeginningBalance.HojoId > 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "補助IDは指定できません。", name), EventLogEntryType.Warning);
                }
                if (requiredForeignCurrencyId && beBeginningBalance.ForeignCurrencyId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredForeignCurrencyId && beBeginningBalance.ForeignCurrencyId != 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDは指定できません。", name), EventLogEntryType.Warning);
                }
            }
        }
        /// <summary>
        /// Runs ExceptionConstraintRefId against each item by pointing the context's Target at it,
        /// then clears Target.
        /// </summary>
        private sealed class ExceptionConstraintCollectionRefId : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (bcContext == null)
                {
                    return;
                }

                var constraint = new ExceptionConstraintRefId();

                bcContext.Targets.Exists(delegate(BEBeginningBalance target)
                {
                    bcContext.Target = target;

                    // Exists stops at the first item whose check returns Error.
                    return bcContext.CheckConstraint(constraint).Status == BusinessStatus.Error;
                });

                bcContext.Target = null;
            }
        }
        /// <summary>
        /// Loads the item's account and compares the item's debit/credit side with it, recording
        /// error 301 on a mismatch.
        /// </summary>
        private sealed class ConstraintDrCrMode : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalance beBeginningBalance = methodContext.Target as BEBeginningBalance;
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (beBeginningBalance == null || bcContext == null)
                {
                    return;
                }
                // A failed account lookup ends the check, leaving the error from that lookup.
                if (!bcContext.RetrieveKmk(beBeginningBalance.KmkId))
                {
                    return;
                }

                if (beBeginningBalance.DrCrMode != bcContext.Kmk.DrCrMode)
                {
                    methodContext.SetConstraintError("301", string.Format("期首残高の貸借区分が勘定科目 '{0} {1}'の貸借区分と異なるため、期首残高を登録できません。", bcContext.Kmk.Code, bcContext.Kmk.Name));
                }
            }
        }
        /// <summary>
        /// Loads the account dictionary once, then checks each item with Kmk cleared first, so
        /// nothing from the previous item is left in Kmk.
        /// </summary>
        private sealed class ConstraintCollectionDrCrMode : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (bcContext == null)
                {
                    return;
                }
                if (!bcContext.RetrieveKmkDictionary())
                {
                    return;
                }

                var constraint = new ConstraintDrCrMode();

                bcContext.Targets.Exists(delegate(BEBeginningBalance target)
                {
                    bcContext.Target = target;
                    bcContext.Kmk = null;

                    return bcContext.CheckConstraint(constraint).Status == BusinessStatus.Error;
                });

                bcContext.Target = null;
                // Target and Kmk are cleared after the loop, so later constraints in BatchCreate
                // start without a leftover item.
                bcContext.Kmk = null;
            }
        }
        /// <summary>
        /// Rejects an opening balance whose account lies in the range treated as P/L, recording
        /// error 505.
        /// </summary>
        private sealed class ConstraintKmkAttributePL : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                BEBeginningBalance beBeginningBalance = methodContext.Target as BEBeginningBalance;
                if (bcContext == null || beBeginningBalance == null)
                {
                    return;
                }
                if (!bcContext.RetrieveKmk(beBeginningBalance.KmkId))
                {
                    return;
                }

                // The range is inclusive at both ends. For example, 20000000 and 39999999 are
                // rejected and 40000000 passes.
                if (20000000 <= bcContext.Kmk.KmkAttributeLinkNumber && bcContext.Kmk.KmkAttributeLinkNumber <= 39999999)
                {
                    methodContext.SetConstraintError("505", string.Format("期首残高の勘定科目 '{0} {1}' はP/L科目として登録されているため、期首残高を登録できません。", bcContext.Kmk.Code, bcContext.Kmk.Name));
                }
            }
        }
        /// <summary>
        /// Repeats ConstraintKmkAttributePL for each item, clearing Kmk between items, and stops at
        /// the first error.
        /// </summary>
        private sealed class ConstraintCollectionKmkAttributePL : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (bcContext == null)
                {
                    return;
                }
                if (!bcContext.RetrieveKmkDictionary())
                {
                    return;
                }

                var constraint = new ConstraintKmkAttributePL();

                bcContext.Targets.Exists(delegate(BEBeginningBalance target)
                {
                    bcContext.Target = target;
                    bcContext.Kmk = null;

                    return bcContext.CheckConstraint(constraint).Status == BusinessStatus.Error;
                });

                bcContext.Target = null;
                bcContext.Kmk = null;
            }
        }
        /// <summary>
        /// Validates a list condition. Only the sub-account types need an account id. The account
        /// types may omit it, which makes the list cover every account.
        /// </summary>
        private sealed class ExceptionConstraintGetBalanceListCondition : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalanceCondition beCondition = methodContext.Condition as BEBeginningBalanceCondition;
                if (beCondition == null)
                {
                    return;
                }

                bool requiredKmkId = false;
                bool requiredBuId = false;
                bool requiredForeignCurrencyId = false;

                string name = BeginningBalanceTypeEx.ToStringEx(beCondition.BeginningBalanceType);

                switch (beCondition.BeginningBalanceType)
                {
                    case BeginningBalanceType.Kmk:
                        requiredKmkId = false;
                        requiredBuId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.Hojo:
                        requiredKmkId = true;
                        requiredBuId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuKmk:
                        requiredKmkId = false;
                        requiredBuId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuHojo:
                        requiredKmkId = true;
                        requiredBuId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.KmkFC:
                        requiredKmkId = false;
                        requiredBuId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuKmkFC:
                        requiredKmkId = false;
                        requiredBuId = true;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.HojoFC:
                        requiredKmkId = true;
                        requiredBuId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuHojoFC:
                        requiredKmkId = true;
                        requiredBuId = true;
                        requiredForeignCurrencyId = true;
                        break;
                }
                // Sub-account ids are not checked here; the list request does not carry one.
                if (requiredKmkId && beCondition.KmkId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "科目IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (requiredBuId && beCondition.BuId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredBuId && beCondition.BuId > 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDは指定できません。", name), EventLogEntryType.Warning);
                }
                if (requiredForeignCurrencyId && beCondition.ForeignCurrencyId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredForeignCurrencyId && beCondition.ForeignCurrencyId != 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDは指定できません。", name), EventLogEntryType.Warning);
                }
            }
        }
        /// <summary>
        /// Applies the P/L range check only to the four sub-account types, where a single account
        /// is named.
        /// </summary>
        private sealed class ConstraintGetBalanceListPL : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalanceCondition beCondition = methodContext.Condition as BEBeginningBalanceCondition;
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (beCondition == null || bcContext == null)
                {
                    return;
                }

                if (beCondition.BeginningBalanceType != BeginningBalanceType.Hojo &&
                    beCondition.BeginningBalanceType != BeginningBalanceType.BuHojo &&
                    beCondition.BeginningBalanceType != BeginningBalanceType.HojoFC &&
                    beCondition.BeginningBalanceType != BeginningBalanceType.BuHojoFC)
                {
                    return;
                }

                // An account already on the context is reused; otherwise it is loaded from the
                // condition's id.
                if (bcContext.Kmk == null && !bcContext.RetrieveKmk(beCondition.KmkId))
                {
                    return;
                }

                if (20000000 <= bcContext.Kmk.KmkAttributeLinkNumber && bcContext.Kmk.KmkAttributeLinkNumber <= 39999999)
                {
                    methodContext.SetConstraintError("505", string.Format("勘定科目 '{0} {1}' は P/L科目として登録されているため、期首残高を取得できません。", bcContext.Kmk.Code, bcContext.Kmk.Name));
                }
            }
        }
        /// <summary>
        /// Validates a single-balance condition. An account id is required for every type, along
        /// with the same department, sub-account and currency rules as ExceptionConstraintRefId.
        /// </summary>
        private sealed class ExceptionConstraintGetCondition : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalanceCondition beCondition = methodContext.Condition as BEBeginningBalanceCondition;
                if (beCondition == null)
                {
                    return;
                }

                bool requiredBuId = false;
                bool requiredHojoId = false;
                bool requiredForeignCurrencyId = false;

                string name = BeginningBalanceTypeEx.ToStringEx(beCondition.BeginningBalanceType);

                switch (beCondition.BeginningBalanceType)
                {
                    case BeginningBalanceType.Kmk:
                        requiredBuId = false;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.Hojo:
                        requiredBuId = false;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuKmk:
                        requiredBuId = true;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.BuHojo:
                        requiredBuId = true;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = false;
                        break;
                    case BeginningBalanceType.KmkFC:
                        requiredBuId = false;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuKmkFC:
                        requiredBuId = true;
                        requiredHojoId = false;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.HojoFC:
                        requiredBuId = false;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = true;
                        break;
                    case BeginningBalanceType.BuHojoFC:
                        requiredBuId = true;
                        requiredHojoId = true;
                        requiredForeignCurrencyId = true;
                        break;
                }
                // KmkId 0 is refused for every type, unlike the list condition.
                if (beCondition.KmkId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "科目IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (requiredBuId && beCondition.BuId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDを指定してください。 ", name), EventLogEntryType.Warning);
                }
                if (!requiredBuId && beCondition.BuId > 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "部門IDは指定できません。", name), EventLogEntryType.Warning);
                }
                if (requiredHojoId && beCondition.HojoId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "補助IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredHojoId && beCondition.HojoId > 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "補助IDは指定できません。", name), EventLogEntryType.Warning);
                }
                if (requiredForeignCurrencyId && beCondition.ForeignCurrencyId == 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDを指定してください。", name), EventLogEntryType.Warning);
                }
                if (!requiredForeignCurrencyId && beCondition.ForeignCurrencyId != 0)
                {
                    throw new TormetoBCException(string.Format("期首残高の残高区分に [{0}] が設定されています。" + Environment.NewLine + "外貨IDは指定できません。", name), EventLogEntryType.Warning);
                }
            }
        }
        /// <summary>
        /// Applies the P/L range check to every type of single read, reusing an account already on
        /// the context.
        /// </summary>
        private sealed class ConstraintGetBalancePL : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEBeginningBalanceCondition beCondition = methodContext.Condition as BEBeginningBalanceCondition;
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
                if (beCondition == null || bcContext == null)
                {
                    return;
                }

                if (bcContext.Kmk == null && !bcContext.RetrieveKmk(beCondition.KmkId))
                {
                    return;
                }

                if (20000000 <= bcContext.Kmk.KmkAttributeLinkNumber && bcContext.Kmk.KmkAttributeLinkNumber <= 39999999)
                {
                    methodContext.SetConstraintError("505", string.Format("勘定科目 '{0} {1}' は P/L科目として登録されているため、期首残高を取得できません。", bcContext.Kmk.Code, bcContext.Kmk.Name));
                }
            }
        }

        /// <summary>
        /// 制約実装：一括登録の残高区分制限
        /// </summary>
        private class ExceptionConstraintBatchCreateNotFC : IBusinessConstraint
        {
            /// <summary>
            /// チェック実装
            /// </summary>
            /// <param name="methodContext"></param>
            public void Check(BCMethodContext methodContext)
            {
                (methodContext as BCBeginningBalanceMethodContext).Targets.ForEach(delegate(BEBeginningBalance target)
                {
                    // Any item of type KmkFC or BuKmkFC throws and ends the whole batch; the other
                    // types pass.
                    if (target.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                        target.BeginningBalanceType == BeginningBalanceType.BuKmkFC)
                    {
                        throw new TormetoBCException(string.Format(@"期首残高の一括作成では残高区分に [{0}] を指定できません。",
                            BeginningBalanceTypeEx.ToStringEx(target.BeginningBalanceType)
                            ), EventLogEntryType.Warning);
                    }
                });
            }
        }

        /// <summary>
        /// 制約実装：一括消去の残高区分制限
        /// </summary>
        private class ExceptionConstraintBatchEraseNotFC : IBusinessConstraint
        {
            /// <summary>
            /// The type is fixed when the constraint is created, so the check does not read the
            /// context.
            /// </summary>
            private BeginningBalanceType m_Type;
            public ExceptionConstraintBatchEraseNotFC(BeginningBalanceType type)
            {
                m_Type = type;
            }

            /// <summary>
            /// チェック実装
            /// </summary>
            /// <param name="methodContext"></param>
            public void Check(BCMethodContext methodContext)
            {
                // Only KmkFC and BuKmkFC are refused; the other foreign-currency types are allowed
                // through.
                if (m_Type == BeginningBalanceType.KmkFC || m_Type == BeginningBalanceType.BuKmkFC)
                {
                    throw new TormetoBCException(string.Format(@"期首残高の初期化では残高区分に [{0}] を指定できません。",
                        BeginningBalanceTypeEx.ToStringEx(m_Type)
                        ), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 制約実装：振替先部門と振替元部門に同じ部門が指定されていないこと
        /// </summary>
        private class ConstraintSameTransferSourceAndDestination : IBusinessConstraint
        {
            /// <summary>
            /// チェック実装
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Equal source and destination ids record error 538. For example, source 5 and
                // destination 5 fail, while source 5 and destination 6 pass.
                BEBeginningBalanceTransferCondition condition = methodContext.Condition as BEBeginningBalanceTransferCondition;
                if (condition.DestinationId == condition.SourceId)
                {
                    StringBuilder message = new StringBuilder();
                    // The display text of the transfer type is used in both lines of the message.
                    string transferTerm = Tool.GetEnumFieldText(typeof(BeginningBalanceTransferType), condition.TransferType);

                    message.AppendLine(string.Format("振替先と振替元に同じ{0}が指定されています。", transferTerm));
                    message.AppendFormat("振替先と振替元は別の{0}を指定してください。", transferTerm);

                    methodContext.SetConstraintError("538", message.ToString());
                }
            }
        }

        /// <summary>
        /// 制約実装：管理モードの検証
        /// </summary>
        internal sealed class ConstraintBuPatternConsistency : IBusinessConstraint
        {
            public ConstraintBuPatternConsistency()
            {
            }

            /// <summary>
            /// チェック実装
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // RetrieveComp's return value is ignored; its outcome only matters for department
                // transfers below.
                BCBeginningBalanceTransferMethodContext bcMethodContext = methodContext as BCBeginningBalanceTransferMethodContext;
                BEBeginningBalanceTransferCondition beCondition = bcMethodContext.Condition as BEBeginningBalanceTransferCondition;
                bcMethodContext.RetrieveComp();

                // Sub-account transfers skip the department management check.
                if (beCondition.TransferType == BeginningBalanceTransferType.Hojo)
                {
                    return;
                }

                // A department transfer with department management off records error 013.
                if (bcMethodContext.Comp.BuManageMode == BuManageMode.NotManage)
                {
                    methodContext.SetConstraintError("013", ErrorMessageConstraint.GetBuManageModeMessage1("管理しない"));
                    return;
                }
            }
        }

        /// <summary>
        /// 制約実装：振替先/振替元の存在判定
        /// </summary>
        private class ConstraintRefToTransfer : IBusinessConstraint
        {
            /// <summary>
            /// These fields are reset at every Check, so an instance can be reused across contexts.
            /// </summary>
            private BEBeginningBalanceTransferCondition m_Condition;
            private BCBeginningBalanceTransferMethodContext m_BcContext;

            /// <summary>
            /// チェック実装
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // The transfer type selects the department or the sub-account check; any other
                // type records nothing.
                m_BcContext = methodContext as BCBeginningBalanceTransferMethodContext;
                m_Condition = methodContext.Condition as BEBeginningBalanceTransferCondition;
                switch (m_Condition.TransferType)
                {
                    case BeginningBalanceTransferType.Bu:
                        ConstraintRefToBu();
                        break;
                    case BeginningBalanceTransferType.Hojo:
                        ConstraintRefToHojo();
                        break;
                }
            }

            /// <summary>
            /// 部門の存在確認
            /// </summary>
            private void ConstraintRefToBu()
            {
                if (!m_BcContext.RetrieveBu(m_Condition.SourceId))
                {
                    SetConstraintError("振替元部門");
                    return;
                }
                // RetrieveBu replaces the context's Bu, so the source is cloned before the
                // destination lookup overwrites it.
                m_BcContext.SourceData = m_BcContext.Bu.Clone();

                if (!m_BcContext.RetrieveBu(m_Condition.DestinationId))
                {
                    SetConstraintError("振替先部門");
                    return;
                }
                m_BcContext.DestinationData = m_BcContext.Bu.Clone();
            }

            /// <summary>
            /// 補助科目の存在確認
            /// </summary>
            private void ConstraintRefToHojo()
            {
                // The first entry of each list becomes the display data, and the whole list is
                // kept for the transfer.
                BusinessEntityResult<List<BEHojoSimple>> resultHojo = BCFactory.Instance.CreateBCHojo().GetCommonHojoSimpleList(m_Condition.SourceId, 0);
                if (resultHojo.Status == BusinessStatus.Error)
                {
                    m_BcContext.SetConstraintError(resultHojo.ErrorCode.Substring(8), resultHojo.ErrorMessage);
                    return;
                }
                // An empty list records error 007 with the source name and stops before the
                // destination lookup.
                if (resultHojo.Target.Count == 0)
                {
                    SetConstraintError("振替元補助科目");
                    return;
                }
                m_BcContext.SourceData = resultHojo.Target[0];
                m_BcContext.SourceHojoList = resultHojo.Target;

                resultHojo = BCFactory.Instance.CreateBCHojo().GetCommonHojoSimpleList(m_Condition.DestinationId, 0);
                if (resultHojo.Status == BusinessStatus.Error)
                {
                    m_BcContext.SetConstraintError(resultHojo.ErrorCode.Substring(8), resultHojo.ErrorMessage);
                    return;
                }
                if (resultHojo.Target.Count == 0)
                {
                    SetConstraintError("振替先補助科目");
                    return;
                }
                m_BcContext.DestinationData = resultHojo.Target[0];
                m_BcContext.DestinationHojoList = resultHojo.Target;
            }

            /// <summary>
            /// 失敗の共通処理
            /// </summary>
            /// <param name="name">存在に失敗した相手先の名称</param>
            private void SetConstraintError(string name)
            {
                // The failed side's name goes into the shared not-found message with code 007.
                string message = ErrorMessageConstraint.GetNotExistRefMasterMessage4("条件指示", name);
                m_BcContext.SetConstraintError("007", message);
            }
        }

        /// <summary>
        /// 制約実装：外貨管理科目・補助科目のみ可能か
        /// </summary>
        private class ConstraintNotFCManageKmkHojo : IBusinessConstraint
        {
            /// <summary>
            /// m_Type is the verb placed at the end of the error text, and it is the only state of
            /// the constraint.
            /// </summary>
            string m_Type;
            #region コンストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="type"></param>
            public ConstraintNotFCManageKmkHojo(string type)
            {
                m_Type = type;
            }
            #endregion

            #region 制約チェック
            /// <summary>
            /// チェックを実装します。
            /// </summary>
            /// <param name="methodContext"></param>
            public void Check(BCMethodContext methodContext)
            {
                // A different context type throws instead of recording an error.
                BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;

                if (bcContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BeginningBalanceType type;
                int targetKmkId;
                int targetHojoId;

                {
                    // A target entity takes priority over a condition. With neither, the check
                    // does nothing.
                    BEBeginningBalance target = methodContext.Target as BEBeginningBalance;
                    BEBeginningBalanceCondition condition = methodContext.Condition as BEBeginningBalanceCondition;
                    if (target != null)
                    {
                        type = target.BeginningBalanceType;
                        targetKmkId = target.KmkId;
                        targetHojoId = target.HojoId;
                    }
                    else if (condition != null)
                    {
                        type = condition.BeginningBalanceType;
                        targetKmkId = condition.KmkId;
                        targetHojoId = condition.HojoId;
                    }
                    else
                    {
                        return;
                    }
                }

                if (type != BeginningBalanceType.KmkFC &&
                    type != BeginningBalanceType.BuKmkFC &&
                    type != BeginningBalanceType.HojoFC &&
                    type != BeginningBalanceType.BuHojoFC)
                {
                    return;
                }

                // Conditions without an account id, such as account-type lists, are not checked.
                if (targetKmkId == 0)
                {
                    return;
                }

                if (!bcContext.RetrieveFCManageKmkHojo())
                {
                    return;
                }

                // Without a sub-account, the account must appear in the managed list. With one,
                // the sub-account must appear there. Either failure records error 344 with the
                // code and name.
                if (targetHojoId == 0)
                {
                    if (!bcContext.FCManageKmkHojoList.Exists(delegate(BEFCManageKmkHojo fcManageKmkHojo)
                    {
                        return (fcManageKmkHojo.KmkId == targetKmkId);
                    }))
                    {
                        if (!bcContext.RetrieveKmk(targetKmkId))
                        {
                            return;
                        }
                        bcContext.SetConstraintError("344", string.Format(MessageFormat, "勘定科目", bcContext.Kmk.Code, bcContext.Kmk.Name, m_Type));
                    }
                }
                else
                {
                    if (!bcContext.FCManageKmkHojoList.Exists(delegate(BEFCManageKmkHojo fcManageKmkHojo)
                    {
                        return (fcManageKmkHojo.HojoId == targetHojoId);
                    }))
                    {
                        if (!bcContext.RetrieveHojo(targetHojoId))
                        {
                            return;
                        }
                        bcContext.SetConstraintError("344", string.Format(MessageFormat, "補助科目", bcContext.Hojo.Code, bcContext.Hojo.Name, m_Type));
                    }
                }
            }
            #endregion

            #region 定数
            /// <summary>
            /// The message takes four values: the kind of master, its code, its name and the verb
            /// from m_Type.
            /// </summary>
            private static readonly string MessageFormat = "{0} '{1} {2}' は外貨管理科目として登録されていないため、期首残高を{3}できません。" + Environment.NewLine +
                "他のユーザーに変更された可能性があるため [最新の情報に更新] を実行してください。";
            #endregion
        }
        #endregion




    }


}
