/*
 * Runs the period-end update, which carries one data area's data forward into a target data area,
 * and also offers cancellation and a carry-over mode check. Transfer creates the target area, and
 * ReTransfer reuses an existing one. Both build a BCAnnualUpdateMethodContext around their result
 * object and then call its steps in a fixed order: lock the origin area, check it, output temp
 * files, initialize the target, transfer data, copy user profiles, then write operation logs in
 * both databases. A step returning false makes the method return that same result at once, and a
 * finally block then deletes the work directory, unlocks the locked areas and erases the progress
 * record. Cancel marks the shared AnnualUpdate progress record as cancelled, which the running
 * update observes through the context's IsCancelled.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 期末更新処理(領域更新メソッド)
    /// </summary>
    [ExceptionContext(BCAnnualUpdate.Info, BCAnnualUpdate.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCAnnualUpdate : ContextBoundObject, IBCAnnualUpdate
    {
        /// <summary>
        /// ログ出力のための処理名称
        /// </summary>
        internal const string Info = "期末更新";

        /// <summary>
        /// エラーコード
        /// </summary>
        internal const string ErrCode = "BCAUP";

        /// <summary>
        /// 予期せぬエラーコード2
        /// </summary>
        internal const string ExpErrCode = "900";

        #region メソッドコード

        /// <summary>
        /// メソッドコード(期末更新処理)
        /// </summary>
        private const string MethodCode_Transfer = "BCAUP949";

        /// <summary>
        /// メソッドコード(期末再更新処理)
        /// </summary>
        private const string MethodCode_ReTransfer = "BCAUP950";

        /// <summary>
        /// メソッドコード(期末更新処理キャンセル)
        /// </summary>
        private const string MethodCode_Cancel = "BCAUP960";

        /// <summary>
        /// メソッドコード(繰越モードチェック処理)
        /// </summary>
        private const string MethodCode_IsCarryingOverMode = "BCAUP923";

        #endregion


        #region public メソッド

        /// <summary>
        /// 期末更新処理
        /// </summary>
        /// <param name="beCondition">期末更新実行条件</param>
        /// <returns>期末更新処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Transfer + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityWithCancelStateResult<BECommonDataArea> Transfer(BEAnnualUpdateCondition beCondition)
        {
            // 進捗ステータステーブルの状態を"1:実行中"に設定する
            BCFactory.Instance.CreateBCProgressInternal().Initialize_Internal(ProgressType.AnnualUpdate);

            // Creating the result before the context lets the context hold this same object, and
            // every early return below hands back exactly this instance.
            BusinessEntityWithCancelStateResult<BECommonDataArea> result = new BusinessEntityWithCancelStateResult<BECommonDataArea>();

            BCAnnualUpdateMethodContext methodContext = new BCAnnualUpdateMethodContext(result);
            methodContext.MethodCode = MethodCode_Transfer;
            methodContext.Condition = beCondition;
            // ReTransfer sets this to false and works on an existing area. Cleanup in the finally
            // block does not read this flag; it checks IsCreatedArea to decide whether an area was
            // actually made.
            methodContext.NewDataArea = true;//引数のデータ領域作成が必要であることを示すフラグ

            #region 制約チェック

            // The constraint checks run before the try, so returning here skips the finally block
            // entirely: no unlock, no area erase and no progress record removal.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            //制約チェック.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }
            #endregion

            // bTransaction only becomes true after the last logging step. The finally block reads
            // it to choose between erasing the created area and completing its creation, and to
            // decide whether to post the 100% progress update.
            bool bTransaction = false;
            try
            {
                #region 開始処理
                //対象データ領域ステータスを"3:更新中"に設定し,コネクション切断
                if (methodContext.UpdateOriginDataArea() == false)
                {
                    // A return inside the try still runs the finally block, so whatever has been
                    // locked or created up to this point gets cleaned up there.
                    return result;
                }

                // The && short-circuits, so the origin area's tax class list is only fetched when
                // the context says it is needed for the date one year after the company's end
                // date. A failed fetch stops the run.
                if (methodContext.RequireOriginalAreaTaxClass(methodContext.Comp.EndDate.AddYears(1)) && methodContext.RetrieveOriginAreaTaxClassList() == false)
                {//対象データ領域の消費税分類リストの抽出に失敗した
                    return result;
                }

                // Follows the same short-circuit pattern for account attributes, using the same
                // date one year past the company end date.
                if (methodContext.RequireOriginalAreaKmkAttribute(methodContext.Comp.EndDate.AddYears(1)) && methodContext.RetrieveOriginAreaKmkAttributeList() == false)
                {//対象データ領域の科目属性リストの抽出に失敗した
                    return result;
                }

                //繰越対象BE情報ディクショナリを初期化する
                methodContext.InitializeTransferDetailList();

                #endregion

                #region データ領域チェック処理

                // 対象データ領域のチェック処理
                if (methodContext.CheckDataArea() == false)
                {
                    // Checking the data area comes after InitializeTransferDetailList, so the
                    // per-BE transfer information is ready before any check or output step runs.
                    return result;
                }
                #endregion

                #region PIA経由で一時ファイル出力する
                // The temp files go into the context's work directory, and the finally block
                // deletes that directory whether this run succeeds or not.
                if (methodContext.OutputTempFiles() == false)
                {//処理中にエラーが発生した場合
                    return result;
                }
                #endregion

                #region 更新対象データ領域の初期化
                // Initializing the target area must happen before TransferData, because the data
                // is written into the area set up here.
                if (methodContext.InitializeUpdateDataArea() == false)
                {//更新対象データ領域の初期化に失敗した
                    return result;
                }
                #endregion

                #region データ更新処理

                // This is the main carry-over step. A false return here, or a cancellation seen
                // later, makes the finally block erase the created area.
                if (methodContext.TransferData() == false)
                {//期末更新処理に失敗した
                    return result;
                }
                #endregion

                #region 自動設定値の更新
                // Transfer passes true here and ReTransfer passes false; apart from that, the two
                // methods copy profiles the same way.
                if (!methodContext.CopyUserProfiles(true))
                {//自動設定値の更新ができなかった場合
                    return result;
                }
                #endregion

                #region 運用ログ記録処理
                // The log component is created once and used against both databases, because the
                // context switches which area is connected between entries.
                IBCOperationLog bcOperationLog = BCCommonFactory.Instance.CreateBCOperationLog();

                //元データ領域に切替え
                methodContext.ChangeDatabaseToOriginArea();
                // Written while connected to the origin area; this records the user-facing summary
                // naming the target area and the tax accounting mode.
                bcOperationLog.Entry(new BEOperationLog()
                {
                    Summary = string.Format("[{0}]領域に[{1}]で期末更新",
                                            beCondition.DataAreaName,
                                            beCondition.TaxAccountMode.ToStringEx()),
                    Type = OperationLogType.Create
                });
                // Also written in the origin area, through EntryForSystem. Its summary names both
                // the origin and target areas.
                bcOperationLog.EntryForSystem(new BEOperationLog()
                {
                    Summary = string.Format("[{0}]領域から[{1}]領域に[{2}]で期末更新",
                                            methodContext.OriginDataArea.Name,
                                            beCondition.DataAreaName,
                                            beCondition.TaxAccountMode.ToStringEx()),
                    Type = OperationLogType.Create
                });

                // 対象データ領域切替
                methodContext.ChangeDatabaseToUpdateArea();
                // The Create log entry belongs to the new area. The finally block
                // switches back to the origin area even if logging fails, so the cleanup below
                // runs against the origin database.
                try
                {
                    // This entry lands in the target area's own log, because the connection was
                    // switched to the update area just before it.
                    bcOperationLog.Entry(new BEOperationLog()
                    {
                        Summary = string.Format("[{0}]領域から[{1}]で期末更新",
                                                methodContext.OriginDataArea.Name,
                                                beCondition.TaxAccountMode.ToStringEx()),
                        Type = OperationLogType.Create
                    });
                }
                finally
                {
                    // 対象データ領域切替
                    methodContext.ChangeDatabaseToOriginArea();
                }
                #endregion

                //ここまできたら処理違反もエラーもない＝成功
                bTransaction = true;
            }
            finally
            {
                #region 終了処理

                // 処理が成功していたら
                if (methodContext.Progress != null && bTransaction)
                    methodContext.UpdateProgress("後処理中...", 100);

                // 一時ディレクトリを削除する
                try { Tool.DeleteDirectory(Tool.GetWorkDirectory(methodContext.GetWorkDirectory(), true), false); }
                catch { }

                #region 元データ領域のステータスを元に戻す

                // The status check limits unlocking to the case where UpdateOriginDataArea set the
                // origin area to Invalid. A run that stopped before that point leaves the
                // lock untouched.
                if (methodContext.OriginDataArea != null && methodContext.OriginDataArea.Status == DataAreaStatus.Invalid)
                {//元データ領域が更新中だった場合
                    // The origin area's user list is corrected first and only then unlocked, so
                    // the area is released with consistent user records.
                    BCCommonFactory.Instance.CreateBCCommonDataArea().CorrectAreaUsers_Internal(methodContext.OriginDataArea.Name, true);
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(methodContext.OriginDataArea.Name);
                };

                #endregion

                #region 途中でエラーが発生していた場合,引数で作成した領域を削除し初期化する

                // IsCreatedArea is read from the context instead of NewDataArea, so a run that
                // stopped before the area existed has nothing to erase or complete.
                if (methodContext.IsCreatedArea)
                {
                    // A cancellation erases the area even when every step returned true, because
                    // the user may cancel after the last checkpoint.
                    if (bTransaction == false || methodContext.IsCancelled)
                    {//作成中にエラーが発生した、または処理途中で利用者がキャンセルした
                        IBCCommonDataArea bcCommonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea();
                        // Removal takes two calls, Erase followed by CompleteErasure, on the
                        // target area's name.
                        bcCommonDataArea.Erase(methodContext.UpdateDataArea.Name);
                        bcCommonDataArea.CompleteErasure(methodContext.UpdateDataArea.Name);
                    }
                    else
                    {
                        // On success the new area gets its user list corrected and its creation
                        // completed, making it a usable area.
                        BCCommonFactory.Instance.CreateBCCommonDataArea().CorrectAreaUsers_Internal(methodContext.UpdateDataArea.Name, true);
                        // CompleteCreation runs even when result carries an error, so an area
                        // whose creation was completed can still exist after an error result.
                        BusinessEntityResult<BECommonDataArea> updateDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().CompleteCreation(methodContext.UpdateDataArea.Name);
                        // CompleteCreation still runs when result carries an error. The created
                        // area is returned as Target only when the status is Completed.
                        if (result.Status == BusinessStatus.Completed)
                        {//処理中に処理違反などエラーが発生していない場合のみ格納する
                            result.Target = updateDataArea.Target;
                        }
                    }
                }
                #endregion

                // 進捗ステータステーブルのレコードを削除する
                if (methodContext.Progress != null)
                    BCFactory.Instance.CreateBCProgressInternal().Erase_Internal(methodContext.Progress);

                #endregion
            }

            //結果返却
            return result;
        }

        /// <summary>
        /// 期末再更新処理
        /// </summary>
        /// <param name="beCondition">期末更新実行条件</param>
        /// <returns>期末更新再処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_ReTransfer + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithCancelStateResult<BECommonDataArea> ReTransfer(BEAnnualUpdateCondition beCondition)
        {
            // 進捗ステータステーブルの状態を"1:実行中"に設定する
            BCFactory.Instance.CreateBCProgressInternal().Initialize_Internal(ProgressType.AnnualUpdate);

            // ReTransfer follows the same context-and-result pattern as Transfer, but it runs in a
            // Required transaction that it commits or rolls back itself in the finally block.
            BusinessEntityWithCancelStateResult<BECommonDataArea> result = new BusinessEntityWithCancelStateResult<BECommonDataArea>();

            BCAnnualUpdateMethodContext methodContext = new BCAnnualUpdateMethodContext(result);
            methodContext.MethodCode = MethodCode_ReTransfer;
            methodContext.Condition = beCondition;
            // With false, the context works on the existing target area named in the condition
            // instead of creating one. Nothing here erases that area on failure.
            methodContext.NewDataArea = false;//引数のデータ領域作成が不要であることを示すフラグ

            #region 制約チェック

            // These are the same two constraints as in Transfer. A failure returns before the try,
            // so the finally block's commit or rollback is skipped.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            //制約チェック.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            #endregion

            // bError marks an exception thrown inside the try. It is one of the three conditions
            // that force a rollback in the finally block.
            bool bError = false;
            try
            {
                #region 開始処理
                //対象データ領域ステータスを"3:更新中"に設定し,コネクション切断
                if (methodContext.UpdateOriginDataArea() == false)
                {
                    // Unlike Transfer, ReTransfer does not fetch the origin area's tax class or
                    // account attribute lists here.
                    return result;
                }
                //繰越対象BE情報ディクショナリを初期化する
                methodContext.InitializeTransferDetailList();
                #endregion

                #region データ領域チェック処理

                // 対象データ領域のチェック処理
                if (methodContext.CheckDataArea() == false)
                {
                    return result;
                }
                #endregion

                #region PIA経由で一時ファイル出力する
                if (methodContext.OutputTempFiles() == false)
                {//処理中にエラーが発生した場合
                    return result;
                }
                #endregion

                #region 更新対象データ領域の初期化
                if (methodContext.InitializeUpdateDataArea() == false)
                {//更新対象データ領域の初期化に失敗した
                    return result;
                }
                #endregion

                #region 税分類ディクショナリの作成
                // The tax class dictionary is only built when GetUpdateMasterTaxClass reports
                // something other than None; the && then runs the retrieval, and a false result
                // stops the run.
                if (methodContext.GetUpdateMasterTaxClass() != UpdateTaxClass.None && methodContext.RetrieveTaxClassDictionary() == false)
                {//税分類ディクショナリの作成に失敗した
                    return result;
                }
                #endregion

                #region 勘定科目推奨消費税分類IDの取得
                // This step, specific to re-transfer, gets each account's recommended
                // consumption-tax class ID before TransferData uses it.
                if (methodContext.RetrieveMasterReTransfer() == false)
                {//勘定科目推奨消費税分類IDの取得に失敗した
                    return result;
                }
                #endregion

                #region データ更新処理
                // A false return from this data transfer leaves the changes uncommitted; the
                // finally block rolls them back when result is in the error state or the run was
                // cancelled.
                if (methodContext.TransferData() == false)
                {//期末更新処理に失敗した
                    return result;
                }
                #endregion

                #region 自動設定値の更新
                // Passing false here is the only difference from the profile copy in Transfer.
                if (!methodContext.CopyUserProfiles(false))
                {//自動設定値の更新ができなかった場合
                    return result;
                }
                #endregion

                #region 運用ログ記録処理
                IBCOperationLog bcOperationLog = BCCommonFactory.Instance.CreateBCOperationLog();

                //元データ領域に切替え
                methodContext.ChangeDatabaseToOriginArea();
                bcOperationLog.Entry(new BEOperationLog()
                {
                    Summary = string.Format("[{0}]領域に[{1}]で期末更新",
                                            beCondition.DataAreaName,
                                            beCondition.TaxAccountMode.ToStringEx()),
                    Type = OperationLogType.Create
                });
                bcOperationLog.EntryForSystem(new BEOperationLog()
                {
                    Summary = string.Format("[{0}]領域から[{1}]領域に[{2}]で期末更新",
                                            methodContext.OriginDataArea.Name,
                                            beCondition.DataAreaName,
                                            beCondition.TaxAccountMode.ToStringEx()),
                    Type = OperationLogType.Create
                });

                // 対象データ領域切替
                methodContext.ChangeDatabaseToUpdateArea();
                try
                {
                    // The summary says re-update (再更新), which lets this target-area log entry be
                    // told apart from one written by Transfer.
                    bcOperationLog.Entry(new BEOperationLog()
                    {
                        Summary = string.Format("[{0}]領域から[{1}]で期末再更新",
                                                methodContext.OriginDataArea.Name,
                                                beCondition.TaxAccountMode.ToStringEx()),
                        Type = OperationLogType.Create
                    });
                }
                finally
                {
                    // 対象データ領域切替
                    methodContext.ChangeDatabaseToOriginArea();
                }
                #endregion
            }
            catch
            {//何かしらのエラーが発生した
                // Setting the flag before rethrowing lets the finally block roll back even when
                // result never reached the error state.
                bError = true;
                // throw; rethrows the original exception with its stack trace intact, after the
                // finally block has run.
                throw;
            }
            finally
            {
                #region 終了処理

                // 処理中断されてなかったら
                if (methodContext.Progress != null && !methodContext.IsCancelled)
                    methodContext.UpdateProgress("後処理中...", 100);

                // 一時ディレクトリを削除する
                try { Tool.DeleteDirectory(Tool.GetWorkDirectory(methodContext.GetWorkDirectory(), true), false); }
                catch { }

                #region 対象データ領域に施した変更をDBに反映する
                //対象データ領域のステータスを管理テーブル(共通業務)に反映する

                if (methodContext.OriginDataArea != null && methodContext.OriginDataArea.Status == DataAreaStatus.Invalid)
                {//対象データ領域が更新中だった場合
                    // This mirrors Transfer: only an origin area that UpdateOriginDataArea moved
                    // to the Invalid status gets its users corrected and is unlocked.
                    BCCommonFactory.Instance.CreateBCCommonDataArea().CorrectAreaUsers_Internal(methodContext.OriginDataArea.Name, true);
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(methodContext.OriginDataArea.Name);
                }

                #endregion
                // The run rolls back when the user cancelled, when result is in the error state,
                // or when an exception escaped. Otherwise it commits, including after the progress
                // update above.
                if (methodContext.IsCancelled || result.Status == BusinessStatus.Error || bError)
                {//途中エラー、または処理違反が発生している場合はロールバックする
                    // The rollback goes through the context's BPContext, the same handle used for
                    // the commit, so both paths close the same transaction.
                    methodContext.BPContext.RollbackTransaction();
                }
                else
                {//成功した場合
                    methodContext.BPContext.CommitTransaction();
                }

                //更新対象領域のステータスを戻す
                if (methodContext.UpdateDataArea != null && methodContext.UpdateDataArea.Status == DataAreaStatus.Invalid)
                {
                    // The target area is unlocked only if its status is Invalid; an area that was
                    // never moved into that status is left as it is.
                    BCCommonFactory.Instance.CreateBCCommonDataArea().CorrectAreaUsers_Internal(methodContext.UpdateDataArea.Name, true);
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(methodContext.UpdateDataArea.Name);

                    // Setting the in-memory status to Normal lets the returned entity be used as an
                    // update target again without reloading it.
                    methodContext.UpdateDataArea.Status = DataAreaStatus.Normal; //以降、更新対象領域として使えるように更新詳細BEのデータ領域も戻しておく
                    // Target is set whenever this branch runs, regardless of result.Status.
                    // Transfer, by contrast, only sets Target when the status is Completed.
                    result.Target = methodContext.UpdateDataArea;//再処理の場合戻り値は更新対象データ領域情報
                }

                // Progress BE の Progress テーブルを更新するのはネストしたトランザクションが終わった後でOK
                if (methodContext.Progress != null)
                {
                    BCFactory.Instance.CreateBCProgressInternal().Erase_Internal(methodContext.Progress);
                }

                #endregion
            }

            //結果返却
            return result;
        }

        /// <summary>
        /// 処理の中断
        /// </summary>
        /// <returns>結果BE</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Cancel + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessResult Cancel()
        {
            // Cancel does not stop the work directly. It only changes the shared AnnualUpdate
            // progress record, which the running Transfer or ReTransfer sees through IsCancelled.
            BusinessResult result = new BusinessResult();

            BCAnnualUpdateMethodContext methodContext = new BCAnnualUpdateMethodContext(result);
            methodContext.MethodCode = MethodCode_Cancel;

            // 進捗情報の状態を処理中断に設定する
            BEProgress beProgress = BCFactory.Instance.CreateBCProgress().Get(ProgressType.AnnualUpdate).Target;
            // Setting the status on the in-memory BE does not pass it on, since Cancel_Internal
            // receives only beProgress.Type.
            beProgress.Status = ProgressStatus.Cancel;

            BusinessResult cancelResult = BCFactory.Instance.CreateBCProgressInternal().Cancel_Internal(beProgress.Type);
            if (cancelResult.Status == BusinessStatus.Error)
            {//キャンセル処理に失敗した場合
                // Substring(8) drops the first eight characters of the error code before it is
                // recorded. With this file's own pattern, "BCAUP" plus "960" is eight characters,
                // so "BCAUP960900" would become "900".
                methodContext.SetConstraintError(cancelResult.ErrorCode.Substring(8), cancelResult.ErrorMessage);
                return result;
            }
            else
            {
                // Both branches return the same result; the error branch only adds the recorded
                // constraint error first.
                return result;
            }
        }

        /// <summary>
        /// 期末更新処理時の繰越モードのチェック
        /// </summary>
        /// <param name="dataAreaName">期末更新対象データ領域名</param>
        /// <param name="taxAccountMode">税区分</param>
        /// <returns>期末更新処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_IsCarryingOverMode + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessBoolResult IsSameCarryingOverMode(string dataAreaName, TaxAccountMode taxAccountMode)
        {
            BusinessBoolResult result = new BusinessBoolResult();

            BCAnnualUpdateMethodContext methodContext = new BCAnnualUpdateMethodContext(result);
            methodContext.MethodCode = MethodCode_IsCarryingOverMode;
            // A condition holding only the area name is enough for the three retrieval steps
            // below.
            methodContext.Condition = new BEAnnualUpdateCondition();
            methodContext.Condition.DataAreaName = dataAreaName;

            #region データ領域抽出

            // 元データ領域設定情報
            if (!methodContext.RetrieveOriginDataArea() || !methodContext.RetrieveUpdateDataArea() || !methodContext.RetrieveUpdateDataAreaComp())
            {
                // The retrievals short-circuit in order: origin area, update area, then the update
                // area's company. The first one to fail makes the answer false.
                result.BusinessValue = false;
                return result;
            }


            #endregion

            #region 繰越モードチェック
            // The mode is read from the update area's company settings, not from the origin area.
            CarryingOverMode carriMode = methodContext.UpdateDataAreaComp.CarryingOverMode;

            // The default of false means a mode not handled by the switch gives false.
            bool isMatch = false;
            switch (carriMode)
            {
                // For example, TaxExclude with Exclude gives true, and TaxExclude with Include
                // gives false.
                case CarryingOverMode.TaxExclude: //税抜繰越
                    isMatch = (taxAccountMode == TaxAccountMode.Exclude);
                    break;

                case CarryingOverMode.TaxInclude: //税込繰越
                    isMatch = (taxAccountMode == TaxAccountMode.Include);
                    break;

                // TaxLess matches any tax accounting mode, so the result is true whatever mode was
                // passed.
                case CarryingOverMode.TaxLess: //従来どおり繰越(会社設定モード)
                    isMatch = true;
                    break;
            }

            result.BusinessValue = isMatch;

            #endregion

            return result;
        }

        #endregion
    }
}
