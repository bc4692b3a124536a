 /*
  * Deletes one account master record after validating it, locking a fixed set of related masters,
  * and checking, clearing or erasing each related master's use of the account. Erase runs
  * framework constraints through a BCKmkMethodContext, batch-locks the masters named in a
  * name-to-display-name dictionary, then calls one internal component per related master in a
  * fixed sequence, stopping at the first Error result. Only when every step succeeds does it
  * delete the row through the data-access layer, turning a known foreign-key violation into a
  * readable reference error. It then writes a master log entry, releases the batch locks and the
  * context's lock, and fills the operation-log placeholders. Failures are reported through the
  * shared method context, usually with the inner component's result attached as InnerResult.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目コンポーネントの実装クラスです。
    /// </summary>
    public partial class BCKmk : System.ContextBoundObject, IBCKmkInternal, IBCKmk
    {
        #region Erase

        /// <summary>
        ///				<para>削除します。</para>
        /// </summary>
        /// <param name="beKmk">消えるデータの内容</param>
        /// <returns><para>ビジネス処理結果</para>
        /// <para>Status : 処理結果</para>
        /// <para>ErrorCode : 制約違反エラーコード</para>
        /// <para>ErrorMessage : 制約違反エラーメッセージ、またはエラーメッセージ</para></returns>
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, "勘定科目[@Code @Name]を削除")]
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCKMK030900")]
        public BusinessResult Erase(BEKmk beKmk)
        {
            // reslt is handed to the method context and is the value returned on most paths; it is
            // replaced just below by the outcome of CheckConstraints.
            var reslt = new BusinessResult();
            var mcontext = new BCKmkMethodContext(reslt);	// メソッドに与えられた情報が格納される

            #region 制約判定
            mcontext.Target = beKmk;
            mcontext.MethodCode = MethodCode_Erase;
            // The record must pass every constraint added here before any related master is
            // touched; the codes 003 and 004 given to the existence and update constraints are the
            // constraint codes reported when those checks fail, with messages built from Info and
            // beKmk.
            mcontext.Constraints.Add(new ExceptionConstraintNotNull());
            mcontext.Constraints.Add(new ExceptionConstraintSpec());
            mcontext.Constraints.Add(new ConstraintBeginLock());
            mcontext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beKmk)));
            mcontext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beKmk)));
            mcontext.Constraints.Add(new ExceptionConstraintDeleteFlag());
            mcontext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase, ConstraintInputLockEntity.MessageType.Simple));
            // An Error status stops the method here, before the batch lock on related masters is
            // attempted.
            reslt = mcontext.CheckConstraints();
            if (reslt.Status == BusinessStatus.Error)
                return reslt;
            #endregion
            #region 排他ロック
            // 使用可能な全てのマスターに対してロックをする
            var eDic = new Dictionary<string, string> {
                /* [Key]:リソースManagerReLockOffExceptionのTable内で使用しているName(文字列検索しているため)
                   [value]:表示名称 */
                {"Rem","摘要文"},
		        {"Auto","自動仕訳"},
                {"Reserve","予約伝票"},
                {"AllocationCalculatedItem","実績計算項目"},
                {"AllocationBasis","配賦基準"},
                {"AllocationPattern","配賦パターン"},
		        {"ReserveKmkHojo","予約科目・補助"},
                {"Budget","予算データ"},
	            {"PastZan","過年度実績データ"},
	            {"TrialBalance","試算表パターン"},
	            {"BusinessAnalysisExpression","経営分析計算式"},
		        {"McaBusinessAnalysisCalculationItem","経営分析表計算項目"},
	            {"JournalPay","給与仕訳"},
                {"JournalErrorMessage","伝票エラーメッセージ"},
                {"BankAccountConnectionKmk",BEBankAccountConnectionKmk.MasterName},
                {"EBJournalSetting","入出金仕訳設定"},
                {"TsConnectionItem","達人シリーズ連動項目"},
                {"ExchangePattern","為替換算パターン"},
                {"HnReceiveMatching","ほのぼのNEXT受入設定"},
            };

            // The dictionary keys are the lock names sent to BatchAllLocks_Internal, and the
            // values are used only to name, in the lock error message, the first master that could
            // not be locked. Each name the locker can report back in ExclusiveRecords must
            // therefore appear as a key, or the lookup below throws KeyNotFoundException.
            var locker = BCCommonFactory.Instance.CreateBCExclusiveRecord();
            // Two outcomes are handled separately: an Error status means the locking call itself
            // failed, while IsLocked false means it ran but at least one listed master is held by
            // another user.
            var lkr = locker.BatchAllLocks_Internal(eDic.Keys.ToList());

            // ロックが取れなかった場合は、エラー
            if (lkr.Status == BusinessStatus.Error)
            {
                // Substring(8) drops the first eight characters of the inner error code and keeps
                // the rest as this method's constraint code; for a code shaped like BCKMK030900
                // that leaves 900. The same trimming is applied to every inner result below, so
                // each inner code needs at least eight characters.
                mcontext.SetConstraintError(lkr.ErrorCode.Substring(8),lkr.ErrorMessage);
				reslt.InnerResult = lkr;
				return reslt;
            }
            // 排他を行ったとき取れなかったマスタがあったら、それを解除して終了
            if (!lkr.IsLocked)
            {
                // 変数バック
                var tbname = eDic[lkr.ExclusiveRecords[0].Name];
                // Only the first record in ExclusiveRecords is reported: its lock name is mapped
                // to a display name through eDic, its user id is turned into a user name, and the
                // message is built for the 削除 action under constraint code 002.
                var username = BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lkr.ExclusiveRecords[0].UserId);
                var erMsg = ErrorMessageConstraint.GetLockMessage4(tbname, username, Info, "削除");
                mcontext.SetConstraintError("002",erMsg);
                return reslt;
            }
            #endregion
            #region 摘要文チェック

            // From here on, each related master is handled by its own internal component, keyed by
            // this account's id. Each step runs only if all earlier ones succeeded, and the first
            // Error result is copied into the context and attached as InnerResult. This call takes
            // the bare id, while most later calls take EntryItemType.Kmk with a list of ids.
            BusinessResult result = BCFactory.Instance.CreateBCRemInternal().ModifyEntry_Internal(beKmk.Id);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 自動仕訳チェック
            // One single-element id list is shared by every later call that takes a list of ids.
            List<int> idList = new List<int> { beKmk.Id };
            result = BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(EntryItemType.Kmk, idList, false);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 予約伝票チェック
            result = BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(EntryItemType.Kmk,idList, false);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 配賦パターンチェック
            result = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(EntryItemType.Kmk, idList, false);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 予約科目・補助チェック
            result = BCFactory.Instance.CreateBCReserveKmkHojoInternal().ModifyEntry_Internal(EntryItemType.Kmk, idList);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8),result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 期首残高データ(外貨/本体)の削除
            // Opening balances are erased in two passes for the same account: first the rows whose
            // date is not IntDate.Empty, passing false as the second argument, then the rows whose
            // date equals IntDate.Empty, passing true.
            var convateCond = new BEDateZanCondition();
            convateCond.KmkId = beKmk.Id;
            convateCond.Date = IntDate.Empty;
            convateCond.DateOperator = WhereQueryOperator.NotEqual;
            result = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(convateCond,false);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            // A fresh condition object is built for the second pass, so nothing set for the first
            // pass carries over except the fields assigned again here.
            convateCond = new BEDateZanCondition();
            convateCond.KmkId = beKmk.Id;
            convateCond.Date = IntDate.Empty;
            // 空日は期首残管理
            convateCond.DateOperator = WhereQueryOperator.Equal;
            result = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(convateCond,true);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                reslt.InnerResult = result;
                return reslt;
            }
            #endregion
            #region 予算データチェック
			// Budget rows are batch-erased, not just checked; the account id is the only non-zero
			// argument given.
			result = BCFactory.Instance.CreateBCBudgetInternal().BatchErase_Internal(0, beKmk.Id, 0);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
            }
            #endregion
            #region 過年度実績データチェック
			// Past-year result rows are erased in the same way, with the account id as the only
			// non-zero and non-null argument.
			result = BCFactory.Instance.CreateBCPastZanInternal().BatchErase_Internal(0, beKmk.Id, 0, null, null);
            if (result.Status == BusinessStatus.Error)
            {
                mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
            }
			#endregion

			#region 試算表パターンより「取得科目」、「区分を構成するパターン明細」の対象科目IDを取除く
			// Two separate trial-balance pattern calls are made, both keyed by the account id, and
			// the second runs only if the first succeeds.
			result = BCFactory.Instance.CreateBCTrialBalancePatternInternal().EraseCombine_Internal(beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
           	result = BCFactory.Instance.CreateBCTrialBalancePatternInternal().EraseExpandKmk_Internal(beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 補助項目連携より勘定科目IDを解除する
			// The account id goes in the first argument and zero in the second.
			result = BCFactory.Instance.CreateBCAreaUserInternal().ReleaseMaster_Internal(beKmk.Id, 0);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 経営分析表計算式
			result = BCFactory.Instance.CreateBCBusinessAnalysisExpressionInternal().ModifyEntry_Internal(beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 経営分析表計算項目の摘要文のチェック
			result = BCFactory.Instance.CreateBCMcaBusinessAnalysisCalculationItemInternal().ModifyEntry_Internal(beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				// Unlike the neighbouring steps, this error is handed whole to
				// SetAccConstraintError, and InnerResult is not set here.
				mcontext.SetAccConstraintError(result);
				return reslt;
			}
			#endregion

			#region 給与仕訳チェック
			result = BCFactory.Instance.CreateBCJournalPayInternal().ModifyEntry_Internal(EntryItemType.Kmk, beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 決算書五期対比データの「削除の時、勘定科目で解除する」
			result = BCFactory.Instance.CreateBCFinancialStatementsRetroactionInternal().Erase_Internal(beKmk.Id);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 伝票エラーメッセージチェック
			result = BCFactory.Instance.CreateBCJournalErrorMessageInternal().ModifyEntry_Internal(idList);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 銀行口座連携解除
			// 銀行口座連携チェック
			result = BCFactory.Instance.CreateBPXBankAccountInternal().ModifyConnectionItem_Internal(EntryItemType.Kmk, new List<int> { beKmk.Id });
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}

			#endregion

			#region 入出金仕訳設定チェック
			//入出金仕訳設定チェック
			result = BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.Kmk, new List<int> { beKmk.Id },false);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 達人連動項目チェック
			// This result is held in its own variable, result_ts, but is checked and reported the
			// same way as the others.
			var result_ts = BCFactory.Instance.CreateBCTsConnectionItemInternal().ModifyEntry_Internal(new List<int> { beKmk.Id });
			if (result_ts.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result_ts.ErrorCode.Substring(8), result_ts.ErrorMessage);
				reslt.InnerResult = result_ts;
				return reslt;
			}
			#endregion

			#region 為替換算パターンチェック
			result = BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(EntryItemType.Kmk, idList, false);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 外貨の期首残高
			// Foreign-currency opening balances follow the same two-pass pattern as the base
			// balances above: dates other than IntDate.Empty with false, then IntDate.Empty itself
			// with true.
			var fcInfoCond = new BEDateZanFCInfoCondition();
			fcInfoCond.KmkId = beKmk.Id;
			fcInfoCond.Date = IntDate.Empty;
			// 空日以外は期首残管理
			fcInfoCond.DateOperator = WhereQueryOperator.NotEqual;
			var fcResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(fcInfoCond, false);
			if (fcResult.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(fcResult.ErrorCode.Substring(8), fcResult.ErrorMessage);
				reslt.InnerResult = fcResult;
				return reslt;
			}
			fcInfoCond = new BEDateZanFCInfoCondition();
			fcInfoCond.KmkId = beKmk.Id;
			fcInfoCond.Date = IntDate.Empty;
			// 空日は期首残管理
			fcInfoCond.DateOperator = WhereQueryOperator.Equal;
			fcResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(fcInfoCond, true);
			if (fcResult.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(fcResult.ErrorCode.Substring(8), fcResult.ErrorMessage);
				reslt.InnerResult = fcResult;
				return reslt;
			}
			#endregion

			#region ほのぼのＮＥＸＴ受入設定チェック

			// This is the last related-master step; once it succeeds, the account row itself is
			// deleted.
			result = BCFactory.Instance.CreateBCHnReceiveMatchingInternal().ModifyEntry_Internal(EntryItemType.Kmk, idList);
			if (result.Status == BusinessStatus.Error)
			{
				mcontext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
				reslt.InnerResult = result;
				return reslt;
			}
			#endregion

			#region 勘定科目削除
			// The record to delete is read from the context's Source rather than from the caller's
			// argument, so its Code, Name and FormalName are what go into the master log and the
			// operation-log summary. The as cast yields null if Source is not a BEKmk.
			var kmk = mcontext.Source as BEKmk;

			try
			{
				// Even after the steps above, the delete can fail with
				// ReferenceConstraintException when some row still references the account through
				// a foreign key.
				DAFactory.Instance.CreateDAKmk().Delete(kmk);
			}
			catch (ReferenceConstraintException ex)
			{
				// Each known foreign-key name maps to a display name for the referencing data,
				// always under constraint code 005 with the 削除 action. Several names can share one
				// label: FK_JournalData_KmkId, FK_JournalData_TaxKmkId, FK_JournalData_MatchKmkId
				// and FK_JournalAllocation_KmkId all report 仕訳データ. A new table that references the
				// account needs its own case here to get a readable message.
				ConstraintReferenceBy cerr = null;
				switch (ex.Constraint)
				{
					case "FK_DateZan_KmkId":	// 期首残高データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "期首残高", "削除"));
						break;
					case "FK_Kmk_ConnectionKmkId":	// 部品データ：関連科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "他の勘定科目の関連科目", "削除"));
						break;
					case "FK_Hojo_KmkId":	// 補助科目データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "補助科目", "削除"));
						break;
					case "FK_RemEntry_EntryCrKmkId":	// 摘要文データ：貸方科目ID
					case "FK_RemEntry_EntryDrKmkId":	// 摘要文データ：借方科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "摘要文", "削除"));
						break;
					case "FK_AutoEntry_CrKmkId":	// 自動仕訳データ：貸方科目ID
					case "FK_AutoEntry_DrKmkId":	// 自動仕訳データ：借方科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "自動仕訳", "削除"));
						break;
					case "FK_ReserveKmkHojo_KmkId":	// 予約伝票（科目・補助）データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "予約科目・補助", "削除"));
						break;
					case "FK_Budget_KmkId":	// 予算データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "予算データ", "削除"));
						break;
					case "FK_MasterLock_LockKmkId": // マスターロック：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "マスターロック", "削除"));
						break;
					case "FK_JournalData_KmkId": // 仕訳データ：勘定科目ID
					case "FK_JournalData_TaxKmkId": // 仕訳データ：消費税科目ID
					case "FK_JournalData_MatchKmkId": // 仕訳データ：対象科目ID：
                    case "FK_JournalAllocation_KmkId": // 仕訳配賦データ：勘定科目ID：
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "仕訳データ", "削除"));
						break;
					case "FK_ReserveEntry_DrKmkId":	// 予約伝票データ：借方科目ID
					case "FK_ReserveEntry_CrKmkId":	// 予約伝票データ：貸方科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "予約伝票", "削除"));
						break;
					case "FK_PastZan_KmkId":	// 過年度実績データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "過年度実績データ", "削除"));
						break;
					case "FK_AllocationDestination_KmkId":	// 配賦先データ：勘定科目ID
					case "FK_AllocationPattern_KmkId":	// 配賦パターンデータ：勘定科目ID
					case "FK_AllocationSource_KmkId":	// 配賦元データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "配賦パターン", "削除"));
						break;
					case "FK_BusinessAnalysisItemEntry_KmkId":	// 経営分析計算項目データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "経営分析計算項目", "削除"));
						break;
					case "FK_McaBusinessAnalysisCalculationItemEntry_KmkId":	// 経営分析表計算項目データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "経営分析表計算項目", "削除"));
						break;
					case "FK_JournalPay_DrKmkId":
					case "FK_JournalPay_CrKmkId":
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "給与仕訳", "削除"));
						break;
					case "FK_JournalErrorMessageEntry_EntryDrKmkId":
					case "FK_JournalErrorMessageEntry_EntryCrKmkId":
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "伝票エラーメッセージ", "削除"));
						break;
					case "FK_BankAccountConnectionKmk_BankAccountKmkId":		// 銀行口座連携：口座科目ＩＤ
					case "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId":// 銀行口座連携：雑収入科目ＩＤ
					case "FK_BankAccountConnectionKmk_CommissionPaidKmkId":     // 銀行口座連携：支払手数料科目ＩＤ
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, BEBankAccountConnectionKmk.MasterName, "削除"));
						break;
					case "FK_EBJournalSetting_KmkId":	// 入出金仕訳設定：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "入出金仕訳設定", "削除"));
						break;
					case "FK_TsConnectionItemEntry_KmkId":	// 達人連動項目
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "達人シリーズ連動項目", "削除"));
						break;
                    case "FK_ExchangePattern_CrKmkId":	// 為替換算パターン：貸方科目ＩＤ
                    case "FK_ExchangePattern_DrKmkId":	// 為替換算パターン：借方科目ＩＤ
                    case "FK_ExchangePatternEntry_KmkId":	// 為替換算パターン明細：勘定科目ＩＤ
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "為替換算パターン", "削除"));
						break;
					case "FK_DateZanFCInfo_KmkId":	// 外貨：期首残高データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "期首残高", "削除"));
						break;
					case "FK_HnReceiveMatching_DrKmkId":	// ほのぼのNEXT受入設定DelFlgDef:借方勘定科目ID
					case "FK_HnReceiveMatching_CrKmkId":	// ほのぼのNEXT受入設定DelFlgDef:貸方勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk,"ほのぼのNEXT受入設定",  "削除"));
						break;
					case "FK_AllocationCalculatedItemEntry_KmkId":	// 実績計算項目データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "実績計算項目", "削除"));
						break;
					case "FK_AllocationBasis_KmkId":	// 配賦基準データ：勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "配賦基準", "削除"));
						break;
					case "FK_FCManageKmkHojo_KmkId":	// 外貨管理科目・補助データ:勘定科目ID
						cerr = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, kmk, "外貨管理科目・補助", "削除"));
						break;
					default:
						// A bare throw rethrows the original exception with its stack trace, so a
						// foreign key not listed above surfaces as an exception rather than as a
						// constraint error.
						throw;
				}
				// This path returns the context's result directly, so the master log, the lock
				// release and the operation-log summary below are not reached.
				return mcontext.SetConstraintError(cerr);
			}

			#region マスタログ情報の登録

			// The log records a deletion: the New fields are empty strings and the Old fields come
			// from the deleted record, except OldParentCode, which is left empty.
			var log = new BEMasterLog()
			{
				Kind = MasterLogKind.Kmk,
				Type = MasterLogType.Delete,
				NewCode = string.Empty,
				NewName = string.Empty,
				NewFormalName = string.Empty,
				NewParentCode = string.Empty,
				OldCode = kmk.Code,
				OldName = kmk.Name,
				OldFormalName = kmk.FormalName,
				OldParentCode = string.Empty
			};

			// The single log entry is sent as a one-element list, with true as the second
			// argument.
			var logResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { log }, true);

			if (logResult.Status == BusinessStatus.Error)
			{
				// Here, and in the unlock loop, reslt is reassigned from the context's return
				// value before InnerResult is attached.
				reslt = mcontext.SetConstraintError(logResult.ErrorCode.Substring(8), logResult.ErrorMessage); //制約違反としてエラーメッセージを格納して返す
				reslt.InnerResult = logResult;
				return reslt;
			}
			#endregion

			#endregion

			#region 排他解除
			// Each record in lkr.LockedRecords is released one by one through a newly created
			// BCExclusiveRecord, and the method returns on the first failed unlock.
			foreach (var lockInfo in lkr.LockedRecords)
			{
				var unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(lockInfo);
				if (unlockResult.Status == BusinessStatus.Error)
				{
					reslt = mcontext.SetConstraintError(unlockResult.ErrorCode.Substring(8), unlockResult.ErrorMessage);
					reslt.InnerResult = unlockResult;
					return reslt;
				}
			}
			// メソッドコンテキストにて、取得したロック解除
			mcontext.Unlock();
			#endregion
            #region OpLog用サマリ情報
            // The @Code and @Name keys match the placeholders in the OperationLogEntry template on
            // this method, and are filled from the deleted record's values.
            var tlogContext = CallContextAccessor.GetBPContext();
            tlogContext.SetOpLogSummary("@Code", kmk.Code);
            tlogContext.SetOpLogSummary("@Name", kmk.Name);
			#endregion



            // On success this is the result produced by CheckConstraints, since reslt is
            // reassigned after that only on error paths.
            return reslt;
        }
        #endregion
    }
}
