/*
 * Deletes one sub-account master inside a transaction and clears or adjusts the data that refers
 * to it. Erase checks the context constraints first, then takes batch exclusive locks over twelve
 * related data kinds, then runs each dependent-data step in a fixed order, then deletes the master
 * row, writes a master log entry, releases the locks and fills in the operation-log summary. Every
 * failing step copies the inner error into the context, attaches the inner result as InnerResult
 * and returns at once, so later steps never run. Foreign-key violations raised by the delete are
 * turned into referenced-by errors with code 005, and constraint names not in the list are
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent 
{
    /// <summary>
    /// 補助科目
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal 
    {
        /// <summary>
        /// 補助科目を削除します。
        /// </summary>
        /// <param name="beHojo">削除対象の補助科目</param>
        /// <returns>削除結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = ErrCode + "030900")]
        [TransactionSupportAttribute(TransactionMode.Required)]
        [OperationLogEntryAttribute(OperationLogType.Erase, "補助科目[@KmkCode @KmkName @Code @Name]を削除")]
        public BusinessResult Erase(BEHojo beHojo)
        {
            // The context is built around this result object, and the constraints and error
            // helpers below report through the context; each error branch after that also attaches
            // the failing inner result before returning.
            BusinessResult results = new BusinessResult();
            BCHojoMethodContext context = new BCHojoMethodContext(results);
            //メソッドごとに変わる箇所はここ
            context.Target = beHojo;
            context.MethodCode = MethodCode_Erase;
            //制約の定義
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginLock());     //500エラー内で実施
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beHojo)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beHojo)));
            context.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));
            //制約のチェック
            results = context.CheckConstraints();
            // A constraint error ends the call before any batch lock is taken or any related data
            // is touched.
            if (results.Status == BusinessStatus.Error) { return results; }

            #region 排他制御
            //排他ロック
            Dictionary<string, string> lockKindNameAll = new Dictionary<string, string>
            {
                {"Auto", "自動仕訳"},
                {"Reserve", "予約伝票"},
                {"AllocationPattern", "配賦パターン"},
                {"ReserveKmkHojo", "予約科目・補助"},
                {"Budget", "予算データ"},
                {"PastZan", "過年度実績データ"},
                {"JournalPay", "給与仕訳"},
                {"BankAccountConnectionKmk", BEBankAccountConnectionKmk.MasterName},
                {"EBJournalSetting", "入出金仕訳設定"},
                {"ExchangePattern", "為替換算パターン"},
                {"HnReceiveMatching", "ほのぼのNEXT受入設定"},
                {"ListCondition", "一覧表出力パターン"},
            };
            // Only the dictionary keys are sent to the batch lock; the Japanese values are display
            // names, read only when another user holds one of these locks.
            var resultsLock = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchAllLocks_Internal(lockKindNameAll.Keys.ToList());
            if (resultsLock.Status == BusinessStatus.Error)
            {
                // The inner ErrorCode is passed on from its ninth character onward, so it must be
                // at least eight characters long or Substring throws ArgumentOutOfRangeException;
                // every error branch below repeats this pattern.
                context.SetConstraintError(resultsLock.ErrorCode.Substring(8), resultsLock.ErrorMessage);
                results.InnerResult = resultsLock;
                return results;
            }
            // A non-error status with IsLocked false means a lock is held elsewhere; only the
            // first entry of ExclusiveRecords is reported, and its Name must be one of the
            // dictionary keys or the lookup throws KeyNotFoundException. For example, a first
            // record named "Budget" gives the suffix 予算データ, which goes into the code 002 lock
            // message together with that record's user name.
            if (!resultsLock.IsLocked)
            {
                var suffix = lockKindNameAll[resultsLock.ExclusiveRecords[0].Name];
                var userName = BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(resultsLock.ExclusiveRecords[0].UserId);
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(suffix, userName, Info, "削除"));
                return results;
            }

            #endregion

            #region 他マスタチェック

            // The list-taking ModifyEntry_Internal calls below share this one-element list; the
            // pay-journal step later passes the ID on its own instead.
            List<int> hojoIds = new List<int> { beHojo.Id };

            //自動仕訳データチェック
            var resultsAuto = BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(EntryItemType.Hojo, hojoIds);
            // Automatic journals, reserve slips, allocation patterns and reserved
            // account/sub-account entries are each adjusted for this sub-account before the master
            // row goes, so foreign keys from those tables should not block the delete.
            if (resultsAuto.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsAuto.ErrorCode.Substring(8),
                                           resultsAuto.ErrorMessage);
                results.InnerResult = resultsAuto;
                return results;
            }

            //予約伝票データチェック
            var resultsRe = BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(EntryItemType.Hojo, hojoIds);
            if (resultsRe.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsRe.ErrorCode.Substring(8), resultsRe.ErrorMessage);
                results.InnerResult = resultsRe;
                return results;
            }

            //配賦パターンデータチェック
            var resultsAP = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(
                EntryItemType.Hojo, hojoIds);
            if (resultsAP.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsAP.ErrorCode.Substring(8), resultsAP.ErrorMessage);
                results.InnerResult = resultsAP;
                return results;
            }

            //予約科目補助データチェック

            var resultsKH = BCFactory.Instance.CreateBCReserveKmkHojoInternal().ModifyEntry_Internal(
                EntryItemType.Hojo, hojoIds);
            if (resultsKH.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsKH.ErrorCode.Substring(8), resultsKH.ErrorMessage);
                results.InnerResult = resultsKH;
                return results;
            }

            //期首残高データチェック（登録済科目ごと）
            var bedCondt = new BEDateZanCondition();
            // Opening balances are cleared in two passes keyed by the same HojoId: this pass takes
            // rows whose Date is not IntDate.Empty and passes false as the second argument, and
            // the next pass takes rows whose Date equals IntDate.Empty with the default argument,
            // so the two conditions together cover every date value.
            bedCondt.HojoId = beHojo.Id;
            bedCondt.Date = IntDate.Empty;
            bedCondt.DateOperator = WhereQueryOperator.NotEqual;
            var resultsDateZan = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(bedCondt, false);
            if (resultsDateZan.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsDateZan.ErrorCode.Substring(8), resultsDateZan.ErrorMessage);
                results.InnerResult = resultsDateZan;
                return results;
            }

            //期首残高データチェック（未登録科目）
            var bedCondtEmpty = new BEDateZanCondition();
            bedCondtEmpty.HojoId = beHojo.Id;
            bedCondtEmpty.Date = IntDate.Empty;
            bedCondtEmpty.DateOperator = WhereQueryOperator.Equal;
            // The Equal pass is the second half of the split above and uses the overload default
            // rather than false.
            var resultsEmptyDateZan = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(bedCondtEmpty);
            if (resultsEmptyDateZan.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsEmptyDateZan.ErrorCode.Substring(8), resultsEmptyDateZan.ErrorMessage);
                results.InnerResult = resultsEmptyDateZan;
                return results;
            }

            // 予算データチェック
            var resultsBudget = BCFactory.Instance.CreateBCBudgetInternal().BatchErase_Internal(0, 0, beHojo.Id);
            // The budget and past-results erases pass 0 for their first two arguments and the
            // sub-account ID third; the past-results call also passes null for its last two.
            if (resultsBudget.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsBudget.ErrorCode.Substring(8), resultsBudget.ErrorMessage);
                results.InnerResult = resultsBudget;
                return results;
            }

            // 過年度実績データチェック
            var resultsPastZan = BCFactory.Instance.CreateBCPastZanInternal().BatchErase_Internal(0, 0, beHojo.Id, null, null);
            if (resultsPastZan.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsPastZan.ErrorCode.Substring(8), resultsPastZan.ErrorMessage);
                results.InnerResult = resultsPastZan;
                return results;
            }

            //ベース補助、共通補助IDをセット
            var target = (BEHojo)context.Source;

            //コモン補助ID既存チェック: 1補助以上存在する場合は銀行振込情報を削除しない
            var resultsCH = GetCommonHojoList(beHojo.HojoUnionId);
            // The list of sub-accounts that share the union is fetched with beHojo.HojoUnionId and
            // kept as commonHojoList; the bank-transfer decision, the list-output-pattern step and
            // the flag given to the data-access delete all read it.
            if (resultsCH.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsCH.ErrorCode.Substring(8), resultsCH.ErrorMessage);
                results.InnerResult = resultsCH;
                return results;
            }
            var commonHojoList = resultsCH.Target;
            // Bank transfer details belong to the HojoUnionId, which the sub-accounts in this list
            // share. The details are removed only when no other sub-account in the list still has
            // BankTransferMode.Create.
            var existsHojoCount = resultsCH.Target.Exists(hojo => hojo.Id != beHojo.Id && hojo.BankTransferMode == BankTransferMode.Create);
            // The bank-transfer erase below is keyed by target.HojoUnionId, where target is
            // context.Source cast to BEHojo, while the list above was fetched with
            // beHojo.HojoUnionId.
            if (!existsHojoCount)
            {
                //振込先情報を削除する
                var innerResult = BCFactory.Instance.CreateBCBankTransferInternal().Erase_Internal(target.HojoUnionId);
                if (innerResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(innerResult.ErrorCode.Substring(8),
                                               innerResult.ErrorMessage);
                    results.InnerResult = innerResult;
                    return results;
                }
            }

            //給与仕訳データチェック
            var resultsJournalPay = BCFactory.Instance.CreateBCJournalPayInternal().ModifyEntry_Internal(EntryItemType.Hojo, beHojo.Id);
            // The pay-journal check takes the single sub-account ID, not the hojoIds list used by
            // the other ModifyEntry_Internal calls.
            if (resultsJournalPay.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsJournalPay.ErrorCode.Substring(8), resultsJournalPay.ErrorMessage);
                results.InnerResult = resultsJournalPay;
                return results;
            }

            //関連文書チェック
            var resultsED = BCFactory.Instance.CreateBCEDocLink().Find(new BEEDocLinkCondition() { 
                LinkType = EDocLinkType.Hojo, 
                LinkId = beHojo.Id,
            });
            if (resultsED.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsED.ErrorCode.Substring(8), resultsED.ErrorMessage);
                results.InnerResult = resultsED;
                return results;
            }

            // Related-document links are found by link type Hojo and this ID, then erased one by
            // one.
            if (resultsED.Target.Count > 0)
            {
                // Exists serves as a loop that stops at the first failed erase: the lambda records
                // the error and returns true, which ends the scan, leaves later links untouched
                // and returns results; when every erase succeeds Exists is false and the method
                // goes on.
                if (resultsED.Target.Exists(beEDocLink =>
                {
                    var innerResult = BCFactory.Instance.CreateBCEDocLink().Erase(beEDocLink);
                    if (innerResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(innerResult.ErrorCode.Substring(8),
                                                   innerResult.ErrorMessage);
                        results.InnerResult = innerResult;
                        return true;
                    }
                    return false;
                })) return results;
            }

            //補助科目銀行口座連携制御
            var resultBX = BCFactory.Instance.CreateBPXBankAccountInternal().ModifyConnectionItem_Internal(
                                EntryItemType.Hojo, new List<int> { beHojo.Id });
            // The bank-account connection step and the deposit/withdrawal journal setting step
            // both take a new one-element list of the ID rather than hojoIds.
            if (resultBX.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultBX.ErrorCode.Substring(8), resultBX.ErrorMessage);
                results.InnerResult = resultBX;
                return results;
            }
            
            // 入出金仕訳設定
            var resultsEB = BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.Hojo,  new List<int> { beHojo.Id });
            if (resultsEB.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsEB.ErrorCode.Substring(8), resultsEB.ErrorMessage);
                results.InnerResult = resultsEB;
                return results;
            }

            //為替換算パターンデータチェック
            var resultsExchangePattern = BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(EntryItemType.Hojo, hojoIds);
            if (resultsExchangePattern.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsExchangePattern.ErrorCode.Substring(8), resultsExchangePattern.ErrorMessage);
                results.InnerResult = resultsExchangePattern;
                return results;
            }

            // 補助科目に設定されている日付毎外貨期首残高情報の削除
            var bedCondtF = new BEDateZanFCInfoCondition();
            // Foreign-currency opening balance info is cleared with the same two-pass split as the
            // opening balances above: first NotEqual to IntDate.Empty with false, then Equal with
            // the default argument.
            bedCondtF.HojoId = beHojo.Id;
            bedCondtF.Date = IntDate.Empty;
            bedCondtF.DateOperator = WhereQueryOperator.NotEqual;
            var resultsDateZanFC = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(bedCondtF, false);
            if (resultsDateZanFC.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsDateZanFC.ErrorCode.Substring(8), resultsDateZanFC.ErrorMessage);
                results.InnerResult = resultsDateZanFC;
                return results;
            }

            var bedCondtFEmpty = new BEDateZanFCInfoCondition();
            bedCondtFEmpty.HojoId = beHojo.Id;
            bedCondtFEmpty.Date = IntDate.Empty;
            bedCondtFEmpty.DateOperator = WhereQueryOperator.Equal;
            var resultsEmptyDateZanFC = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(bedCondtFEmpty);
            if (resultsEmptyDateZanFC.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsEmptyDateZanFC.ErrorCode.Substring(8), resultsEmptyDateZanFC.ErrorMessage);
                results.InnerResult = resultsEmptyDateZanFC;
                return results;
            }

            // ほのぼのNEXT受入設定
            var resultsHn = BCFactory.Instance.CreateBCHnReceiveMatchingInternal().ModifyEntry_Internal(EntryItemType.Hojo, hojoIds);
            if (resultsHn.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultsHn.ErrorCode.Substring(8), resultsHn.ErrorMessage);
                results.InnerResult = resultsHn;
                return results;
            }

            // 一覧表出力パターン
            if (!commonHojoList.Any(commonHojo => commonHojo.Id != beHojo.Id))
            {
                // List-output-pattern entries are changed by union ID only when commonHojoList
                // holds no sub-account other than the one being deleted, so a union still used by
                // another sub-account keeps those entries.
                var resultLC = BCFactory.Instance.CreateBCListConditionInternal().ModifyEntry_Internal(ListConditionEntryItemType.HojoUnionId, beHojo.HojoUnionId, true);
                if (resultLC.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(resultLC.ErrorCode.Substring(8), resultLC.ErrorMessage);
                    results.InnerResult = resultLC;
                    return results;
                }
            }

            // IMPORTANT: 補助科目削除の前に科目情報を取得しておく
            if (!context.RetrieveKmk(target.KmkId)) return results;
            #endregion
            #region マスタ本体削除

            // The delete is the only step here that can throw ReferenceConstraintException; every
            // earlier step reports errors through BusinessResult instead.
            var daHojo = DAFactory.Instance.CreateDAHojo();
            try
            {
                // The second argument is true when another sub-account shares the union. This lets the data
                // access layer treat the shared union rows differently from a lone sub-account.
                daHojo.Delete(target, commonHojoList.Any(commonHojo => commonHojo.Id != beHojo.Id));
            }
            catch (ReferenceConstraintException refEx)
            {
                // Each known foreign-key name maps to a ConstraintReferenceBy with code 005 and a
                // message naming the data that still refers to the sub-account; several names can
                // share one message, for example FK_AutoEntry_DrHojoId and FK_AutoEntry_CrHojoId
                // both give 自動仕訳.
                ConstraintReferenceBy constraintResult = null;

                //参照制約エラーのチェック
                switch (refEx.Constraint)
                {
                    //自動仕訳
                    case "FK_AutoEntry_DrHojoId":
                    case "FK_AutoEntry_CrHojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "自動仕訳", "削除"));
                        break;
                    // 期首残高
                    case "FK_DateZan_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "期首残高", "削除"));
                        break;
                    // 仕訳データ
                    case "FK_JournalData_HojoId":
                    case "FK_JournalData_MatchHojoId":
                    case "FK_JournalAllocation_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "仕訳データ", "削除"));
                        break;
                    //予約科目・補助
                    case "FK_ReserveKmkHojo_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "予約科目・補助", "削除"));
                        break;
                    //予約伝票
                    case "FK_ReserveEntry_DrKmkId":
                    case "FK_ReserveEntry_CrKmkId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2("予約伝票", target, "自動仕訳", "削除"));
                        break;
                    // 予算データ
                    case "FK_Budget_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "予算データ", "削除"));
                        break;
                    // 過年度実績データ
                    case "FK_PastZan_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "過年度実績データ", "削除"));
                        break;
                    //配賦パターン
                    case "FK_AllocationDestination_HojoId":
                    case "FK_AllocationSource_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "配賦パターン", "削除"));
                        break;
                    //給与仕訳
                    case "FK_JournalPay_DrHojoId":
                    case "FK_JournalPay_CrHojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "給与仕訳", "削除"));
                        break;
                    //振込先
                    case "FK_BankTransfer_HojoUnionId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "振込先", "削除"));
                        break;
                    //補助科目銀行口座連携制御
                    case "FK_BankAccountConnectionKmk_BankAccountHojoId":
                    case "FK_BankAccountConnectionKmk_CommissionPaidHojoId":
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, BEBankAccountConnectionKmk.MasterName, "削除"));
                        break;
                    // 入出金仕訳設定
                    case "FK_EBJournalSetting_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "入出金仕訳設定", "削除"));
                        break;
                    // 為替換算パターン
                    case "FK_ExchangePattern_CrHojoId":
                    case "FK_ExchangePattern_DrHojoId":
                    case "FK_ExchangePatternEntry_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "為替換算パターン", "削除"));
                        break;
                    // 補助科目日付毎外貨期首残高情報
                    case "FK_DateZanFCInfo_HojoId":
                        // The foreign-currency opening balance constraint reports the same 期首残高
                        // label as FK_DateZan_HojoId, so the user sees one name for both tables.
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "期首残高", "削除"));
                        break;
                    // ほのぼのNEXT受入設定
                    case "FK_HnReceiveMatching_DrHojoId":
                    case "FK_HnReceiveMatching_CrHojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "ほのぼのNEXT受入設定", "削除"));
                        break;
                    // 外貨管理科目・補助情報
                    case "FK_FCManageKmkHojo_HojoId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "外貨管理科目・補助", "削除"));
                        break;
                    // 一覧表出力パターン
                    case "FK_ListConditionEntry_EntryHojoUnionId":
                        constraintResult = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, target, "一覧表出力パターン", "削除"));
                        break;
                    default:
                        // A bare throw rethrows the exception with its stack trace intact, so an
                        // unmapped constraint name leaves Erase as an exception instead of a
                        // BusinessResult.
                        throw;
                }

                // The result of SetConstraintError is returned directly, not the local results
                // variable.
                return context.SetConstraintError(constraintResult);
            }
            #endregion
            //マスタログを作る
            if (!context.RetrieveKmk(target.KmkId)) return results;
            // A delete log entry leaves every New field empty and records the removed
            // sub-account's code, name and formal name, with the parent account code from
            // context.Kmk.
            var masterLog = new BEMasterLog
            {
                Kind = MasterLogKind.Hojo,
                Type = MasterLogType.Delete,
                NewCode = string.Empty,     //使わない
                NewName = string.Empty,     //使わない
                NewFormalName = string.Empty,   //使わない
                NewParentCode = string.Empty,   //使わない。科目はかならず制約で存在チェックしているから削除されない
                OldCode = target.Code,
                OldName = target.Name,
                OldFormalName = target.FormalName,
                OldParentCode = context.Kmk.Code,
            };
            // The single log entry goes in a one-element list with true as the second argument; a
            // failure here returns after the master row has already been deleted within this call.
            var resultsMasterLog = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(
                new List<BEMasterLog> { masterLog }, true);
            if (resultsMasterLog.Status == BusinessStatus.Error)
            {
                results = context.SetConstraintError(
                    resultsMasterLog.ErrorCode.Substring(8),
                    resultsMasterLog.ErrorMessage);
                results.InnerResult = resultsMasterLog;
                return results;
            }

            #region 排他解除
            //すべて排他を解放する
            foreach (var beExByTable in resultsLock.LockedRecords)
            {
                // Batch locks are released one at a time, and the first failed unlock returns at
                // once, so any locks after it in LockedRecords are not released by this call.
                var unlock = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(beExByTable);
                if (unlock.Status == BusinessStatus.Error)
                {
                    results = context.SetConstraintError(unlock.ErrorCode.Substring(8), unlock.ErrorMessage);
                    results.InnerResult = unlock;
                    return results;
                }
            }
            // context.Unlock runs only after every batch lock has been released.
            context.Unlock();
            #endregion

            #region //操作ログ
            // The four summary values fill the @KmkCode, @KmkName, @Code and @Name placeholders in
            // the OperationLogEntryAttribute template on Erase, so the names must match that
            // template exactly.
            var bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@KmkCode", context.Kmk.Code);
            bpContext.SetOpLogSummary("@KmkName", context.Kmk.Name);
            bpContext.SetOpLogSummary("@Code", target.Code);
            bpContext.SetOpLogSummary("@Name", target.Name);
            #endregion

            // On success this returns the result produced by CheckConstraints, with no error set
            // by any later step.
            return results;
        }
    }
}
