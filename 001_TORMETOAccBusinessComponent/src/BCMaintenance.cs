/*
 * Runs data-maintenance operations for the accounting data: batch erasure of masters and journal
 * data, code-length conversion, initialisation of patterns and tables, bulk tax-rate updates, and
 * recalculation of daily totals. Most public methods follow the same path. They build a
 * BCMaintenanceMethodContext, add constraints and run CheckConstraints, take locks, delegate to
 * internal components from BCFactory or to DAMaintenance, and release the locks at the end of the
 * success path. Inner failures are re-coded, either by joining a local method code with the last
 * three characters of the inner error code or through SetConstraintError. The journal-changing
 * methods call CalculateDateZan over the condition's adjusted date range after they update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// データの保守のビジネスロジックを実装するクラスです。
	/// </summary>
	[ExceptionContext("データの保守", "BCMAT", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCMaintenance : ContextBoundObject, IBCMaintenance, IBCMaintenanceInternal
	{
		#region 定数

		/// <summary>
		/// Holds the same literal as the first argument of the class-level ExceptionContext
		/// attribute.
		/// </summary>
		internal const string Info = "データの保守";
		/// <summary>
		/// Holds the same prefix as the ExceptionContext attribute, and every method code constant
		/// below begins with it. UpdateDrCrMatchNumber passes it to ErrorCode.GetErrorCodeString
		/// when it builds its error code.
		/// </summary>
		internal const string ErrCode = "BCMAT";
		/// <summary>
		/// Suffix appended to a method code to form each MethodException ErrCode. For example,
		/// MethodCode_BatchEraseRem plus this value gives "BCMAT701900", which is eleven
		/// characters. The Substring(8, 3) calls below read the same last three positions from
		/// inner codes.
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// 摘要一括削除
		/// </summary>
		private const string MethodCode_BatchEraseRem = "BCMAT701";

		/// <summary>
		/// 摘要初期化
		/// </summary>
		private const string MethodCode_InitializeRem = "BCMAT703";

		/// <summary>
		/// 勘定科目
		/// </summary>
		private const string MethodCode_ChangeCodeLengthKmk = "BCMAT610";

		/// <summary>
		/// 補助科目
		/// </summary>
		private const string MethodCode_ChangeCodeLengthHojo = "BCMAT610";

		/// <summary>
		/// 部門
		/// </summary>
		private const string MethodCode_ChangeCodeLengthBu = "BCMAT610";

		/// <summary>
		/// 部門グループ
		/// </summary>
		private const string MethodCode_ChangeCodeLengthBuGroup = "BCMAT610";

		/// <summary>
		/// 部門グループメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseBuGroup = "BCMAT701";

		/// <summary>
		/// 期首残高メンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseBeginningBalance = "BCMAT701";

		/// <summary>
		/// 月別自動付番カウンタ
		/// </summary>
		private const string MethodCode_ModifyJournalNumber = "BCMAT504";

		/// <summary>
		/// 仕訳データの再集計
		/// </summary>
		private const string MethodCode_CalculateDateZan = "BCMAT650";

		/// <summary>
		/// 仕訳データの一括承認
		/// </summary>
		private const string MethodCode_BatchApprove = "BCMAT602";

		/// <summary>
		/// 仕訳データの削除(二重線付加)
		/// </summary>
		private const string MethodCode_BatchLogicalDelete = "BCMAT710";

		/// <summary>
		/// 仕訳データの削除(データ削除)
		/// </summary>
		private const string MethodCode_BatchPhysicalDelete = "BCMAT711";

		/// <summary>
		/// 二重線付データ削除
		/// </summary>
		private const string MethodCode_BatchEraseLogicalDeletedData = "BCMAT712";

		/// <summary>
		/// 決算書パターン初期化
		/// </summary>
		private const string MethodCode_InitializeFinancialStatements = "BCMAT703";

		/// <summary>
		/// 決算届パターンマスターメンテナンス
		/// </summary>
		private const string MethodCode_InitializeMcaFinancialDeliverablesPattern = "BCMAT703";

		/// <summary>
		/// 予算・過年度実績の一括削除
		/// </summary>
		private const string MethodCode_BatchEraseBudget = "BCMAT701";

		/// <summary>
		/// 試算表パターンマスターメンテナンス
		/// </summary>
		private const string MethodCode_InitializeTrialBalance = "BCMAT703";

		/// <summary>
		/// 過年度実績の一括削除
		/// </summary>
		private const string MethodCode_BatchErasePastZan = "BCMAT701";

		/// <summary>
		/// キャッシュ・フロー仕訳 の更新
		/// </summary>
		private const string MethodCode_UpdateCashFlowJournal = "BCMAT653";

		/// <summary>
		/// 資金繰仕訳 の更新
		/// </summary>
		private const string MethodCode_UpdateFinancingJournal = "BCMAT654";

		/// <summary>
		/// 勘定科目マスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseKmk = "BCMAT701";

		/// <summary>
		/// 補助科目マスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseHojo = "BCMAT701";

		/// <summary>
		/// 自動仕訳マスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseAuto = "BCMAT701";

		/// <summary>
		/// 予約伝票マスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseReserve = "BCMAT701";

		/// <summary>
		/// 税区分テーブル初期化
		/// </summary>
		private const string MethodCode_InitializeTaxClass = "BCMAT703";

		/// <summary>
		/// キャッシュ・フロー項目初期化
		/// </summary>
		private const string MethodCode_InitializeCashFlowItem = "BCMAT703";

		/// <summary>
		/// キャッシュ・フロー計算テーブルの初期化
		/// </summary>
		private const string MethodCode_InitializeCashFlow = "BCMAT703";

		/// <summary>
		/// 資金繰計算項目初期化
		/// </summary>
		private const string MethodCode_InitializeFinancingItem = "BCMAT703";

		/// <summary>
		/// 部門マスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseBu = "BCMAT701";

		/// <summary>
		/// 仕訳データの再集計
		/// </summary>
		private const string MethodCode_UpdateDrCrMatchNumber = "BCMAT658";

		/// <summary>
		/// 伝票エラーメッセージマスターメンテナンス
		/// </summary>
		private const string MethodCode_BatchEraseJournalErrorMessage = "BCMAT701";

		/// <summary>
		/// マスターの前期部門との関連付け解除
		/// </summary>
		private const string MethodCode_ClearMasterOrgId = "BCMAT704";

		/// <summary>
		/// 消費税率変更【勘定科目属性】
		/// </summary>
		private const string MethodCode_Update5Percent = "BCMAT659";

		/// <summary>
		/// 消費税率一括変更
		/// </summary>
		private const string MethodCode_BatchUpdate5Percent = "BCMAT660";

		/// <summary>
		/// 消費税率変更【勘定科目属性】
		/// </summary>
		private const string MethodCode_Update8Percent = "BCMAT676";

		/// <summary>
		/// 消費税率一括変更
		/// </summary>
		private const string MethodCode_BatchUpdate8Percent = "BCMAT677";

		/// <summary>
		/// フセン一括削除
		/// </summary>
		private const string MethodCode_BatchEraseLabel = "BCMAT701";

		/// <summary>
		/// スタンプ一括削除
		/// </summary>
		private const string MethodCode_BatchEraseStamp = "BCMAT701";

		/// <summary>
		/// Method code used only by BatchUpdateLayoutVersion_Internal, both in its MethodException
		/// attribute and as the prefix when that method re-codes failures from the pattern
		/// components.
		/// </summary>
		private const string MethodCode_BatchUpdateLayoutVersion = "BCMAT663";

		/// <summary>期首残高引継ぎのシミュレーション</summary>
		private const string MethodCode_CalcTransferSimulation = "BCMAT359";

		/// <summary>
		/// Method code for ExecuteTransferBeginningBalance. It appears only in that method's
		/// MethodException attribute, because the method returns the internal transfer result
		/// unchanged.
		/// </summary>
		private const string MethodCode_ExecuteTransferBeginningBalance = "BCMAT665";
		/// <summary>
		/// Method code shared by BatchModifyTaxClass_Kmk and BatchModifyTaxClass_Hojo, so re-coded
		/// failures from either method begin with the same eight characters.
		/// </summary>
		private const string MethodCode_BatchModifyTaxClass = "BCMAT667";

		#endregion


		#region 摘要

		#region BatchEraseRem 摘要一括削除                                
		

		/// <summary>                                                       
		/// 摘要一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseRem + ExpErrCode, Subject = "摘要文"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[摘要マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseRem()
		{
            // This result is returned as created whenever the inner erase does not report Error,
            // so on success the caller receives a fresh BusinessResult with nothing set on it.
            BusinessResult ret = new BusinessResult();

            // All of the erase logic lives in the internal remark component. This method sets up
            // no constraint, lock or operation-log detail of its own and runs under the
            // TransactionSupport(Required) attribute.
            BusinessResult internalResult = BCFactory.Instance.CreateBCRemInternal().BatchErase_Internal();
            if (internalResult.Status == BusinessStatus.Error)
            {
                // Re-codes the failure as MethodCode_BatchEraseRem followed by characters 8 to 10
                // of the inner code. An inner code "BCREM123456" would give "BCMAT701456". The
                // inner code must have at least 11 characters, or Substring throws
                // ArgumentOutOfRangeException.
                ret.SetErrorInfo(MethodCode_BatchEraseRem + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                // Keeps the unmodified inner result attached, so a caller can still read the
                // original code and message behind the re-coded one.
                ret.InnerResult = internalResult;
                return ret;
            }
            return ret;
		}
		#endregion

		#region InitializeRem 摘要初期化
		

		/// <summary>                                                       
		/// 摘要初期化                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeRem + ExpErrCode, Subject = "摘要文"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[摘要マスターの初期化]を実行")
		]
		public BusinessResult InitializeRem()
		{
            BusinessResult ret = new BusinessResult();

            // Uses the same delegation and re-coding pattern as BatchEraseRem, calling
            // Initialize_Internal instead. MethodCode_InitializeRem has the same value as the
            // other Initialize method codes in this class, so their re-coded errors share the
            // prefix "BCMAT703".
            BusinessResult internalResult = BCFactory.Instance.CreateBCRemInternal().Initialize_Internal();
            if (internalResult.Status == BusinessStatus.Error)
            {
                ret.SetErrorInfo(MethodCode_InitializeRem + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }
            return ret;
		}
		#endregion


		#endregion

		#region 勘定科目
		#region ChangeCodeLengthKmk 勘定科目コード桁数変換
		
		/// <summary>                                                       
		/// 勘定科目コード桁数変換                                 
		/// </summary>                                                      
		/// <param name="codeLength">桁数</param>
		/// <param name="fillZero">0詰め</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ChangeCodeLengthKmk + ExpErrCode, Subject = "勘定科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目コード桁数変換]を実行")
		]
		public BusinessResult ChangeCodeLengthKmk(int codeLength, bool fillZero)
		{
            // This object is replaced by the CheckConstraints result before it is used, so every
            // return below hands back the result the context produced.
            BusinessResult ret = new BusinessResult();
            #region 前提条件チェック

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
            //会社情報処理メンバ設定
            context.SetLockName("Comp");
            // Lock name "Comp", the company master entity name and TargetId 1 together point
            // ConstraintBeginLock at the single company record. All four code-length methods and
            // UpdateDrCrMatchNumber use this same target, so they compete for one lock.
            context.SetEntityName(BEComp.MasterName);
            context.TargetId = 1;

            //メソッドコード設定
            context.MethodCode = MethodCode_ChangeCodeLengthKmk;

            // The company lock is attempted inside CheckConstraints. If that check reports Error,
            // the method returns before any master or company data is touched.
            context.Constraints.Add(new ConstraintBeginLock());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // Loads the company record into context.Comp before the conversion runs. The code then
            // reads its KmkCodeLength and KmkCodeFillZero as the previous settings, both to decide
            // whether masters need adjusting and for the before/after values in the operation log.
            // If loading fails, ret (the CheckConstraints result) is returned.
            if (!context.RetrieveComp())
            {
                return ret;
            }

            #endregion

            #region 本処理
            //コード桁数変換
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.Kmk, codeLength, fillZero);
            // The company-level conversion reports a conflict through ExclusiveLockUser. The
            // message resolves that id to a user name through the system-user component and is
            // raised with constraint code "002". ret.InnerResult keeps the raw conversion result.
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(BEComp.MasterName,
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(internalResult.ExclusiveLockUser), "勘定科目コード桁数", "変更"));
                ret.InnerResult = internalResult;
                return ret;
            }

            //「０詰め」の「有り無し」に変更があったかどうか確認。
            if (fillZero)
            {
                // Account data and patterns are adjusted only when zero-fill is requested and
                // either it was off before or the code grows longer. Example: old 5 digits with
                // fill on, request 7 with fill: 7 > 5, so adjust. Old 7 with fill on, request 5
                // with fill: skip. Any request with fillZero false: skip.
                if (!context.Comp.KmkCodeFillZero
                    || codeLength > context.Comp.KmkCodeLength)
                {
                    //勘定科目
                    BusinessResult kmkResult = BCFactory.Instance.CreateBCKmkInternal().AdjustCodeLength_Internal(codeLength);
                    // A failure of the account master adjustment is re-coded under
                    // MethodCode_ChangeCodeLengthKmk. The two pattern adjustments below instead
                    // report a lock message naming their ExclusiveLockUser.
                    if (kmkResult.Status == BusinessStatus.Error)
                    {
                        ret.SetErrorInfo(MethodCode_ChangeCodeLengthKmk + kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                        ret.InnerResult = kmkResult;
                        return ret;
                    }

                    //試算表パターン
                    AccBusinessResult trialBalancePatternResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().AdjustCodeLength_Internal(codeLength);
                    if (trialBalancePatternResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("試算表パターン",
                            BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(trialBalancePatternResult.ExclusiveLockUser), "勘定科目コード桁数", "変更"));
                        ret.InnerResult = trialBalancePatternResult;
                        return ret;
                    }

                    //決算書パターン
                    AccBusinessResult financialStatementsPatternResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().AdjustCodeLength_Internal(codeLength);
                    if (financialStatementsPatternResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("決算書パターン",
                            BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(financialStatementsPatternResult.ExclusiveLockUser), "勘定科目コード桁数", "変更"));
                        ret.InnerResult = financialStatementsPatternResult;
                        return ret;
                    }
                }
            }
            #endregion

            #region 後処理
            // Releases the company lock taken by ConstraintBeginLock once the conversion and any
            // adjustments have succeeded.
            context.Unlock();
            #endregion

            #region 操作ログの編集

            // The BPContext is read from the call context and exposes CurrentOpLog, the
            // operation-log entry for this call, to which detail rows are appended.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Logs the old digit count taken from context.Comp as it was read before the
            // conversion, then the requested count. The stored length is cast to int to match the
            // int argument.
            bpContext.CurrentOpLog.AddDetailValue("勘定科目コード", "{0}桁", (int)context.Comp.KmkCodeLength, codeLength);
            // Logs the zero-fill state before and after as 有り or 無し. For example, turning fill on
            // from off logs 無し then 有り.
            bpContext.CurrentOpLog.AddDetailValue("０詰め", context.Comp.KmkCodeFillZero ? "有り" : "無し", fillZero ? "有り" : "無し");

            #endregion

			return ret;
		}
		#endregion
		#endregion

		#region 補助科目
		#region ChangeCodeLengthHojo 補助科目コード桁数変換
		
		/// <summary>                                                       
		/// 補助科目コード桁数変換                                 
		/// </summary>                                                      
		/// <param name="codeLength">桁数</param>
		/// <param name="fillZero">0詰め</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ChangeCodeLengthHojo + ExpErrCode, Subject = "補助科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[補助科目コード桁数変換]を実行")
		]
		public BusinessResult ChangeCodeLengthHojo(int codeLength, bool fillZero)
		{
            BusinessResult ret = new BusinessResult();
            #region 前提条件チェック

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
            //会社情報処理メンバ設定
            context.SetLockName("Comp");
            // Uses the same company lock target as the account conversion. The sub-account
            // conversion therefore competes with it for the single company lock.
            context.SetEntityName(BEComp.MasterName);
            context.TargetId = 1;

            //メソッドコード設定
            context.MethodCode = MethodCode_ChangeCodeLengthHojo;

            context.Constraints.Add(new ConstraintBeginLock());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // context.Comp supplies the previous HojoCodeLength and HojoCodeFillZero, which are
            // used for the adjustment decision and the log below.
            if (!context.RetrieveComp())
            {
                return ret;
            }

            #endregion

            #region 本処理
            //コード桁数変換
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.Hojo, codeLength, fillZero);
            // A conversion failure at company level is reported as a lock conflict on the company
            // master. The message names the user from ExclusiveLockUser and the subject 補助科目コード桁数.
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(BEComp.MasterName,
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(internalResult.ExclusiveLockUser), "補助科目コード桁数", "変更"));
                ret.InnerResult = internalResult;
                return ret;
            }

            //「０詰め」の「有り無し」に変更があったかどうか確認。
            if (fillZero)
            {
                // Applies the same rule as the account conversion, using the Hojo fields. Example:
                // fill previously off with a request for 6 digits with fill runs the adjustment,
                // even if 6 is not longer. Unlike the account method, no trial balance or
                // financial statement patterns are touched.
                if (!context.Comp.HojoCodeFillZero
                    || codeLength > context.Comp.HojoCodeLength)
                {
                    //補助科目
                    BusinessResult hojoResult = BCFactory.Instance.CreateBCHojoInternal().AdjustCodeLength_Internal(codeLength);
                    if (hojoResult.Status == BusinessStatus.Error)
                    {
                        // Re-codes the sub-account adjustment failure as
                        // MethodCode_ChangeCodeLengthHojo plus characters 8 to 10 of the inner
                        // code.
                        ret.SetErrorInfo(MethodCode_ChangeCodeLengthHojo + hojoResult.ErrorCode.Substring(8, 3), hojoResult.ErrorMessage);
                        ret.InnerResult = hojoResult;
                        return ret;
                    }
                }
            }
            #endregion

            #region 後処理
            context.Unlock();
            #endregion

            #region 操作ログの編集

            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Records the old sub-account length and the requested one, then the zero-fill state
            // before and after on the next line.
            bpContext.CurrentOpLog.AddDetailValue("補助科目コード", "{0}桁", (int)context.Comp.HojoCodeLength, codeLength);
            bpContext.CurrentOpLog.AddDetailValue("０詰め", context.Comp.HojoCodeFillZero ? "有り" : "無し", fillZero ? "有り" : "無し");

            #endregion

			return ret;
		}
		#endregion
		#endregion

		#region 部門
		#region ChangeCodeLengthBu 部門コード桁数変換
		
		/// <summary>                                                       
		/// 部門コード桁数変換                                 
		/// </summary>                                                      
		/// <param name="codeLength">桁数</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ChangeCodeLengthBu + ExpErrCode, Subject = "部門"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[部門コード桁数変換]を実行")
		]
		public BusinessResult ChangeCodeLengthBu(int codeLength)
		{
            BusinessResult ret = new BusinessResult();
            #region 前提条件チェック

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
            //会社情報処理メンバ設定
            context.SetLockName("Comp");
            context.SetEntityName(BEComp.MasterName);
            context.TargetId = 1;

            //メソッドコード設定
            context.MethodCode = MethodCode_ChangeCodeLengthBu;

            context.Constraints.Add(new ConstraintBeginLock());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // Department codes have no zero-fill option in this method, so only the length is
            // compared and only the length is logged.
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion

            #region 本処理
            //コード桁数変換
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.Bu, codeLength, false);
            // The company conversion above was called with fillZero false. If it fails, the lock
            // conflict is reported on the company master with the subject 部門コード桁数.
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(BEComp.MasterName,
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(internalResult.ExclusiveLockUser), "部門コード桁数", "変更"));
                ret.InnerResult = internalResult;
                return ret;
            }

            // Department data is rewritten whenever the length actually changes, in either
            // direction. The internal component receives the old length from context.Comp and the
            // new one. Example: 4 → 6 and 6 → 4 both run, while 4 → 4 skips.
            if (codeLength != context.Comp.BuCodeLength)
            {
                //部門
                BusinessResult buResult = BCFactory.Instance.CreateBCBuInternal().ChangeCodeLength_Internal(context.Comp.BuCodeLength, codeLength);
                if (buResult.Status == BusinessStatus.Error)
                {
                    // Re-codes the department conversion failure under
                    // MethodCode_ChangeCodeLengthBu.
                    ret.SetErrorInfo(MethodCode_ChangeCodeLengthBu + buResult.ErrorCode.Substring(8, 3), buResult.ErrorMessage);
                    ret.InnerResult = buResult;
                    return ret;
                }
            }
            #endregion

            #region 後処理
            context.Unlock();
            #endregion
            #region 操作ログの編集

            // Writes the old and new department code lengths into the current operation-log entry.
            CallContextAccessor.GetBPContext().CurrentOpLog.AddDetailValue("部門コード", "{0}桁", (int)context.Comp.BuCodeLength, codeLength);

            #endregion

			return ret;
		}
		#endregion
		#endregion
		
		#region 部門グループ
		#region ChangeCodeLengthBuGroup 部門グループコード桁数変換
		
		/// <summary>                                                       
		/// 部門グループコード桁数変換                                 
		/// </summary>                                                      
		/// <param name="codeLength">桁数</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ChangeCodeLengthBuGroup + ExpErrCode, Subject = "部門グループ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[部門グループコード桁数変換]を実行")
		]
		public BusinessResult ChangeCodeLengthBuGroup(int codeLength)
		{
            BusinessResult ret = new BusinessResult();
            #region 前提条件チェック

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
            //会社情報処理メンバ設定
            context.SetLockName("Comp");
            context.SetEntityName(BEComp.MasterName);
            context.TargetId = 1;

            //メソッドコード設定
            context.MethodCode = MethodCode_ChangeCodeLengthBuGroup;

            context.Constraints.Add(new ConstraintBeginLock());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            if (!context.RetrieveComp())
            {
                return ret;
            }

            #endregion

            #region 本処理
            //コード桁数変換
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.BuGroup, codeLength, false);
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(BEComp.MasterName,
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(internalResult.ExclusiveLockUser), "部門グループコード桁数", "変更"));
                ret.InnerResult = internalResult;
                return ret;
            }

            // The department group data is adjusted only when the requested length differs from
            // context.Comp.BuGroupCodeLength. Unlike the department method, only the new length is
            // passed.
            if (codeLength != context.Comp.BuGroupCodeLength)
            {
                //部門データ
                BusinessResult buGroupResult = BCFactory.Instance.CreateBCBuGroupInternal().AdjustCodeLength_Internal(codeLength);
                if (buGroupResult.Status == BusinessStatus.Error)
                {
                    // Re-codes the department group adjustment failure under
                    // MethodCode_ChangeCodeLengthBuGroup.
                    ret.SetErrorInfo(MethodCode_ChangeCodeLengthBuGroup + buGroupResult.ErrorCode.Substring(8, 3), buGroupResult.ErrorMessage);
                    ret.InnerResult = buGroupResult;
                    return ret;
                }
            }

            #endregion

            #region 後処理
            context.Unlock();
            #endregion

            #region 操作ログの編集

            // Writes the old and new department group code lengths into the current operation-log
            // entry.
            CallContextAccessor.GetBPContext().CurrentOpLog.AddDetailValue("部門グループコード", "{0}桁", (int)context.Comp.BuGroupCodeLength, codeLength);

            #endregion

			return ret;
		}
		#endregion
		#endregion

		#region 部門グループメンテナンス
		#region BatchEraseBuGroup 部門グループマスターの一括削除
		

		/// <summary>                                                       
		/// 部門グループマスターの一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseBuGroup + ExpErrCode, Subject = "部門グループ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[部門グループマスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseBuGroup()
		{
            BusinessResult ret = new BusinessResult();

            // Delegates the whole department group erase to the internal component. No lock,
            // constraint or company read is set up in this method.
            BusinessResult internalResult = BCFactory.Instance.CreateBCBuGroupInternal().BatchErase_Internal();
            if (internalResult.Status == BusinessStatus.Error)
            {
                ret.SetErrorInfo(MethodCode_ChangeCodeLengthBu + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }
            return ret;
		}
		#endregion
		#endregion

		#region 期首残高メンテナンス
		#region BatchEraseBeginningBalance 期首残高の一括削除
		

		/// <summary>                                                       
		/// 期首残高の一括削除                                 
		/// </summary>                                                      
		/// <param name="type">削除タイプ</param>
		/// <param name="buId">部門id</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseBeginningBalance + ExpErrCode, Subject = "期首残高"),
        TransactionSupport(TransactionMode.Required) // BC層にトランザクションが必要な場合
		]
		public BusinessResult BatchEraseBeginningBalance(BeginningBalanceType type, int buId)
		{
			#region 前提条件チェック

            // This result is passed to the context constructor and later replaced by the
            // CheckConstraints result.
            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            //会社情報処理メンバ設定
            context.MethodCode = MethodCode_BatchEraseBeginningBalance;

            // Only the data-area constraint is checked. No lock name is set and no lock constraint
            // is added, unlike the journal batch methods.
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // A department is loaded only for the department-scoped types when buId is positive.
            // With buId 0 and BuKmk or BuHojo, nothing is loaded, and the log helper then prints
            // the all-departments tag for a null department.
            if (type == BeginningBalanceType.BuKmk
                || type == BeginningBalanceType.BuHojo)
            {
                if (buId > 0
                    && !context.RetrieveBu(buId))
                {
                    return ret;
                }
            }

            #endregion

            #region 本処理
            // type and buId are passed to the internal erase unchanged, so buId also reaches it
            // for the Kmk and Hojo types, where this method never checks it.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCBeginningBalanceInternal().BatchErase_Internal(type, buId);
            if (internalResult.Status == BusinessStatus.Error)
            {
                // Characters 8 to 10 of the inner code become the constraint code directly, with
                // no local method-code prefix.
                context.SetConstraintError(internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }
            #endregion

            #region 操作ログの編集
            // This method has no OperationLogEntry attribute, so the log row is written explicitly
            // from the type and the department loaded above, if one was loaded.
            CreateInitializeBeginningBalanceLog(type, context.Bu);
            #endregion

			return ret;
		}
		
		#endregion
		#endregion

        #region 月別自動付番カウンタ
        #region ModifyJournalNumber 伝票番号自動付番カウンタの編集

        /// <summary>
        /// 伝票番号自動付番カウンタの編集
        /// </summary>
        /// <param name="beJournalNumber"></param>
        /// <returns></returns>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ModifyJournalNumber + ExpErrCode, Subject = "月別自動付番カウンタ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        OperationLogEntry(OperationLogType.Modify, "[伝票番号自動付番カウンタの編集]を実行")
        ]
        public BusinessResult ModifyJournalNumber(BEJournalNumber beJournalNumber)
        {
            #region 前提条件チェック
            
            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);

            //会社情報処理メンバ設定
            context.Target = beJournalNumber;
            context.SetEntityName("月別自動付番カウンタ");
            // Lock name JournalNumber and the entity name are set on the context for
            // ConstraintBeginAllLocks and for its error messages.
            context.SetLockName("JournalNumber");
            
            //メソッドコード設定
            context.MethodCode = MethodCode_ModifyJournalNumber;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintNotNull());
            // The constraints are added in this order: null check on the target, specification
            // check, then lock acquisition.
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginAllLocks());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            //会社情報取得
            if (!context.RetrieveComp())
            {
                return ret;
            }

            // In NonCheck mode no counter is written, but the method still reaches the unlock
            // below. In any other mode, the company's mode is passed to the update together with
            // the entity. The region directives inside this if are only editor markers and do not
            // change control flow.
            if (context.Comp.JournalNumberMode != JournalNumberMode.NonCheck)
            {
                #endregion

                #region 本処理

                //編集
                DAFactory.Instance.CreateDAMaintenance().UpdateJournalNumber(beJournalNumber, context.Comp.JournalNumberMode);

                #endregion
            }

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion

            return ret;
        }
        #endregion
        #endregion

        #region 日次発生データ
        #region CalculateDateZan 仕訳データの再集計
        

		/// <summary>
		/// 仕訳データの再集計
		/// </summary>
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_CalculateDateZan + ExpErrCode, Subject = "日次発生データ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        OperationLogEntry(OperationLogType.Modify, "[仕訳データの再集計]を実行")]
		public BusinessResult CalculateDateZan(IntDate fromDate, IntDate toDate)
        {
            #region 前提条件チェック
            
            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
  
            // No lock or constraint is checked here. The method is both a public entry point and
            // the recalculation step that the journal batch methods call after they update, using
            // the dates from their adjusted conditions.
            context.SetEntityName("仕訳");

            //メソッドコード設定
            context.MethodCode = MethodCode_CalculateDateZan;

            #endregion

            #region 本処理
            // Daily totals for the range are rebuilt first. A failure is reported with code "002"
            // and a lock message naming the user in ExclusiveLockUser. ret.InnerResult keeps the
            // raw result.
            AccBusinessResult dateZanResult = BCFactory.Instance.CreateBCDateZanInternal().CalculateDateZan_Internal(fromDate, toDate);
            if (dateZanResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("仕訳",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(dateZanResult.ExclusiveLockUser), "仕訳データ", "再集計"));
                ret.InnerResult = dateZanResult;
                return ret;
            }

            // 外貨情報の再集計
            AccBusinessResult dateZanFCInfoResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().CalculateDateZanFCInfo_Internal(fromDate, toDate);
            // Foreign-currency daily totals are rebuilt for the same range only after the base
            // totals succeed. Both failures produce the same message text.
            if (dateZanFCInfoResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("仕訳",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(dateZanFCInfoResult.ExclusiveLockUser), "仕訳データ", "再集計"));
                ret.InnerResult = dateZanFCInfoResult;
                return ret;
            }
            #endregion
            return ret;
		}

		#endregion
		#region BatchApprove 仕訳データの一括承認		

		/// <summary>                                                                     
		/// 仕訳データの一括承認                                                          
		/// </summary>                                                                    
		/// <param name="approvalRank">承認ランク</param>   
		/// <param name="beCondition">仕訳メンテナンス抽出条件エンティティ</param>                                        
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchApprove + ExpErrCode, Subject = "仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        OperationLogEntry(OperationLogType.Modify, "[仕訳データの一括承認]を実行")
		]
		public BusinessResult BatchApprove(ApprovalRank approvalRank, BEMaintenanceJournalCondition beCondition)
		{
			// Only these four ranks are accepted. Any other value throws TormetoArgumentException
			// before a context, lock or constraint exists.
			if (approvalRank != ApprovalRank.Kaikei
				&& approvalRank != ApprovalRank.Buchou
				&& approvalRank != ApprovalRank.Manager
				&& approvalRank != ApprovalRank.Section)
			{
				throw new TormetoArgumentException("approvalRank に不正な値が渡されました。");
			}

			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetEntityName("仕訳");
            // Locks target JournalHeader through ConstraintBeginAllLocks. The entity name 仕訳 is
            // used in the messages.
            context.SetLockName("JournalHeader");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchApprove;
            // The condition is handed to the context so that the condition constraints below
            // validate it.
            context.Condition = beCondition;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            context.Constraints.Add(new ConstraintBeginAllLocks());
			context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

			// Takes the "Journal" synchronisation lock before the constraints run. This is the
			// same name that the other journal batch methods in this class lock.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

			ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // AdjastFromTo runs only after the condition has passed validation. The DateFrom and
            // DateTo read later for the recalculation come from this adjusted condition.
            beCondition.AdjastFromTo();
            //会社情報取得
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion

            #region 本処理

            //承認データ編集
            BEJournalApprove beApprove = new BEJournalApprove();
            beApprove.ApprovalRank = approvalRank;
            // Stamps the approving area user's id into the approval record, and the server's local
            // time on the next line.
            beApprove.ApprovalAreaUserId = context.AreaUser.Id;
            beApprove.ApprovalDateTime = DateTime.Now;

            //会社情報
            BEComp beComp = context.Comp;

            DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();

            //承認対象件数のチェック
            if (daMaintenance.GetApproveTargetCount(beApprove, beCondition, beComp.ApprovalUserMode, beComp.JournalLockDate, beComp.JournalLockJournalClass) > 0)
            {
                // Approval runs only when at least one target exists. With zero targets, no row is
                // updated and no totals are recalculated, but the locks are still released.
                bool updatable = true;
                // Under rank-based approval, updatable is true only if the rank's integer value
                // reaches the company threshold. Example: a rank worth 2 against
                // JournalApprovalRank 3 gives false, while 3 against 3 gives true. In every other
                // approval mode it stays true.
                if (beComp.JournalApprovalMode == JournalApprovalMode.Rank)
                {
                    updatable = (int)beApprove.ApprovalRank >= beComp.JournalApprovalRank;
                }

                //承認対象データがあるため、データベースを更新する。
                daMaintenance.ApproveJournal(beApprove, updatable, beCondition, beComp.ApprovalUserMode, beComp.JournalLockDate, beComp.JournalLockJournalClass);

                #region 日次発生データの再集計

                // After the update, daily totals are rebuilt over the condition's adjusted date
                // range, using this class's own CalculateDateZan.
                BusinessResult dateZanResult = CalculateDateZan(beCondition.DateFrom, beCondition.DateTo);

                if (dateZanResult.Status == BusinessStatus.Error)
                {
                    // The recalculation failure is passed on using characters 8 to 10 of its code
                    // as the constraint code.
                    context.SetConstraintError(dateZanResult.ErrorCode.Substring(8, 3), dateZanResult.ErrorMessage);
                    ret.InnerResult = dateZanResult;
                    return ret;
                }
                #endregion
            }


            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion


			return ret;
		}
		#endregion

		#region BatchLogicalDelete 仕訳データの削除(二重線付加)

		
		/// <summary>                                                                     
		/// 仕訳データの削除(二重線付加)                                                  
		/// </summary>                                                                    
		/// <param name="beCondition">仕訳メンテナンス抽出条件エンティティ</param> 
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchLogicalDelete + ExpErrCode, Subject = "仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[仕訳データの削除(二重線付加)]を実行")
		]
		public BusinessResult BatchLogicalDelete(BEMaintenanceJournalCondition beCondition)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetEntityName("仕訳");
            context.SetLockName("JournalHeader");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchLogicalDelete;
            // The condition entity is attached so that the two condition constraints can validate
            // it.
            context.Condition = beCondition;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            context.Constraints.Add(new ConstraintBeginAllLocks());
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

			ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // The date range is normalised before both the target count and the recalculation read
            // it.
            beCondition.AdjastFromTo();
            //会社情報取得
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion

            #region 本処理

            DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();

            // Counts targets using the condition plus the company's journal lock date and lock
            // class. Only a positive count leads to marking and recalculation. The marking call
            // records the area user's id and department, so context.AreaUser must be a BEAreaUser
            // or the cast throws InvalidCastException.
            if (daMaintenance.SelectLogicalDeleteTargetCount(beCondition, context.Comp.JournalLockDate, context.Comp.JournalLockJournalClass) > 0)
            {
                //二重線付加対象データがあるため、データベースを更新する。
                daMaintenance.LogicalDeleteJournal(beCondition, context.Comp.JournalLockDate, context.Comp.JournalLockJournalClass, context.AreaUser.Id, ((BEAreaUser)context.AreaUser).BuId);

                #region 日次発生データの再集計

                // Rebuilds daily totals for the condition's adjusted range after the rows are
                // marked.
                BusinessResult dateZanResult = CalculateDateZan(beCondition.DateFrom, beCondition.DateTo);

                if (dateZanResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(dateZanResult.ErrorCode.Substring(8, 3), dateZanResult.ErrorMessage);
                    ret.InnerResult = dateZanResult;
                    return ret;
                }
                #endregion
            }

            
            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion


			return ret;
		}
		#endregion

		#region BatchPhysicalDelete 仕訳データの削除(データ削除)
		

		/// <summary>                                                                     
		/// 仕訳データの削除(データ削除)                                                  
		/// </summary>                                                                    
		/// <param name="beCondition">仕訳メンテナンス抽出条件エンティティ</param> 
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchPhysicalDelete + ExpErrCode, Subject = "仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[仕訳データの削除(データ削除)]を実行")
		]
		public BusinessResult BatchPhysicalDelete(BEMaintenanceJournalCondition beCondition)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetEntityName("仕訳");
            context.SetLockName("JournalHeader");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchPhysicalDelete;
            context.Condition = beCondition;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // Unlike approval and logical delete, the condition is checked with
            // ExceptionConstraintEntitySpec, which is labelled 条件指示 in its messages.
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beCondition, "条件指示"));
            context.Constraints.Add(new ConstraintBeginAllLocks());
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");
			ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            beCondition.AdjastFromTo();
            //会社情報取得
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion

            #region 本処理

            // The cutoff stays IntDate.Empty when electronic-book save mode is off. With the mode
            // on, it is today minus NotDeleteHistoryDays (with 30 days, the date 30 days ago), and
            // it is passed to both the target count and the delete.
            IntDate minHistoryDate = IntDate.Empty;
            if (context.Comp.EBookSaveMode)
            {
                minHistoryDate = IntDate.Today.AddDays(context.Comp.NotDeleteHistoryDays * -1);
            }

            DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();
            // Counts and deletes use the same condition, company lock date, lock class and cutoff,
            // so the delete only runs when the same query finds rows.
            if (daMaintenance.SelectPhysicalDeleteTargetCount(beCondition, context.Comp.JournalLockDate, context.Comp.JournalLockJournalClass, minHistoryDate) > 0)
            {
                //物理削除対象データがあるため、データベースを更新する。
                daMaintenance.PhysicalDeleteJournal(beCondition, context.Comp.JournalLockDate, context.Comp.JournalLockJournalClass, minHistoryDate);

                #region 日次発生データの再集計

                BusinessResult dateZanResult = CalculateDateZan(beCondition.DateFrom, beCondition.DateTo);

                if (dateZanResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(dateZanResult.ErrorCode.Substring(8, 3), dateZanResult.ErrorMessage);
                    ret.InnerResult = dateZanResult;
                    return ret;
                }

                // After the journals are deleted and totals rebuilt, eDOC link rows are erased
                // with EDocLinkType.None. A failure is reported as a lock conflict on eDOC連動 that
                // names the locking user.
                AccBusinessResult result = BCFactory.Instance.CreateBCEDocLinkInternal().BatchErase_Internal(EDocLinkType.None);
                if (result.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("eDOC連動",
                        BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(result.ExclusiveLockUser), "仕訳", "削除"));
                    ret.InnerResult = result;
                    return ret;
                }
                #endregion
            }

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();
            
            #endregion



			return ret;
		}
		#endregion

		#region BatchEraseLogicalDeletedData 二重線付データの削除
		

		/// <summary>                                                                     
		/// 二重線付データの削除                                                          
		/// </summary>                                                                    
		/// <param name="fromDate">開始日付</param> 
		/// <param name="toDate">終了日付</param>  
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseLogicalDeletedData + ExpErrCode, Subject = "仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[二重線付データの削除]を実行")
		]
		public BusinessResult BatchEraseLogicalDeletedData(IntDate fromDate, IntDate toDate)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetEntityName("仕訳");
            context.SetLockName("JournalHeader");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchEraseLogicalDeletedData;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintFromToDate(fromDate, toDate));
            // This method validates only the two dates through ExceptionConstraintFromToDate. No
            // condition entity is involved.
            context.Constraints.Add(new ConstraintBeginAllLocks());
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");
            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            //会社情報取得
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion

            #region 本処理

            // Computes the same history cutoff as the physical delete: IntDate.Empty unless
            // electronic-book save mode is on.
            IntDate minHistoryDate = IntDate.Empty;
            if (context.Comp.EBookSaveMode)
            {
                minHistoryDate = IntDate.Today.AddDays(context.Comp.NotDeleteHistoryDays * -1);
            }

            //物理削除対象データがあるため、データベースを更新する。
            DAFactory.Instance.CreateDAMaintenance().BatchEraseLogicalDeletedData(fromDate, toDate, context.Comp.JournalLockDate, context.Comp.JournalLockJournalClass, minHistoryDate);

            // Unlike the physical delete, the erase above runs without a target count and does not
            // rebuild daily totals. eDOC links are then erased with EDocLinkType.None.
            AccBusinessResult result = BCFactory.Instance.CreateBCEDocLinkInternal().BatchErase_Internal(EDocLinkType.None);
            if (result.Status == BusinessStatus.Error)
            {
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("eDOC連動",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(result.ExclusiveLockUser), "仕訳", "削除"));
                ret.InnerResult = result;
                return ret;
            }

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion



			return ret;
		}
		#endregion
		#endregion

		#region InitializeFinancialStatements 決算書パターン初期化

		/// <summary>                                                                     
		/// 決算書パターン初期化                                 
		/// </summary>                                                                    
		/// <param name="beFinancialStatementsHeader">決算書ヘッダ</param>
		/// <returns>ビジネスエンティティリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeFinancialStatements + ExpErrCode, Subject = "決算書パターン"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[決算書パターン(@Name)の初期化]を実行")
		]
		public BusinessEntityResult<BEFinancialStatementsHeader> InitializeFinancialStatements(BEFinancialStatementsHeader beFinancialStatementsHeader)
		{
            BusinessEntityResult<BEFinancialStatementsHeader> ret = new BusinessEntityResult<BEFinancialStatementsHeader>();
            #region 前提条件チェック
            //メソッドコード設定
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_InitializeFinancialStatements;


            #endregion

            #region 本処理

            // The header passed in is handed to the internal pattern component, which performs the
            // initialisation.
            BusinessEntityResult<BEFinancialStatementsHeader> internalResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().Initialize_Internal(beFinancialStatementsHeader);
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }

            // On success, the entity returned by the internal component becomes this result's
            // Target.
            ret.Target = internalResult.Target;
            #endregion

            #region 操作ログの編集
            // Replaces @Name in the attribute's log text with the header name. For a header named
            // X, the log reads [決算書パターン(X)の初期化]を実行.
            CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFinancialStatementsHeader.Name); 
            #endregion
			    

			return ret;
        }

		#endregion
        
        #region 決算書パターンマスターメンテナンス
        #region InitializeMcaFinancialDeliverablesPattern 決算書パターン初期化

		/// <summary>                                                                     
		/// 決算届パターン初期化                                 
		/// </summary>                                                                    
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeMcaFinancialDeliverablesPattern + ExpErrCode, Subject = "決算届パターン"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[決算届パターンの初期化]を実行")
		]
		public BusinessResult InitializeMcaFinancialDeliverablesPattern()
        {
            BusinessResult ret = new BusinessResult();
            #region 前提条件チェック
            //メソッドコード設定
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_InitializeMcaFinancialDeliverablesPattern;


            #endregion

            #region 本処理

            // Delegates with no arguments. No constraint, lock or log detail is added here.
            BusinessResult internalResult = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPatternInternal().Initialize_Internal();
            if (internalResult.Status == BusinessStatus.Error)
            {
                // The failure is handed to SetAccConstraintError. ret is returned without an
                // InnerResult being set in this method.
                context.SetAccConstraintError(internalResult);
                return ret;
            }

            #endregion


			return ret;
        }

		#endregion
        #endregion
        #region 予算の一括削除
		

		/// <summary>
		/// 予算の一括削除
		/// </summary>
		/// <param name="buId">部門Id</param>
		/// <param name="remDelete">摘要文の削除</param>
		/// <param name="budgetTypes">予算タイプ</param>
		/// <returns></returns>
			[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseBudget + ExpErrCode, Subject = "予算"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		]
		public BusinessResult BatchEraseBudget(int buId, bool remDelete, List<BudgetType> budgetTypes)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            //会社情報処理メンバ設定
            context.MethodCode = MethodCode_BatchEraseBudget;
            
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());
            
            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // A department is loaded only for a positive id. With buId 0, no department is read
            // and the log uses the all-departments tag.
            if (buId > 0)
            {
                if (!context.RetrieveBu(buId))
                {
                    return ret;
                }
            }
        
            #endregion

            #region 本処理
            // The internal budget component receives the raw buId, the remark-deletion flag and
            // the list of budget types.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCBudgetInternal().Initialize_Internal(buId, remDelete, budgetTypes);
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }
            #endregion

            #region 操作ログの編集
            // This method has no OperationLogEntry attribute, so the summary is built by hand.
            // buId 0 gives [全部門][予算の一括削除]を実行. A department with code 100 and name Sales gives [100
            // Sales][予算の一括削除]を実行.
            string opLogAction = "[予算の一括削除]を実行";
            string opLogDetail = "";
            if (buId == 0)
            {
                opLogDetail = "[全部門]";
            }
            else
            {
                opLogDetail = string.Format("[{0} {1}]", context.Bu.Code, context.Bu.Name);
            }

            // Opログ
            BEOperationLog operationLogEntity = new BEOperationLog();
            // The row is logged under the entity name 期首残高 as a Modify entry, the same as the
            // beginning-balance log helper.
            operationLogEntity.TargetEntityName = "期首残高";
            operationLogEntity.Summary = opLogDetail + opLogAction;
            operationLogEntity.Type = OperationLogType.Modify;
            BCCommonFactory.Instance.CreateBCOperationLog().Entry(operationLogEntity);
            #endregion

            return ret;
		}
		#endregion

		#region 試算表パターン
		#region InitializeTrialBalance 試算表パターン初期化

		/// <summary>                                                                     
		/// 試算表パターン初期化                                 
		/// </summary>                                                                    
		/// <param name="beTrialBalanceHeader">試算表パターンヘッダ</param>
		/// <returns>ビジネスエンティティリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeTrialBalance + ExpErrCode, Subject = "試算表パターン"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[試算表パターン(@Name)の初期化]を実行")
		]
		public BusinessEntityResult<BETrialBalanceHeader> InitializeTrialBalance(BETrialBalanceHeader beTrialBalanceHeader)
		{
            BusinessEntityResult<BETrialBalanceHeader> ret = new BusinessEntityResult<BETrialBalanceHeader>();
            #region 前提条件チェック
            //メソッドコード設定
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_InitializeTrialBalance;


            #endregion

            #region 本処理

            // The header is initialised by the internal trial balance pattern component. On
            // success, its returned entity becomes Target.
            BusinessEntityResult<BETrialBalanceHeader> internalResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().Initialize_Internal(beTrialBalanceHeader);
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }

            // Copies the initialised header into the result so the caller receives the updated
            // entity.
            ret.Target = internalResult.Target;
            #endregion

            #region 操作ログの編集
            // Replaces @Name in the attribute's log text with the trial balance header's name.
            CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beTrialBalanceHeader.Name); 
            #endregion
			    

			return ret;
        }

		#endregion
		#endregion

		#region 過年度実績の一括削除
		

		/// <summary>
		/// 過年度実績の一括削除
		/// </summary>
		/// <param name="buId">部門Id</param>
		/// <param name="yearBefore">年度情報</param>
		/// <param name="manageClassList">管理区分</param>
		/// <returns></returns>
			[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchErasePastZan + ExpErrCode, Subject = "過年度実績データ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		]
		public BusinessResult BatchErasePastZan(int buId, YearBefore yearBefore, List<ManageClass> manageClassList)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            //会社情報処理メンバ設定
            context.MethodCode = MethodCode_BatchErasePastZan;
            
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());
            
            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // A department is loaded only for a positive id. The loaded department is used only
            // for the log summary below.
            if (buId > 0)
            {
                if (!context.RetrieveBu(buId))
                {
                    return ret;
                }
            }
        
            #endregion

            #region 本処理
            // The past-year erase receives the department id, two zero arguments, a term object
            // with only YearBefore set, and the list of management classes.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCPastZanInternal().BatchErase_Internal(buId, 0, 0, new BEPastCompTerm { YearBefore = yearBefore }, manageClassList);
            if (internalResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }
            #endregion

            #region 操作ログの編集
            // Builds the log summary by hand in the same way as BatchEraseBudget: [全部門] for buId
            // 0, otherwise [code name] followed by the action text.
            string opLogAction = "[過年度実績データを一括削除]を実行";
            string opLogDetail = "";
            if (buId == 0)
            {
                opLogDetail = "[全部門]";
            }
            else
            {
                opLogDetail = string.Format("[{0} {1}]", context.Bu.Code, context.Bu.Name);
            }

            // Opログ
            BEOperationLog operationLogEntity = new BEOperationLog();
            // The row is logged as a Modify entry under the entity name 期首残高.
            operationLogEntity.TargetEntityName = "期首残高";
            operationLogEntity.Summary = opLogDetail + opLogAction;
            operationLogEntity.Type = OperationLogType.Modify;
            BCCommonFactory.Instance.CreateBCOperationLog().Entry(operationLogEntity);
            #endregion

            return ret;
		}
		#endregion

		#region UpdateCashFlowJournal キャッシュ・フロー仕訳の更新
		

		/// <summary>                                                                     
		/// キャッシュ・フロー仕訳 の更新                                    
		/// </summary>                                                                                                                                      
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
			MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_UpdateCashFlowJournal + ExpErrCode, Subject = "仕訳"),
			TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
			OperationLogEntry(OperationLogType.Modify, "[キャッシュ・フロー仕訳の更新]を実行")
		]
        public BusinessResult UpdateCashFlowJournal()
        {
            #region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            //メソッドコード設定
            context.MethodCode = MethodCode_UpdateCashFlowJournal;

            // Locks JournalHeader and, further down, the "Journal" synchronisation lock, because
            // every registered and unregistered journal is rewritten.
            context.SetLockName("JournalHeader");
            //エンティティ名
            context.SetEntityName("仕訳");

            // 制約条件リストの生成
            context.Constraints.Add(new ConstraintBeginAllLocks());

            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            // The sync lock is taken before CheckConstraints, which attempts the JournalHeader
            // locks and checks the data area.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            #endregion

            #region 本処理

            //勘定科目
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(null);
            // Indexes the accounts returned by Find(null) by Id. Duplicate ids would make
            // ToDictionary throw. The dictionary feeds both the journal loader and the profit/loss
            // check below.
            Dictionary<int, BEKmk> kmkDic = kmkResult.Target.ToDictionary(target => target.Id);

            // 資金繰勘定科目取得
            var fundTradeKmkResult = BCFactory.Instance.CreateBCCashFlowItemInternal().GetFundTradeKmk_Internal(true);
            // Collects fund-trade account ids, skipping entries whose KmkId is 0.
            HashSet<int> fundTradeKmkIdSet = new HashSet<int>();
            fundTradeKmkResult.Target.ForEach(target =>
            {
                if (target.KmkId != 0)
                {
                    fundTradeKmkIdSet.Add(target.KmkId);
                }
            });

            // 科目優先されている科目Id取得
            HashSet<int> kmkPriorityKmkIdSet = new HashSet<int>();
            // Collects accounts whose cash-flow priority is the account. A line with a sub-account
            // on such an account counts as fund trade whatever the sub-account is.
            fundTradeKmkResult.Target.ForEach(target =>
            {
                if (target.CfPriorityMode == CfPriorityMode.Kmk)
                {
                    kmkPriorityKmkIdSet.Add(target.KmkId);
                }
            });

            // 補助科目優先されている補助Id取得
            HashSet<int> hojoPriorityHojoIdSet = new HashSet<int>();
            // Collects sub-accounts whose priority is the sub-account, skipping HojoId 0. This set
            // is consulted only when the account-priority set did not match.
            fundTradeKmkResult.Target.ForEach(target =>
            {
                if (target.CfPriorityMode == CfPriorityMode.Hojo &&
                    target.HojoId != 0)
                {
                    hojoPriorityHojoIdSet.Add(target.HojoId);
                }
            });

            // 仕訳取得
            var inputSlipCondition = new BEInputSlipCondition();
            // Loads only registered and unregistered journals, using an In operator over those two
            // states.
            inputSlipCondition.StateCollection = new List<JournalState> { JournalState.Rgt, JournalState.Unrgt };
            inputSlipCondition.StateOperator = WhereQueryOperator.In;
            // The account dictionary is passed in the master container given to the journal
            // loader.
            var assemblyResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(inputSlipCondition, true, new JournalMasterContainer { KmkDict = kmkDic });
            var beJournalList = assemblyResult.Target;

            // 現金仕訳判定
            decimal money = 0;
            // money, the three flags and cashJournalDataList are declared outside both loops, so
            // they persist across journals. A group of lines closes only when it is balanced,
            // which means one group can span the end of one journal and the start of the next.
            bool cfFundTradeMode = false;
            bool cfPLTradeMode = false;
            bool cfAutoCalcTaxMode = false;
            List<BEJournalData> cashJournalDataList = new List<BEJournalData>();
            beJournalList.ForEach(beJournal => 
            {
                beJournal.JournalDataList.ForEach(beJournalData =>
                {
                    // Every line joins the pending group. Lines with KmkId 0 also join, but they
                    // change neither the flags nor the running balance.
                    cashJournalDataList.Add(beJournalData);

                    if (beJournalData.KmkId != 0)
                    {
                        // 資金繰
                        if (!cfFundTradeMode)
                        {
                            // Without a sub-account, the fund-trade account set decides. With one,
                            // account priority is checked first and sub-account priority second.
                            // Once the flag is true, it stays true until the group closes.
                            if (beJournalData.HojoId == 0)
                            {
                                cfFundTradeMode = fundTradeKmkIdSet.Contains(beJournalData.KmkId);
                            }
                            else // 補助設定されている場合
                            {
                                // 勘定科目優先
                                cfFundTradeMode = kmkPriorityKmkIdSet.Contains(beJournalData.KmkId);

                                // 補助科目優先
                                if (!cfFundTradeMode)
                                {
                                    cfFundTradeMode = hojoPriorityHojoIdSet.Contains(beJournalData.HojoId);
                                }
                            }
                        }

                        // PL
                        BEKmk kmk;
                        // The profit/loss flag is set from IsGroupType with the combined flags of
                        // the five groups listed. An account missing from the dictionary leaves
                        // the flag unchanged.
                        if (!cfPLTradeMode && kmkDic.TryGetValue(beJournalData.KmkId, out kmk))
                        {
                            cfPLTradeMode = kmk.IsGroupType(KmkAttributeGroupType.DepositAccount
                                                               | KmkAttributeGroupType.ExpenseAccount
                                                               | KmkAttributeGroupType.IncomeAccount
                                                               | KmkAttributeGroupType.SalesAccount
                                                               | KmkAttributeGroupType.UnknownIncome);
                        }

                        // Any non-zero TaxMoney on a line of the group sets the
                        // auto-calculated-tax flag for the whole group.
                        if (!cfAutoCalcTaxMode)
                        {
                            // 自動計算かどうか判定
                            cfAutoCalcTaxMode = beJournalData.TaxMoney != 0;
                        }

                        // Keeps a running balance: a debit adds Money + TaxMoney and a credit
                        // subtracts it, while any other DrCrMode changes nothing. Example: Dr
                        // 1,000 with tax 100 gives +1,100, and Cr 1,100 then brings the balance to
                        // 0.
                        switch (beJournalData.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                money += (beJournalData.Money + beJournalData.TaxMoney);
                                break;
                            case DrCrMode.Cr:
                                money -= (beJournalData.Money + beJournalData.TaxMoney);
                                break;
                        }
                    }

                    // A group closes when it holds an even number of lines and the balance is
                    // zero. Dr 1,100 then Cr 1,100 closes after two lines. Dr 1,000, Cr 600, Cr
                    // 400 reaches zero after three lines but stays open because the count is odd.
                    // Lines of a final group that never closes get no flags in this pass.
                    if (cashJournalDataList.Count % 2 == 0
                        && money == 0)
                    {
                        // Writes the group's three flags onto every line in it, then clears the
                        // list and the flags. money needs no reset because it is zero at this
                        // point.
                        cashJournalDataList.ForEach(cashData => 
                        {
                            cashData.CfFundTradeMode = cfFundTradeMode;
                            cashData.CfPLTradeMode = cfPLTradeMode;
                            cashData.CfAutoCalcTaxMode = cfAutoCalcTaxMode;
                        });
                        cashJournalDataList.Clear();
                        cfFundTradeMode = false;
                        cfPLTradeMode = false;
                        cfAutoCalcTaxMode = false;
                    }
                });
            });

            // 更新処理
            DAFactory.Instance.CreateDAMaintenance().UpdateCashFlowJournal(beJournalList);

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion


            return ret;
        }
        #endregion

        #region UpdateFinancingJournal 資金繰仕訳の更新		

		/// <summary>                                                                     
		/// 資金繰仕訳 の更新                                    
		/// </summary>                                                                                                                                      
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
			MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_UpdateFinancingJournal + ExpErrCode, Subject = "仕訳"),
			TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
			OperationLogEntry(OperationLogType.Modify, "[資金繰仕訳の更新]を実行")
		]
        public BusinessResult UpdateFinancingJournal()
        {
            #region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            //メソッドコード設定
            context.MethodCode = MethodCode_UpdateFinancingJournal;

            context.SetLockName("JournalHeader");
            //エンティティ名
            context.SetEntityName("仕訳");

            // 制約条件リストの生成
            context.Constraints.Add(new ConstraintBeginAllLocks());

            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            #endregion

            #region 本処理

            // 資金繰勘定科目取得
            var fundTradeKmkResult = BCFactory.Instance.CreateBCFinancingItemInternal().GetFundTradeKmk_Internal();
            // This source yields plain account ids, with no priority modes or sub-accounts, so
            // only the account set decides the financing flag.
            HashSet<int> fundTradeKmkIdSet = new HashSet<int>();
            fundTradeKmkResult.Target.ForEach(target =>
            {
                fundTradeKmkIdSet.Add(target);
            });

            // 仕訳取得
            var inputSlipCondition = new BEInputSlipCondition();
            inputSlipCondition.StateCollection = new List<JournalState> { JournalState.Rgt, JournalState.Unrgt };
            inputSlipCondition.StateOperator = WhereQueryOperator.In;
            // Loads the same two journal states as the cash-flow update, but passes null instead
            // of a master container.
            var assemblyResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(inputSlipCondition, true, null);
            var beJournalList = assemblyResult.Target;

            // 現金仕訳判定
            decimal money = 0;
            // Uses the same balanced-group scan as UpdateCashFlowJournal with a single flag. money
            // and the list again persist across journals.
            bool financingTradeMode = false;
            List<BEJournalData> cashJournalDataList = new List<BEJournalData>();
            beJournalList.ForEach(beJournal =>
            {
                beJournal.JournalDataList.ForEach(beJournalData =>
                {
                    cashJournalDataList.Add(beJournalData);

                    if (beJournalData.KmkId != 0)
                    {
                        // 資金繰
                        if (!financingTradeMode)
                        {
                            // The flag becomes true if any line's account in the group is a
                            // fund-trade account, and then stays true until the group closes.
                            financingTradeMode = fundTradeKmkIdSet.Contains(beJournalData.KmkId);
                        }

                        switch (beJournalData.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                money += (beJournalData.Money + beJournalData.TaxMoney);
                                break;
                            case DrCrMode.Cr:
                                money -= (beJournalData.Money + beJournalData.TaxMoney);
                                break;
                        }
                    }

                    // Same closing rule: an even line count and a zero balance, so Dr 500, Cr 500
                    // closes after the second line.
                    if (cashJournalDataList.Count % 2 == 0
                        && money == 0)
                    {
                        // Copies the group's financing flag to each of its lines, then starts a
                        // new group.
                        cashJournalDataList.ForEach(cashData =>
                        {
                            cashData.FinancingTradeMode = financingTradeMode;
                        });
                        cashJournalDataList.Clear();
                        financingTradeMode = false;
                    }
                });
            });

            // 更新処理
            DAFactory.Instance.CreateDAMaintenance().UpdateFinancingJournal(beJournalList);

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion


            return ret;
        }
		#endregion

		#region 勘定科目メンテナンス
		#region BatchEraseKmk 勘定科目マスターの一括削除
		

		/// <summary>                                                       
		/// 勘定科目マスターの一括削除                                 
		/// </summary>                                                      
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseKmk + ExpErrCode, Subject = "勘定科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseKmk()
		{
            #region 前提チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            // This context is used for messages and the company read. A second context below holds
            // the batch locks.
            context.MethodCode = MethodCode_BatchEraseKmk;
            context.SetLockName("Kmk");
            context.SetEntityName("勘定科目");

            // Maps lock names to display names. The keys are locked together below, and the value
            // for the first blocking record names the entity in the error message.
            Dictionary<string, string> entityNameDictionary = new Dictionary<string, string>()
            {
                {"Kmk", "勘定科目"},
                {"Rem", "摘要文"},
                {"Auto", "自動仕訳"},
                {"Reserve", "予約伝票"},
                {"AllocationCalculatedItem", "実績計算項目"},
                {"AllocationBasis", "配賦基準"},
                {"AllocationPattern", "配賦パターン"},
                {"ReserveKmkHojo", "予約科目・補助"},
                {"Budget", "予算データ"},
                {"PastZan", "過年度実績データ"},
                {"TrialBalance", "試算表パターン"},
                {"AreaUser", "領域ユーザー"},
                {"BusinessAnalysisExpression", "経営分析計算式"},
                {"JournalPay", "給与仕訳"},
                {"JournalErrorMessage", "伝票エラーメッセージ"},
                {"BankAccountConnectionKmk", BEBankAccountConnectionKmk.MasterName},
                {"EBJournalSetting", "入出金仕訳設定"},
                {"TsConnectionItem", "達人シリーズ連動項目"},
                {"ExchangePattern", "為替換算パターン"},
                {"DateZan", "日次発生データ"},
                {"DateZanFCInfo", "日次発生データ外貨情報"},
                {"HnReceiveMatching", "ほのぼのNEXT受入設定"},
            };

            // A separate context takes the batch locks. On the success path, those locks are
            // released through it using the LockedRecords it returned.
            BCMaintenanceMethodContext lockMethodContext = new BCMaintenanceMethodContext();

            // When LockedRecords is null, only ExclusiveRecords[0] is reported, so with several
            // blockers the message names just the first one.
            BIExclusiveRecordResult lockedResult = lockMethodContext.BatchAllLocks(entityNameDictionary.Keys.ToList());
            if (lockedResult.LockedRecords == null)
            {
                // 一覧にロックしたレコードが含まれない場合にはロック中のデータがあるので、エラーメッセージを作成してリターンする
                string entityName;
                // TryGetValue leaves entityName null if the blocking name is not one of the
                // dictionary keys.
                entityNameDictionary.TryGetValue(lockedResult.ExclusiveRecords[0].Name, out entityName);

                // A block on the account master itself uses the one-part lock message. A block on
                // any related table uses the four-part message, which says accounts cannot be
                // deleted.
                if (lockedResult.ExclusiveRecords[0].Name == "Kmk")
                {
                    context.SetConstraintError("002"
                                            , ErrorMessageConstraint.GetLockMessage1(entityName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockedResult.ExclusiveRecords[0].UserId)));
                }
                else
                {
                    context.SetConstraintError("002"
                                            , ErrorMessageConstraint.GetLockMessage4(entityName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockedResult.ExclusiveRecords[0].UserId), "勘定科目", "削除"));
                }
                ret.InnerResult = lockedResult;
                return ret;
            }

            // Loads the company record, whose DefaultKmkAttributePattern selects the candidate
            // accounts below.
            if (!context.RetrieveComp())
            {
                return ret;
            }
            #endregion
            #region 本処理

            // 自由科目付与の削除可能な勘定科目を抽出
            var kmkCondition = new BEKmkCondition
            {
                Pattern = context.Comp.DefaultKmkAttributePattern,
                ExistHojo = false,
                ExistHojoOperator = WhereQueryOperator.Equal,
            };
            // Candidates are accounts of the company's default attribute pattern that have no
            // sub-accounts, using ExistHojo false with an Equal operator.
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(kmkCondition);
            if (kmkResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                ret.InnerResult = kmkResult;
                return ret;
            }
            List<BEKmk> beKmkList = kmkResult.Target;

            // 仕訳データで使われている科目は削除対象外とする
            var journalResult = BCFactory.Instance.CreateBCJournalInternal().GetUsedKmkList_Internal();
            // Collects the ids of accounts used by journal lines. These accounts are kept.
            var journalDataKmkList = journalResult.Target;

            // 日次発生データで使われている科目は削除対象外とする
            DAMaintenance maintenance = new DAMaintenance();
            // One DAMaintenance instance is created here and reused for the usage lists and all
            // direct table updates that follow.
            var dateZanKmkList = maintenance.GetDateZanUsedKmkList();
            var dateZanFCInfoKmkList = maintenance.GetDateZanFCInfoUsedKmkList();

            List<BEKmk> eraseTargetKmkList = new List<BEKmk>();
            beKmkList.ForEach(beKmk =>
            {
                
                // An account is erased only if it is Deletable and absent from the journal,
                // daily-total and foreign-currency daily-total usage lists. An account referenced
                // only by budget or past-year rows still qualifies, because those rows are deleted
                // below.
                if (!beKmk.Deletable) return;
                if (journalDataKmkList.Contains(beKmk.Id)) return;
                if (dateZanKmkList.Contains(beKmk.Id)) return;
                if (dateZanFCInfoKmkList.Contains(beKmk.Id)) return;
                eraseTargetKmkList.Add(beKmk);
            });

            // Only the ids of the chosen accounts are passed to the relation updates and the
            // delete.
            var eraseTargetKmkIdList = eraseTargetKmkList.ConvertAll(target => target.Id);

            List<BusinessResult> dateZanResult = new List<BusinessResult>();
            // With no candidates, the whole clean-up, delete and master-log block is skipped. The
            // batch locks are still released and the sync log is still written.
            if (eraseTargetKmkIdList.Count > 0)
            {
                // Remark references to the erased accounts are updated first, and then remark
                // entries that are no longer referenced are deleted.
                maintenance.UpdateRefKmkRem(eraseTargetKmkIdList);
                maintenance.DeleteNotRefKmkRemEntry();
                #region 他テーブルとのリレーションがある場合は、ここで削除する。
                // 自動仕訳
                dateZanResult.Add(BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList, false));
                // 予約伝票
                dateZanResult.Add(BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList, false));
                // 配賦パターン
                dateZanResult.Add(BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList, false));
                //伝票エラーメッセージ
                dateZanResult.Add(BCFactory.Instance.CreateBCJournalErrorMessageInternal().ModifyEntry_Internal(eraseTargetKmkIdList));

                // 予約伝票・補助[明細]
                dateZanResult.Add(BCFactory.Instance.CreateBCReserveKmkHojoInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList));
                // 銀行勘定科目連携
                dateZanResult.Add(BCFactory.Instance.CreateBPXBankAccountInternal().ModifyConnectionItem_Internal(EntryItemType.Kmk, eraseTargetKmkIdList));
                // 入出金仕訳設定
                dateZanResult.Add(BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.Kmk, eraseTargetKmkIdList, false));
                // 達人シリーズ連動項目
                dateZanResult.Add(BCFactory.Instance.CreateBCTsConnectionItemInternal().ModifyEntry_Internal(eraseTargetKmkIdList));
                // 為替換算パターン
                dateZanResult.Add(BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList, false));
                // ほのぼのNEXT受入設定
                dateZanResult.Add(BCFactory.Instance.CreateBCHnReceiveMatchingInternal().ModifyEntry_Internal(EntryItemType.Kmk, eraseTargetKmkIdList));

                // 日次発生データ
                var dateZanCondition = new BEDateZanCondition();
                // Daily totals for these accounts are erased in two calls split on the date. The
                // first covers rows whose Date differs from IntDate.Empty and passes false. The
                // second covers rows whose Date equals it, which the code labels 期首残高, and passes
                // true.
                dateZanCondition.KmkIdCollection = eraseTargetKmkIdList;
                dateZanCondition.KmkIdOperator = WhereQueryOperator.In;
                dateZanCondition.Date = IntDate.Empty;
                dateZanCondition.DateOperator = WhereQueryOperator.NotEqual;
                dateZanResult.Add(BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(dateZanCondition, false));

                // 期首残高
                dateZanCondition = new BEDateZanCondition();
                dateZanCondition.KmkIdCollection = eraseTargetKmkIdList;
                dateZanCondition.KmkIdOperator = WhereQueryOperator.In;
                dateZanCondition.Date = IntDate.Empty;
                dateZanCondition.DateOperator = WhereQueryOperator.Equal;
                dateZanResult.Add(BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(dateZanCondition, true));

                // 外貨情報
                BEDateZanFCInfoCondition dateZanFCInfoCondition = new BEDateZanFCInfoCondition();
                // The foreign-currency daily totals are erased with the same two-way split on
                // IntDate.Empty and the same false/true flags.
                dateZanFCInfoCondition.KmkIdCollection = eraseTargetKmkIdList;
                dateZanFCInfoCondition.KmkIdOperator = WhereQueryOperator.In;
                dateZanFCInfoCondition.Date = IntDate.Empty;
                dateZanFCInfoCondition.DateOperator = WhereQueryOperator.NotEqual;
                dateZanResult.Add(BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(dateZanFCInfoCondition, false));

                dateZanFCInfoCondition = new BEDateZanFCInfoCondition();
                dateZanFCInfoCondition.KmkIdCollection = eraseTargetKmkIdList;
                dateZanFCInfoCondition.KmkIdOperator = WhereQueryOperator.In;
                dateZanFCInfoCondition.Date = IntDate.Empty;
                dateZanFCInfoCondition.DateOperator = WhereQueryOperator.Equal;
                dateZanResult.Add(BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(dateZanFCInfoCondition, true));

                // 税抜き科目ID修正
                dateZanResult.Add(BCFactory.Instance.CreateBCPastZanInternal().AdjustTaxKmkPastZan_Internal(eraseTargetKmkIdList));
                
                #endregion

                #region 以下リレーション解除対象テーブルとの解除
                // All the relation calls above ran before any result is inspected. The first Error
                // in call order is reported, and the direct table updates below run only if none
                // failed.
                foreach (BusinessResult result in dateZanResult)
                {
                    if (result.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                        ret.InnerResult = result;
                        return ret;
                    }
                }
                // Budget and past-year rows referencing the accounts are deleted. Trial balance,
                // business analysis and payroll journal references are updated. Master locks,
                // financial statement retroaction rows and connection accounts are handled in
                // batch. All of this happens before the account rows go.
                maintenance.DeleteRefKmkBudget(eraseTargetKmkIdList);
                maintenance.DeleteRefKmkPastZan(eraseTargetKmkIdList);
                maintenance.UpdateRefKmkTrialBalance(eraseTargetKmkIdList);
                maintenance.BatchDeleteMasterLock(eraseTargetKmkIdList);
                maintenance.UpdateRefKmkBusinessAnalysis(eraseTargetKmkIdList);
                maintenance.UpdateRefKmkJournalPay(eraseTargetKmkIdList);
                maintenance.DeleteRefKmkFinancialStatementsRetroaction(eraseTargetKmkIdList);
                maintenance.BatchUpdateConnectionKmk(eraseTargetKmkIdList);
            #endregion
            #region 科目マスタの一括削除

                // BatchDeleteKmk can throw ReferenceConstraintException if a foreign key still
                // points at an account. Each known constraint name maps to a "005" reference error
                // naming the referring table, and unknown names are rethrown.
                try
                {
                    maintenance.BatchDeleteKmk(eraseTargetKmkIdList);
                }
                catch (ReferenceConstraintException refEx)
                {
                    ConstraintReferenceBy refError = null;
                    switch (refEx.Constraint)
                    {
                        // Both the daily-total and the foreign-currency daily-total keys are
                        // reported to the user as 期首残高.
                        case "FK_DateZan_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "期首残高", "削除"));
                            break;
                        case "FK_Kmk_ConnectionKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "勘定科目", "削除"));
                            break;
                        case "FK_Hojo_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "補助科目", "削除"));
                            break;
                        case "FK_RemEntry_EntryCrKmkId":
                        case "FK_RemEntry_EntryDrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "摘要文", "削除"));
                            break;
                        case "FK_AutoEntry_CrKmkId":
                        case "FK_AutoEntry_DrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "自動仕訳", "削除"));
                            break;
                        case "FK_ReserveKmkHojo_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "予約科目・補助", "削除"));
                            break;
                        case "FK_Budget_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "予算データ", "削除"));
                            break;
                        case "FK_MasterLock_LockKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "マスターロック", "削除"));
                            break;
                        // Any of the three journal-line keys (account, tax account, match account)
                        // is reported as 仕訳.
                        case "FK_JournalData_KmkId":
                        case "FK_JournalData_TaxKmkId":
                        case "FK_JournalData_MatchKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "仕訳", "削除"));
                            break;
                        case "FK_ReserveEntry_DrKmkId":
                        case "FK_ReserveEntry_CrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "予約伝票", "削除"));
                            break;
                        case "FK_PastZan_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "過年度実績データ", "削除"));
                            break;
                        case "FK_AllocationDestination_KmkId":
                        case "FK_AllocationPattern_KmkId":
                        case "FK_AllocationSource_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "配賦パターン", "削除"));
                            break;
                        case "FK_BusinessAnalysisItemEntry_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "経営分析項目", "削除"));
                            break;
                        case "FK_JournalPay_DrKmkId":
                        case "FK_JournalPay_CrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "給与仕訳", "削除"));
                            break;
                        case "FK_JournalErrorMessageEntry_EntryDrKmkId":
                        case "FK_JournalErrorMessageEntry_EntryCrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "伝票エラーメッセージ", "削除"));
                            break;
                        case "FK_BankAccountConnectionKmk_BankAccountKmkId":
                        case "FK_BankAccountConnectionKmk_CommissionPaidKmkId":
                        case "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", BEBankAccountConnectionKmk.MasterName, "削除"));
                            break;
                        case "FK_EBJournalSetting_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "入出金仕訳設定", "削除"));
                            break;
                        case "FK_TsConnectionItemEntry_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "達人シリーズ連動項目", "削除"));
                            break;
                        case "FK_ExchangePattern_DrKmkId":
                        case "FK_ExchangePattern_CrKmkId":
                        case "FK_ExchangePatternEntry_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "為替換算パターン", "削除"));
                            break;
                        case "FK_DateZanFCInfo_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "期首残高", "削除"));
                            break;
                        case "FK_HnReceiveMatching_DrKmkId":
                        case "FK_HnReceiveMatching_CrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "ほのぼのNEXT受入設定", "削除"));
                            break;
                        case "FK_AllocationCalculatedItemEntry_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "実績計算項目", "削除"));
                            break;
                        case "FK_AllocationBasis_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "配賦基準", "削除"));
                            break;
                        case "FK_FCManageKmkHojo_KmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("勘定科目", "外貨管理科目・補助", "削除"));
                            break;
                        // throw; rethrows the original exception with its stack trace for any
                        // constraint name not listed.
                        default:
                            throw;
                    }
                    // The mapped error is returned through SetConstraintError's return value
                    // rather than through ret.
                    return context.SetConstraintError(refError);
                }

                #region マスタ変更履歴
                // Builds one delete record per erased account. Old code, name and formal name are
                // filled, and the new fields and parent code are empty.
                List<BEMasterLog> masterLogList = new List<BEMasterLog>();
                eraseTargetKmkList.ForEach(source => 
                {
                    // マスタ変更履歴作成
                    BEMasterLog masterLogDr = new BEMasterLog
                    {
                        Kind = MasterLogKind.Kmk,
                        Type = MasterLogType.Delete,
                        NewCode = string.Empty,
                        NewName = string.Empty,
                        NewFormalName = string.Empty,
                        NewParentCode = string.Empty,
                        OldCode = source.Code,
                        OldName = source.Name,
                        OldFormalName = source.FormalName,
                        OldParentCode = string.Empty,
                    };
                    masterLogList.Add(masterLogDr);
                });
                if (masterLogList.Count > 0)
                {
                    // Master log rows are written only after the account delete succeeded. A
                    // failure here is returned with the inner code from index 8 onward.
                    BusinessResult masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                    if (masterLogResult.Status == BusinessStatus.Error)
                    {
                        // Substring(8) keeps every character from index 8 to the end, not just
                        // three.
                        context.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                        ret.InnerResult = masterLogResult;
                        return ret;
                    }
                }
                #endregion
            #endregion
            }
            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            lockMethodContext.BatchUnlock(lockedResult.LockedRecords);

            //同期
           maintenance.WriteSyncLog_BatchEraseKmk();
            #endregion
			// On the success path, before this return, the batch locks listed in LockedRecords are
			// released and the account-erase sync log is written.
			return ret;
		}
		#endregion
		#endregion
		#region 補助科目メンテナンス
		#region BatchEraseHojo 補助科目マスターの一括削除
		

		/// <summary>                                                       
		/// 補助科目マスターの一括削除                                 
		/// </summary>                                                      
		/// <param name="kmkId">勘定科目ＩＤ</param>
		/// <param name="allErase">明細全削除フラグ</param>
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseHojo + ExpErrCode, Subject = "補助科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[補助科目マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseHojo(int kmkId, bool allErase)
        {
            #region 前提チェック

            BusinessResult ret = new BusinessResult();

            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_BatchEraseHojo;
            context.SetLockName("Hojo");
            context.SetEntityName("補助科目");

            // 同期用
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");
            // Synchronisation locks on Hojo and Journal are taken before the batch locks and
            // before any constraint check.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

            // Lock names for the batch lock below. The value for the first blocking name becomes
            // the entity in the one-part lock message.
            Dictionary<string, string> entityNameDictionary = new Dictionary<string, string>()
            {
                {"HojoUnion", "補助科目"},
                {"Auto", "自動仕訳"},
                {"Reserve", "予約伝票"},
                {"AllocationPattern", "配賦パターン"},
                {"ReserveKmkHojo", "予約科目・補助"},
                {"Budget", "予算データ"},
                {"PastZan", "過年度実績データ"},
                {"DateZan", "日次発生データ"},
                {"Journal", "仕訳"},
                {"EDocLink", "eDOC連動"},
                {"JournalPay", "給与仕訳"},
                {"BankAccountConnectionKmk", BEBankAccountConnectionKmk.MasterName},
                {"EBJournalSetting", "入出金仕訳設定"},
                {"ExchangePattern", "為替換算パターン"},
                {"DateZanFCInfo", "日次発生データ外貨情報"},
                {"HnReceiveMatching", "ほのぼのNEXT受入設定"},
                {"ListCondition", "一覧表出力パターン"},
            };

            BCMaintenanceMethodContext lockMethodContext = new BCMaintenanceMethodContext();

            // The batch locks are held in their own context and released through it after the
            // erase completes.
            BIExclusiveRecordResult lockedResult = lockMethodContext.BatchAllLocks(entityNameDictionary.Keys.ToList());
            if (lockedResult.LockedRecords == null)
            {
                // 一覧にロックしたレコードが含まれない場合にはロック中のデータがあるので、エラーメッセージを作成してリターンする
                string entityName;
                entityNameDictionary.TryGetValue(lockedResult.ExclusiveRecords[0].Name, out entityName);
                // Every blocker, including the sub-account union itself, is reported with the
                // one-part lock message.
                context.SetConstraintError("002"
                                    , ErrorMessageConstraint.GetLockMessage1(entityName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockedResult.ExclusiveRecords[0].UserId)));
                ret.InnerResult = lockedResult;
                return ret;
            }

            #region 共通
            // Here the data-area constraint is checked after the batch locks are taken, the
            // reverse of the order used in the journal methods.
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }
            #endregion
            #endregion

            #region 補助科目の一括削除

            DAMaintenance maintenance = DAFactory.Instance.CreateDAMaintenance();

            // 補助科目の抽出条件生成
            var condition = new BEHojoCondition();
            // kmkId 0 leaves the condition empty, so sub-accounts of every account are found. A
            // non-zero id restricts both this search and the account search to that one account.
            if (kmkId != 0)
            {
                condition.KmkId = kmkId;
                condition.KmkIdOperator = WhereQueryOperator.Equal;
            }

            // 補助科目を抽出
            var beResult = BCFactory.Instance.CreateBCHojo().Find(condition);
            if (beResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(beResult.ErrorCode.Substring(8), beResult.ErrorMessage);
                ret.InnerResult = beResult;
                return ret;
            }
            // This list holds the found sub-accounts. The erase list below starts from it.
            List<BEHojo> beHojoList = beResult.Target;

            // 勘定科目の抽出条件生成
            var kmkCondition = new BEKmkCondition();
            if (kmkId != 0)
            {
                kmkCondition.Id = kmkId;
                kmkCondition.IdOperator = WhereQueryOperator.Equal;
            }

            // 勘定科目を抽出
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(kmkCondition);
            if (kmkResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                ret.InnerResult = kmkResult;
                return ret;
            }
            
            // 削除対象リスト生成
            List<BEHojo> eraseTargetHojoList = new List<BEHojo>();
            
            // 全て削除
            if (allErase)
            {
                // With allErase, every found sub-account is taken regardless of usage. Its journal
                // and daily-total data is detached or erased further down.
                eraseTargetHojoList.AddRange(beResult.Target);
            }
            else // 抽出条件で削除
            {
                // マスタ情報
                var useJournalHojoList = maintenance.SelectJournalUsedHojoList();
                // The usage lists from journals, daily totals and foreign-currency daily totals
                // exclude sub-accounts that are still in use.
                var useZanHojoList = maintenance.SelectDateZanUsedHojoList();
                var useZanFCInfoHojoList = maintenance.SelectDateZanFCInfoUsedHojoList();

                // 削除対象生成
                beResult.Target.ForEach(beHojo =>
                {
                    // 仕訳で使用されているものは除外
                    if (useJournalHojoList.Contains(beHojo.Id)) return;

                    // 日次発生データで使用されているものは除外
                    if (useZanHojoList.Contains(beHojo.Id)) return;

                    // 日次発生外貨情報で使用されているものは除外
                    if (useZanFCInfoHojoList.Contains(beHojo.Id)) return;

                    // 削除対象リストに追加
                    eraseTargetHojoList.Add(beHojo);
                });
            }

            // 削除処理
            var eraseTargertHojoIdList = eraseTargetHojoList.ConvertAll(target => target.Id);
            // In this block, each relation step is checked right after its call, and the first
            // failure stops the erase.
            if (eraseTargertHojoIdList.Count > 0)
            {
                #region リレーション削除・更新

                // 自動仕訳から外す
                BusinessResult result = BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList, false);
                if (result.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    ret.InnerResult = result;
                    return ret;
                }

                // 予約伝票
                BusinessResult reserveResult = BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList, false);
                if (reserveResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(reserveResult.ErrorCode.Substring(8), reserveResult.ErrorMessage);
                    ret.InnerResult = reserveResult;
                    return ret;
                }

                // 配賦パターン
                BusinessResult allocationPatternResult = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList, false);
                if (allocationPatternResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(allocationPatternResult.ErrorCode.Substring(8), allocationPatternResult.ErrorMessage);
                    ret.InnerResult = allocationPatternResult;
                    return ret;
                }

                // 予約科目・補助より外す
                BusinessResult reserveKmkHojoResult = BCFactory.Instance.CreateBCReserveKmkHojoInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList);
                if (reserveKmkHojoResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(reserveKmkHojoResult.ErrorCode.Substring(8), reserveKmkHojoResult.ErrorMessage);
                    ret.InnerResult = reserveKmkHojoResult;
                    return ret;
                }

                // Budget and past-year rows for the sub-accounts are deleted, and payroll journal
                // references are updated directly through DAMaintenance.
                maintenance.DeleteRefHojoBudget(eraseTargertHojoIdList);
                maintenance.DeleteRefHojoPastZan(eraseTargertHojoIdList);
                maintenance.UpdateRefHojoJournalPay(eraseTargertHojoIdList);

                // 銀行勘定科目連携より外す
                BusinessResult bankAccountConnectionResult = BCFactory.Instance.CreateBPXBankAccountInternal().ModifyConnectionItem_Internal(EntryItemType.Hojo, eraseTargertHojoIdList);
                if (bankAccountConnectionResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(bankAccountConnectionResult.ErrorCode.Substring(8), bankAccountConnectionResult.ErrorMessage);
                    ret.InnerResult = bankAccountConnectionResult;
                    return ret;
                }

                // 入出金仕訳設定
                BusinessResult ebJournalSettingResult = BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.Hojo, eraseTargertHojoIdList, false);
                if (ebJournalSettingResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(ebJournalSettingResult.ErrorCode.Substring(8), ebJournalSettingResult.ErrorMessage);
                    ret.InnerResult = ebJournalSettingResult;
                    return ret;
                }

                // 為替換算パターン
                BusinessResult exchangePatternResult = BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList, false);
                if (exchangePatternResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(exchangePatternResult.ErrorCode.Substring(8), exchangePatternResult.ErrorMessage);
                    ret.InnerResult = exchangePatternResult;
                    return ret;
                }

                // ほのぼのNEXT受入設定
                BusinessResult hnReceiveMatchingResult = BCFactory.Instance.CreateBCHnReceiveMatchingInternal().ModifyEntry_Internal(EntryItemType.Hojo, eraseTargertHojoIdList);
                if (hnReceiveMatchingResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(hnReceiveMatchingResult.ErrorCode.Substring(8), hnReceiveMatchingResult.ErrorMessage);
                    ret.InnerResult = hnReceiveMatchingResult;
                    return ret;
                }

                #region 明細全削除

                // With allErase, daily-total references are detached first. Then beginning-balance
                // rows, where Date equals IntDate.Empty, are erased. Then journal and
                // foreign-currency references are detached, and foreign-currency beginning
                // balances are erased.
                if (allErase)
                {
                    // リレーションを先に削除
                    maintenance.UpdateRefHojoDateZan(eraseTargertHojoIdList);

                    // 期首残高
                    BusinessResult beginningBalanceResult = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(new BEDateZanCondition { Date = IntDate.Empty, DateOperator = WhereQueryOperator.Equal, HojoIdCollection = eraseTargertHojoIdList, HojoIdOperator = WhereQueryOperator.In }, false);
                    if (beginningBalanceResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(beginningBalanceResult.ErrorCode.Substring(8), beginningBalanceResult.ErrorMessage);
                        ret.InnerResult = beginningBalanceResult;
                        return ret;
                    }

                    maintenance.UpdateRefHojoJournal(eraseTargertHojoIdList);

                    maintenance.UpdateRefHojoDateZanFCInfo(eraseTargertHojoIdList);

                    BusinessResult beginningBalanceFCInfoResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(new BEDateZanFCInfoCondition { Date = IntDate.Empty, DateOperator = WhereQueryOperator.Equal, HojoIdCollection = eraseTargertHojoIdList, HojoIdOperator = WhereQueryOperator.In }, false);
                    if (beginningBalanceFCInfoResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(beginningBalanceFCInfoResult.ErrorCode.Substring(8), beginningBalanceFCInfoResult.ErrorMessage);
                        ret.InnerResult = beginningBalanceFCInfoResult;
                        return ret;
                    }
                }
                else
                {
                    // Without allErase, the candidates were already filtered against the
                    // daily-total usage lists. The erase is scoped only by sub-account id, with no
                    // date condition, and passes true.
                    BusinessResult dateZanResult = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(new BEDateZanCondition { HojoIdCollection = eraseTargertHojoIdList, HojoIdOperator = WhereQueryOperator.In }, true);
                    if (dateZanResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(dateZanResult.ErrorCode.Substring(8), dateZanResult.ErrorMessage);
                        ret.InnerResult = dateZanResult;
                        return ret;
                    }

                    BusinessResult dateZanFCInfoResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(new BEDateZanFCInfoCondition { HojoIdCollection = eraseTargertHojoIdList, HojoIdOperator = WhereQueryOperator.In }, true);
                    if (dateZanFCInfoResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(dateZanFCInfoResult.ErrorCode.Substring(8), dateZanFCInfoResult.ErrorMessage);
                        ret.InnerResult = dateZanFCInfoResult;
                        return ret;
                    }
                }
                #endregion

                #endregion

                #region 補助科目削除

                try
                {
                    // Sub-account rows are deleted first, then bank-transfer references,
                    // list-condition references and the union records, in that order. The last
                    // three calls take no ids.
                    maintenance.BatchDeleteHojo(eraseTargertHojoIdList);
                    maintenance.DeleteRefHojoBankTransfer();
                    maintenance.UpdateRefHojoUnionListCondition();
                    maintenance.BatchDeleteHojoUnion();
                }
                catch (ReferenceConstraintException refEx)
                {
                    ConstraintReferenceBy refError = null;
                    switch (refEx.Constraint)
                    {
                        case "FK_AutoEntry_DrHojoId":
                        case "FK_AutoEntry_CrHojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "自動仕訳", "削除"));
                            break;
                        case "FK_DateZan_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "期首残高", "削除"));
                            break;
                        case "FK_JournalData_HojoId":
                        case "FK_JournalData_MatchHojoId":
                        case "FK_JournalAllocation_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "仕訳", "削除"));
                            break;
                        case "FK_ReserveKmkHojo_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "予約科目・補助", "削除"));
                            break;
                        case "FK_ReserveEntry_DrKmkId":
                        case "FK_ReserveEntry_CrKmkId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "予約伝票", "削除"));
                            break;
                        case "FK_Budget_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "予算データ", "削除"));
                            break;
                        case "FK_PastZan_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "過年度実績データ", "削除"));
                            break;
                        case "FK_AllocationDestination_HojoId":
                        case "FK_AllocationSource_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "配賦パターン", "削除"));
                            break;
                        case "FK_JournalPay_DrHojoId":
                        case "FK_JournalPay_CrHojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "給与仕訳", "削除"));
                            break;
                        case "FK_BankTransfer_HojoUnionId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "振込先", "削除"));
                            break;
                        case "FK_BankAccountConnectionKmk_BankAccountHojoId":
                        case "FK_BankAccountConnectionKmk_CommissionPaidHojoId":
                        case "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", BEBankAccountConnectionKmk.MasterName, "削除"));
                            break;
                        case "FK_EBJournalSetting_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "入出金仕訳設定", "削除"));
                            break;
                        case "FK_ExchangePattern_DrHojoId":
                        case "FK_ExchangePattern_CrHojoId":
                        case "FK_ExchangePatternEntry_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "為替換算パターン", "削除"));
                            break;
                        case "FK_DateZanFCInfo_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "期首残高", "削除"));
                            break;
                        case "FK_HnReceiveMatching_DrHojoId":
                        case "FK_HnReceiveMatching_CrHojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "ほのぼのNEXT受入設定", "削除"));
                            break;
                        case "FK_FCManageKmkHojo_HojoId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "外貨管理科目・補助", "削除"));
                            break;
                        case "FK_ListConditionEntry_EntryHojoUnionId":
                            refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("補助科目", "一覧表出力パターン", "削除"));
                            break;
                        // Constraint names not listed are rethrown unchanged.
                        default:
                            throw;
                    }
                    return context.SetConstraintError(refError);
                }

                #endregion

                #region eDOC連動より削除
                // After the sub-accounts are deleted, eDOC links of type Hojo are erased. A
                // failure is shown as a lock conflict naming the locking user.
                AccBusinessResult accResult = BCFactory.Instance.CreateBCEDocLinkInternal().BatchErase_Internal(EDocLinkType.Hojo);
                if (accResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError("002",
                                               ErrorMessageConstraint.GetLockMessage4("eDOC連動",
                                                                                      BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(accResult.ExclusiveLockUser),
                                                                                      "補助科目",
                                                                                      "削除"));
                    ret.InnerResult = accResult;
                    return ret;
                }
                #endregion
                #region マスタ変更履歴
                // 勘定科目取得
                Dictionary<int, BEKmk> kmkDic = kmkResult.Target.ToDictionary(target => target.Id);
                // Each record's parent code is the owning account's code, taken from kmkDic. Every
                // erased sub-account's KmkId must be among the accounts found above, or the
                // indexer throws KeyNotFoundException.
                List<BEMasterLog> masterLogList = new List<BEMasterLog>();
                eraseTargetHojoList.ForEach(source =>
                {
                    // マスタ変更履歴作成
                    BEMasterLog masterLogDr = new BEMasterLog
                    {
                        Kind = MasterLogKind.Hojo,
                        Type = MasterLogType.Delete,
                        NewCode = string.Empty,
                        NewName = string.Empty,
                        NewFormalName = string.Empty,
                        NewParentCode = string.Empty,
                        OldCode = source.Code,
                        OldName = source.Name,
                        OldFormalName = source.FormalName,
                        OldParentCode = kmkDic[source.KmkId].Code,
                    };
                    masterLogList.Add(masterLogDr);
                });
                if (masterLogList.Count > 0)
                {
                    BusinessResult masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                    if (masterLogResult.Status == BusinessStatus.Error)
                    {
                        context.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                        ret.InnerResult = masterLogResult;
                        return ret;
                    }
                }
                #endregion
            }

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            lockMethodContext.BatchUnlock(lockedResult.LockedRecords);

            //同期
			maintenance.WriteSyncLog_BatchEraseHojo();
            #endregion
			// Before this return, the success path releases the batch locks and writes the
			// sub-account erase sync log.
			return ret;
		}
		#endregion
		#endregion

		#region 自動仕訳メンテナンス
		#region BatchEraseAuto 自動仕訳マスターの一括削除
		

		/// <summary>                                                       
		/// 自動仕訳マスターの一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseAuto + ExpErrCode, Subject = "自動仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[自動仕訳マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseAuto()
		{
            #region 前提チェック

            BusinessResult ret = new BusinessResult();

            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_BatchEraseAuto;
            context.SetEntityName("自動仕訳");

            #endregion

            #region 自動仕訳マスターの一括削除

			// Delegates the whole erase. The context only carries the method code and entity name
			// used by SetConstraintError.
			AccBusinessResult result = BCFactory.Instance.CreateBCAutoInternal().BatchErase_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				ret.InnerResult = result;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion
		#endregion
		#region 予約伝票メンテナンス
		#region BatchEraseReserve 予約伝票マスターの一括削除
		

		/// <summary>                                                       
		/// 予約伝票マスターの一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseReserve + ExpErrCode, Subject = "予約伝票"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[予約伝票マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseReserve()
		{
            #region 前提チェック

            BusinessResult ret = new BusinessResult();

            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.MethodCode = MethodCode_BatchEraseReserve;
            context.SetEntityName("予約伝票");

            #endregion

            #region 予約伝票マスターの一括削除

            // Delegates the reserved-slip erase. A failure passes characters 8 to 10 of the inner
            // code to SetConstraintError.
            AccBusinessResult result = BCFactory.Instance.CreateBCReserveInternal().BatchErase_Internal();

            if (result.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                ret.InnerResult = result;
                return ret;
            }
            #endregion

			return ret;
		}
		#endregion
		#endregion
		#region 税区分テーブル初期化
		#region InitializeTaxClass 税区分テーブルの初期化

		/// <summary>                                                                     
		/// 税区分テーブルの初期化                                 
		/// </summary>                                                                    
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeTaxClass + ExpErrCode, Subject = "税区分"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[税区分テーブルの初期化]を実行")
		]
		public BusinessResult InitializeTaxClass()
		{
            #region 前提条件チェック
			BusinessResult ret = new BusinessResult();


			#endregion

			#region 本処理

			// Delegates to the tax-class component with no arguments. A failure is re-coded as
			// MethodCode_InitializeTaxClass plus the inner code's last three characters.
			AccBusinessResult internalResult = BCFactory.Instance.CreateBCTaxClassInternal().Initialize_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_InitializeTaxClass + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion


			return ret;
		}

		#endregion
		#endregion
		#region キャッシュ・フロー項目初期化
		#region InitializeCashFlowItem キャッシュ・フロー項目の初期化

		/// <summary>                                                                     
		/// キャッシュ・フロー項目の初期化                                 
		/// </summary>                                                                    
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeCashFlowItem + ExpErrCode, Subject = "キャッシュ・フロー項目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[キャッシュ・フロー項目の初期化]を実行")
		]
		public BusinessResult InitializeCashFlowItem()
		{
            #region 前提条件チェック
			BusinessResult ret = new BusinessResult();


			#endregion

			#region 本処理

			// Delegates to the cash-flow item component. Re-coding follows the same
			// eight-plus-three pattern.
			BusinessResult result = BCFactory.Instance.CreateBCCashFlowItemInternal().Initialize_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_InitializeCashFlowItem + result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				ret.InnerResult = result;
				return ret;
			}
			#endregion


			return ret;    
		}

		#endregion
		#endregion
		#region キャッシュ・フローパターンマスターメンテナンス
		#region InitializeCashFlow キャッシュ・フロー計算テーブルの初期化

		/// <summary>                                                                     
		/// キャッシュ・フロー計算テーブルの初期化                                 
		/// </summary>                                                                    
		/// <param name="beCashFlowHeader">キャッシュ・フロー計算テーブル</param>
		/// <returns>ビジネスエンティティリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeCashFlow + ExpErrCode, Subject = "キャッシュ・フローパターン"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[キャッシュ・フロー計算テーブルの初期化]を実行")
		]
		public BusinessEntityResult<BECashFlowHeader> InitializeCashFlow(BECashFlowHeader beCashFlowHeader)
		{
            BusinessEntityResult<BECashFlowHeader> ret = new BusinessEntityResult<BECashFlowHeader>();
            #region 前提条件チェック
            

			#endregion

			#region 本処理

			// The given cash-flow header is initialised by the pattern component. Errors are
			// re-coded and the inner result is kept.
			BusinessEntityResult<BECashFlowHeader> result = BCFactory.Instance.CreateBCCashFlowPatternInternal().Initialize_Internal(beCashFlowHeader);
			if (result.Status == BusinessStatus.Error)
			{
                ret.SetErrorInfo(MethodCode_InitializeCashFlow + result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                ret.InnerResult = result;
				return ret;
			}
            // On success, returns the initialised header as Target.
            ret.Target = result.Target;
			#endregion


			return ret;
		}

		#endregion
		#endregion
		#region 資金繰計算項目マスターメンテナンス
		#region InitializeFinancingItem 資金繰計算項目初期化

		/// <summary>                                                                     
		/// 資金繰計算項目初期化                                 
		/// </summary>                                                                    
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_InitializeFinancingItem + ExpErrCode, Subject = "資金繰計算項目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[資金繰計算項目の初期化]を実行")
		]
		public BusinessResult InitializeFinancingItem()
		{
            #region 前提条件チェック
			BusinessResult ret = new BusinessResult();


			#endregion

			#region 本処理

			// Delegates to the financing item component. A failure is re-coded under
			// MethodCode_InitializeFinancingItem.
			BusinessResult result = BCFactory.Instance.CreateBCFinancingItemInternal().Initialize_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_InitializeFinancingItem + result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				ret.InnerResult = result;
				return ret;
			}
			#endregion


			return ret;    
		}

		#endregion
		#endregion

		#region 部門メンテナンス
		#region BatchEraseBu 部門マスターの一括削除
		
		/// <summary>
		/// Constraint that blocks department erasure while any journal header exists. It looks only
		/// at HeaderCount from GetDataCount, so one header is enough. Example: one header raises
		/// error "306", and zero raises nothing.
		/// </summary>
		private sealed class ConstraintExistsJournalData : IBusinessConstraint
		{
            #region IBusinessConstraint メンバ
            /// <summary>
            /// Called by CheckConstraints with the method's context, and reports through that
            /// context's SetConstraintError.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                // Reads Target from GetDataCount without checking the result's status.
                if (BCFactory.Instance.CreateBCJournal().GetDataCount().Target.HeaderCount > 0)
                {
                    methodContext.SetConstraintError("306", "仕訳が登録されているため、部門を一括削除できません。");
                }
            }
            #endregion
		}

		/// <summary>                                                       
		/// 部門マスターの一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseBu + ExpErrCode, Subject = "部門"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[部門マスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseBu()
		{
            #region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetLockName("Bu");
            context.SetEntityName("部門");
            // TargetId 1 and lock name Bu are set on the message context. The batch locks are held
            // by the separate context below.
            context.TargetId = 1;
            context.MethodCode = MethodCode_BatchEraseBu;

            // Lock names for the department erase. Journal and JournalNumber are included
            // alongside the masters that reference departments.
            Dictionary<string, string> entityNameDictionary = new Dictionary<string, string>()
            {
                {  "Bu" , "部門" },
                {  "BuGroup" , "部門グループ" },
                {  "Auto" , "自動仕訳" },
                {  "Reserve" , "予約伝票" },
                {  "AllocationBasis" , "配賦基準" },
                {  "AllocationPattern" , "配賦パターン" },
                {  "JournalNumber" , "月別自動付番カウンタ" },
                {  "DateZan" , "日次発生データ" },
                {  "Budget" , "予算データ" },
                {  "PastZan" , "過年度実績データ" },
                {  "AccAreaUser" , "領域ユーザー" },
                {  "ListCondition" , "一覧表出力パターン" },
                {  "Journal" , "仕訳" },
                {  "EBJournalSetting" , "入出金仕訳設定" },
                {  "ExchangePattern" , "為替換算パターン" },
                {  "DateZanFCInfo" , "日次発生データ外貨情報" },
            };

            BCMaintenanceMethodContext lockMethodContext = new BCMaintenanceMethodContext();
            // When LockedRecords is null, the first blocker is reported with the one-part message
            // and ret.InnerResult carries the lock result.
            BIExclusiveRecordResult lockedResult = lockMethodContext.BatchAllLocks(entityNameDictionary.Keys.ToList());
            if (lockedResult.LockedRecords == null)
            {
                // 一覧にロックしたレコードが含まれない場合にはロック中のデータがあるので、エラーメッセージを作成してリターンする
                string entityName;
                entityNameDictionary.TryGetValue(lockedResult.ExclusiveRecords[0].Name, out entityName);
                context.SetConstraintError("002"
                                    , ErrorMessageConstraint.GetLockMessage1(entityName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockedResult.ExclusiveRecords[0].UserId)));
                ret.InnerResult = lockedResult;
                return ret;
            }
            #region 共通
            // The journal-existence constraint runs after the data-area constraint, so department
            // erasure is refused while any journal header exists.
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());
            context.Constraints.Add(new ConstraintExistsJournalData());

            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }
            #endregion
            #endregion

            #region 本処理

            // 共通部門取得
            var beResult = BCFactory.Instance.CreateBCBu().GetCommonBu();
            // The common department is kept. The steps below target departments other than it,
            // identified by bu.Id.
            if (beResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(beResult.ErrorCode.Substring(8), beResult.ErrorMessage);
                ret.InnerResult = beResult;
                return ret;
            }

            var bu = beResult.Target;

            // 削除前判定
            var buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = bu.Id, IdOperator = WhereQueryOperator.NotEqual });
            // buResult holds every department except the common one. It is read before deletion so
            // the master log can list those departments afterwards.
            if (buResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(buResult.ErrorCode.Substring(8), buResult.ErrorMessage);
                ret.InnerResult = buResult;
                return ret;
            }

            // maintenance取得
            var maintenance = DAFactory.Instance.CreateDAMaintenance();

            // All unlinking and deletion run inside one try, so a foreign-key violation from any
            // call in it is mapped to a reference error.
            try
            {
                // 部門グループより外す
                BusinessResult groupResult = BCFactory.Instance.CreateBCBuGroupInternal().ModifyEntry_Internal(BuGroupEntryItemType.部門, bu.Id, true);
                // Removes department entries from department groups. The common department id is
                // passed with true.
                if (groupResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(groupResult.ErrorCode.Substring(8), groupResult.ErrorMessage);
                    ret.InnerResult = groupResult;
                    return ret;
                }

                // 自動仕訳から外す
                List<int> buList = new List<int> { bu.Id };
                // The common department id is passed with true to the automatic journal, reserved
                // slip, allocation pattern and exchange pattern components.
                BusinessResult result = BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(EntryItemType.Bu, buList, true);
                if (result.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    ret.InnerResult = result;
                    return ret;
                }

                // 予約伝票
                BusinessResult reserveResult = BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(EntryItemType.Bu, buList, true);
                if (reserveResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(reserveResult.ErrorCode.Substring(8), reserveResult.ErrorMessage);
                    ret.InnerResult = reserveResult;
                    return ret;
                }

                // 配賦パターン
                BusinessResult allocationPatternResult = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(EntryItemType.Bu, buList, true);
                if (allocationPatternResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(allocationPatternResult.ErrorCode.Substring(8), allocationPatternResult.ErrorMessage);
                    ret.InnerResult = allocationPatternResult;
                    return ret;
                }

                // 月別自動付番カウンタ
                maintenance.BatchDeleteJournalNumber(bu.Id);

                // 日次発生データ
                BusinessResult dateZanResult = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(new BEDateZanCondition { BuId = bu.Id, BuIdOperator = WhereQueryOperator.NotEqual, Date = IntDate.Empty, DateOperator = WhereQueryOperator.NotEqual }, false);
                // Erases daily-total rows for departments other than the common one and for dates
                // other than IntDate.Empty. Rows with the empty date are removed by
                // BatchDeleteBeginningBalance further down.
                if (dateZanResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(dateZanResult.ErrorCode.Substring(8), dateZanResult.ErrorMessage);
                    ret.InnerResult = dateZanResult;
                    return ret;
                }

                // 予算データ
                maintenance.BatchDeleteBudget(bu.Id);

                // 過年度実績データ
                maintenance.BatchDeletePastZan(bu.Id);

                // 一覧表出力パターン
                maintenance.UpdateRefBuListCondition(bu.Id);

                // マスターロック
                maintenance.BatchDeleteMasterLock(bu.Id);
                
                // 期首残高
                maintenance.BatchDeleteBeginningBalance(bu.Id);

                // 領域ユーザー
                maintenance.UpdateAreaUserBu(bu.Id);

                // Updates the bank-statement journal settings with a new one-element list holding
                // the common department id and the flag true.
                BusinessResult ebResult = BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.Bu, new List<int> { bu.Id }, true);
                if (ebResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(ebResult.ErrorCode.Substring(8), ebResult.ErrorMessage);
                    ret.InnerResult = ebResult;
                    return ret;
                }

                // 為替換算パターン
                BusinessResult exchangePatternResult = BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(EntryItemType.Bu, buList, true);
                if (exchangePatternResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(exchangePatternResult.ErrorCode.Substring(8), exchangePatternResult.ErrorMessage);
                    ret.InnerResult = exchangePatternResult;
                    return ret;
                }

                // 外貨日次発生データ
                BusinessResult dateZanFCInfoResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(new BEDateZanFCInfoCondition { BuId = bu.Id, BuIdOperator = WhereQueryOperator.NotEqual, Date = IntDate.Empty, DateOperator = WhereQueryOperator.NotEqual }, false);
                // Foreign-currency daily totals use the same department and date filter as the
                // daily totals above. Beginning-balance foreign-currency rows follow through
                // BatchDeleteBeginningBalanceFCInfo.
                if (dateZanFCInfoResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(dateZanFCInfoResult.ErrorCode.Substring(8), dateZanFCInfoResult.ErrorMessage);
                    ret.InnerResult = dateZanFCInfoResult;
                    return ret;
                }

                // 外貨残高情報
                maintenance.BatchDeleteBeginningBalanceFCInfo(bu.Id);

                // 部門マスターの一括削除
                // 共通部門は削除しない為に、一度更新
                maintenance.BatchDeleteBu(bu.Id);

                // After the bulk delete, the common department is reset to HsId 0, kana ｷｮｳﾂｳ and
                // name 共通部門, then saved through Modify.
                bu.HsId = 0;
                bu.Kana = "ｷｮｳﾂｳ";
                bu.Name = "共通部門";
                var modResult = BCFactory.Instance.CreateBCBu().Modify(bu);
                if (modResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(modResult.ErrorCode.Substring(8), modResult.ErrorMessage);
                    ret.InnerResult = modResult;
                    return ret;
                }
            }
            catch (ReferenceConstraintException refEx)
            {
                ConstraintReferenceBy refError = null;
                // Each known department foreign key maps to a "005" error naming the referring
                // table. Both daily-total keys are reported as 期首残高.
                switch (refEx.Constraint)
                {
                    case "FK_JournalHeader_InputUserBuId":
                    case "FK_JournalHeader_DeleteUserBuId":
                    case "FK_JournalData_BuId":
                    case "FK_JournalData_MatchBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "仕訳", "削除"));
                        break;
                    case "FK_DateZan_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "期首残高", "削除"));
                        break;
                    case "FK_AccAreaUser_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "領域ユーザー", "削除"));
                        break;
                    case "FK_BuGroupEntry_EntryBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "部門グループ", "削除"));
                        break;
                    case "FK_AllocationDestination_BuId":
                    case "FK_AllocationSource_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "配賦パターン", "削除"));
                        break;
                    case "FK_AutoEntry_CrBuId":
                    case "FK_AutoEntry_DrBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "自動仕訳", "削除"));
                        break;
                    case "FK_PastZan_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "過年度実績データ", "削除"));
                        break;
                    case "FK_Budget_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "予算データ", "削除"));
                        break;
                    case "FK_ListConditionEntry_EntryBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "一覧表出力パターン", "削除"));
                        break;
                    case "FK_MasterLock_LockBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "マスターロック", "削除"));
                        break;
                    case "FK_JournalNumber_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "月別自動付番カウンタ", "削除"));
                        break;
                    case "FK_ReserveEntry_DrBuId":
                    case "FK_ReserveEntry_CrBuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "予約伝票", "削除"));
                        break;
                    case "FK_EBJournalSetting_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "入出金仕訳設定", "削除"));
                        break;
                    case "FK_ExchangePattern_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "為替換算パターン", "削除"));
                        break;
                    case "FK_DateZanFCInfo_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "期首残高", "削除"));
                        break;
                    case "FK_AllocationBasisEntry_BuId":
                        refError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage("部門", "配賦基準", "削除"));
                        break;
                    // Constraint names not listed are rethrown with their original stack trace.
                    default:
                        throw;

                }
                return context.SetConstraintError(refError);
            }

            #region マスタ変更履歴
            // The master log lists the departments read before deletion, with only old code and
            // name filled.
            List<BEMasterLog> masterLogList = new List<BEMasterLog>();
            buResult.Target.ForEach(source =>
            {
                // マスタ変更履歴作成
                BEMasterLog masterLogDr = new BEMasterLog
                {
                    Kind = MasterLogKind.Bu,
                    Type = MasterLogType.Delete,
                    NewCode = string.Empty,
                    NewName = string.Empty,
                    NewFormalName = string.Empty,
                    NewParentCode = string.Empty,
                    OldCode = source.Code,
                    OldName = source.Name,
                    OldFormalName = string.Empty,
                    OldParentCode = string.Empty,
                };
                masterLogList.Add(masterLogDr);
            });
            if (masterLogList.Count > 0)
            {
                BusinessResult masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                if (masterLogResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                    ret.InnerResult = masterLogResult;
                    return ret;
                }
            }
            #endregion
            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            lockMethodContext.BatchUnlock(lockedResult.LockedRecords);

            //同期
            maintenance.WriteSyncLog_BatchEraseBu();
            #endregion
			// Before this return, the success path releases the batch locks and writes the
			// department erase sync log.
			return ret;
		}
		#endregion
		#endregion
		#region 仕訳メンテナンス

		#region UpdateDrCrMatchNumber 仕訳データの更新
		

		/// <summary>
		/// 仕訳データの更新(諸口の内訳)
		/// </summary>
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_UpdateDrCrMatchNumber + ExpErrCode, Subject = "仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        OperationLogEntry(OperationLogType.Modify, "[仕訳データの更新(諸口の内訳)]を実行")]
		public BusinessResult UpdateDrCrMatchNumber()
        {
			#region 前提条件チェック

			BusinessResult ret = new BusinessResult();

			// 処理メンバ変数生成
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();

			#region 会社情報取得プロセス生成
			//ロック名設定
			context.SetLockName("Comp");
			//エンティティ名
			context.SetEntityName(BEComp.MasterName);
			//ターゲットＩＤ
			context.TargetId = 1;
			#endregion

			//メソッドコード設定
			context.MethodCode = MethodCode_UpdateDrCrMatchNumber;

            // Attempts the company lock. UpdateDrCrMatchNumber uses the same company target as the
            // code-length methods.
            context.Constraints.Add(new ConstraintBeginLock());

			ret = context.CheckConstraints();
			if (ret.Status == BusinessStatus.Error)
			{
                // When the check fails, a lock message naming context.ExclusiveLockUser is also
                // set before ret is returned.
                context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(BEComp.MasterName,
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(context.ExclusiveLockUser), "仕訳", "更新"));
				return ret;
			}

			#region 会社情報取得
			if (!context.RetrieveComp())
			{
				return ret;
			}
			#endregion
			#endregion

			#region 本処理

			// The internal journal update runs while the company lock is held. A failure is
			// re-coded with ErrorCode.GetErrorCodeString for maintenance and HasError under the
			// class prefix, not the method code.
			AccBusinessResult dateZanResult = BCFactory.Instance.CreateBCJournalInternal().UpdateDrCrMatchNumber_Internal();
			if (dateZanResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(ErrorCode.GetErrorCodeString(FunctionType.Maintenance, ErrorType.HasError, ErrCode), dateZanResult.ErrorMessage);
				ret.InnerResult = dateZanResult;
                return ret;
			}

            // 会社情報.メンテナンス_諸口 = ONにします
            BEComp comp = context.Comp;
            // |= sets the WhopsMaintenance bit and keeps every other CustomState bit, so flags
            // already set stay set.
            comp.CustomState |= CustomStateFlags.WhopsMaintenance;

            // The company record is saved through the internal component with false as the second
            // argument, and any error is passed on.
            BusinessEntityResult<BEComp> resultComp = BCFactory.Instance.CreateBCCompInternal().Modify_Internal(comp, false);
            if (resultComp.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(resultComp.ErrorCode.Substring(8), resultComp.ErrorMessage);
                ret.InnerResult = resultComp;
                return ret;
            }
			#endregion

			#region 後処理

			//一括解除(現在のプロセスメンバ変数をもとに)
			context.Unlock();

			#endregion


			return ret;   
		}
		#endregion
		#endregion

		#region 伝票エラーメッセージメンテナンス
		#region BatchEraseJournalErrorMessage 伝票エラーメッセージマスターの一括削除
		

		/// <summary>                                                       
		/// 伝票エラーメッセージマスターの一括削除                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseJournalErrorMessage + ExpErrCode, Subject = "伝票エラーメッセージ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[伝票エラーメッセージマスターの一括削除]を実行")
		]
		public BusinessResult BatchEraseJournalErrorMessage()
		{
            #region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理

			// Delegates to the journal error message component. A failure is re-coded under
			// MethodCode_BatchEraseJournalErrorMessage.
			BusinessResult result = BCFactory.Instance.CreateBCJournalErrorMessageInternal().BatchErase_Internal();
			if (result.Status== BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchEraseJournalErrorMessage + result.ErrorCode.Substring(8, 3), result.ErrorMessage);
				ret.InnerResult = result;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion
		#endregion
		#region 前期部門関連付け解除
		#region ClearMasterOrgId マスターの前期部門との関連付け解除

		/// <summary>                                                       
		/// マスターの前期部門との関連付け解除                                 
		/// </summary>                                                      
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ClearMasterOrgId + ExpErrCode, Subject = "データの保守"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[マスターの前期領域との関連付け解除]を実行")
		]
		public BusinessResult ClearMasterOrgId()
		{
			#region 前提条件チェック

			BusinessResult ret = new BusinessResult();

			//メソッド共通クラス生成
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);

			//メソッドコード設定
			context.MethodCode = MethodCode_ClearMasterOrgId;

			// 同期用
			BCCommonFactory.Instance.CreateBCSyncProcess().BatchLock(new List<string> { "Hojo", "Bu", "BuGroup" });

			//対象ロック設定
			Dictionary<string, string> entityNameDictionary = new Dictionary<string, string>()
			{
				{  "Bu" , "部門" },
				{  "BuGroup" , "部門グループ" },
				{  "CashFlowItem" , "キャッシュ・フロー項目" },
				{  "FinancingItem" , "資金繰計算項目" },
				{  "HojoUnion" , "補助科目" },
				{  "Kmk" , "勘定科目" },
				{  "ForeignCurrency" , "外貨" },
				{  "AllocationCalculatedItem" , "実績計算項目" },
				{  "AllocationBasis" , "配賦基準" }
			};

			// Here one context both takes and later releases the batch locks on the nine listed
			// masters, after the sync batch lock on Hojo, Bu and BuGroup.
			BIExclusiveRecordResult lockedResult = context.BatchAllLocks(entityNameDictionary.Keys.ToList());
            if (lockedResult.LockedRecords == null)
            {
                // 一覧にロックしたレコードが含まれない場合にはロック中のデータがあるので、エラーメッセージを作成してリターンする
                string entityName;
                entityNameDictionary.TryGetValue(lockedResult.ExclusiveRecords[0].Name, out entityName);
                context.SetConstraintError("002"
					, ErrorMessageConstraint.GetLockMessage1(entityName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockedResult.ExclusiveRecords[0].UserId)));
				ret.InnerResult = lockedResult;
				return ret;
			}


			#endregion

			#region 本処理

			DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();
			// The clearing itself is a single DAMaintenance call with no arguments.
			daMaintenance.ClearMasterOrgId();
			#endregion

			#region 後処理
			//一括解除(現在のプロセスメンバ変数をもとに)
			context.BatchUnlock(lockedResult.LockedRecords);
			#endregion


			return ret;
		}
		#endregion
		#endregion 前期部門関連付け解除

		#region 消費税率【勘定科目属性】
		#region Update5PercentTaxClass_KmkAttribute 勘定科目属性の消費税率の一括更新
		/// <summary>
		/// 勘定科目属性の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "勘定科目属性"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目属性の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_KmkAttribute()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // All six 5-percent methods share MethodCode_Update5Percent and the same shape:
            // delegate, re-code on Error, otherwise return the fresh result.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCKmkAttributeInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region Update5PercentTaxClass_Kmk 勘定科目の消費税率の一括更新
		/// <summary>
		/// 勘定科目の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "勘定科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_Kmk()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // Updates tax rates on account masters through the account component.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCKmkInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region Update5PercentTaxClass_Hojo 補助科目の消費税率の一括更新
		/// <summary>
		/// 補助科目の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "補助科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[補助科目の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_Hojo()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // Updates tax rates on sub-accounts through the sub-account component.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCHojoInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region Update5PercentTaxClass_Auto 自動仕訳の消費税率の一括更新
		/// <summary>
		/// 自動仕訳の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "自動仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[自動仕訳の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_Auto()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // Updates tax rates on automatic journal entries.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCAutoInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region Update5PercentTaxClass_Reserve 予約伝票の消費税率の一括更新
		/// <summary>
		/// 予約伝票の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "予約伝票"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[予約伝票の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_Reserve()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // Updates tax rates on reserved slips.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCReserveInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region Update5PercentTaxClass_JournalPay 給与仕訳の消費税率の一括更新
		/// <summary>
		/// 給与仕訳の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update5Percent + ExpErrCode, Subject = "給与仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[給与仕訳の消費税率の一括更新]を実行")
		]
		public BusinessResult Update5PercentTaxClass_JournalPay()
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            #endregion

            #region 本処理
            // Updates tax rates on payroll journals.
            AccBusinessResult internalResult = BCFactory.Instance.CreateBCJournalPayInternal().Update5PercentTaxClass_Internal();
			if (internalResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_Update5Percent + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
				ret.InnerResult = internalResult;
				return ret;
			}
            #endregion

			return ret;
		}
		#endregion 

		#region BatchUpdate5PercentTaxClass 消費税率の一括変更
		/// <summary>
		/// 消費税率一括変更
		/// </summary>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchUpdate5Percent + ExpErrCode, Subject = "マスター"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		]
		public BusinessResult BatchUpdate5PercentTaxClass(bool isKmkAttribute)
		{
			#region 前提条件チェック

			BusinessResult ret = new BusinessResult();

			#endregion

			#region 本処理

			// 勘定科目属性
			if (isKmkAttribute)
			{
				// Account-attribute rates are updated only when isKmkAttribute is true. The five
				// steps after it run in this order: accounts, sub-accounts, automatic journals,
				// reserved slips, payroll journals. The first failure stops the rest.
				BusinessResult kmkAttributeResult = Update5PercentTaxClass_KmkAttribute();
				if (kmkAttributeResult.Status == BusinessStatus.Error)
				{
					// The inner code is already re-coded as BCMAT659 plus three characters, so
					// those three characters carry over. "BCMAT659456" becomes "BCMAT660456".
					ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + kmkAttributeResult.ErrorCode.Substring(8, 3), kmkAttributeResult.ErrorMessage);
					ret.InnerResult = kmkAttributeResult;
					return ret;
				}
			}

			// 勘定科目
			BusinessResult kmkResult = Update5PercentTaxClass_Kmk();
			if (kmkResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
				ret.InnerResult = kmkResult;
				return ret;
			}

			// 補助科目
			BusinessResult hojoResult = Update5PercentTaxClass_Hojo();
			if (hojoResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + hojoResult.ErrorCode.Substring(8, 3), hojoResult.ErrorMessage);
				ret.InnerResult = hojoResult;
				return ret;
			}

			// 自動仕訳
			BusinessResult autoResult = Update5PercentTaxClass_Auto();
			if (autoResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + autoResult.ErrorCode.Substring(8, 3), autoResult.ErrorMessage);
				ret.InnerResult = autoResult;
				return ret;
			}

			// 予約伝票
			BusinessResult reserveResult = Update5PercentTaxClass_Reserve();
			if (reserveResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + reserveResult.ErrorCode.Substring(8, 3), reserveResult.ErrorMessage);
				ret.InnerResult = reserveResult;
				return ret;
			}

			// 給与仕訳
			BusinessResult journalPayResult = Update5PercentTaxClass_JournalPay();
			if (journalPayResult.Status == BusinessStatus.Error)
			{
				ret.SetErrorInfo(MethodCode_BatchUpdate5Percent + journalPayResult.ErrorCode.Substring(8, 3), journalPayResult.ErrorMessage);
				ret.InnerResult = journalPayResult;
				return ret;
			}

			#endregion

			return ret;
		}
		#endregion 
		#endregion

		#region 消費税率【勘定科目属性】2014

		#region Update8PercentTaxClass_KmkAttribute 勘定科目属性の消費税率の一括更新
		/// <summary>
		/// 勘定科目属性の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "勘定科目属性"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目属性の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_KmkAttribute()
		{
			// The 8-percent methods use a context without a passed result and return
			// context.BusinessResult. On Error, they hand the inner result to
			// SetAccConstraintError.
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			// Updates tax rates on account attributes through the attribute component.
			AccBusinessResult result = BCFactory.Instance.CreateBCKmkAttributeInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region Update8PercentTaxClass_Kmk 勘定科目の消費税率の一括更新
		/// <summary>
		/// 勘定科目の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "勘定科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[勘定科目の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_Kmk()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			AccBusinessResult result = BCFactory.Instance.CreateBCKmkInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region Update8PercentTaxClass_Hojo 補助科目の消費税率の一括更新
		/// <summary>
		/// 補助科目の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "補助科目"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[補助科目の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_Hojo()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			AccBusinessResult result = BCFactory.Instance.CreateBCHojoInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region Update8PercentTaxClass_Auto 自動仕訳の消費税率の一括更新
		/// <summary>
		/// 自動仕訳の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "自動仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[自動仕訳の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_Auto()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			AccBusinessResult result = BCFactory.Instance.CreateBCAutoInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region Update8PercentTaxClass_Reserve 予約伝票の消費税率の一括更新
		/// <summary>
		/// 予約伝票の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "予約伝票"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[予約伝票の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_Reserve()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			AccBusinessResult result = BCFactory.Instance.CreateBCReserveInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region Update8PercentTaxClass_ReceivedJournalPattern 受入仕訳設定の消費税率の一括更新
		/// <summary>
		/// 受入仕訳設定の消費税率の一括更新
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "受入仕訳設定"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[取引明細の受入(仕訳設定)の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_ReceivedJournalPattern()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			// Updates tax rates on received journal patterns, which the logging attribute labels
			// as transaction-statement import settings.
			AccBusinessResult result = BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
                context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion

		#region Update8PercentTaxClass_ReceiveMatching ほのぼのNEXT受入設定の消費税率の一括更新
		/// <summary>
		/// ほのぼのNEXT受入設定の消費税率の一括更新
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "ほのぼのNEXT受入設定"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[ほのぼのNEXT受入設定の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_ReceiveMatching()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			// Updates tax rates on the receive-matching settings through their internal component.
			AccBusinessResult result = BCFactory.Instance.CreateBCHnReceiveMatchingInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion

		#region Update8PercentTaxClass_JournalPay 給与仕訳の消費税率の一括更新
		/// <summary>
		/// 給与仕訳の消費税率の一括更新                                 
		/// </summary>                                                      
        /// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Update8Percent + ExpErrCode, Subject = "給与仕訳"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[給与仕訳の消費税率の一括更新]を実行")
		]
		public BusinessResult Update8PercentTaxClass_JournalPay()
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_Update8Percent;

			AccBusinessResult result = BCFactory.Instance.CreateBCJournalPayInternal().Update8PercentTaxClass_Internal();
			if (result.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(result);
			}
			return context.BusinessResult;
		}
		#endregion 

		#region BatchUpdate8PercentTaxClass 消費税率の一括変更
		/// <summary>
		/// 消費税率一括変更
		/// </summary>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchUpdate8Percent + ExpErrCode, Subject = "マスター"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		]
		public BusinessResult BatchUpdate8PercentTaxClass(bool isKmkAttribute)
		{
			BCMaintenanceMethodContext context = new BCMaintenanceMethodContext();
			context.MethodCode = MethodCode_BatchUpdate8Percent;

			// 勘定科目属性
			if (isKmkAttribute)
			{
				// There are eight steps: account attributes (optional), accounts, sub-accounts,
				// automatic journals, reserved slips, received journal patterns, receive-matching
				// settings and payroll journals. The first failure returns context.BusinessResult.
				BusinessResult kmkAttributeResult = Update8PercentTaxClass_KmkAttribute();
				if (kmkAttributeResult.Status == BusinessStatus.Error)
				{
					context.SetAccConstraintError(kmkAttributeResult);
					return context.BusinessResult;
				}
			}

			// 勘定科目
			BusinessResult kmkResult = Update8PercentTaxClass_Kmk();
			if (kmkResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(kmkResult);
				return context.BusinessResult;
			}

			// 補助科目
			BusinessResult hojoResult = Update8PercentTaxClass_Hojo();
			if (hojoResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(hojoResult);
				return context.BusinessResult;
			}

			// 自動仕訳
			BusinessResult autoResult = Update8PercentTaxClass_Auto();
			if (autoResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(autoResult);
				return context.BusinessResult;
			}

			// 予約伝票
			BusinessResult reserveResult = Update8PercentTaxClass_Reserve();
			if (reserveResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(reserveResult);
				return context.BusinessResult;
			}

			// 受入仕訳設定
			BusinessResult receivedJournalPatternResult = Update8PercentTaxClass_ReceivedJournalPattern();
			if (receivedJournalPatternResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(receivedJournalPatternResult);
				return context.BusinessResult;
			}

			// ほのぼのNEXT受入設定
			BusinessResult receiveMatchingResult = Update8PercentTaxClass_ReceiveMatching();
			if (receiveMatchingResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(receiveMatchingResult);
				return context.BusinessResult;
			}
			
			// 給与仕訳
			BusinessResult journalPayResult = Update8PercentTaxClass_JournalPay();
			if (journalPayResult.Status == BusinessStatus.Error)
			{
				context.SetAccConstraintError(journalPayResult);
				return context.BusinessResult;
			}
			return context.BusinessResult;
		}
		#endregion 
		#endregion

		#region フセンメンテナンス
		#region BatchEraseLabel フセンの一括削除
		

		/// <summary>                                                                     
		/// フセンの一括削除                                                  
		/// </summary>                                                                    
		/// <param name="beCondition">仕訳メンテナンス抽出条件エンティティ</param> 
		/// <returns>ビジネスリザルトオブジェクト</returns>
		[
		MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseLabel + ExpErrCode, Subject = "フセン"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
		OperationLogEntry(OperationLogType.Modify, "[フセンの一括削除]を実行")
		]
		public BusinessResult BatchEraseLabel(BEMaintenanceJournalCondition beCondition)
		{
			#region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetLockName("JournalHeader");
            // The entity name here is 仕訳ヘッダー, while the lock target is still JournalHeader.
            context.SetEntityName("仕訳ヘッダー");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchEraseLabel;
            context.Condition = beCondition;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beCondition, "条件指示"));
            context.Constraints.Add(new ConstraintBeginAllLocks());
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");
			ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // No company record is loaded and no daily totals are recalculated. The adjusted
            // condition goes straight to BatchEraseLabel.
            beCondition.AdjastFromTo();
            #endregion

            #region 本処理

            DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();
			daMaintenance.BatchEraseLabel(beCondition);

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion



			return ret;
		}
		#endregion
        #endregion

        #region スタンプメンテナンス
        #region BatchEraseStamp スタンプの一括削除

        /// <summary>                                                                     
        /// スタンプの一括削除                                                  
        /// </summary>                                                                    
        /// <param name="beCondition">仕訳メンテナンス抽出条件エンティティ</param> 
        /// <returns>ビジネスリザルトオブジェクト</returns>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchEraseStamp + ExpErrCode, Subject = "スタンプ"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        OperationLogEntry(OperationLogType.Modify, "[スタンプの一括削除]を実行")
        ]
        public BusinessResult BatchEraseStamp(BEMaintenanceJournalCondition beCondition)
        {
            #region 前提条件チェック

            BusinessResult ret = new BusinessResult();

            // 処理メンバ変数生成
            BCMaintenanceMethodContext context = new BCMaintenanceMethodContext(ret);
            context.SetLockName("JournalHeader");
            // Uses the same locks, condition constraints and "Journal" sync lock as the label
            // erase.
            context.SetEntityName("仕訳ヘッダー");
            //メソッドコード設定
            context.MethodCode = MethodCode_BatchEraseStamp;
            context.Condition = beCondition;

            // 制約条件リストの生成
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beCondition, "条件指示"));
            context.Constraints.Add(new ConstraintBeginAllLocks());
            context.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintTopLevelUserCurrentDataArea());

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");
            ret = context.CheckConstraints();
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // The condition is normalised before it reaches the stamp erase, which uses it as is.
            beCondition.AdjastFromTo();
            #endregion

            #region 本処理

            DAMaintenance daMaintenance = DAFactory.Instance.CreateDAMaintenance();
            daMaintenance.BatchEraseStamp(beCondition);

            #endregion

            #region 後処理

            //一括解除(現在のプロセスメンバ変数をもとに)
            context.Unlock();

            #endregion



            return ret;
        }
        #endregion
        #endregion

        #region MSMQ用

        #region UpdateLayoutVersion 帳票レイアウトバージョンの更新

        /// <summary>
        /// 帳票レイアウトバージョンの更新
        /// </summary>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchUpdateLayoutVersion + ExpErrCode, Subject = "マスター"),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        ]
        BusinessResult IBCMaintenanceInternal.BatchUpdateLayoutVersion_Internal(string oldDataVersion, string newDataVersion)
        {
            // This is an explicit IBCMaintenanceInternal implementation, reachable only through
            // that interface. Assuming VersionSettings.Compare returns a negative value when the
            // first version is lower, the updates run only when the data version crosses 2.8.
            // Example: 2.7 to 3.0 runs both updates, while 2.8 to 3.0 or 2.5 to 2.7 does nothing.
            BusinessResult ret = new BusinessResult();

            // 決算書パターン2.8対応
            if (VersionSettings.Compare(oldDataVersion, "2.8") < 0 && VersionSettings.Compare(newDataVersion, "2.8") >= 0)
            {
                // Financial statement patterns get layout version "2" first, then trial balance
                // patterns. The first failure is re-coded and stops the rest.
                AccBusinessResult fsResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().UpdateLayoutVersion_Internal("2");
                if (fsResult.Status == BusinessStatus.Error)
                {
                    ret.SetErrorInfo(MethodCode_BatchUpdateLayoutVersion + fsResult.ErrorCode.Substring(8, 3), fsResult.ErrorMessage);
                    ret.InnerResult = fsResult;
                    return ret;
                }

                AccBusinessResult tbResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().UpdateLayoutVersion_Internal("2");
                if (tbResult.Status == BusinessStatus.Error)
                {
                    ret.SetErrorInfo(MethodCode_BatchUpdateLayoutVersion + tbResult.ErrorCode.Substring(8, 3), tbResult.ErrorMessage);
                    ret.InnerResult = tbResult;
                    return ret;
                }
            }

            return ret;
        }

        #endregion

        #endregion

        #region 期首残高メンテナンス

        #region 期首残高引継ぎのシミュレーション

        /// <summary>
        /// Delegates the transfer simulation. forUpdate is passed through, and the internal result
        /// is returned as is, without re-coding.
        /// </summary>
        [
            MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalcTransferSimulation + ExpErrCode),
            TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        ]
        public BIBeginningBalanceTransferResult CalcTransferSimulation(
            BEBeginningBalanceTransferCondition beCondition, bool forUpdate)
        {
            return BCFactory.Instance.CreateBCBeginningBalanceInternal().CalcTransferSimulation_Internal(beCondition, forUpdate);
        }

        #endregion

        #region 期首残高引継ぎの実行

        /// <summary>                                                                     
        /// 期首残高の引継ぎの実行
        /// </summary>                                                                    
        /// <param name="beCondition">期首残高引継ぎ抽出条件エンティティ</param>
        /// <returns>ビジネスリザルトオブジェクト</returns>
        [
            MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ExecuteTransferBeginningBalance + ExpErrCode),
            TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        ]
        public BusinessResult ExecuteTransferBeginningBalance(BEBeginningBalanceTransferCondition beCondition)
        {
            // Returns the internal transfer result directly, so its error code is not re-coded
            // with MethodCode_ExecuteTransferBeginningBalance.
            return BCFactory.Instance.CreateBCBeginningBalanceInternal().ExecuteTransfer_Internal(beCondition);
        }

        #endregion

        #endregion

        #region 消費税率の変更
        #region BatchModifyTaxClass_Kmk 勘定科目の消費税率の一括変更

        /// <summary>
        /// 勘定科目の消費税率の一括変更
        /// </summary>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchModifyTaxClass + ExpErrCode),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        ]
        public BusinessResult BatchModifyTaxClass_Kmk(BEKmkBatchModifyTaxClassCondition condition)
        {
            BusinessResult ret = new BusinessResult();

            #region 本処理
            // Delegates the account tax-class change with the given condition. An Error is
            // re-coded under MethodCode_BatchModifyTaxClass.
            BusinessResult internalResult = BCFactory.Instance.CreateBCKmkInternal().BatchModifyTaxClass_Internal(condition);
            if (internalResult.Status == BusinessStatus.Error)
            {
                ret.SetErrorInfo(MethodCode_BatchModifyTaxClass + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }

            #endregion

            return ret;

        }
        #endregion
        #region BatchModifyTaxClass_Hojo 補助科目の消費税率の一括変更

        /// <summary>
        /// 補助科目の消費税率の一括変更
        /// </summary>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_BatchModifyTaxClass + ExpErrCode),
        TransactionSupport(TransactionMode.Required), // BC層にトランザクションが必要な場合
        ]
        public BusinessResult BatchModifyTaxClass_Hojo(BEHojoBatchModifyTaxClassCondition condition)
        {
            BusinessResult ret = new BusinessResult();

            #region 本処理

            // Delegates the sub-account tax-class change. The re-coded error shares its prefix
            // with the account variant.
            BusinessResult internalResult = BCFactory.Instance.CreateBCHojoInternal().BatchModifyTaxClass_Internal(condition);
            if (internalResult.Status == BusinessStatus.Error)
            {
                ret.SetErrorInfo(MethodCode_BatchModifyTaxClass + internalResult.ErrorCode.Substring(8, 3), internalResult.ErrorMessage);
                ret.InnerResult = internalResult;
                return ret;
            }

            #endregion

            return ret;

        }
        #endregion
        #endregion

        #region 操作ログ
        #region CreateInitializeBeginningBalanceLog 操作ログを作成する
        /// <summary>
        /// Builds and enters the operation-log row for BatchEraseBeginningBalance. Kmk and BuKmk
        /// share one action text, Hojo and BuHojo share another, and any other type leaves it
        /// empty. Department types get a prefix: [全部門] for a null beBu, otherwise [code name].
        /// Example: BuHojo with department 10 Sales gives [10 Sales][補助科目][期首残高の一括削除]を実行.
        /// </summary>
        private void CreateInitializeBeginningBalanceLog(BeginningBalanceType type, BEBu beBu)
        {
            string opLogAction = string.Empty;
            switch (type)
            {
                case BeginningBalanceType.Kmk:
                    opLogAction = "[勘定科目][期首残高の一括削除]を実行";
                    break;
                case BeginningBalanceType.Hojo:
                    opLogAction = "[補助科目][期首残高の一括削除]を実行";
                    break;
                case BeginningBalanceType.BuKmk:
                    opLogAction = "[勘定科目][期首残高の一括削除]を実行";
                    break;
                case BeginningBalanceType.BuHojo:
                    opLogAction = "[補助科目][期首残高の一括削除]を実行";
                    break;
            }


            if (type == BeginningBalanceType.BuKmk || type == BeginningBalanceType.BuHojo)
            {
                if (beBu == null)
                {
                    opLogAction = "[全部門]" + opLogAction;
                }
                else
                {
                    opLogAction = string.Format("[{0} {1}]", beBu.Code, beBu.Name) + opLogAction;
                }
            }

            // Opログ
            BEOperationLog operationLogEntity = new BEOperationLog();
            // Logged as a Modify entry under 期首残高, matching the budget and past-year erase
            // methods.
            operationLogEntity.TargetEntityName = "期首残高";
            operationLogEntity.Summary = opLogAction;
            operationLogEntity.Type = OperationLogType.Modify;
            BCCommonFactory.Instance.CreateBCOperationLog().Entry(operationLogEntity);
        }
        #endregion
        #endregion
    }
}
