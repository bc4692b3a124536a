/*
 * Business component for combination areas and their data. Create builds a combination area from
 * an origin area through a fixed chain of context steps, reporting progress, and its finally block
 * always deletes work files, unlocks the origin area and either completes or erases the new area.
 * Cancel marks the running creation as cancel-requested. CalculateOutput and CalculateOutputFD
 * check their conditions, then compute and sort combination rows. ReceiveCombinationData takes a
 * sync lock, checks that related jobs are finished, and imports the main record and then each
 * foreign-currency record through the internal interface methods. Each call builds a new
 * BCCombinationAreaMethodContext around its own result object.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Manager;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>連結領域をサポートするBC</summary>
    [ExceptionContext(BCCombinationArea.Info, BCCombinationArea.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BCCombinationArea : ContextBoundObject, IBCCombinationAreaInternal, IBCCombinationArea
    {
        #region Constants

        /// <summary>機能名</summary>
        internal const string Info = "合算";
        /// <summary>エラーコード</summary>
        internal const string ErrCode = "BCCAR";
        /// <summary>例外用エラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary>ロック用キーの文字列（合算データの受入）</summary>
        private const string LockKey = "CombinationData";

        /// <summary>メソッドコードの文字列（合算領域の作成）</summary>
        private const string MethodCode_Create = "BCAUP010";
        /// <summary>メソッドコードの文字列（作成中断）</summary>
        private const string MethodCode_Cancel = "BCCAR960";
        /// <summary>メソッドコードの文字列（合算データの作成）</summary>
        private const string MethodCode_CalculateOutput = "BCCAR080";
        /// <summary>メソッドコードの文字列（合算データの受入）</summary>
        private const string MethodCode_ReceiveCombinationData = "BCCAR953";

        #endregion

        #region PublicMethods

        /// <summary>
        /// 合算連結（共用）領域を作成します。
        /// </summary>
        /// <returns>業務処理結果を含む作成結果</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        [OperationLogEntry(OperationLogType.Modify, "[合算領域の作成]を実行")]
        public BusinessEntityWithCancelStateResult<BECommonDataArea> Create()
        {
            // 初期化
            BCFactory.Instance.CreateBCProgressInternal().Initialize_Internal(ProgressType.合算領域の作成);

            // 返却用オブジェクト
            BusinessEntityWithCancelStateResult<BECommonDataArea> result =
                new BusinessEntityWithCancelStateResult<BECommonDataArea>();

            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context = new BCCombinationAreaMethodContext(result);
            // Each public method stamps its own method code on the context it creates.
            context.MethodCode = MethodCode_Create;

            // isSucceeded becomes true only after every step and the operation log entry succeed;
            // the finally block uses it to choose between completing and erasing the created area.
            bool isSucceeded = false;
            try
            {
                #region データの取得

                // （非）会社情報を取得
                if (!context.RetrieveXComp())
                {
                    // Early returns still pass through the finally block, so cleanup runs on every
                    // failure path.
                    return result;
                }
                // 元領域の税区分情報を取得
                if (context.RequireOriginalAreaTaxClass(context.Comp.EndDate))
                {
                    // The origin area's tax class list is loaded only when
                    // RequireOriginalAreaTaxClass reports it is needed for the company end date.
                    if (!context.RetrieveOriginAreaTaxClassList())
                    {
                        return result;
                    }
                }
                // 元領域の勘定科目属性情報を取得
                if(context.RequireOriginalAreaKmkAttribute(context.Comp.EndDate))
                {
                    // The account attribute list follows the same rule, keyed on the same end
                    // date.
                    if (!context.RetrieveOriginAreaKmkAttributeList())
                    {
                        return result;
                    }
                }

                // The transfer detail list is prepared after the optional lookups and before the
                // area check and transfer steps.
                context.InitializeTransferDetailList();


                #endregion
                #region チェック

                // 合算データを振り替えられる領域であるかのチェック
                if (!context.CheckDataArea())
                {
                    // The area check runs before any temp file or update area is touched.
                    return result;
                }

                #endregion
                #region 処理

                // 一時ファイル作成
                if (!context.OutputTempFiles())
                {
                    // Temp files are written before the update area is initialized; the order of
                    // these three steps is fixed.
                    return result;
                }
                // 振替先領域の初期化
                if (!context.InitializeUpdateDataArea())
                {
                    // A failure here or in the transfer can leave IsCreatedArea set, and the
                    // finally block then erases that area.
                    return result;
                }
                // 振替
                if (!context.TransferData())
                {
                    return result;
                }

                #endregion

                #region 操作ログの書き込み

                // The summary reads the names of OriginDataArea and UpdateDataArea, which the
                // earlier steps must have filled.
                var entryBeOperationLog = new BEOperationLog
                {
                    Summary = string.Format("[{0}]領域から合算領域[{1}]を作成",
                        context.OriginDataArea.Name, context.UpdateDataArea.Name),
                    Type = OperationLogType.Modify
                };

                BCCommonFactory.Instance.CreateBCOperationLog().EntryForSystem(entryBeOperationLog);
                
                #endregion

                // Reached only when every step returned true and the log entry was written.
                isSucceeded = true;
            }
            finally
            {
                // 処理済みの割合を更新
                if (context.Progress != null && isSucceeded)
                {
                    // Progress is pushed to 100 only on success; a failed run never shows
                    // completion.
                    context.UpdateProgress("後処理中...", 100);
                }

                // 一時ファイルを削除
                try
                {
                    // Work directory removal errors are swallowed so the unlock and area cleanup
                    // below still run.
                    Tool.DeleteDirectory(Tool.GetWorkDirectory(context.GetWorkDirectory(), true), false);
                }
                catch
                {
                    // 処理を続行します。
                }

                // Only an origin area still marked Normal is corrected and unlocked; a run that
                // failed before locking it skips this.
                if (context.OriginDataArea != null  // 元領域が存在する
                    && context.OriginDataArea.Status == DataAreaStatus.Normal)
                {
                    // 処理中だった場合、ユーザ情報を補正して、領域を排他解除
                    BCCommonFactory.Instance.CreateBCCommonDataArea().CorrectAreaUsers_Internal(
                        context.OriginDataArea.Name, true);
                    // Area users are corrected before the unlock.
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(
                        context.OriginDataArea.Name);
                }

                // Without IsCreatedArea nothing below touches the update area, so a run that
                // stopped before creating it leaves no area behind.
                if (context.IsCreatedArea)
                {
                    // 中断または処理が正常に終了していない場合
                    if (!isSucceeded || context.IsCancelled)
                    {
                        // 作成領域の初期化
                        var beCommonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea();
                        // On failure or cancellation the new area is erased and then its erasure
                        // completed, in that order; a cancelled run is erased even when
                        // isSucceeded is true.
                        beCommonDataArea.Erase(context.UpdateDataArea.Name);
                        beCommonDataArea.CompleteErasure(context.UpdateDataArea.Name);
                    }
                    else
                    {
                        var beCommonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea();
                        // 領域作成完了処理
                        beCommonDataArea.CorrectAreaUsers_Internal(
                            context.UpdateDataArea.Name, true);
                        // On success the new area's users are corrected before CompleteCreation is
                        // called.
                        var result1 = BCCommonFactory.Instance.CreateBCCommonDataArea()
                            .CompleteCreation(context.UpdateDataArea.Name);
                        // The created area is returned only while the result still holds Completed;
                        // an error set earlier is kept instead.
                        if (result.Status == BusinessStatus.Completed)
                        {
                            result.Target = result1.Target;
                        }
                    }
                }

                // 進捗情報の削除
                if (context.Progress != null)
                {
                    // The progress record is erased whenever one exists, whether the run succeeded
                    // or not.
                    BCFactory.Instance.CreateBCProgressInternal().Erase_Internal(context.Progress);
                }
            }

            // The result comes back with Target set only on the success path; other paths return
            // whatever status the steps left on it.
            return result;
        }

        /// <summary>
        /// 領域作成を中断します。
        /// </summary>
        /// <returns>業務処理結果を含む結果情報</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Cancel + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult Cancel()
        {
            // 返却用オブジェクト
            BusinessResult result = new BusinessResult();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context = new BCCombinationAreaMethodContext(result);
            context.MethodCode = MethodCode_Cancel;

            // 合算領域作成の進捗情報
            var xProgressResult = BCFactory.Instance.CreateBCProgress().Get(ProgressType.合算領域の作成);
            // The fetched progress record is marked cancel-requested in memory; the state change
            // itself is made by Cancel_Internal, keyed by that record's type.
            xProgressResult.Target.Status = ProgressStatus.中断要求;

            // 進捗情報の状態を「中断要求」に変更する
            var xProgressInternalResult =
                BCFactory.Instance.CreateBCProgressInternal().Cancel_Internal(xProgressResult.Target.Type);
            // エラー?
            if (xProgressInternalResult.Status == BusinessStatus.Error)
            {
                // The inner error code loses its first eight characters before being set on the
                // context.
                context.SetConstraintError(xProgressInternalResult.ErrorCode.Substring(8), xProgressInternalResult.ErrorMessage);
                return result;
            }

            // Both paths return the same result object that was handed to the context.
            return result;
        }

        /// <summary>
        /// 合算データを作成する。
        /// </summary>
        /// <param name="beCombinationDataOutputDateList">合算データの作成条件</param>
        /// <returns>業務処理結果を含む合算データ</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BECombinationData>> CalculateOutput(List<BECombinationDataOutputDate> beCombinationDataOutputDateList)
        {
            // 返却用オブジェクト
            BusinessEntityResult<List<BECombinationData>> result = new BusinessEntityResult<List<BECombinationData>>();
            // Target is given an empty list before the context is built around this result.
            result.Target = new List<BECombinationData>();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context = new BCCombinationAreaMethodContext(result);
            context.MethodCode = MethodCode_CalculateOutput;

            context.Targets = beCombinationDataOutputDateList;
            context.SetCustomEntityName("合算データの作成条件");
            // The collection must be non-null and each element must pass its spec check.
            context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BECombinationDataOutputDate>());
            context.Constraints.Add(new ExceptionConstraintCollectionSpec<BECombinationDataOutputDate>());
            // The two master-lock constraints cover combination-area accounts and departments,
            // both checked with the Calc message type.
            context.Constraints.Add(new ConstraintRefMasterLock(
                ConstraintRefMasterLock.CheckEntityType.CombinationAreaKmk,
                ConstraintRefMasterLock.MessageType.Calc));            
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.CombinationAreaBu,
                ConstraintRefMasterLock.MessageType.Calc));

            // 制約チェック
            result = (BusinessEntityResult<List<BECombinationData>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 合算領域科目情報の取得
            if (!context.RetrieveKmkList())
            {
                // On a failed account lookup the context's error code, minus its first eight
                // characters, and its whole result are copied onto the returned result.
                result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8), context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }

            // 残高計算条件の生成
            BEZanCalcCondition beZanCalcCondition = context.CreateZanCalcCondition();
            // 合算データの作成
            List<BECombinationData> beCombinationData = context.Calculate(beCombinationDataOutputDateList, beZanCalcCondition);

            // ソート
            beCombinationData.Sort(context.CustomCompare());

            // Rows are added only when the calculation produced some; with none the Target list
            // stays empty.
            if (beCombinationData.Count > 0)
            {
                result.Target.AddRange(beCombinationData);
            }

            return result;
        }

        /// <summary>
        /// 合算データを作成する。（外貨用）
        /// </summary>
        /// <param name="beCombinationDataOutputDateList">合算データの作成条件</param>
        /// <returns>業務処理結果を含む合算データ</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BECombinationData>> CalculateOutputFD(List<BECombinationDataOutputDate> beCombinationDataOutputDateList)
        {
            // 返却用オブジェクト
            BusinessEntityResult<List<BECombinationData>> result = new BusinessEntityResult<List<BECombinationData>>();
            result.Target = new List<BECombinationData>();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context = new BCCombinationAreaMethodContext(result);
            // This foreign-currency variant uses the same method code and the same constraints as
            // CalculateOutput.
            context.MethodCode = MethodCode_CalculateOutput;

            context.Targets = beCombinationDataOutputDateList;
            context.SetCustomEntityName("合算データの作成条件");
            context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BECombinationDataOutputDate>());
            context.Constraints.Add(new ExceptionConstraintCollectionSpec<BECombinationDataOutputDate>());
            context.Constraints.Add(new ConstraintRefMasterLock(
                ConstraintRefMasterLock.CheckEntityType.CombinationAreaKmk,
                ConstraintRefMasterLock.MessageType.Calc));            
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.CombinationAreaBu,
                ConstraintRefMasterLock.MessageType.Calc));

            // 制約チェック
            result = (BusinessEntityResult<List<BECombinationData>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //「科目情報」の設定
            if (!context.RetrieveKmkList())
            {
                // Here result is returned as it stands; no error is copied onto it from the
                // context.
                return result;
            }

            // 「外貨通貨情報」の設定
            if (! context.RetrieveForeignCurrencyList())
            {
                // The foreign currency list must also load before any calculation starts.
                return result;
            }

            // 残高計算条件の生成
            BEZanCalcCondition beZanCalcCondition = context.CreateZanCalcCondition();

            // 合算データの作成
            beZanCalcCondition.CalcWay = CalcWayForZanCalc.期末残_外貨累計_開始日時点為替レート使用;

            // The calculation mode set just above replaces whatever CreateZanCalcCondition chose:
            // period-end balance with cumulative foreign amounts at the exchange rate of the start
            // date.
            List<BECombinationData> beCombinationData = context.CalculateFD(beCombinationDataOutputDateList, beZanCalcCondition);

            // ソート
            beCombinationData.Sort(context.CustomCompareFD());

            // Rows are sorted with the foreign-currency comparer and added with no count check.
            result.Target.AddRange(beCombinationData);

            return result;
        }

        /// <summary>
        /// 合算データを受け入れます。
        /// </summary>
        /// <param name="beCombinationDataInputData">受入用合算データ</param>
        /// <param name="beCombinationForeignDataInputDataList">受入用合算外貨データ</param>
        /// <returns>業務処理結果を含む登録結果</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ReceiveCombinationData + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Modify, "[合算データの受入]を実行")]
        public BusinessResult ReceiveCombinationData(
            BECombinationDataInputData beCombinationDataInputData,
            List<BECombinationDataInputData> beCombinationForeignDataInputDataList)
        {
            // 返却用オブジェクト
            BusinessResult result = new BusinessResult();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context =
                new BCCombinationAreaMethodContext(result);
            // The sync lock taken next uses one shared key, so all the jobs tied to it are blocked
            // together while this import runs.
            context.MethodCode = MethodCode_ReceiveCombinationData;

            // 同時実行ロックを行う（本領域の[消込データ自動仕訳機能]、[公報出力（連結業績速報）]、[ＣＦ（連結キャッシュ・フロー計算書）]、[合算データの受入] すべて一括ロック）
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            // 本領域で実行中の[消込データ自動仕訳機能]、[公報出力（連結業績速報）]、[ＣＦ（連結キャッシュ・フロー計算書）]のすべてが完了しているかのチェック
            result = context.CheckConstraint(new ConstraintBeginAllLocksAssociatedData());
            // The running-job check is made after the lock is taken; on failure the locks are
            // released before returning.
            if (result.Status == BusinessStatus.Error)
            {
                context.Unlocks();
                return result;
            }

            // 合算データの受け入れ（内部用）             
            IBCCombinationAreaInternal bizCombinationAreaInternal = BCFactory.Instance.CreateBCCombinationAreaInternal();
            // The main record is received first; the foreign-currency records follow only if it
            // succeeds.
            BusinessResult receiveResult = bizCombinationAreaInternal.ReceiveCombinationData_Internal(beCombinationDataInputData);
            if (receiveResult.Status == BusinessStatus.Error)
            {
                // Three characters from index 8 of the inner code are set through the context, and
                // the inner result is attached.
                context.SetConstraintError(receiveResult.ErrorCode.Substring(8, 3), receiveResult.ErrorMessage);
                result.InnerResult = receiveResult;
                context.Unlocks();
                return result;                
            }

            // Foreign records are handled in list order and the first error stops the loop;
            // records already received are not undone here. An empty list means only the main
            // record is imported, and the list itself must not be null.
            foreach (BECombinationDataInputData data in beCombinationForeignDataInputDataList)
            {
                receiveResult = bizCombinationAreaInternal.ReceiveCombinationDataFD_Internal(data);
                if (receiveResult.Status == BusinessStatus.Error)
                {
                    // This error is set directly on result rather than through the context, again
                    // with three characters from index 8.
                    result.SetErrorInfo(receiveResult.ErrorCode.Substring(8, 3), receiveResult.ErrorMessage);
                    result.InnerResult = receiveResult;
                    context.Unlocks();
                    return result;
                }
            }

            // ロックの解除
            context.Unlocks();

            // Each return after the lock is preceded by context.Unlocks(), the normal path
            // included.
            return result;
        }

        /// <summary>
        /// 合算データを受け入れます。
        /// </summary>
        /// <param name="beCombinationDataInputData">受入用合算データ</param>
        /// <returns>業務処理結果を含む登録結果</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ReceiveCombinationData + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessResult IBCCombinationAreaInternal.ReceiveCombinationData_Internal(BECombinationDataInputData beCombinationDataInputData)
        {
            // 返却用オブジェクト
            BusinessResult result = new BusinessResult();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context =
                new BCCombinationAreaMethodContext(result);
            // The single input record is the constraint target, so the constraints below check it
            // rather than a collection.
            context.Target = beCombinationDataInputData;
            context.MethodCode = MethodCode_ReceiveCombinationData;
            context.SetCustomEntityName("合算データの受入データ");
            // Checks run in the order added: not null, spec, input date in the fiscal range,
            // account and department input holds, and the opening balance rule.
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());

            // 受入用合算データの日付情報が「会計年度・期間」で使用している範囲であるかのチェック
            context.Constraints.Add(new ExceptionConstraintInputDate());

            // 連結領域の勘定科目の入力保留チェック
            context.Constraints.Add(new ConstraintCombinationAreaInputLockEntity(
                ConstraintCheckType.CombinationAreaKmk,
                ConstraintInputLockEntity.MessageType.CombinationArea));

            // 連結領域の部門の入力保留チェック
            context.Constraints.Add(new ConstraintCombinationAreaInputLockEntity(
                ConstraintCheckType.CombinationAreaBu,
                ConstraintInputLockEntity.MessageType.CombinationArea));

            // ［貸借対照表・損益計算書開始残高データがある場合、貸借バランス科目データが存在しない］
            context.Constraints.Add(new ConstraintBeginningBalancePL());

            // 制約チェック
            result = context.CheckConstraints();
            // Any constraint error ends the call before anything is registered.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 「部門情報」の設定
            if(beCombinationDataInputData.BuId != 0)
            {
                // The department list is loaded only when the record carries a non-zero BuId.
                if (!context.RetrieveBuList())
                {
                    // The context's error, minus its first eight characters, is copied onto result
                    // along with the inner result.
                    result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8), context.BusinessResult.ErrorMessage);
                    result.InnerResult = context.BusinessResult;
                    return result;
                }
            }

            // 部門コードの登録            
            var registerBuResult = context.RegisterBu(beCombinationDataInputData);
            // RegisterBu runs whether or not BuId was zero; its error code is copied in full, with
            // no Substring.
            if (registerBuResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(registerBuResult.ErrorCode, registerBuResult.ErrorMessage);
                result.InnerResult = registerBuResult;
                return result;
            }

            // 科目情報を取得            
            if (!context.RetrieveKmkList())
            {
                // A failed account lookup returns result with no error copied onto it here.
                return result;
            }

            // 連結領域日計表の更新
            context.RegisterDateZan(beCombinationDataInputData, registerBuResult.Target, result);
            
            // result is passed into RegisterDateZan along with the registered department and then
            // returned.
            return result;
        }

        /// <summary>
        /// 合算外貨データを受け入れます。
        /// </summary>
        /// <param name="beCombinationDataInputData">受入用合算外貨データ</param>
        /// <returns>業務処理結果を含む登録結果</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_ReceiveCombinationData + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessResult IBCCombinationAreaInternal.ReceiveCombinationDataFD_Internal(BECombinationDataInputData beCombinationDataInputData)
        {
            // 返却用オブジェクト
            BusinessResult result = new BusinessResult();
            // 業務処理メッセージコンテキスト
            BCCombinationAreaMethodContext context =
                new BCCombinationAreaMethodContext(result);
            // Same input constraints as the main-record import; only the steps after the check
            // differ.
            context.Target = beCombinationDataInputData;
            context.MethodCode = MethodCode_ReceiveCombinationData;
            context.SetCustomEntityName("合算データの受入データ");
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());

            // 受入用合算データの日付情報が「会計年度・期間」で使用している範囲であるかのチェック
            context.Constraints.Add(new ExceptionConstraintInputDate());

            // 連結領域の勘定科目の入力保留チェック
            context.Constraints.Add(new ConstraintCombinationAreaInputLockEntity(
                ConstraintCheckType.CombinationAreaKmk,
                ConstraintInputLockEntity.MessageType.CombinationArea));

            // 連結領域の部門の入力保留チェック
            context.Constraints.Add(new ConstraintCombinationAreaInputLockEntity(
                ConstraintCheckType.CombinationAreaBu,
                ConstraintInputLockEntity.MessageType.CombinationArea));

            // ［貸借対照表・損益計算書開始残高データがある場合、貸借バランス科目データが存在しない］
            context.Constraints.Add(new ConstraintBeginningBalancePL());

            // 制約チェック
            result = context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 「データベース並び順」の設定
            if (!context.RetrieveDatabaseCollationType())
            {
                // The collation type is loaded first because the currency and department code
                // matches below compare with it.
                return result;
            }

            // 「外貨通貨情報」を取得する
            if (! context.RetrieveForeignCurrencyList())
            {
                return result;
            }

            BEForeignCurrency beForeignCurrency =
                context.ForeignCurrencyList.Find(
                    delegate(BEForeignCurrency fc)
                    {
                        // A currency matches when its code equals the input currency code under
                        // the database collation.
                        return StringTool.Equals(fc.Code, beCombinationDataInputData.ForeignCurrency.Code,
                            context.DatabaseCollationType);
                    }
                    );

            // When no currency matches, the input currency is created and then added to the cached
            // list, so the id used below is the new one.
            if (beForeignCurrency == null)
            {
                var foreignCurrencyResult =
                    BCFactory.Instance.CreateBCForeignCurrency().Create(beCombinationDataInputData.ForeignCurrency);
                if (foreignCurrencyResult.Status == BusinessStatus.Error)
                {
                    // Three characters from index 8 of the creation error code are kept.
                    result.SetErrorInfo(foreignCurrencyResult.ErrorCode.Substring(8, 3), foreignCurrencyResult.ErrorMessage);
                    result.InnerResult = foreignCurrencyResult;
                    return result;
                }

                // 作成に成功すると外貨通貨情報リストが更新される。
                context.ForeignCurrencyList.Add(foreignCurrencyResult.Target);
                beForeignCurrency = foreignCurrencyResult.Target;
            }

            // 「部門情報」の設定
            if (!context.RetrieveBuList())
            {
                return result;
            }

            // Departments are matched by code under the same collation, not by id.
            TORMETO.Acc.BusinessEntity.BEBu beBu =
                context.BuList.Find(
                    delegate(TORMETO.Acc.BusinessEntity.BEBu bu)
                    {
                        return StringTool.Equals(bu.Code, beCombinationDataInputData.BuCode,
                            context.DatabaseCollationType);
                    }
                    );
            // A missing department is registered from the input record, and the registered entity
            // supplies the id.
            if (beBu == null)
            {
                // 部門コードの登録
                var registerBuResult = context.RegisterBu(beCombinationDataInputData);

                if (registerBuResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(registerBuResult.ErrorCode.Substring(8, 3), registerBuResult.ErrorMessage);
                    result.InnerResult = registerBuResult;
                    return result;
                }

                // From here beBu and beForeignCurrency are both non-null, found or newly created.
                beBu = registerBuResult.Target;
            }

            // 科目情報を取得
            if (!context.RetrieveKmkList())
            {
                // A failed account lookup returns result with no error copied onto it here.
                return result;
            }

            // 連結領域日計表の更新
            context.RegisterDateZanFCInfo(beCombinationDataInputData, beBu.Id, beForeignCurrency.Id);

            // The daily balance update uses the resolved department and currency ids, and result
            // is returned without reading any status from it.
            return result;
        }

        #endregion
    }
}
