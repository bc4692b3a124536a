/*
 * Updates, searches and yearly rollover of tax return setting items (BETaxInfo rows), done by a
 * business component whose four entry points all build a BCTaxInfoMethodContext, register
 * constraints, run CheckConstraints, and return the result early when its Status is Error. Data
 * access through DAFactory happens only after the constraints pass. Modify and
 * ModifyTaxCategory_Internal register ConstraintBeginAllLocks and release with
 * methodContext.Unlock, either in a finally block or before a throw. Find and
 * UpdateAnnual_Internal register no lock constraint. The nested constraint classes share the
 * context: each reloads stored rows through Retrieve and matches them to Targets by Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税申告書設定項目
    /// </summary>
    [Serializable()]
    [ExceptionContextAttribute("消費税申告書設定項目", "BCTIN", ServerLayerType.BusinessComponent)]
    [LoggingContextAttribute]
    [SessionContextAttribute()]
    [OperationLogContextAttribute]
    public partial class BCTaxInfo : System.ContextBoundObject, IBCTaxInfoInternal, IBCTaxInfo
    {
        /// <summary>
        /// Label and code prefix with the same values as the literals in the class's
        /// ExceptionContextAttribute; ErrCode also starts every method code declared below.
        /// </summary>
        internal const string Info = "消費税申告書設定項目";
        internal const string ErrCode = "BCTIN";
        /// <summary>
        /// Suffix placed after a method code in each MethodExceptionAttribute. For example,
        /// Modify's attribute code is "BCTIN" + "020" + "900" = "BCTIN020900", while
        /// MethodCode_Modify itself is "BCTIN020".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 消費税申告書設定項目更新処理 のメソッドコード
        /// </summary>
        private const String MethodCode_Modify = ErrCode + "020";

        /// <summary>
        /// 消費税申告書設定項目検索処理 のメソッドコード
        /// </summary>
        private const String MethodCode_Find = ErrCode + "050";

        /// <summary>
        /// 業種指定方法更新処理 のメソッドコード
        /// </summary>
        private const String MethodCode_ModifyTaxCategory = ErrCode + "511";

        /// <summary>
        /// 消費税申告書設定項目（年更新用）のメソッドコード
        /// </summary>
        private const String MethodCode_UpdateAnnual = ErrCode + "951";

        #region 消費税申告書設定項目更新処理

        /// <summary>
        /// 消費税申告書設定項目更新処理
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityResult<List<BETaxInfo>> Modify(List<BETaxInfo> beTaxInfoList)
        {
            // Modify validates the incoming list against stored rows, then writes it with
            // BatchUpdate. Constraint failures come back as a result with Status Error instead of
            // an exception, and in that case nothing is written.
            var businessResult = new BusinessEntityResult<List<BETaxInfo>>();
            // Target starts as an empty list so the success path can AddRange the rows BatchUpdate
            // returns.
            businessResult.Target = new List<BETaxInfo>();

            var methodContext = new BCTaxInfoMethodContext(businessResult);
            // The constraint classes below read the incoming entities from Targets and compare
            // them by Id with the rows Retrieve loads into SourceList.
            methodContext.Targets = beTaxInfoList;
            // MethodCode "BCTIN020" is stored on the context, separate from the "BCTIN020900" code
            // in the attribute.
            methodContext.MethodCode = MethodCode_Modify;

            // The collection checks come first. Then come the two checks that throw
            // TormetoBCException on a changed item name or data type, then the lock constraint,
            // then the existence and update checks that record errors through SetConstraintError.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BETaxInfo>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BETaxInfo>());
            methodContext.Constraints.Add(new ExceptionConstraintNotChangedItemName());
            methodContext.Constraints.Add(new ExceptionConstraintNotChangedDataType());
            // The locks taken through this constraint are released by Unlock in the finally block
            // below once the batch update has been attempted.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            // Checks that every target Id exists in storage and reports the first missing one with
            // code "003".
            methodContext.Constraints.Add(new ConstraintExistTaxInfo());
            // Runs ConstraintUpdate against each stored counterpart and copies the first failure
            // into this context.
            methodContext.Constraints.Add(new ConstraintUpdateTaxInfo());

            //制約条件チェック
            businessResult = (BusinessEntityResult<List<BETaxInfo>>)methodContext.CheckConstraints();
            // The result variable now holds the object returned by CheckConstraints; on Error it
            // goes back to the caller as is.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            // Unlock in the finally block runs whether BatchUpdate returns normally or throws.
            try
            {
                int recordCount = 0;
                // The whole beTaxInfoList is handed to BatchUpdate in one call. recordCount is
                // passed by ref as that method's signature requires, and the rows it returns are
                // appended to Target.
                businessResult.Target.AddRange(DAFactory.Instance.CreateDATaxInfo().BatchUpdate(beTaxInfoList, ref recordCount));
            }
            catch (ReferenceConstraintException)
            {
                //参照制約違反はリトライが必要な例外のためそのまま上位へ
                throw;
            }
            finally
            {
                //実行結果に関わらず常に排他解除を行う
                methodContext.Unlock();
            }

            return businessResult;
        }

        /// <summary>
        /// ExceptionConstraint制約 ：項目名
        /// </summary>
        /// <remarks>
        /// 更新対象がIDで渡されてきていた場合、
        /// 項目名が書き換えられていないかを判定します。
        /// </remarks>
        /// <example> [使用例は以下]
        ///     <code>
        ///     //---------------------------------------------------------------------------------
        ///     //制約を追加
        ///     methodContext.Constraints.Add(new ExceptionConstraintNotChangedItemName());
        ///     //---------------------------------------------------------------------------------
        ///     </code>
        /// </example>
        private class ExceptionConstraintNotChangedItemName : IBusinessConstraint
        {
            /// <summary>項目名 を更新しようとした場合</summary>
            private const string ErrorMessage = "更新時は項目名 '{0}' を変更できません。";

            #region Check
            /// <summary>
            /// 項目名変更チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Throws instead of recording a constraint error when any target's ItemName
                // differs from the stored row with the same Id, and the message shows the stored
                // name. For example, target Id 5 named "A" against stored Id 5 named "B" throws
                // with "B" in the message. The as-cast yields null for any context that is not a
                // BCTaxInfoMethodContext, and the next use would then throw
                // NullReferenceException.
                var context = methodContext as BCTaxInfoMethodContext;

                // 取得キー作成
                List<int> idList = new List<int>();

                // One key per target, in Targets order, so an empty Targets list gives no keys.
                context.Targets.ForEach(target => idList.Add(target.Id));

                // キーの指定がない場合、処理を抜ける
                if (idList.Count == 0)
                {
                    // No keys means there is nothing to compare, and the check passes.
                    return;
                }

                // DBからレコードを取得
                context.Retrieve(idList, false);

                // 取得できない場合、処理を抜ける
                if (context.SourceList.Count == 0)
                {
                    // When Retrieve finds none of the Ids, this check passes;
                    // ConstraintExistTaxInfo reports the missing rows.
                    return;
                }

                // 検索結果を格納
                Dictionary<int, BETaxInfo> sourceData = new Dictionary<int, BETaxInfo>();

                // Keyed by Id for lookup per target; Dictionary.Add throws ArgumentException if
                // SourceList holds the same Id twice.
                context.SourceList.ForEach(item => sourceData.Add(item.Id, item));

                // 検索項目のチェック
                context.Targets.ForEach(target =>
                {
                    //　項目名が更新されている場合
                    if (target.ItemName != sourceData[target.Id].ItemName)
                    {
                        //  エラーを発生し、処理を中断する
                        throw new TormetoBCException(string.Format(ErrorMessage, sourceData[target.Id].ItemName), EventLogEntryType.Error);
                    }
                });
            }
            #endregion
        }

        /// <summary>
        /// ExceptionConstraint制約 ：データタイプ
        /// </summary>
        /// <remarks>
        /// 更新対象がIDで渡されてきていた場合、
        /// データタイプが書き換えられていないかを判定します。
        /// </remarks>
        /// <example> [使用例は以下]
        ///     <code>
        ///     //---------------------------------------------------------------------------------
        ///     //制約を追加
        ///     methodContext.Constraints.Add(new ExceptionConstraintNotChangedDataType());
        ///     //---------------------------------------------------------------------------------
        ///     </code>
        /// </example>
        private class ExceptionConstraintNotChangedDataType : IBusinessConstraint
        {
            /// <summary>データタイプ が更新しようとした場合</summary>
            private const string ErrorMessage = "更新時はデータタイプを変更できません。";

            #region Check
            /// <summary>
            /// データタイプ変更チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Same reload-and-compare pattern as the item-name check, but it compares DataType
                // and throws one fixed message that names no item.
                var context = methodContext as BCTaxInfoMethodContext;

                // 取得キー作成
                List<int> idList = new List<int>();

                // Keys are built the same way as in the item-name check, so an empty Targets list
                // skips the reload.
                context.Targets.ForEach(target => idList.Add(target.Id));

                // キーの指定がない場合、処理を抜ける
                if (idList.Count == 0)
                {
                    return;
                }

                // DBからレコードを取得
                context.Retrieve(idList, false);

                // 取得できない場合、処理を抜ける
                if (context.SourceList.Count == 0)
                {
                    // None of the Ids is stored, so there is nothing to compare against.
                    return;
                }

                // 検索結果を格納
                Dictionary<int, BETaxInfo> sourceData = new Dictionary<int, BETaxInfo>();

                // One dictionary entry per retrieved row, keyed by Id.
                context.SourceList.ForEach(item => sourceData.Add(item.Id, item));

                // 検索項目のチェック
                context.Targets.ForEach(target =>
                    {
                        // 更新対象レコードがDBに存在しない場合、以降の処理は行わない
                        if (!sourceData.ContainsKey(target.Id))
                        {
                            // Returning from the lambda only moves ForEach on to the next target,
                            // so targets without a stored row are skipped here.
                            return;
                        }

                        //　データタイプが更新されている場合
                        if (target.DataType != sourceData[target.Id].DataType)
                        {
                            //  エラーを発生し、処理を中断する
                            throw new TormetoBCException(ErrorMessage, EventLogEntryType.Error);
                        }
                    });
            }
            #endregion
        }

        /// <summary>
        /// ConstraintExistTaxInfo制約
        /// </summary>
        /// <example> [使用例は以下]
        ///     <code>
        ///     //---------------------------------------------------------------------------------
        ///     //制約を追加
        ///     methodContext.Constraints.Add(new ConstraintExistTaxInfo());
        ///     //---------------------------------------------------------------------------------
        ///     </code>
        /// </example>
        private class ConstraintExistTaxInfo : IBusinessConstraint
        {
            /// <summary>
            /// 消費税申告書設定項目の存在チェックを行う。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Reports the first target whose Id is not among the stored rows, using
                // SetConstraintError with code "003" and a message built from MasterName and that
                // target's ItemName, instead of throwing. Unlike the two checks above, it does not
                // return early when Retrieve finds nothing, because then every target counts as
                // missing.
                var taxInfoMethodContext = methodContext as BCTaxInfoMethodContext;

                // 取得キー作成
                List<int> idList = new List<int>();

                // An empty Targets list produces no keys and the check ends with no error.
                taxInfoMethodContext.Targets.ForEach(target => idList.Add(target.Id));

                // キーの指定がない場合、処理を抜ける
                if (idList.Count == 0)
                {
                    return;
                }

                // DBからレコードを取得
                taxInfoMethodContext.Retrieve(idList, false);

                // Filled from SourceList after the Retrieve call just above.
                Dictionary<int, BETaxInfo> sourceData = new Dictionary<int, BETaxInfo>();

                taxInfoMethodContext.SourceList.ForEach(item => sourceData.Add(item.Id, item));

                // 検索項目のチェック
                taxInfoMethodContext.Targets.Exists(target =>
                {
                    // List.Exists stops at the first lambda that returns true, so at most one
                    // missing item is reported per call. For example, targets with Ids 1, 2, 3 and
                    // stored rows 1 and 3 report Id 2, and Id 3 is never examined.
                    if (sourceData.Count == 0 || !sourceData.ContainsKey(target.Id))
                    {
                        // 存在しない
                        methodContext.SetConstraintError("003",
                            ErrorMessageConstraint.GetNotExistMessage2(taxInfoMethodContext.MasterName, target.ItemName));

                        // 抜けるときにはtrue
                        return true;
                    }
                    else
                    {
                        // 次へ
                        return false;
                    }
                });
            }
        }

        /// <summary>
        /// ConstraintUpdateTaxInfo制約
        /// </summary>
        /// <example> [使用例は以下]
        ///     <code>
        ///     //---------------------------------------------------------------------------------
        ///     //制約を追加
        ///     methodContext.Constraints.Add(new ConstraintUpdateTaxInfo());
        ///     //---------------------------------------------------------------------------------
        ///     </code>
        /// </example>
        private class ConstraintUpdateTaxInfo : IBusinessConstraint
        {
            /// <summary>
            /// 消費税申告書設定項目の更新チェックを行う。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // For each target that has a stored row, builds a nested context holding only a
                // ConstraintUpdate with code "004". The incoming entity is its Target and the
                // stored row its Source. The first failing result's ErrorCode and ErrorMessage are
                // copied into the outer context.
                var taxInfoMethodContext = methodContext as BCTaxInfoMethodContext;

                // 取得キー作成
                List<int> idList = new List<int>();

                // Keys come from Targets as in the other checks; with none, the method returns
                // before any reload.
                taxInfoMethodContext.Targets.ForEach(target => idList.Add(target.Id));

                // キーの指定がない場合、処理を抜ける
                if (idList.Count == 0)
                {
                    return;
                }

                // DBからレコードを取得
                taxInfoMethodContext.Retrieve(idList, false);

                Dictionary<int, BETaxInfo> sourceData = new Dictionary<int, BETaxInfo>();

                // Stored rows indexed by Id so each target can be paired with its Source below.
                taxInfoMethodContext.SourceList.ForEach(item => sourceData.Add(item.Id, item));

                // 検索項目のチェック
                taxInfoMethodContext.Targets.Exists(target =>
                {
                    if (sourceData.Count == 0 || !sourceData.ContainsKey(target.Id))
                    {
                        // Returning false lets Exists continue. A target with no stored row is
                        // left to ConstraintExistTaxInfo, which reports missing rows with code
                        // "003".
                        return false;
                    }

                    // A fresh context for each target keeps its Target/Source pair and its status
                    // apart from the outer context. It is created without a result object, unlike
                    // the contexts in the public methods.
                    var methodContextTaxInfo = new BCTaxInfoMethodContext();

                    // 更新
                    methodContextTaxInfo.Constraints.Add(new ConstraintUpdate("004",
                        ErrorMessageConstraint.GetUpdateMessage2(taxInfoMethodContext.MasterName, target.ItemName)));

                    methodContextTaxInfo.Target = target;
                    // Source is the stored row and Target the incoming entity, paired by Id.
                    methodContextTaxInfo.Source = sourceData[target.Id];

                    var businessResult = methodContextTaxInfo.CheckConstraints();
                    // Only an Error status is carried over; returning true then ends Exists, so
                    // targets after the first failure are not checked.
                    if (businessResult.Status == BusinessStatus.Error)
                    {
                        // Code and message come from the nested result, so the outer error carries
                        // "004" with the message built above for this target.
                        taxInfoMethodContext.SetConstraintError(businessResult.ErrorCode, businessResult.ErrorMessage);

                        // 抜けるときはtrue
                        return true;
                    }
                    else
                    {
                        // 次へ
                        return false;
                    }
                });
            }
        }

        #endregion

        #region 消費税申告書設定項目検索処理

        /// <summary>
        /// 消費税申告書設定項目検索処理
        /// </summary>
        /// <param name="beCondition">消費税申告書設定項目のパラメータ情報</param>
        /// <returns>処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + "050" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BETaxInfo>> Find(BETaxInfoCondition beCondition)
        {
            // A read-only search: no lock constraint, TransactionMode.NotSupported, and only the
            // condition spec check before querying.
            var businessResult = new BusinessEntityResult<List<BETaxInfo>>();

            var methodContext = new BCTaxInfoMethodContext(businessResult);
            methodContext.Condition = beCondition;
            // Errors from the spec check are tied to method code "BCTIN050".
            methodContext.MethodCode = MethodCode_Find;

            //制約条件を追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            //制約条件チェック
            businessResult = (BusinessEntityResult<List<BETaxInfo>>)methodContext.CheckConstraints();
            // On Error the result returns without a query. Otherwise Target is replaced by
            // whatever Select returns for beCondition.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            //消費税申告書設定項目を取得する
            businessResult.Target = DAFactory.Instance.CreateDATaxInfo().Select(beCondition);

            return businessResult;
        }
        #endregion

        #region（IBCTaxIfnoInternal）業種指定方法更新処理

        /// <summary>
        /// 業種指定方法更新処理
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + "511" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        AccBusinessEntityResult<BETaxInfo> IBCTaxInfoInternal.ModifyTaxCategory_Internal(BETaxInfo.GyousyuType gyousyuType)
        {
            // Sets the Numeric value of the single row whose ItemName is 業種指定方法 to the given
            // GyousyuType. The value is checked first, so a bad argument fails before any lock is
            // requested.
            var businessResult = new AccBusinessEntityResult<BETaxInfo>();


            // gyousyuType のチック
            if (gyousyuType != BETaxInfo.GyousyuType.Manual
                && gyousyuType != BETaxInfo.GyousyuType.BA)
            {
                // Any value other than Manual or BA ends here, including an undefined integer cast
                // to the enum, and the value is shown in the message.
                throw new TormetoArgumentException(string.Format("gyousyuType に不正な値 {0}が渡されました。", gyousyuType));
            }


            // No Targets are set; the context serves only for the lock constraint, the lock owner
            // and Unlock.
            var methodContext = new BCTaxInfoMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_ModifyTaxCategory;

            // The only constraint registered here, so an Error result below comes from this lock
            // step.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            //制約条件チェック
            businessResult = (AccBusinessEntityResult<BETaxInfo>)methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                // The result reports who holds the lock: ExclusiveLockUser is copied from the
                // context before returning.
                businessResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return businessResult;
            }


            // 対象のレコードを select する
            var condition = new BETaxInfoCondition
                            {
                                ItemName = "業種指定方法" // 業種指定方法
                            };
            var query = DAFactory.Instance.CreateDATaxInfo();
            // The row is found by ItemName rather than by Id, so the stored name must equal this
            // literal exactly.
            var records = query.Select(condition);
            
            // These throws come after the locks were taken and outside the try/finally below, so
            // the locks are released before each throw.
            if (records.Count == 0)
            {
                methodContext.Unlock();
                throw new TormetoBCException("変更する対象の業種指定方法がありませんでした", EventLogEntryType.Error);
            }
            else if (1 < records.Count)
            {
                methodContext.Unlock();
                throw new TormetoBCException("変更する対象の業種指定方法が複数ありました", EventLogEntryType.Error);
            }

            // Exactly one matching row remains here, because zero or several both abort above.
            var record = records[0];


            // update する
            record.Numeric = (int)gyousyuType;
            int recordCount = 0;

            try
            {
                // The row read above is passed to Update with only Numeric changed locally; the
                // cast stores the enum's underlying integer. The returned entity becomes Target.
                businessResult.Target = DAFactory.Instance.CreateDATaxInfo().Update(record, ref recordCount);
            }
            catch (ReferenceConstraintException)
            {
                //参照制約違反はリトライが必要な例外のためそのまま上位へ
                throw;
            }
            finally
            {
                //実行結果に関わらず常に排他解除を行う
                methodContext.Unlock();
            }

            // Unlock has already run in the finally block when this return is reached.
            return businessResult;
        }

        #endregion

        #region（IBCTaxInfpInternal）消費税申告書設定項目(年更新用）

        /// <summary>
        /// 消費税申告書設定項目(年更新用）
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = ErrCode + "951" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        AccBusinessEntityResult<List<BETaxInfo>> IBCTaxInfoInternal.UpdateAnnual_Internal(List<BETaxInfo> beTaxInfoList)
        {
            // Rolls the given rows over to a new year and inserts them with BatchInsert. No lock
            // constraint is registered and Unlock is not called. Its MethodExceptionAttribute uses
            // ExceptionVerbType.Create with code BCTIN951900.
            var businessResult = new AccBusinessEntityResult<List<BETaxInfo>>();
            // Starts empty so the inserted rows can be appended after BatchInsert.
            businessResult.Target = new List<BETaxInfo>();

            var methodContext = new BCTaxInfoMethodContext(businessResult);
            methodContext.Targets = beTaxInfoList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;

            // Only the list's non-null and collection spec checks run; nothing compares the
            // entries with stored rows before inserting.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BETaxInfo>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BETaxInfo>());

            //制約条件チェック
            businessResult = (AccBusinessEntityResult<List<BETaxInfo>>)methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            // Every entry is adjusted before BatchInsert is called, so an exception during
            // adjustment stops the method before anything is inserted.
            beTaxInfoList.ForEach(beRegistTaxInfo => RegistUpdateAnnualData(beRegistTaxInfo));

            int recordCount = 0;
            // The rows BatchInsert returns are appended to the empty Target; recordCount is passed
            // by ref as the call requires.
            businessResult.Target.AddRange(DAFactory.Instance.CreateDATaxInfo().BatchInsert(beTaxInfoList, ref recordCount));


            return businessResult;
        }

        /// <summary>
        /// Called once for each entry by UpdateAnnual_Internal and only delegates to
        /// SetUpdateAnnualData.
        /// </summary>
        private void RegistUpdateAnnualData(BETaxInfo beRegistTaxInfo)
        {
            #region 年更新用データの登録処理
            // 更新項目データ登録
            SetUpdateAnnualData(beRegistTaxInfo);
            #endregion
        }

        /// <summary>
        /// Picks a rule first by DataType, then by exact ItemName. Listed dates move forward one
        /// year, listed detail and reason items get 0 or fixed values, every Money item is zeroed,
        /// and listed String items are emptied. A string switch compares ordinally, so a stored
        /// name that differs in any character, such as half-width versus full-width digits or
        /// brackets, falls to default and keeps its value.
        /// </summary>
        private void SetUpdateAnnualData(BETaxInfo taxInfo)
        {
            switch (taxInfo.DataType)
            {
                case TaxInfoDataType.Integer:     // 整数型
                    #region 整数型
                    switch (taxInfo.ItemName)
                    {
                        // Three date items: 0 stays as the unentered value. Any other number is
                        // converted to IntDate, advanced with AddYears(1) and converted back to
                        // int.
                        case "(中間申告時の)課税期間開始日":
                        case "(中間申告時の)課税期間終了日":
                        case "提出日":
                            // 日付の場合
                            if (taxInfo.Numeric == 0)
                            {
                                // 初期値（未入力の場合）
                                break;
                            }

                            IntDate date = (IntDate)taxInfo.Numeric;
                            // 年更新
                            taxInfo.Numeric = (int)(date.AddYears(1));
                            break;
                        // Detail-row dates and the 設備投資 and その他 reason items are cleared to 0,
                        // while the three dates above are rolled forward.
                        case "(主な課税仕入れ等の明細)取得年月日１":
                        case "(主な課税仕入れ等の明細)取得年月日２":
                        case "(主な課税仕入れ等の明細)取得年月日３":
                        case "(主な課税仕入れ等の明細)取得年月日４":
                        case "(主な課税仕入れ等の明細)取得年月日５":
                        case "(主な課税仕入れ等の明細)取得年月日６":
                        case "(主な課税仕入れ等の明細)取得年月日７":
                        case "(主な課税仕入れ等の明細)取得年月日８":
                        case "(主な課税仕入れ等の明細)取得年月日９":
                        case "(主な課税仕入れ等の明細)取得年月日１０":

                        case "(主な課税資産の譲渡等)譲渡年月日等１":
                        case "(主な課税資産の譲渡等)譲渡年月日等２":
                        case "(主な課税資産の譲渡等)譲渡年月日等３":
                        case "(主な課税資産の譲渡等)譲渡年月日等４":
                        case "(主な課税資産の譲渡等)譲渡年月日等５":
                        case "(主な課税資産の譲渡等)譲渡年月日等６":
                        case "(主な課税資産の譲渡等)譲渡年月日等７":
                        case "(主な課税資産の譲渡等)譲渡年月日等８":
                        case "(主な課税資産の譲渡等)譲渡年月日等９":
                        case "(主な課税資産の譲渡等)譲渡年月日等１０":

                        case "(主な棚卸資産・原材料等の取得)取得年月日等１":
                        case "(主な棚卸資産・原材料等の取得)取得年月日等２":
                        case "(主な棚卸資産・原材料等の取得)取得年月日等３":
                        case "(主な棚卸資産・原材料等の取得)取得年月日等４":
                        case "(主な棚卸資産・原材料等の取得)取得年月日等５":

                        case "還付申告となった主な理由(設備投資)":
                        case "還付申告となった主な理由(その他)":
                            // 取得年月日等・還付申告となった主な理由の場合
                            taxInfo.Numeric = 0;
                            break;
                        // This reason item is set to 1 rather than cleared, and the next one to 2,
                        // so after rollover they differ from the reason items zeroed above.
                        case "還付申告となった主な理由(輸出等)":
                            // 還付申告となった主な理由（輸出等）の場合
                            taxInfo.Numeric = 1;
                            break;
                        case "還付申告となった主な理由(選択)":
                            // 還付申告となった主な理由（選択）の場合
                            taxInfo.Numeric = 2;
                            break;
                        // Any other Integer item keeps its value into the new year.
                        default:
                            break;
                    }
                    #endregion
                    break;
                case TaxInfoDataType.Money:       // 金額型
                    #region 金額型
                    // Every Money item is zeroed whatever its ItemName, because no name list
                    // applies to amounts.
                    taxInfo.Money = decimal.Zero;
                    #endregion
                    break;
                case TaxInfoDataType.String:      // 文字列
                    #region 文字列
                    // String items named below become string.Empty, not null; String items not
                    // listed keep their text.
                    switch (taxInfo.ItemName)
                    {
                        // The names cover reason lines, the upper and lower lines of detail rows
                        // one to ten per section, five rows for inventory acquisition, special
                        // circumstances and the 継続 items.
                        case "還付申告となった主な理由１":
                        case "還付申告となった主な理由２":
                        case "還付申告となった主な理由３":
                        case "(主な課税仕入れ等の明細)資産の種類等１(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等１(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名１(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名１(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所１(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所１(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等２(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等２(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名２(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名２(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所２(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所２(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等３(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等３(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名３(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名３(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所３(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所３(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等４(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等４(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名４(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名４(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所４(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所４(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等５(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等５(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名５(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名５(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所５(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所５(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等６(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等６(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名６(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名６(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所６(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所６(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等７(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等７(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名７(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名７(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所７(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所７(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等８(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等８(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名８(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名８(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所８(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所８(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等９(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等９(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名９(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名９(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所９(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所９(下段)":
                        case "(主な課税仕入れ等の明細)資産の種類等１０(上段)":
                        case "(主な課税仕入れ等の明細)資産の種類等１０(下段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名１０(上段)":
                        case "(主な課税仕入れ等の明細)取引先の氏名１０(下段)":
                        case "(主な課税仕入れ等の明細)取引先の住所１０(上段)":
                        case "(主な課税仕入れ等の明細)取引先の住所１０(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等１(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等１(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名１(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名１(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所１(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所１(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等２(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等２(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名２(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名２(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所２(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所２(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等３(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等３(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名３(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名３(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所３(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所３(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等４(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等４(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名４(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名４(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所４(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所４(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等５(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等５(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名５(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名５(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所５(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所５(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等６(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等６(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名６(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名６(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所６(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所６(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等７(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等７(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名７(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名７(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所７(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所７(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等８(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等８(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名８(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名８(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所８(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所８(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等９(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等９(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名９(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名９(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所９(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所９(下段)":
                        case "(主な課税資産の譲渡等)資産の種類等１０(上段)":
                        case "(主な課税資産の譲渡等)資産の種類等１０(下段)":
                        case "(主な課税資産の譲渡等)取引先の氏名１０(上段)":
                        case "(主な課税資産の譲渡等)取引先の氏名１０(下段)":
                        case "(主な課税資産の譲渡等)取引先の住所１０(上段)":
                        case "(主な課税資産の譲渡等)取引先の住所１０(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名１(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名１(下段)":
                        case "(主な輸出取引等の明細)取引先の住所１(上段)":
                        case "(主な輸出取引等の明細)取引先の住所１(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等１(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等１(下段)":
                        case "(主な輸出取引等の明細)所轄税関名１(上段)":
                        case "(主な輸出取引等の明細)所轄税関名１(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名２(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名２(下段)":
                        case "(主な輸出取引等の明細)取引先の住所２(上段)":
                        case "(主な輸出取引等の明細)取引先の住所２(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等２(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等２(下段)":
                        case "(主な輸出取引等の明細)所轄税関名２(上段)":
                        case "(主な輸出取引等の明細)所轄税関名２(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名３(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名３(下段)":
                        case "(主な輸出取引等の明細)取引先の住所３(上段)":
                        case "(主な輸出取引等の明細)取引先の住所３(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等３(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等３(下段)":
                        case "(主な輸出取引等の明細)所轄税関名３(上段)":
                        case "(主な輸出取引等の明細)所轄税関名３(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名４(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名４(下段)":
                        case "(主な輸出取引等の明細)取引先の住所４(上段)":
                        case "(主な輸出取引等の明細)取引先の住所４(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等４(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等４(下段)":
                        case "(主な輸出取引等の明細)所轄税関名４(上段)":
                        case "(主な輸出取引等の明細)所轄税関名４(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名５(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名５(下段)":
                        case "(主な輸出取引等の明細)取引先の住所５(上段)":
                        case "(主な輸出取引等の明細)取引先の住所５(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等５(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等５(下段)":
                        case "(主な輸出取引等の明細)所轄税関名５(上段)":
                        case "(主な輸出取引等の明細)所轄税関名５(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名６(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名６(下段)":
                        case "(主な輸出取引等の明細)取引先の住所６(上段)":
                        case "(主な輸出取引等の明細)取引先の住所６(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等６(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等６(下段)":
                        case "(主な輸出取引等の明細)所轄税関名６(上段)":
                        case "(主な輸出取引等の明細)所轄税関名６(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名７(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名７(下段)":
                        case "(主な輸出取引等の明細)取引先の住所７(上段)":
                        case "(主な輸出取引等の明細)取引先の住所７(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等７(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等７(下段)":
                        case "(主な輸出取引等の明細)所轄税関名７(上段)":
                        case "(主な輸出取引等の明細)所轄税関名７(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名８(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名８(下段)":
                        case "(主な輸出取引等の明細)取引先の住所８(上段)":
                        case "(主な輸出取引等の明細)取引先の住所８(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等８(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等８(下段)":
                        case "(主な輸出取引等の明細)所轄税関名８(上段)":
                        case "(主な輸出取引等の明細)所轄税関名８(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名９(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名９(下段)":
                        case "(主な輸出取引等の明細)取引先の住所９(上段)":
                        case "(主な輸出取引等の明細)取引先の住所９(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等９(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等９(下段)":
                        case "(主な輸出取引等の明細)所轄税関名９(上段)":
                        case "(主な輸出取引等の明細)所轄税関名９(下段)":
                        case "(主な輸出取引等の明細)取引先の氏名１０(上段)":
                        case "(主な輸出取引等の明細)取引先の氏名１０(下段)":
                        case "(主な輸出取引等の明細)取引先の住所１０(上段)":
                        case "(主な輸出取引等の明細)取引先の住所１０(下段)":
                        case "(主な輸出取引等の明細)主な取引商品等１０(上段)":
                        case "(主な輸出取引等の明細)主な取引商品等１０(下段)":
                        case "(主な輸出取引等の明細)所轄税関名１０(上段)":
                        case "(主な輸出取引等の明細)所轄税関名１０(下段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等１(上段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等１(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名１(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名１(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所１(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所１(下段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等２(上段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等２(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名２(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名２(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所２(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所２(下段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等３(上段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等３(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名３(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名３(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所３(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所３(下段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等４(上段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等４(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名４(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名４(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所４(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所４(下段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等５(上段)":
                        case "(主な棚卸資産・原材料等の取得)資産の種類等５(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名５(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の氏名５(下段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所５(上段)":
                        case "(主な棚卸資産・原材料等の取得)取引先の住所５(下段)":
                        // Special-circumstance notes and the 継続 items of the transfer and
                        // inventory sections are cleared together with the detail rows above.
                        case "当課税期間中の特殊事情１":
                        case "当課税期間中の特殊事情２":
                        case "当課税期間中の特殊事情３":
                        case "(主な課税資産の譲渡等)継続１":
                        case "(主な課税資産の譲渡等)継続２":
                        case "(主な課税資産の譲渡等)継続３":
                        case "(主な課税資産の譲渡等)継続４":
                        case "(主な課税資産の譲渡等)継続５":
                        case "(主な課税資産の譲渡等)継続６":
                        case "(主な課税資産の譲渡等)継続７":
                        case "(主な課税資産の譲渡等)継続８":
                        case "(主な課税資産の譲渡等)継続９":
                        case "(主な課税資産の譲渡等)継続１０":
                        case "(主な棚卸資産・原材料等の取得)継続１":
                        case "(主な棚卸資産・原材料等の取得)継続２":
                        case "(主な棚卸資産・原材料等の取得)継続３":
                        case "(主な棚卸資産・原材料等の取得)継続４":
                        case "(主な棚卸資産・原材料等の取得)継続５":
                            // 初期化
                            taxInfo.Text = string.Empty;
                            break;
                        default:
                            break;
                    }
                    #endregion
                    break;
                // A DataType other than Integer, Money or String leaves the entry unchanged and
                // does not throw, so it is inserted with its current values.
                default:                          // 不定
                    // ここに来ていたらドメイン項目の定義がおかしい
                    break;
            }
        }
        #endregion
    }
}
