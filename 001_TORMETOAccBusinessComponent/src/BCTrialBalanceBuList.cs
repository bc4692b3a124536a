/*
 * Builds a trial-balance-style list in which each column is one page entry (a Bu or BuGroup, or a
 * Rem string) and each row follows the trial balance axis. It also looks up output candidates for
 * the Rem and common Hojo variants. Each calculate method refreshes local master caches, runs
 * constraints on its method context, loads layout, edit, Kmk and Kmk attribute group data, and
 * asks GetAxis for the row axis. CreateTrialBalanceBuListBase makes one row object per axis entry;
 * for every column, GetZanCalc fetches balances and SetKmkRow, SetCalcRow, CalcRatio and
 * SetTotalMoney add that column's items and totals to those shared rows. After the last column the
 * total column's ratios are computed, IsDelete prunes axis rows, and SetResult splits the
 * surviving rows into BS, PL, CR and SG lists. Because the row objects are mutated in place, these
 * steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門別一覧表ビジネスロジック
    /// </summary>
    [ExceptionContext("部門別一覧表", "BCTBB", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(TORMETO.BaseFramework.SessionMode.None)]
    public class BCTrialBalanceBuList : ContextBoundObject, IBCTrialBalanceBuList
    {
        /// <summary>
        /// Name and Code hold the same values as the ExceptionContext attribute arguments on this
        /// class.
        /// </summary>
        internal const String Name = "部門別一覧表";
        //業務プログラムコードを定義します
        internal const String Code = "BCTBB";
        /// <summary>
        /// Appended to each method code in the MethodException attributes. The calculate methods
        /// therefore report error code BCTBB080900 and the candidate searches report BCTBB450900.
        /// </summary>
        internal const String ExpErrCode = "900";
        //メソッドコードを定義します
        internal const String MethodCode_CalculateOutput = "BCTBB080";
        internal const String MethodCode_FindOutputCandidate = "BCTBB450";

        #region コンストレイントクラス
        /// <summary>
        /// コンストレイント
        /// 試算表パターンの更新日時を確認します。
        /// </summary>
        private sealed class ConstraintUpdateTrialBalancePattern : IBusinessConstraint
        {
            /// <summary>エラーメッセージ</summary>
            private const String ErrorMessage = "[試算表パターン] が更新されているため、集計できません。";
            
            /// <summary>試算表の更新日時</summary>
            private DateTime m_UpdateTime;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            internal ConstraintUpdateTrialBalancePattern(DateTime trialBalanceHeaderUpdateTime)
            {
                // Keeps the header update time the caller read when it prepared the request, so
                // Check can compare it with the time stored now.
                m_UpdateTime = trialBalanceHeaderUpdateTime;
            }

            #region IBusinessConstraint メンバ

            /// <summary>
            /// コンストレイント内容のチェック
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Check reads the header through the report method context, so the context passed
                // in is expected to be a BCReportMethodContext.
                BCReportMethodContext reportMethodContext = methodContext as BCReportMethodContext;
                var condition = reportMethodContext.Condition as BEAccCondition;

                // Loads the current trial balance header onto the method context before the
                // comparison, so the stored update time is the one compared.
                reportMethodContext.RetrieveTrialBalanceHeader();
                // The difference is positive when the caller's time is later and negative when the
                // stored time is later; only its magnitude is tested. Example: a 30 ms gap in
                // either direction passes, while a 60 ms gap fails with error 508.
                TimeSpan ts = this.m_UpdateTime - reportMethodContext.TrialBalanceHeader.UpdateTime;
                
                //指定したタイムスパンの誤差はミリ秒・マイクロ秒・ナノ秒なので、50ミリ秒以上の差があったらエラーとする
                if (50 < Math.Abs(ts.TotalMilliseconds))
                {
                    // Records the error on the method context rather than throwing; callers see it
                    // through the result that CheckConstraints returns.
                    methodContext.SetConstraintError("508", ErrorMessage);
                }
            }
            #endregion
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 算出処理
        /// </summary>
        /// <param name="beCondition">抽出条件を持つ部門別一覧表データオブジェクト</param>
        /// <param name="sheetTypeFlags">要求する様式のタイプフラグ</param>
        /// <param name="TrialBalanceHeaderUpdateTime">試算表ヘッダの更新日時</param>
        /// <param name="beValuationOut">消費税の表示金額指標</param>
        /// <param name="buPageEntryList">部門ページのリスト</param>
        /// <returns>部門別一覧表の検索結果</returns>
        [MethodException(BCStandard.MethodCategory.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        public BITrialBalanceBuListResult CalculateOutput(BEAccCondition beCondition, TORMETO.Acc.BusinessEntity.OutputSheetTypeFlags sheetTypeFlags,DateTime TrialBalanceHeaderUpdateTime, BEValuationOut beValuationOut, List<BuPageEntry> buPageEntryList)
        {
            // The cache-sync failure path returns this instance. After CheckConstraints the
            // variable is replaced by the result object that call returns.
            var result = new BITrialBalanceBuListResult();

            try
            {
                // Rejects flag combinations that are not valid for OutputSheetTypeFlags. The
                // entity-level exception is rethrown as an argument exception, so an invalid
                // combination ends the call instead of producing an error result.
                EntityValidator.CheckFlags(sheetTypeFlags, typeof(OutputSheetTypeFlags), "", sheetTypeFlags);
            }
            catch (TormetoBEException ex)
            {
                throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
            }

            //ローカルマスタキャッシュを最新化
            var sync = new BCReportLocalMastersSyncCacher();
            // The Kmk, Kmk attribute group, Bu and BuGroup caches are refreshed together because
            // the later lookups in this method read all four with ByCache set.
            sync.SyncCachers.Add(new KmkSyncCacher());
            sync.SyncCachers.Add(new KmkAttributeGroupCacher());
            sync.SyncCachers.Add(new BuSyncCacher());
            sync.SyncCachers.Add(new BuGroupSyncCacher());
            // On a failed refresh no constraint runs; the nested result is attached and its error
            // code is shortened before it is set on this result.
            if (!sync.SyncCacheLocalMasters())
            {
                // Drops the first eight characters of the nested code, which is the length of a
                // method code such as BCTBB080. For a code shaped like this class's own,
                // BCTBB080900, the part kept is 900. The same shortening is applied to every
                // nested failure below.
                result.SetErrorInfo(sync.Result.ErrorCode.Substring(8), sync.Result.ErrorMessage);
                result.InnerResult = sync.Result;
                return result;
            }

            BCTrialBalanceBuListMethodContext methodContext
                = new BCTrialBalanceBuListMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintBuPageEntryListNotNull(buPageEntryList));
            methodContext.Constraints.Add(new ExceptionConstraintBEValuationOutNotNull(beValuationOut));
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(
                    delegate
                    {
                        // Wrapped in a delegate so the condition's validation runs only when the
                        // constraint is checked, not when it is added.
                        return beCondition.Validate_TrialBalanceBuList(false);
                    })
            );

            // The null test here only avoids a NullReferenceException while constraints are built.
            // A null list is reported by the NotNull constraint added above, and the method
            // returns before the list is read.
            if (buPageEntryList != null)
            {
                buPageEntryList.ForEach(delegate (BuPageEntry buPageEntry) {
                    methodContext.Constraints.Add(new ExceptionConstraintConditionBuPageEntry(buPageEntry));
                });
            }

            methodContext.Constraints.Add(new ExceptionConstraintConditionValuationOut(beValuationOut));
            methodContext.Constraints.Add(new ConstraintBuPatternConsistency());
            methodContext.Constraints.Add(new ConstraintBuPatternConsistencyPL(sheetTypeFlags));
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));
            // This constraint loads the trial balance header onto the method context.
            // methodContext.TrialBalanceHeader is read below only after all constraints have
            // passed.
            methodContext.Constraints.Add(new ConstraintUpdateTrialBalancePattern(TrialBalanceHeaderUpdateTime));

            // The result returned by CheckConstraints replaces the local one. Every later early
            // return and the final return hand back that object.
            result = (BITrialBalanceBuListResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //試算表レイアウトと試算表編集パラメータの取得
            BETrialBalanceLayoutAndEditCondition beLayoutAndEditCondition =
                new BETrialBalanceLayoutAndEditCondition();
            // Layout and edit data are fetched by the id of the header that the constraints loaded
            // onto the context.
            beLayoutAndEditCondition.TrialBalanceHeaderId = methodContext.TrialBalanceHeader.Id;
            var layoutResult =
                BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(beLayoutAndEditCondition);
            if (layoutResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(layoutResult.ErrorCode.Substring(8), layoutResult.ErrorMessage);
                result.InnerResult = layoutResult;
                return result;
            }
            // The edit parameters feed axis construction and are also used further down to decide
            // which layout ids count as Shirink rows.
            var editResult =
                BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(beLayoutAndEditCondition);
            if (editResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(editResult.ErrorCode.Substring(8), editResult.ErrorMessage);
                result.InnerResult = editResult;
                return result;
            }

            //科目リストの取得
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition
                {
                    Pattern = methodContext.TrialBalanceHeader.Pattern,
                    UseMode = true,
                    ByCache = true
                });
            // Any failure of the Kmk lookup ends the call with the nested result attached. The Kmk
            // list is needed to join Kmk data onto each column's balances and, when zero amounts
            // are shown, to add zero-balance entries in SetCalcRow.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            //科目属性マスタリストの取得
            var kmkAttGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(
                new BEKmkAttributeGroupCondition
                {
                    Pattern = methodContext.TrialBalanceHeader.Pattern,
                    ByCache = true
                });
            if (kmkAttGroupResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkAttGroupResult.ErrorCode.Substring(8), kmkAttGroupResult.ErrorMessage);
                result.InnerResult = kmkAttGroupResult;
                return result;
            }

            //軸リストの取得
            var axisResult = GetAxis
                (true,
                methodContext.TrialBalanceHeader,
                layoutResult.Target, editResult.Target, 
                beValuationOut, 
                kmkResult.Target, kmkAttGroupResult.Target, methodContext.Comp
                );

            // The database collation is fetched once and passed to every InsertPositionKmkCode
            // comparison below, so all Calc-row matches use the same rule.
            DatabaseCollationType collationType =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation("").BusinessValue;

            //基底となる部門別一覧表レコードを作る
            var trialBalanceBuListBase = this.CreateTrialBalanceBuListBase(axisResult.Target);

            // Entries with a positive EntryBuId are Bu columns, and entries with a positive
            // EntryBuGroupId are BuGroup columns; ids of zero or below are ignored here. Example:
            // entries (Bu 5, Group 0) and (Bu 0, Group 9) give buIdList [5] and buGroupIdList [9].
            List<Int32> buIdList =
                buPageEntryList.FindAll(delegate(BuPageEntry buPageEntry) {
                    return 0 < buPageEntry.EntryBuId;
                })
                .Select(delegate(BuPageEntry buPageEntry) {
                    return buPageEntry.EntryBuId;
                })
                .ToList<Int32>();
            List<Int32> buGroupIdList =
                buPageEntryList.FindAll(delegate (BuPageEntry buPageEntry) {
                    return 0 < buPageEntry.EntryBuGroupId;
                })
                .Select(delegate (BuPageEntry buPageEntry) {
                    return buPageEntry.EntryBuGroupId;
                })
                .ToList<Int32>();
            // These stay null when no id was requested or the lookup did not complete. In that
            // case the loop below skips every entry of that kind.
            List<BEBu> buList = null;
            List<BEBuGroup> buGroupList = null;
            if (0 < buIdList.Count)
            {
                BEBuCondition beCommonBuCondition = new BEBuCondition();
                beCommonBuCondition.IdCollection = buIdList;
                beCommonBuCondition.IdOperator = WhereQueryOperator.In;
                beCommonBuCondition.ByCache = true;
                var buResult = BCFactory.Instance.CreateBCBu().Find(beCommonBuCondition);
                // Only a Completed status fills the list; any other status leaves it null and does
                // not end the call.
                if (buResult.Status == BusinessStatus.Completed)
                {
                    //ロックされた部門は抽出・集計の対象にしない
                    buList = buResult.Target.FindAll(
                        target => !(target.BuLockType == MasterLockType.Locked)
                    );
                }
            }
            if (0 < buGroupIdList.Count)
            {
                BEBuGroupCondition beCommonBuGroupCondition = new BEBuGroupCondition();
                beCommonBuGroupCondition.IdCollection = buGroupIdList;
                beCommonBuGroupCondition.IdOperator = WhereQueryOperator.In;
                beCommonBuGroupCondition.ByCache = true;
                var buGroupResult = BCFactory.Instance.CreateBCBuGroup().Find(beCommonBuGroupCondition);
                if (buGroupResult.Status == BusinessStatus.Completed)
                {
                    //ロックされた部門は抽出・集計の対象にしない
                    buGroupList = buGroupResult.Target.FindAll(
                        target => !(target.BuLockType == MasterLockType.Locked)
                    );
                }
            }

            // Declared outside the loop and assigned only in the BuGroup branch. It is passed to
            // GetZanCalc as the group information of the entry.
            BEBuGroup buPageEntryCore = null;
            // Each entry is one output column identified by its ColumnNumber. An entry skipped
            // here adds no item to any row, so that column is absent from every row's ItemList.
            foreach (BuPageEntry buPageEntry in buPageEntryList)
            {
                // The branch depends on EntryBuId alone: any entry whose EntryBuId is zero or
                // below is treated as a BuGroup entry. If its EntryBuGroupId is also not positive,
                // no group is found and the entry is skipped.
                if (0 < buPageEntry.EntryBuId)
                {
                    //部門軸に指定する部門がロックされている場合は抽出・集計の対象にしない
                    if (buList == null || buList.Count <= 0)
                    {
                        continue;
                    }
                    BEBu buTarget = buList.Find(target => target.Id == buPageEntry.EntryBuId);
                    if (buTarget == null)
                    {
                        continue;
                    }
                    if (buTarget.BuLockType == MasterLockType.Locked)
                    {
                        continue;
                    }
                }
                else
                {
                    //部門グループ軸に指定する部門グループがロックされている場合は抽出・集計の対象にしない
                    if (buGroupList == null || buGroupList.Count <= 0)
                    {
                        continue;
                    }
                    // A BuGroup is skipped when it is missing from the fetched list, is locked, or
                    // has an empty ExpandIdList. Groups that expand to no Bu therefore produce no
                    // column.
                    buPageEntryCore = buGroupList.Find(target => target.Id == buPageEntry.EntryBuGroupId);
                    if (
                        buPageEntryCore == null ||
                        buPageEntryCore.BuLockType == MasterLockType.Locked ||
                        buPageEntryCore.ExpandIdList.Count <= 0
                    )
                    {
                        continue;
                    }
                }

                //残高計算
                var zanResult = GetZanCalc(beCondition, methodContext.Comp, buPageEntry, buPageEntryCore);
                // Join with the Kmk list runs before the rows are filled, because the following
                // steps read zan.Kmk on every balance entry. The per-column steps then run in a
                // fixed order: Kmk rows, Calc rows (which use the Kmk list for zero-balance
                // entries), ratios for this column, and this column's contribution to each Total.
                zanResult.Target.Join(kmkResult.Target);

                //科目行データ設定
                this.SetKmkRow(true,axisResult.Target, trialBalanceBuListBase, zanResult.Target,beCondition.CalcType, buPageEntry.ColumnNumber);

                //計算行データ設定
                this.SetCalcRow(axisResult.Target, trialBalanceBuListBase, zanResult.Target, beCondition.CalcType, buPageEntry.ColumnNumber, beCondition.OtherCondition.Is0Yen, collationType,kmkResult.Target);

                //構成比を計算
                TrialBalanceTool.CalcRatio<BETrialBalanceAxis>(axisResult.Target, beCondition.TrialBalanceHeaderId, true, buPageEntry.ColumnNumber, trialBalanceBuListBase, collationType);

                //合計データ設定
                this.SetTotalMoney(axisResult.Target, trialBalanceBuListBase, buPageEntry.ColumnNumber, collationType);
            }

            //合計行の構成比を計算
            TrialBalanceTool.CalcRatio<BETrialBalanceAxis>(axisResult.Target, beCondition.TrialBalanceHeaderId, true, 0, trialBalanceBuListBase, collationType);

            // Used as a set of layout ids whose edit entry has DisplayItemType Shirink; the
            // Boolean value is not read here or in IsDelete. The ContainsKey test is needed
            // because Dictionary.Add throws on a repeated key.
            Dictionary<Int32, Boolean> shirinkDictionary = new Dictionary<Int32, Boolean>();
            editResult.Target.ForEach(delegate (BETrialBalanceEdit edit) {
                if (DisplayItemType.Shirink == edit.DisplayItemType && !shirinkDictionary.ContainsKey(edit.TrialBalanceLayoutId))
                {
                    shirinkDictionary.Add(edit.TrialBalanceLayoutId, false);
                }
            });
            // The predicate closes over the filled row objects, so pruning sees the amounts of
            // every column after the total-column ratios are computed.
            Predicate<BETrialBalanceAxis> delegateIsDelete =
                delegate (BETrialBalanceAxis axis) {
                    return this.IsDelete(true, axis, axisResult.Target, trialBalanceBuListBase, beCondition.OtherCondition.Is0Yen, shirinkDictionary);
                };

            //削除する行を除外
            axisResult.Target.RemoveAxis(delegateIsDelete);

            //結果のセット
            this.SetResult(true, result, axisResult.Target, trialBalanceBuListBase, sheetTypeFlags, methodContext.Comp,collationType, beCondition.DisplayLockedItemName);

            return result;
        }

        /// <summary>
        /// 算出処理 (残高項目付箋一覧表指定時のメソッド)
        /// </summary>
        /// <param name="beCondition">抽出条件を持つ部門別一覧表データオブジェクト</param>
        /// <param name="sheetTypeFlags">要求する様式のタイプフラグ</param>
        /// <param name="TrialBalanceHeaderUpdateTime">試算表ヘッダの更新日時</param>
        /// <param name="remPageEntryList">付箋ページのリスト</param>
        /// <returns>部門別一覧表の検索結果</returns>
        [MethodException(BCStandard.MethodCategory.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        public BITrialBalanceBuListResult CalculateOutput_RemList(BEAccCondition beCondition, 
                                                                TORMETO.Acc.BusinessEntity.OutputSheetTypeFlags sheetTypeFlags, 
                                                                DateTime TrialBalanceHeaderUpdateTime, 
                                                                List<RemPageEntry> remPageEntryList)
        {
            var result = new BITrialBalanceBuListResult();

            try
            {
                EntityValidator.CheckFlags(sheetTypeFlags, typeof(OutputSheetTypeFlags), "", sheetTypeFlags);
            }
            catch (TormetoBEException ex)
            {
                throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
            }

            //ローカルマスタキャッシュを最新化
            BCTrialBalanceBuListMethodContext methodContext
                = new BCTrialBalanceBuListMethodContext(result);
            // The context is set up before the cache sync here, unlike in CalculateOutput, because
            // a sync failure in this variant is reported through SetAccConstraintError on the
            // context.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            //マスタ取得チェック
            var sync = new BCReportLocalMastersSyncCacher();
            sync.SyncCachers.Add(new KmkSyncCacher());
            sync.SyncCachers.Add(new KmkAttributeGroupCacher());
            sync.SyncCachers.Add(new BuSyncCacher());
            sync.SyncCachers.Add(new BuGroupSyncCacher());
            if (!sync.SyncCacheLocalMasters())
            {
                // The context was constructed with result, and that same result object is returned
                // after the nested failure is recorded.
                methodContext.SetAccConstraintError(sync.Result);
                return result;
            }

            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintRemPageEntryListNotNull(remPageEntryList));
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(
                    delegate
                    {
                        // The same deferred validation as in CalculateOutput, with an extra true
                        // argument passed to the condition.
                        return beCondition.Validate_TrialBalanceBuList(false, true);
                    })
            );

            // As in CalculateOutput, a null list is reported by its NotNull constraint; this test
            // only guards the loop that builds per-entry constraints.
            if (remPageEntryList != null)
            {
                remPageEntryList.ForEach(delegate (RemPageEntry remPageEntry)
                {
                    methodContext.Constraints.Add(new ExceptionConstraintConditionRemPageEntry(remPageEntry));
                });
            }

            //残高指定した部門・部門グループが存在し、参照可能か
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            // The Bu or BuGroup in the condition is checked for existence, lock state and
            // consistency, because in this variant every column reuses the condition's
            // BuCondition.
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));

            //残高指定した部門グループに含まれる部門の中に、1つも集計するものが登録されていない部門グループ
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));
            methodContext.Constraints.Add(new ConstraintUpdateTrialBalancePattern(TrialBalanceHeaderUpdateTime));

            result = (BITrialBalanceBuListResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // RetrieveComp runs only after the constraints have passed. methodContext.Comp is read
            // by GetAxis, GetZanCalc and SetResult below, and a false return ends the call with
            // the result as it stands.
            if (!methodContext.RetrieveComp())
            {
                return result;
            }

            //試算表レイアウトと試算表編集パラメータの取得
            BETrialBalanceLayoutAndEditCondition beLayoutAndEditCondition =
                new BETrialBalanceLayoutAndEditCondition();
            beLayoutAndEditCondition.TrialBalanceHeaderId = methodContext.TrialBalanceHeader.Id;
            var layoutResult =
                BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(beLayoutAndEditCondition);
            if (layoutResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(layoutResult);
                return result;
            }
            var editResult =
                BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(beLayoutAndEditCondition);
            if (editResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(editResult);
                return result;
            }

            //科目リストの取得
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition
                {
                    Pattern = methodContext.TrialBalanceHeader.Pattern,
                    UseMode = true,
                    ByCache = true
                });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(kmkResult);
                return result;
            }

            //科目属性マスタリストの取得
            var kmkAttGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(
                new BEKmkAttributeGroupCondition
                {
                    Pattern = methodContext.TrialBalanceHeader.Pattern,
                    ByCache = true
                });
            if (kmkAttGroupResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(kmkAttGroupResult);
                return result;
            }

            //軸リストの取得

            //評価取消仕訳情報取得
            var valuationOutResult = BCFactory.Instance.CreateBCValuationOut().Find(
                new BEValuationOutCondition
                {
                    BookType = BookType.NotTarget,
                });
            if (valuationOutResult.Status == BusinessStatus.Error)
            {
                methodContext.SetAccConstraintError(valuationOutResult);
                return result;
            }

            // Unlike CalculateOutput, which takes valuation data from the caller, this variant
            // looks it up with BookType.NotTarget and uses the first entry found. Passing false
            // makes GetAxis force the Haciho-only option, and makes the later steps fill and keep
            // Kmk rows for PLorBSTosoku Kmk.
            var axisResult = this.GetAxis(
                 false,
                 methodContext.TrialBalanceHeader,
                 layoutResult.Target, editResult.Target,
                 valuationOutResult.Target[0],
                 kmkResult.Target, kmkAttGroupResult.Target, methodContext.Comp
                 );

            DatabaseCollationType collationType =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation("").BusinessValue;

            //基底となる部門別一覧表レコードを作る
            var trialBalanceBuListBase = this.CreateTrialBalanceBuListBase(axisResult.Target);

            // Each Rem entry is one column. Unlike the Bu loop, no entry is skipped here, and
            // every page uses the same Bu condition with only the Rem string changing.
            var remPages = remPageEntryList;
            foreach (RemPageEntry remPageEntry in remPages)
            {
                //残高計算
                var zanResult = this.GetZanCalc(beCondition, methodContext.Comp, remPageEntry);
                // As in the Bu loop, the Kmk data must be joined before the rows are filled,
                // because the fill steps read zan.Kmk.
                zanResult.Target.Join(kmkResult.Target);

                //科目行データ設定
                this.SetKmkRow(false, axisResult.Target, trialBalanceBuListBase, zanResult.Target, beCondition.CalcType, remPageEntry.ColumnNumber);

                //計算行データ設定
                this.SetCalcRow(axisResult.Target, trialBalanceBuListBase, zanResult.Target, beCondition.CalcType, remPageEntry.ColumnNumber, beCondition.OtherCondition.Is0Yen, collationType, kmkResult.Target);

                //構成比を計算
                TrialBalanceTool.CalcRatio<BETrialBalanceAxis>(axisResult.Target, beCondition.TrialBalanceHeaderId, true, remPageEntry.ColumnNumber, trialBalanceBuListBase, collationType);

                //合計データ設定
                this.SetTotalMoney(axisResult.Target, trialBalanceBuListBase, remPageEntry.ColumnNumber, collationType);
            }

            //合計行の構成比を計算
            TrialBalanceTool.CalcRatio<BETrialBalanceAxis>(
                axisResult.Target, beCondition.TrialBalanceHeaderId, true, 0, 
                trialBalanceBuListBase, collationType);

            // The same set of Shirink layout ids as in CalculateOutput; axes whose parent is one
            // of these layouts are removed.
            Dictionary<Int32, Boolean> shirinkDictionary = new Dictionary<Int32, Boolean>();
            editResult.Target.ForEach(delegate (BETrialBalanceEdit edit) {
                if (DisplayItemType.Shirink == edit.DisplayItemType && !shirinkDictionary.ContainsKey(edit.TrialBalanceLayoutId))
                {
                    shirinkDictionary.Add(edit.TrialBalanceLayoutId, false);
                }
            });
            Predicate<BETrialBalanceAxis> delegateIsDelete =
                delegate (BETrialBalanceAxis axis) {
                    return this.IsDelete(false, axis, axisResult.Target, trialBalanceBuListBase, beCondition.OtherCondition.Is0Yen, shirinkDictionary);
                };

            //削除する行を除外
            axisResult.Target.RemoveAxis(delegateIsDelete);

            // Passing false keeps the SG list and drops BS, and strips PLorBSTosoku only from Calc
            // rows.
            this.SetResult(false, result, axisResult.Target, trialBalanceBuListBase, sheetTypeFlags, methodContext.Comp, collationType, beCondition.DisplayLockedItemName);
            return result;
        }

        /// <summary>
        /// 算出処理 (共通補助帳指定時のメソッド)
        /// </summary>
        /// <param name="beCondition">抽出条件を持つ部門別一覧表データオブジェクト</param>
        /// <param name="commonHojoPageEntryList">共通補助帳ページのリスト</param>
        /// <returns>部門別一覧表の検索結果</returns>
        [MethodException(BCStandard.MethodCategory.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        public BITrialBalanceBuListResult CalculateOutput_CommonHojoList(BEAccCondition beCondition,
                                                                         List<CommonHojoPageEntry> commonHojoPageEntryList)
        {
            BITrialBalanceBuListResult result = new BITrialBalanceBuListResult();
            // This variant hands the cache sync, constraint checks, master loading and list
            // building to a dedicated method context. Each step returns false on failure, and the
            // method then returns the result as the context left it.
            BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext context =
                new BCTrialBalanceBuListCalculateOutputCommonHojoListMethodContext(result, commonHojoPageEntryList);

            //入力データ
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            //ローカルマスタの最新化
            if (!context.SyncCacheMasters()) return result;
            //コンストレイントチェック
            if (!context.ValidateConstraints()) return result;

            //必要なローカルマスタの取得
            //照合順序の取得
            if (!context.LoadMasters() || !context.RetrieveDatabaseCollation()) return result;

            //用意されたローカルマスタを使用して、集計処理を実施
            result.CommonHojoList =
                context.CreateCommonHojoList(context.Comp, context.KmkList, context.HojoList, context.CollationType);

            // Only CommonHojoList is set here; the BS, PL, CR and SG lists that the other variants
            // fill are not touched.
            return result;
        }
        
        /// <summary>
        /// 出力対象候補検索
        /// </summary>
        /// <param name="beCondition">試算表条件クラス</param>
        /// <param name="buOutputCondition">部門一覧出力条件クラス</param>
        /// <returns>部門一覧表データオブジェクトのリスト</returns>
        [MethodException(BCStandard.MethodCategory.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_RemList(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            // Both candidate searches share FindOutputCandidate and differ only in which context
            // class the enum value selects.
            return this.FindOutputCandidate(beCondition, buOutputCondition, OutputCandidateType.RemList);
        }

        /// <summary>
        /// 出力対象候補検索
        /// </summary>
        /// <param name="beCondition">試算表条件クラス</param>
        /// <param name="buOutputCondition">部門一覧出力条件クラス</param>
        /// <returns>部門一覧表データオブジェクトのリスト</returns>
        [MethodException(BCStandard.MethodCategory.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_CommonHojoList(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            return this.FindOutputCandidate(beCondition, buOutputCondition, OutputCandidateType.CommonHojoList);
        }

        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 算出処理（抽出・集計済みデータあり）のために、
        /// 試算表の集計軸パラメータを取得するメソッド
        /// </summary>
        /// <param name="isBuList">部門別一覧表指定かどうか</param>
        /// <param name="beHeader">試算表ヘッダ</param>
        /// <param name="beLayoutList">試算表レイアウトリスト</param>
        /// <param name="beEditList">試算表編集パラメータリスト</param>
        /// <param name="beValuationOut">評価取消仕訳情報クラス</param>
        /// <param name="beKmkList">科目リスト</param>
        /// <param name="beKmkAttGroupList">科目属性マスタリスト</param>
        /// <param name="beComp">会社クラス</param>
        /// <returns>結果データオブジェクト</returns>
        private BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis
            (bool isBuList,
             BETrialBalanceHeader beHeader,
             List<BETrialBalanceLayout> beLayoutList, List<BETrialBalanceEdit> beEditList,
             BEValuationOut beValuationOut,
             List<BEKmk> beKmkList, List<BEKmkAttributeGroup> beKmkAttGroupList, BEComp beComp
            )
        {
            // All master data is handed over in one condition object, and GetAxis_Internal builds
            // the axis list from it.
            var condition = new BETrialBalanceAxisCondition
            {
                Header = beHeader,
                LayoutList = beLayoutList,
                EditList = beEditList,
                ValuationOut = beValuationOut,
                KmkList = beKmkList,
                KmkAttributeGroupList = beKmkAttGroupList,
                Comp = beComp
            };
            // 表示設定を参照
            condition.Option |= AxisOptionFlags.RetrieveDisplaySetting;
            // Worked cases: a Bu list in BuManageMode All gets only RetrieveDisplaySetting; a Bu
            // list in any other mode, and every call with isBuList false, also gets
            // ForceHacihoOnly.
            if (isBuList)
            {
                // 部門別
                if (beComp.BuManageMode != BuManageMode.All)
                {
                    // 環境設定の「部門運用方法」が「全て」以外
                    condition.Option |= AxisOptionFlags.ForceHacihoOnly;
                }
            }
            else
            {
                // 残高項目別・共通補助帳別
                condition.Option |= AxisOptionFlags.ForceHacihoOnly;
            }

            return BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(condition);
        }

        /// <summary>
        /// 残高データ取得
        /// </summary>
        /// <param name="beCondition">算出条件</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="buPageEntry">部門ページエントリ</param>
        /// <param name="buGroup">部門グループ情報</param>
        /// <returns>残高データオブジェクトのリスト</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetZanCalc(
            BEAccCondition beCondition, BEComp beComp,
            BuPageEntry buPageEntry, BEBuGroup buGroup)
        {
            //抽出条件の作成
            var zanCond = this.CreateZanCalcConditionCore(beCondition);
            //部門運用方法に応じて科目属性種別の指定を行う
            zanCond.KmkAttributeType =
                ((beComp.BuManageMode == BuManageMode.PL) ? 
                    KmkAttributeType.BUAndBuGroup : KmkAttributeType.None);
            //部門/部門グループ
            Boolean isGroup = (buPageEntry.EntryBuId == 0);
            // isGroup is true exactly when EntryBuId is zero, and BuId then carries the group id.
            // Example: EntryBuId 0 with EntryBuGroupId 9 gives BuId 9 with IsGroup true, while
            // EntryBuId 5 gives BuId 5 with IsGroup false. KmkAttributeType is set to BUAndBuGroup
            // only in BuManageMode PL.
            zanCond.BuCondition.BuId = (isGroup) ? buPageEntry.EntryBuGroupId : buPageEntry.EntryBuId;
            zanCond.BuCondition.IsGroup = isGroup;

            //部門/部門グループ情報
            zanCond.BuCondition.BuGroup = buGroup;

            //残高計算
            return BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCond, beComp);
        }

        /// <summary>
        /// 残高データ取得
        /// </summary>
        /// <param name="beCondition">算出条件</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="remPageEntry">付箋ページエントリ</param>
        /// <returns>残高データオブジェクトのリスト</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetZanCalc(
            BEAccCondition beCondition, BEComp beComp,
            RemPageEntry remPageEntry)
        {
            //抽出条件の作成
            var zanCond = this.CreateZanCalcConditionCore(beCondition);
            //部門運用方法に応じて科目属性種別の指定を行う
            zanCond.KmkAttributeType =
                ((beComp.BuManageMode == BuManageMode.PL && beCondition.BuCondition.BuId != 0) ? KmkAttributeType.BUAndBuGroup : KmkAttributeType.None);
            //部門/部門グループ
            zanCond.BuCondition.BuId = beCondition.BuCondition.BuId;
            // Bu, group flag and group come from the shared condition for every Rem column, so all
            // columns are limited to the same Bu or BuGroup. KmkAttributeType is narrowed only in
            // PL mode and only when a BuId is given.
            zanCond.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;

            //部門/部門グループ情報
            zanCond.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;

            //付箋
            zanCond.RemType = RemType.Rem1;
            // Only the first Rem slot is used: RemType Rem1 with an empty RemString2, so each
            // column selects balances by its own EntryRemString.
            zanCond.RemString1 = remPageEntry.EntryRemString;
            zanCond.RemString2 = string.Empty;

            //残高計算
            return BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCond, beComp);
        }

        /// <summary>
        /// 抽出条件を作成します
        /// </summary>
        /// <param name="beCondition">算出条件</param>
        /// <returns>残高算出条件</returns>
        private BEZanCalcCondition CreateZanCalcConditionCore(BEAccCondition beCondition)
        {
            // Every column starts from the same base: Saimoku data by date from CalcDateFrom to
            // CalcDateTo, covering both fixed and not fixed calc types. The journal class range,
            // manage class types and tax setting are copied from the caller's condition.
            return new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.Saimoku,
                CalcWay = CalcWayForZanCalc.ByDate,
                CalcTypes = CalcTypeForZanCalcFlags.Fixed | CalcTypeForZanCalcFlags.NotFixed,
                IsOccurInOrder = false,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax
            };
        }

        /// <summary>
        /// 基底となる部門別一覧表データオブジェクトを生成します
        /// </summary>
        /// <param name="axisList">軸情報</param>
        /// <returns>部門別一覧表データオブジェクト</returns>
        private List<BETrialBalanceBuList> CreateTrialBalanceBuListBase(List<BETrialBalanceAxis> axisList)
        {
            // One row object per axis entry, in axis order. These objects are the shared state
            // that every later step finds and mutates.
            List<BETrialBalanceBuList> beTBBuListList = new List<BETrialBalanceBuList>();
            axisList.ForEach(delegate (BETrialBalanceAxis axis) {
                BETrialBalanceBuList beTBBuList = new BETrialBalanceBuList();
                beTBBuList.LayoutId = axis.LayoutId;
                // Totalの時は科目として扱う
                beTBBuList.DisplayItemType = 
                    (axis.DisplayItemType == DisplayItemType.Total) ? 
                        DisplayItemType.Kmk :
                        axis.DisplayItemType;
                beTBBuList.InsertPositionKmkCode = axis.InsertPositionKmkCode;
                beTBBuList.OrderNumber = axis.OrderNumber;
                beTBBuList.Lock = false;
                // KmkId is taken from the axis type before the Total-to-Kmk mapping, so a Total
                // axis gives a row typed Kmk with KmkId 0. ItemName is kept only for Calc rows.
                beTBBuList.KmkId = (axis.DisplayItemType == DisplayItemType.Kmk) ? axis.Kmk.Id : 0;
                beTBBuList.ItemName = (axis.DisplayItemType == DisplayItemType.Calc) ? axis.ItemName : String.Empty;
                beTBBuList.ParentId = axis.ParentId;

                // Only Kmk and Calc axes get an item list and an empty Total. Total axes, Shirink
                // axes and all other types end with a null ItemList and a null Total.
                if (axis.DisplayItemType == DisplayItemType.Kmk || axis.DisplayItemType == DisplayItemType.Calc)
                {
                    beTBBuList.ItemList = new List<BETrialBalanceBuItem>();
                    beTBBuList.Total = new BETrialBalanceBuItem();
                }
                else
                {
                    //縮小名の場合はnull
                    beTBBuList.ItemList = null;
                    beTBBuList.Total = null;
                }

                beTBBuListList.Add(beTBBuList);
            });
            return beTBBuListList;
        }

        /// <summary>
        /// 科目行データ設定
        /// </summary>
        /// <param name="isBuList">部門別一覧表指定かどうか</param>
        /// <param name="axisList">軸リスト</param>
        /// <param name="trialBalanceBuListBase">部門別一覧データリスト</param>
        /// <param name="zanList">残高データリスト</param>
        /// <param name="calcType">算出タイプ</param>
        /// <param name="columnNumber">列順</param>
        private void SetKmkRow(Boolean isBuList,
                               List<BETrialBalanceAxis> axisList, List<BETrialBalanceBuList> trialBalanceBuListBase,
                               List<BEZanCalc> zanList,
                               CalcType calcType, Int32 columnNumber)
        {
            // Adds one item for columnNumber to the row of every Kmk axis that is not excluded.
            // After n column calls each such row holds n items.
            axisList.ForEach(delegate (BETrialBalanceAxis axis) {
                if (axis.DisplayItemType != DisplayItemType.Kmk)
                {
                    return;
                }

                // 集計対象から外れる科目情報
                // 部門別一覧表が対象の場合のみ外す
                if ( isBuList && axis.Kmk.IsGroupType(KmkAttributeGroupType.PLorBSTosoku) ) {
                    return;
                }

                // Matched by LayoutId and KmkId. A row always exists for a Kmk axis, because
                // CreateTrialBalanceBuListBase made one from the same axis with the same two
                // values.
                var targetBuList = trialBalanceBuListBase.Find(
                    delegate (BETrialBalanceBuList target) {
                        return target.LayoutId == axis.LayoutId && target.KmkId == axis.Kmk.Id;
                    }
                );
                // Lock only ever changes from false to true and is never reset, so a lock set in
                // any column sticks for the whole row.
                if (!targetBuList.Lock && axis.Kmk.KmkLockType == MasterLockType.Locked)
                {
                    targetBuList.Lock = true;
                }

                //行情報生成
                var beTBBuItem = new BETrialBalanceBuItem
                {
                    ColumnNumber = columnNumber,
                    Money = decimal.Zero,
                    Ratio = decimal.Zero
                };

                //金額を算出
                var targetZan = zanList.Find(delegate (BEZanCalc zan) {
                    // A missing balance yields null, which CalcOccurMoney and CalcTotalMoney turn
                    // into zero, so the item is still added with Money 0.
                    return zan.Kmk.Id == axis.Kmk.Id;
                });

                // 親科目の金額を算出
                beTBBuItem.Money = CalcKmkMoney(axis, calcType, axis.Kmk, targetZan);

                // 集計の場合
                if (axis.CalcWay == CalcWay.ByChildKmk)
                {
                    // 子科目を集計する
                    axis.ChildKmkList.ForEach(delegate (BEKmk childKmk) {
                        // 子科目の残高を取得
                        targetZan = zanList.Find(delegate (BEZanCalc zan) {
                            return zan.Kmk.Id == childKmk.Id;
                        });
                        // 計算対象データがなかった場合は加算しない
                        if (targetZan == null)
                        {
                            // A child with no balance adds nothing. It also cannot lock the row,
                            // because the lock check comes after this return. Children are summed
                            // with the parent's Kmk passed as beKmk, so the occurrence sign
                            // follows the parent's attributes. Example: parent 100 with children
                            // 40 and 60 gives 200.
                            return;
                        }

                        //既存の金額に加算
                        beTBBuItem.Money += CalcKmkMoney(axis, calcType, axis.Kmk, targetZan);

                        // The row is locked if the parent Kmk or any child Kmk that has a balance
                        // is locked.
                        if (!targetBuList.Lock && childKmk.KmkLockType == MasterLockType.Locked)
                        {
                            targetBuList.Lock = true;
                        }
                    });
                }

                //部門別一覧表データオブジェクトに金額情報を追加
                targetBuList.ItemList.Add(beTBBuItem);
            });
        }

        /// <summary>
        /// 科目の金額を算出
        /// </summary>
        /// <param name="axis">軸情報</param>
        /// <param name="calcType">算出タイプ</param>
        /// <param name="beKmk">設定する科目情報</param>
        /// <param name="targetZan">残高情報</param>
        /// <returns>算出後の金額</returns>
        private decimal CalcKmkMoney(
            BETrialBalanceAxis axis,
            CalcType calcType,
            BEKmk beKmk,
            BEZanCalc targetZan)
        {
            // The axis may override the requested calc type. Any value other than Occur or Balance
            // throws.
            switch (axis.GetCalcType(calcType))
            {
                case CalcType.Occur:
                    // Occur uses only this period's debit minus credit, while Balance adds the
                    // carried-forward balance to that amount.
                    return this.CalcOccurMoney(beKmk, targetZan);
                case CalcType.Balance:
                    return this.CalcTotalMoney(beKmk, targetZan);
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
            }
        }

        /// <summary>
        /// 増減金額の算出
        /// </summary>
        /// <param name="beKmk">設定する科目情報</param>
        /// <param name="zanCalc">算出残高情報</param>
        /// <returns>算出後の金額</returns>
        private decimal CalcOccurMoney(BEKmk beKmk, BEZanCalc zanCalc)
        {
            if (zanCalc == null)
            {
                return decimal.Zero;
            }

            // Debit minus credit. Example: DrMoney 1000 and CrMoney 300 give 700, which is
            // returned as -700 when the Kmk requires negation.
            var val = (zanCalc.DrMoney - zanCalc.CrMoney);

            if (this.RequiresNegateOccurMoney(beKmk))
            {
                return decimal.Negate(val);
            }
            else
            {
                return val;
            }
        }

        /// <summary>
        /// 増減金額の反転要否の判定
        /// </summary>
        /// <param name="beKmk">設定する科目情報</param>
        /// <returns>判定</returns>
        private bool RequiresNegateOccurMoney(BEKmk beKmk)
        {
            // Suii always negates and Hi negates only for credit-side Kmk; any other kind keeps
            // debit minus credit unchanged.
            var kmkAttributeKind = MonthlyReportMergeAxisMoneyCalculator.GetCalcKmkAttributeKind(beKmk);
            switch (kmkAttributeKind)
            {
                case TrialBalanceAxisBaseCalcKmkAttributeKind.Suii:
                    return true;
                case TrialBalanceAxisBaseCalcKmkAttributeKind.Hi:
                    return (beKmk.DrCrMode == DrCrMode.Cr);

                default:
                    return false;
            }
        }

        /// <summary>
        /// 累計金額の算出
        /// </summary>
        /// <param name="beKmk">設定する科目情報</param>
        /// <param name="zanCalc">算出残高情報</param>
        /// <returns>算出後の金額</returns>
        private decimal CalcTotalMoney(BEKmk beKmk, BEZanCalc zanCalc)
        {
            if (zanCalc == null)
            {
                return decimal.Zero;
            }

            // The carried balance and the occurrence are signed independently, by
            // RequiresNegateKmkRow and RequiresNegateOccurMoney respectively. Example: a kept
            // ZenZan of 5000 and an occurrence of 700 give 5700.
            decimal zenZanMoney = this.CalcZenZanMoney(beKmk, zanCalc);
            decimal occurMoney = this.CalcOccurMoney(beKmk, zanCalc);

            return (zenZanMoney + occurMoney);
        }

        /// <summary>
        /// 前期残高金額の算出
        /// </summary>
        /// <param name="beKmk">設定する科目情報</param>
        /// <param name="zanCalc">算出残高情報</param>
        /// <returns>算出後の金額</returns>
        private decimal CalcZenZanMoney(BEKmk beKmk, BEZanCalc zanCalc)
        {
            if (zanCalc == null)
            {
                return decimal.Zero;
            }
            // The sign of the carried balance depends on the Kmk passed in and on the DrCrMode of
            // the balance's own Kmk. These two differ when a parent Kmk is passed for a child
            // balance.
            if ( MonthlyReportMergeAxisMoneyCalculator.RequiresNegateKmkRow(beKmk, zanCalc.Kmk.DrCrMode) )
            {
                return decimal.Negate(zanCalc.ZenZanMoney);
            }
            else
            {
                return zanCalc.ZenZanMoney;
            }
        }

        /// <summary>
        /// 計算行データ設定
        /// </summary>
        /// <param name="axisList">軸リスト</param>
        /// <param name="trialBalanceBuListBase">試算表データリスト</param>
        /// <param name="zanList">残高取得結果</param>
        /// <param name="calcType">算出タイプ</param>
        /// <param name="columnNumber">列順</param>
        /// <param name="is0Yen">金額が0円の科目を表示するか</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="kmkList">科目リスト</param>
        private void SetCalcRow(List<BETrialBalanceAxis> axisList,
                                List<BETrialBalanceBuList> trialBalanceBuListBase,
                                List<BEZanCalc> zanList,
                                CalcType calcType, Int32 columnNumber,
                                Boolean is0Yen,
                                DatabaseCollationType collationType,
                                List<BEKmk> kmkList)
        {
            //集計結果
            List<BEZanCalc> zanListAll = new List<BEZanCalc>();
            // Copying into a new list keeps the caller's balance list unchanged when zero-balance
            // entries are added below.
            zanListAll.AddRange(zanList);
            // Built only to test which Kmk already have a balance; ToDictionary throws if two
            // balances share a KmkId.
            Dictionary<Int32, BEZanCalc> zanDictionary =
                zanListAll.ToDictionary(zan => zan.KmkId);

            // 金額が0円の科目を表示するか
            if (is0Yen)
            {
                // When zero amounts are shown, every Kmk that lacks a balance gets an entry with
                // only KmkId and Kmk set. This lets a locked Kmk without activity still mark a
                // Calc row as locked.
                kmkList.ForEach(delegate (BEKmk kmk) {
                    if (!zanDictionary.ContainsKey(kmk.Id))
                    {
                        zanListAll.Add(new BEZanCalc { KmkId = kmk.Id, Kmk = kmk });
                    }
                });
            }

            // Each Calc axis receives one item for columnNumber, built from the balances of the
            // Kmk it aggregates.
            axisList.ForEach(delegate (BETrialBalanceAxis axis) {
                Boolean isLock = false;
                // Only Calc (calculation) rows are filled here.
                if (axis.DisplayItemType != DisplayItemType.Calc)
                {
                    return;
                }

                //行情報生成
                var beTBBuItem = new BETrialBalanceBuItem
                {
                    ColumnNumber = columnNumber,
                    Money = decimal.Zero,
                    Ratio = decimal.Zero
                };

                // Calc rows have KmkId 0, so they are matched by layout id, order number and
                // insert position code under the database collation.
                var targetBuList = trialBalanceBuListBase.Find(
                        delegate (BETrialBalanceBuList target) {
                            return
                                target.LayoutId == axis.LayoutId &&
                                target.OrderNumber == axis.OrderNumber &&
                                StringTool.Equals(target.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType);
                        }
                    );

                // 集計科目と指定科目を取得
                List<BEZanCalc> targetZanList = null;
                // ByChildKmk collects the axis's child Kmk ids and, one level down, the children
                // of any child that is itself a ByChildKmk Kmk axis. The HashSet drops duplicates
                // so no balance is added twice. Example: children A and B, where B's axis has
                // children C and D, give ids A, B, C and D.
                if (axis.CalcWay == CalcWay.ByChildKmk)
                {
                    // 子科目を集計。

                    // 指定科目の子科目を取得
                    HashSet<Int32> targetKmkIdHash = new HashSet<int>();
                    axis.ChildKmkList.ForEach(delegate (BEKmk childKmk) {
                        targetKmkIdHash.Add(childKmk.Id);

                        // 指定科目の子科目の集計科目かどうかを判定
                        BETrialBalanceAxis childAxis = axisList.Find(
                            delegate (BETrialBalanceAxis axisChild)
                            {
                                return
                                    axisChild.DisplayItemType == DisplayItemType.Kmk &&
                                    axisChild.CalcWay == CalcWay.ByChildKmk &&
                                    axisChild.Kmk.Id == childKmk.Id;
                            });
                        if (childAxis != null && childAxis.ChildKmkList != null)
                        {
                            // 集計科目の場合は子科目を取得する
                            childAxis.ChildKmkList.ForEach(delegate (BEKmk axisChildKmk) {
                                targetKmkIdHash.Add(axisChildKmk.Id);
                            });
                        }
                    });

                    targetZanList = new List<BEZanCalc>();
                    // Ids with no balance entry are skipped; with zero amounts shown, every Kmk in
                    // the list has at least a placeholder entry.
                    targetKmkIdHash.ToList<Int32>().ForEach(delegate (Int32 targetKmkId) {
                        BEZanCalc foundZan = zanListAll.Find(delegate (BEZanCalc targetZan) {
                            return targetZan.Kmk.Id == targetKmkId;
                        });
                        if (foundZan != null)
                        {
                            targetZanList.Add(foundZan);
                        }
                    });
                }
                else
                {
                    // 指定科目（科目属性グループ）の科目を取得
                    targetZanList = zanListAll.FindAll(delegate (BEZanCalc targetZan) {
                        // Otherwise every balance whose Kmk belongs to any of the axis's group
                        // types is taken once, since FindAll visits each entry once.
                        return axis.GroupTypeList.Exists(delegate (Int64 groupType) {
                            return targetZan.Kmk.IsGroupType(groupType);
                        });
                    });
                }

                // 集計対象の科目に対して
                targetZanList.ForEach(
                    delegate (BEZanCalc targetZan)
                    {
                        // 除外する科目情報
                        if (targetZan.Kmk.IsGroupType(KmkAttributeGroupType.PLorBSTosoku))
                        {
                            // PLorBSTosoku Kmk are left out of Calc rows in every variant, unlike
                            // Kmk rows, where only the Bu list excludes them.
                            return;
                        }

                        beTBBuItem.Money +=
                            this.CalcAddingCalculationMoney(axis, calcType, targetZan);

                        // 0円がONなら残高0円のロック科目も0円でも出力する
                        if (is0Yen && !isLock && !targetBuList.Lock)
                        {
                            // With zero amounts shown, any locked contributing Kmk locks the row,
                            // whatever its amount.
                            isLock = targetZan.Kmk.KmkLockType == MasterLockType.Locked;
                        }
                        // 0円がOFFなら金額のあるロック科目のみロックとする
                        else if (!is0Yen && !isLock && !targetBuList.Lock)
                        {
                            // With zero amounts hidden, the test uses the running total after this
                            // Kmk is added, not this Kmk's own amount. Example: unlocked A adds
                            // 500, then locked B adds 0; Money is 500, so the row is locked.
                            isLock = targetZan.Kmk.KmkLockType == MasterLockType.Locked &&
                                      beTBBuItem.Money != decimal.Zero;
                        }
                    }
                );

                //部門別一覧表データオブジェクトに金額情報を追加
                targetBuList.ItemList.Add(beTBBuItem);
                // isLock is copied only when true, so an earlier lock on the row is never cleared
                // by a later column.
                if (isLock)
                {
                    targetBuList.Lock = isLock;
                }
            });
        }

        /// <summary>
        /// 集計対象科目データの集計金額の算出
        /// </summary>
        /// <param name="axis">軸情報</param>
        /// <param name="calcType">算出タイプ</param>
        /// <param name="zanCalc">算出残高情報</param>
        /// <returns>算出後の金額</returns>
        private decimal CalcAddingCalculationMoney(
            BETrialBalanceAxis axis,
            CalcType calcType,
            BEZanCalc zanCalc)
        {
            decimal calculationMoney =
                this.CalcKmkMoney(axis, calcType, zanCalc.Kmk, zanCalc);

            // The amount is first signed by CalcKmkMoney and then flipped again against the axis
            // side. Example, for a credit-side Hi Kmk under Occur with DrMoney 100 and CrMoney
            // 400: 100 - 400 = -300, negated to 300 for Cr, then negated back to -300 on a Dr
            // axis.
            if (this.RequiresNegateCalculationMoney(zanCalc, axis))
            {
                return decimal.Negate(calculationMoney);
            }
            return calculationMoney;
        }

        /// <summary>
        /// 集計金額の反転要否の判定
        /// </summary>
        /// <param name="zanCalc">算出残高情報</param>
        /// <param name="axis">軸情報</param>
        /// <returns>判定</returns>
        private bool RequiresNegateCalculationMoney(BEZanCalc zanCalc, BETrialBalanceAxis axis)
        {
            // Gensen flips on credit axes, Suii flips on debit axes, and Hi flips when the axis
            // side differs from the Kmk side. Unlike RequiresNegateOccurMoney, an unknown kind
            // throws here instead of keeping the amount.
            var kmkAttributeKind = MonthlyReportMergeAxisMoneyCalculator.GetCalcKmkAttributeKind(zanCalc.Kmk);
            switch (kmkAttributeKind)
            {
                case TrialBalanceAxisBaseCalcKmkAttributeKind.Gensen:
                    return (axis.DrCrMode == DrCrMode.Cr);

                case TrialBalanceAxisBaseCalcKmkAttributeKind.Suii:
                    return (axis.DrCrMode == DrCrMode.Dr);

                case TrialBalanceAxisBaseCalcKmkAttributeKind.Hi:
                    return (axis.DrCrMode != zanCalc.Kmk.DrCrMode);

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("科目属性の種類");
            }
        }

        /// <summary>
        /// 合計データ設定
        /// </summary>
        /// <param name="axisList">軸リスト</param>
        /// <param name="trialBalanceBuListBase">部門別一覧データリスト</param>
        /// <param name="columnNumber">列順</param>
        /// <param name="collationType">照合順序</param>
        private void SetTotalMoney(List<BETrialBalanceAxis> axisList, 
                                     List<BETrialBalanceBuList> trialBalanceBuListBase, 
                                     Int32 columnNumber,
                                     DatabaseCollationType collationType)
        {
            // Called once per column, right after that column's items are added. Only items with
            // the given column number are summed, so each call adds exactly that column to Total.
            // Example: columns 1 and 2 holding 100 and 250 give Total 350 after the second call.
            axisList.ForEach(delegate (BETrialBalanceAxis axis) {
                if (axis.DisplayItemType != DisplayItemType.Kmk &&
                    axis.DisplayItemType != DisplayItemType.Calc)
                {
                    return;
                }

                // Calc rows are matched by insert position code and account rows by account id,
                // both together with layout id and order number.
                var targetBuList =
                    trialBalanceBuListBase.Find(delegate (BETrialBalanceBuList target) {
                        return
                            target.LayoutId == axis.LayoutId &&
                            target.OrderNumber == axis.OrderNumber &&
                            (
                                axis.DisplayItemType == DisplayItemType.Calc ?
                                StringTool.Equals(target.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType) :
                                target.KmkId == axis.Kmk.Id
                            );
                    }
                );

                // Axes without a matching base row are ignored.
                if (targetBuList == null)
                {
                    return;
                }

                // ロックされている かつ 内訳ではない場合、合計行を表示しない
                if (targetBuList.Lock && axis.LayoutId != axis.ComponentRatioDivId)
                {
                    // Because Lock is never reset, a row whose Total is nulled here keeps a null
                    // Total for all later columns.
                    targetBuList.Total = null;
                    return;
                }

                //該当列の金額を合計に加算
                targetBuList.ItemList.ForEach(delegate (BETrialBalanceBuItem item) {
                    //列順が一致する場合
                    if (item.ColumnNumber == columnNumber)
                    {
                        //合計行が未生成なら生成
                        if (targetBuList.Total == null)
                        {
                            targetBuList.Total = new BETrialBalanceBuItem();
                            //比率の算出に必要な集計金額を保持(合計行の列順は0で固定)
                            targetBuList.Total.ColumnNumber = 0;
                        }
                        targetBuList.Total.Money += item.Money;
                    }
                });
            });
        }

        /// <summary>
        /// 削除して良いかどうか判定します
        /// </summary>
        /// <param name="isBuList">部門別一覧表指定かどうか</param>
        /// <param name="axis">軸情報</param>
        /// <param name="axisList">軸リスト</param>
        /// <param name="trialBalanceBuListBase">部門別一覧データリスト</param>
        /// <param name="is0Yen">金額が0円の科目を表示するか</param>
        /// <param name="shirinkDictionary">縮小名のレイアウトID</param>
        /// <returns>判定</returns>
        private Boolean IsDelete(Boolean isBuList, BETrialBalanceAxis axis, List<BETrialBalanceAxis> axisList, List<BETrialBalanceBuList> trialBalanceBuListBase, Boolean is0Yen, Dictionary<Int32, Boolean> shirinkDictionary)
        {
            // 指定した縮小名以下の場合には削除
            if (axis != null && axis.ParentId != 0 && shirinkDictionary.ContainsKey(axis.ParentId))
            {
                // Any axis whose parent layout id is a Shirink layout is removed, whatever its
                // type or amounts.
                return true;
            }

            if (axis.DisplayItemType == DisplayItemType.Kmk)
            {
                // 集計対象から外れる科目情報
                // 部門別一覧表が対象の場合のみ外す
                if (isBuList && axis.Kmk.IsGroupType(KmkAttributeGroupType.PLorBSTosoku))
                {
                    return true;
                }

                // 金額が0円の科目を表示しない場合、金額のある列がなければ削除
                if (!is0Yen &&
                    !trialBalanceBuListBase.Exists(delegate (BETrialBalanceBuList target) {
                        // With zero amounts hidden, a Kmk row survives only if at least one of its
                        // column items is nonzero; Total is not consulted.
                        if (
                            target.DisplayItemType != DisplayItemType.Kmk ||
                            target.LayoutId != axis.LayoutId ||
                            target.KmkId != axis.Kmk.Id
                        )
                        {
                            return false;
                        }

                        return target.ItemList.Exists(delegate (BETrialBalanceBuItem item) {
                            return (item.Money != decimal.Zero);
                        });
                    }))
                {
                    return true;
                }
            }
            else if (axis.DisplayItemType == DisplayItemType.Calc)
            {
                // 計算行
                if (axis.CalcWay == CalcWay.ByChildKmk)
                {
                    // 集計
                    if (!axis.ChildKmkList.Exists(delegate (BEKmk childKmk) {
                        // A ByChildKmk Calc row is deleted when no direct child Kmk has a Kmk row
                        // passing the test. That test is existing at all when zero amounts are
                        // shown, or having a nonzero column otherwise.
                        return trialBalanceBuListBase.Exists(delegate (BETrialBalanceBuList target) {
                            if (
                                target.DisplayItemType != DisplayItemType.Kmk ||
                                target.KmkId != childKmk.Id
                            )
                            {
                                return false;
                            }

                            // 金額が0円の科目を表示するか ONの場合は残高0円のロック科目は0円でも出力する
                            if (is0Yen)
                            {
                                return true;
                            }
                            else
                            {
                                return target.ItemList.Exists(delegate (BETrialBalanceBuItem item) {
                                    return (item.Money != decimal.Zero);
                                });
                            }
                        });
                    }))
                    {
                        // 集計する科目のメンバの中にひとつも残す科目がない場合は削除
                        return true;
                    }
                }
                else
                {
                    // 指定
                    if (
                        axis.GroupTypeList.Exists(delegate (Int64 groupType) {
                            // A group-based Calc row is kept when some Kmk axis in one of its
                            // group types passes the test. It passes by existing at all when zero
                            // amounts are shown, or by having a base row with a nonzero column
                            // otherwise.
                            return
                                 axisList.Exists(delegate (BETrialBalanceAxis targetAxis) {
                                     if (
                                         targetAxis.DisplayItemType != DisplayItemType.Kmk ||
                                         !targetAxis.Kmk.IsGroupType(groupType)
                                     )
                                     {
                                         return false;
                                     }

                                     // 金額が0円の科目を表示するか ONの場合は残高0円のロック科目は0円でも出力する
                                     if (is0Yen)
                                     {
                                         return true;
                                     }

                                     BETrialBalanceBuList targetBuList = trialBalanceBuListBase.Find(
                                         delegate (BETrialBalanceBuList target) {
                                             return
                                                 target.DisplayItemType == DisplayItemType.Kmk &&
                                                 target.LayoutId == targetAxis.LayoutId &&
                                                 target.OrderNumber == targetAxis.OrderNumber &&
                                                 target.KmkId == targetAxis.Kmk.Id;
                                         });
                                     if (targetBuList == null)
                                     {
                                         return false;
                                     }

                                     return targetBuList.ItemList.Exists(delegate (BETrialBalanceBuItem item) {
                                         return (item.Money != decimal.Zero);
                                     });
                                 });
                        }
                    )
                    )
                    {
                        // 使用される科目属性グループを元に残す科目がある場合は残す
                        return false;
                    }
                    // Failing that, the row's own amounts decide: the Calc row, found by layout id
                    // and order number, is deleted when every one of its column items is zero.
                    return
                        !trialBalanceBuListBase.Find(
                            delegate (BETrialBalanceBuList target) {
                                return
                                    target.DisplayItemType == DisplayItemType.Calc &&
                                    target.LayoutId == axis.LayoutId &&
                                    target.OrderNumber == axis.OrderNumber;
                            }).ItemList.Exists(
                                delegate (BETrialBalanceBuItem item) {
                                    return (item.Money != decimal.Zero);
                                }
                            );
                }
            }
            else if (axis.DisplayItemType == DisplayItemType.TaxMoneyOut)
            {
                // 消費税額表示行は削除可能なら削除
                if (axis.Deletable)
                {
                    // TaxMoneyOut rows are removed according to the axis's Deletable flag; every
                    // other type not handled above is kept.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 結果のセットを行います
        /// </summary>
        /// <param name="isBuList">部門別一覧表指定かどうか</param>
        /// <param name="result">処理結果データオブジェクト</param>
        /// <param name="axisList">試算表軸情報リスト</param>
        /// <param name="trialBalanceBuListBase">部門別一覧データリスト</param>
        /// <param name="sheetTypeFlags">要求する様式のタイプフラグ</param>
        /// <param name="beComp">会社クラス</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="displayLockedItemName">ロック項目名を出力</param>
        private void SetResult(
            Boolean isBuList,
            BITrialBalanceBuListResult result,
            List<BETrialBalanceAxis> axisList,
            List<BETrialBalanceBuList> trialBalanceBuListBase,
            OutputSheetTypeFlags sheetTypeFlags,
            BEComp beComp,
            DatabaseCollationType collationType,
            Boolean displayLockedItemName)
        {
            List<BETrialBalanceAxis> resultAxisList = null;

            // 部門別一覧表の場合、SGは生成しない
            if (isBuList)
            {
                // Worked case: a Bu list in BuManageMode PL with ProductionCostKmkMode on,
                // requesting BS|PL|SG. This mask leaves BS|PL, the next mask leaves PL, and CR was
                // not requested, so only PLList is set.
                sheetTypeFlags &= OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL | OutputSheetTypeFlags.CR;
            }

            // 部門別一覧表以外、または部門運用方法によってはBSを生成しない
            if (!isBuList || beComp.BuManageMode == BuManageMode.PL)
            {
                // For calls with isBuList false, BS is always masked out here; for the Bu list it
                // is masked out only in PL mode.
                sheetTypeFlags &= OutputSheetTypeFlags.PL | OutputSheetTypeFlags.CR | OutputSheetTypeFlags.SG;
            }

            // 製造原価科目機能OFFの場合は製造原価報告書を生成しない
            if (!beComp.ProductionCostKmkMode)
            {
                sheetTypeFlags &= ~OutputSheetTypeFlags.CR;
            }

            // Each sheet keeps the axes of its paper type in axis order. The row objects are
            // shared with the base list, not copied.
            if ((sheetTypeFlags & OutputSheetTypeFlags.BS) != 0)
            {
                // BS
                resultAxisList = axisList.FindAll(
                    delegate (BETrialBalanceAxis axis) {
                        return axis.PaperType == PaperType.BSType01;
                    }
                );
                result.BSList = this.CreateOutputTrialBalanceBuList(resultAxisList, trialBalanceBuListBase, collationType, displayLockedItemName);
            }

            if ((sheetTypeFlags & OutputSheetTypeFlags.PL) != 0)
            {
                // PL
                resultAxisList = axisList.FindAll(
                    delegate (BETrialBalanceAxis axis) {
                        return axis.PaperType == PaperType.PLType01;
                    }
                );
                result.PLList = this.CreateOutputTrialBalanceBuList(resultAxisList, trialBalanceBuListBase, collationType, displayLockedItemName);
            }

            if ((sheetTypeFlags & OutputSheetTypeFlags.CR) != 0)
            {
                // 製造原価報告書
                resultAxisList = axisList.FindAll(
                    delegate (BETrialBalanceAxis axis) {
                        return axis.PaperType == PaperType.CRType01;
                    }
                );
                result.CRList = this.CreateOutputTrialBalanceBuList(resultAxisList, trialBalanceBuListBase, collationType, displayLockedItemName);
            }

            if ((sheetTypeFlags & OutputSheetTypeFlags.SG) != 0)
            {
                // SG
                resultAxisList = axisList.FindAll(
                    delegate (BETrialBalanceAxis axis) {
                        return axis.PaperType == PaperType.SG;
                    }
                );
                result.SGList = this.CreateOutputTrialBalanceBuList(resultAxisList, trialBalanceBuListBase, collationType, displayLockedItemName);
            }

            // The final nulling matches the masks: the Bu list never returns SG and the other
            // variants never return BS, even if result already carried such a list.
            if (isBuList)
            {
                //部門別一覧表の場合
                result.SGList = null;
            }
            else
            {
                //残特の場合
                result.BSList = null;
            }
        }

        /// <summary>
        /// 印刷用の部門別一覧表データオブジェクトを生成します
        /// </summary>
        /// <param name="axisList">軸リスト</param>
        /// <param name="trialBalanceBuListBase">合計行データ</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="displayLockedItemName">ロック項目名を出力</param>
        /// <returns>部門別一覧表データオブジェクトのリスト</returns>
        private List<BETrialBalanceBuList> CreateOutputTrialBalanceBuList(List<BETrialBalanceAxis> axisList,
                                                                          List<BETrialBalanceBuList> trialBalanceBuListBase,
                                                                          DatabaseCollationType collationType,
                                                                          Boolean displayLockedItemName)
        {
            var result = new List<BETrialBalanceBuList>();
            axisList.ForEach(delegate (BETrialBalanceAxis axis) {
                //軸に対応する部門別一覧データを取得
                var targetBuList =
                    trialBalanceBuListBase.Find(delegate (BETrialBalanceBuList target) {
                        // Kmk axes match by KmkId; every other type matches by insert position
                        // code under the collation. Both also require the same layout id and order
                        // number.
                        return
                            target.LayoutId == axis.LayoutId &&
                            target.OrderNumber == axis.OrderNumber &&
                            (
                            axis.DisplayItemType != DisplayItemType.Kmk ?
                            StringTool.Equals(target.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType) :
                            target.KmkId == axis.Kmk.Id
                            );
                    }
                );

                if (targetBuList == null)
                {
                    return;
                }

                //項目名表示設定
                if ((targetBuList.Lock && !displayLockedItemName) || targetBuList.DisplayItemType != DisplayItemType.Calc)
                {
                    targetBuList.ItemName = String.Empty;
                }

                // The base row itself is added, so the output lists and trialBalanceBuListBase
                // refer to the same objects.
                result.Add(targetBuList);
            });
            return result;
        }

        /// <summary>
        /// FindOutputCandidateメソッドの処理を実行します。
        /// </summary>
        /// <param name="beCondition">試算表条件クラス</param>
        /// <param name="buOutputCondition">部門一覧出力条件クラス</param>
        /// <param name="type">出力対象候補のタイプ</param>
        /// <returns>部門一覧表データオブジェクトのリスト</returns>
        private BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, OutputCandidateType type)
        {
            // The steps run in a fixed order: sync, constraints, master loading, list building.
            // Any false ends the call with the result as the context left it.
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();
            BCTrialBalanceBuListFindOutputCandidateMethodContextBase context =
                CreateFindOutputCandidateMethodContext(result, buOutputCondition, type);

            //入力データ
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            //ローカルマスタの最新化
            if (!context.SyncCacheMasters()) return result;
            //コンストレイントチェック
            if (!context.ValidateConstraints()) return result;

            //必要なローカルマスタの取得
            if (!context.LoadMasters())
            {
                return result;
            }

            //データを加工して画面表示用リストにする
            result.Target = context.CreateOutputCandidateList(context.Comp, context.BuGroupIdDict);
            return result;
        }

        /// <summary>
        /// 出力対象候補検索用メソッドコンテキストを返却します
        /// </summary>
        /// <param name="result">戻り値</param>
        /// <param name="buOutputCondition">部門一覧出力条件クラス</param>
        /// <param name="type">メソッドコンテキストタイプ</param>
        /// <returns>出力対象候補検索用メソッドコンテキスト</returns>
        private BCTrialBalanceBuListFindOutputCandidateMethodContextBase CreateFindOutputCandidateMethodContext(BusinessResult result,
                                                                                                                BuOutputCondition buOutputCondition,
                                                                                                                OutputCandidateType type)
        {
            // Maps the private enum to its context class; any value outside the two cases throws.
            switch (type)
            {
                case OutputCandidateType.RemList:
                    return new BCTrialBalanceBuListFindOutputCandidateRemListMethodContext(result, buOutputCondition);

                case OutputCandidateType.CommonHojoList:
                    return new BCTrialBalanceBuListFindOutputCandidateCommonHojoListMethodContext(result, buOutputCondition);

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("OutputCandidateType");
            }
        }

        /// <summary>
        /// 出力対象候補のタイプ
        /// </summary>
        private enum OutputCandidateType
        {
            /// <summary>残高項目別</summary>
            RemList,
            /// <summary>共通補助帳別</summary>
            CommonHojoList
        }
        #endregion
    }
}
