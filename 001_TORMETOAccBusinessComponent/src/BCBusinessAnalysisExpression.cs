/*
 * Manages analysis calculation items and their expressions: it validates and saves items, lists
 * items, expressions and total items, fetches one item with optional locking, counts records,
 * strips entries that use a given expression, updates expression settings and rebuilds the master
 * from SQL data files. The write methods and Get build a
 * BCBusinessAnalysisExpressionMethodContext, load it with constraint objects, run CheckConstraints
 * and return the error result before any data-access call. Initialize runs a strict sequence: it
 * takes locks on this master and on account items, checks the data files, deletes entries and then
 * items, loads the scripts, and calls AddItemEntry to append account entries by item code.
 * Find_Total chains the company cache, trial balance pattern, layout, accounts and attribute
 * groups into GetAxis, and stops at the first failed lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算式ビジネスコンポーネントです。
    /// </summary>
    [ExceptionContext(BCBusinessAnalysisExpression.Info, BCBusinessAnalysisExpression.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [OperationLogContext]
    [SessionContext()]
    public class BCBusinessAnalysisExpression : ContextBoundObject, IBCBusinessAnalysisExpression, IBCBusinessAnalysisExpressionInternal
    {
        #region 変数宣言

        /// <summary>
        /// Info and ErrCode feed the class-level ExceptionContext attribute. Each MethodException
        /// code joins ErrCode, a method code and ExpErrCode, so Modify's code is "BCBAE" +
        /// "BCBAE020" + "900" = "BCBAEBCBAE020900".
        /// </summary>
        internal const string Info = "経営分析計算式";
        internal const string ErrCode = "BCBAE";
        internal const string ExpErrCode = "900";

        #region ロック用キーステート

        private const string LockKey = "BusinessAnalysisExpression";

        #endregion

        #region メソッド名
        //変更
        private const string MethodCode_Modify = "BCBAE020";
        //取得
        private const string MethodCode_Find = "BCBAE050";
        //計算式一覧取得
        private const string MethodCode_Find_Expression = "BCBAE050";
        //合計項目一覧取得
        private const string MethodCode_Find_Total = "BCBAE050";
        //取得
        private const string MethodCode_Get = "BCBAE060";
        //計算項目マスタのレコード数を取得
        private const string MethodCode_GetContainMasterCount = "BCBAE310";
        //計算項目入力設定変更
        private const string MethodCode_ModifyEntry_Internal = "BCBAE510";
        //計算式変更
        private const string MethodCode_ModifyExpression = "BCBAE516";
        //初期化
        private const string MethodCode_Initialize = "BCBAE703";

        #endregion

        #endregion

        #region Public Method

        /// <summary>
        /// Saves one calculation item. Constraints run in the order they are added, so null, spec
        /// and id checks reject bad input before ConstraintBeginLock takes a lock, and the
        /// circular-reference and reference checks run last. An error result is returned without
        /// any update.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "経営分析計算項目[@Code @Name]を修正")]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        public BusinessEntityResult<BEBusinessAnalysisItem> Modify(BEBusinessAnalysisItem beBusinessAnalysisItem)
        {
            // This instance is handed to the method context and then replaced by what
            // CheckConstraints returns.
            BusinessEntityResult<BEBusinessAnalysisItem> result = new BusinessEntityResult<BEBusinessAnalysisItem>();
            // The collation is read once and is used by both the reference constraint and the
            // code-prefix comparison after the update.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
            BCBusinessAnalysisExpressionMethodContext methodContext = new BCBusinessAnalysisExpressionMethodContext(result);

            //Method用Context情報設定
            methodContext.Target = beBusinessAnalysisItem;
            methodContext.MethodCode = BCBusinessAnalysisExpression.MethodCode_Modify;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // The same id constraint class is built with targetId in Get and targetList in
            // ModifyExpression; here it gets target, which matches Target being set instead of
            // TargetId.
            methodContext.Constraints.Add(new ExceptionConstraintIdForBusinessAnalysisExpression(ExceptionConstraintIdForBusinessAnalysisExpression.TargetType.target));
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintUpdateForBusinessAnalysisExpression(true));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintBusinessAnalysisItemEntryCount());
            methodContext.Constraints.Add(new ConstraintKmkLockForBusinessAnalysisExpression());
            methodContext.Constraints.Add(new ConstraintCircularReference());
            methodContext.Constraints.Add(new ConstraintReferenceForBusinessAnalysisExpression(collationType));
            // The cast relies on CheckConstraints handing back a result of the type given to the
            // context constructor.
            result = (BusinessEntityResult<BEBusinessAnalysisItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int outAffectedCount = 0;
                // The out affected count is discarded; the entity returned by UpdateItemWrapper
                // becomes the result's Target.
                result.Target = DAFactory.Instance.CreateDABusinessAnalysisExpression().UpdateItemWrapper(beBusinessAnalysisItem, out outAffectedCount);
            }
            catch (ReferenceConstraintException exp)
            {
                // Only the two item-entry foreign keys are turned into a "007" constraint error
                // that names the missing referenced master (account item or calculation item).
                // Every other constraint name rethrows.
                ConstraintReferenceTo constraintReferenceTo = null;

                switch (exp.Constraint)
                {
                    case DbConstraints.FK_BusinessAnalysisItemEntry_KmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3("経営分析計算項目", beBusinessAnalysisItem.Code, beBusinessAnalysisItem.Name, "勘定科目"));
                        break;

                    case DbConstraints.FK_BusinessAnalysisItemEntry_ItemId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3("経営分析計算項目", beBusinessAnalysisItem.Code, beBusinessAnalysisItem.Name, "計算項目"));
                        break;

                    default:
                        // A bare throw keeps the original stack, so the MethodException handling
                        // sees the database exception unchanged.
                        throw;
                }

                // The mapped foreign-key failure comes back as an error result instead of an
                // exception.
                return (BusinessEntityResult<BEBusinessAnalysisItem>)methodContext.SetConstraintError(constraintReferenceTo);
            }

            // Unlock is reached only after a successful update, releasing the lock taken by
            // ConstraintBeginLock.
            methodContext.Unlock();

            //調整中勘定科目コード以外なら
            if (!StringTool.Equals(StringTool.GetStartSubString(result.Target.Code, 1), "N", collationType))
            {
                //操作ログ設定情報
                BPContext bpContext = CallContextAccessor.GetBPContext();
                // These fill the @Code and @Name placeholders of the OperationLogEntry text. They
                // are set only when the first character of the saved code is not "N" under the
                // database collation. For example, "N01" gives "N" and is skipped, while "C01" is
                // logged.
                bpContext.SetOpLogSummary("@Code", beBusinessAnalysisItem.Code);
                bpContext.SetOpLogSummary("@Name", beBusinessAnalysisItem.Name);
            }

            return result;
        }

        /// <summary>
        /// Returns every item from SelectItemWrapper with no constraints or locking. AddItemEntry
        /// reuses this method to load the items it extends.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BEBusinessAnalysisItem>> Find()
        {
            //データ取得
            BusinessEntityResult<List<BEBusinessAnalysisItem>> result = new BusinessEntityResult<List<BEBusinessAnalysisItem>>()
            {
                Target = DAFactory.Instance.CreateDABusinessAnalysisExpression().SelectItemWrapper()
            };
            return result;
        }

        /// <summary>
        /// Returns every expression row from SelectExpression. Its error code uses MethodCode_Find,
        /// the same as Find.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BEBusinessAnalysisExpression>> Find_Expression()
        {
            //データ取得
            BusinessEntityResult<List<BEBusinessAnalysisExpression>> result = new BusinessEntityResult<List<BEBusinessAnalysisExpression>>()
            {
                Target = DAFactory.Instance.CreateDABusinessAnalysisExpression().SelectExpression()
            };
            return result;
        }

        /// <summary>
        /// Builds the list of selectable total items from the trial balance axes of the company's
        /// default account attribute pattern, sorted by code.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> Find_Total()
        {
            // Target is left unset here and is filled only if at least one display axis is found.
            BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> result = new BusinessEntityResult<List<BEBusinessAnalysisTotalItem>>();

            //会社情報キャッシュ取得
            BusinessEntityResult<BEComp> bResult = BCFactory.Instance.CreateBCComp().GetCache();
            if (bResult.Status == BusinessStatus.Error)
            {
                // The inner error code loses its first eight characters before being copied, while
                // InnerResult keeps the full inner result. Substring(8) throws if that code is
                // shorter than eight characters.
                result.SetErrorInfo(bResult.ErrorCode.Substring(8), bResult.ErrorMessage);
                result.InnerResult = bResult;
                return result;
            }

            //試算表データ取得
            BusinessEntityResult<List<BETrialBalanceHeader>> trialBalanceHeaderResult = BCFactory.Instance.CreateBCTrialBalancePattern().Find(new BETrialBalancePatternCondition() { DataPattern = bResult.Target.DefaultKmkAttributePattern });
            if (trialBalanceHeaderResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(trialBalanceHeaderResult.ErrorCode.Substring(8), trialBalanceHeaderResult.ErrorMessage);
                result.InnerResult = trialBalanceHeaderResult;
                return result;
            }
            // Only the first header returned is used, so the pattern lookup must yield at least
            // one header.
            BusinessEntityResult<List<BETrialBalanceLayout>> trialBalanceLayoutResult = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(new BETrialBalanceLayoutAndEditCondition() { TrialBalanceHeaderId = trialBalanceHeaderResult.Target[0].Id });
            if (trialBalanceLayoutResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(trialBalanceLayoutResult.ErrorCode.Substring(8), trialBalanceLayoutResult.ErrorMessage);
                result.InnerResult = trialBalanceLayoutResult;
                return result;
            }

            //勘定科目データ取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = bResult.Target.DefaultKmkAttributePattern, UseMode = true });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }
            // Attribute groups are requested with ByCache = true.
            BusinessEntityResult<List<BEKmkAttributeGroup>> kmkAttributeGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition() { Pattern = bResult.Target.DefaultKmkAttributePattern, ByCache = true });
            if (kmkAttributeGroupResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkAttributeGroupResult.ErrorCode.Substring(8), kmkAttributeGroupResult.ErrorMessage);
                result.InnerResult = kmkAttributeGroupResult;
                return result;
            }

            //集計軸データ取得
            BusinessEntityResult<List<BETrialBalanceAxis>> trialBalanceAxisResult = GetAxis(trialBalanceHeaderResult.Target[0], trialBalanceLayoutResult.Target, kmkResult.Target, kmkAttributeGroupResult.Target, bResult.Target);

            List<BEBusinessAnalysisTotalItem> totalItemList = new List<BEBusinessAnalysisTotalItem>();
            // Only axes whose DisplayItemType is Display become total items; all other axes are
            // dropped.
            trialBalanceAxisResult.Target.ForEach(axis =>
            {
                //表示項目の場合
                if (axis.DisplayItemType == DisplayItemType.Display)
                {
                    BEBusinessAnalysisTotalItem item = new BEBusinessAnalysisTotalItem()
                    {
                        Code = axis.ItemCode,
                        Name = axis.ItemName,
                        DrCrMode = axis.DrCrMode,
                        PaperType = axis.PaperType,
                        GroupCategory = axis.GroupCategory,
                        GroupTypeList = axis.GroupTypeList
                    };

                    totalItemList.Add(item);
                }
            });

            //ソート
            BusinessResult<DatabaseCollationType> collationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            DatabaseCollationType collationType = collationResult.BusinessValue;
            // Sorting uses StringTool.Compare with the database collation, so the order follows
            // the database's string comparison rather than ordinal order.
            totalItemList.Sort((item1,item2) => { return StringTool.Compare(item1.Code, item2.Code, collationType); });

            //検索結果を戻り値に格納
            if (totalItemList.Count > 0)
            {
                // With no display axes the result keeps its default Target and still reports
                // success.
                result.Target = totalItemList;
            }
            
            return result;
        }

        /// <summary>
        /// Loads one item by id. When forUpdate is true, a lock constraint runs before the id
        /// check, and the lock record is returned through ExclusiveRecord.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
        public BusinessEntityWithLockResult<BEBusinessAnalysisItem> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEBusinessAnalysisItem> result = new BusinessEntityWithLockResult<BEBusinessAnalysisItem>();
            BCBusinessAnalysisExpressionMethodContext methodContext = new BCBusinessAnalysisExpressionMethodContext(result);
            methodContext.TargetId = id;
            methodContext.MethodCode = BCBusinessAnalysisExpression.MethodCode_Get;
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ExceptionConstraintIdForBusinessAnalysisExpression(ExceptionConstraintIdForBusinessAnalysisExpression.TargetType.targetId));
            result = (BusinessEntityWithLockResult<BEBusinessAnalysisItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The entity comes from methodContext.Source, which is filled during constraint
            // checking; no separate read is made here.
            result.Target = (BEBusinessAnalysisItem)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 計算項目マスタのレコード数を返します。
        /// </summary>
        /// <returns><see cref="BusinessIntResult"/></returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_GetContainMasterCount + ExpErrCode)]
        public BusinessIntResult GetContainMasterCount(int id)
        {
            //DAメソッドを呼ぶだけ。結果をそのまま返す。
            var intResult = new BusinessIntResult
            {
                BusinessValue = DAFactory.Instance.CreateDABusinessAnalysisExpression().SelectItemCount(id)
            };

            // Returns the DA count for id unchanged, with no constraints and no lock.
            return intResult;
        }
        #endregion

        #region Internal Method

        /// <summary>
        /// 計算式入力設定を修正する処理
        /// </summary>
        /// <param name="id">削除の対象となる計算式のID</param>
        /// <returns>BusinessResult</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_ModifyEntry_Internal + ExpErrCode)]
        AccBusinessResult IBCBusinessAnalysisExpressionInternal.ModifyEntry_Internal(int id)
        {
            // Explicit interface member, so it is reachable only through
            // IBCBusinessAnalysisExpressionInternal. It finds the items whose entries use
            // expression id, loads those items, deletes the entries, and then rewrites each item.
            // When no entry matches, it returns an empty success result at once.
            AccBusinessResult result = new AccBusinessResult();

            List<int> itemIdList = new List<int>();
            DABusinessAnalysisExpression da = DAFactory.Instance.CreateDABusinessAnalysisExpression();

            //BusinessAnalysisItemEntryから削除する行のBusinessAnalysisItemIdを取得
            //但し、削除予定の計算式を使用していない計算項目は取得しない。
            List<BEBusinessAnalysisItemEntry> itemEntryList = da.SelectItemEntry(id, false);
            if (itemEntryList.Count == 0)
            {
                return result;
            }

            itemEntryList.ForEach(itemEntry =>
                {
                    itemIdList.Add(itemEntry.BusinessAnalysisItemId);
                });

            // The items are loaded before the delete below, so each item snapshot still holds its
            // old entry list when it is written back.
            List<BEBusinessAnalysisItem> itemList = da.SelectItem(itemIdList, true);

            // This delete must come before the UpdateItem loop; the loop then writes each loaded
            // item once.
            da.DeleteItemEntryTargetKmkId(id);

            // count receives each UpdateItem's affected count and is overwritten per item; it is
            // never read.
            int count = 0;
            itemList.ForEach(item =>
            {
                //計算項目の更新
                //itemListにはBusinessAnalysisItemEntryListが登録されているが、
                //上記でBusinessAnalysisItemEntryから削除してるので問題ない。
                da.UpdateItem(item, out count);
            });

            // The result is always the new success object; no status from the DA calls is copied
            // into it.
            return result;
        }
        #endregion

        /// <summary>
        /// 計算式を変更する処理
        /// </summary>
        /// <param name="beBusinessAnalysisExpressionList">変更の対象となる計算式</param>
        /// <returns>BusinessResult</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_ModifyExpression + ExpErrCode)]
        public BusinessEntityResult<List<BEBusinessAnalysisExpression>> ModifyExpression(List<BEBusinessAnalysisExpression> beBusinessAnalysisExpressionList)
        {
            // Target starts as an empty list so that the loop below can Add each updated
            // expression.
            BusinessEntityResult<List<BEBusinessAnalysisExpression>> result = new BusinessEntityResult<List<BEBusinessAnalysisExpression>>() { Target = new List<BEBusinessAnalysisExpression>() };
            BCBusinessAnalysisExpressionMethodContext methodContext = new BCBusinessAnalysisExpressionMethodContext(result);
            methodContext.Targets = beBusinessAnalysisExpressionList;
            methodContext.MethodCode = BCBusinessAnalysisExpression.MethodCode_ModifyExpression;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBusinessAnalysisExpression>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBusinessAnalysisExpression>());
            // Besides the checks used by Modify, this adds a lock-state check and a digit check on
            // the incoming list; ConstraintUpdateForBusinessAnalysisExpression gets false here and
            // true in Modify.
            methodContext.Constraints.Add(new ExceptionConstraintBusinessAnalysisExpressionLocked());
            methodContext.Constraints.Add(new ExceptionConstraintIdForBusinessAnalysisExpression(ExceptionConstraintIdForBusinessAnalysisExpression.TargetType.targetList));
            methodContext.Constraints.Add(new ConstraintUpdateForBusinessAnalysisExpression(false));
            methodContext.Constraints.Add(new ExceptionConstraintDigit());

            result = (BusinessEntityResult<List<BEBusinessAnalysisExpression>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            int affectedCount = 0;

            // SourceList holds the stored expressions loaded by the constraints. For each one, the
            // incoming entry with the same Id supplies its values, and every other column keeps
            // its stored value.
            methodContext.SourceList.ForEach(source =>
            {
                BEBusinessAnalysisExpression target = beBusinessAnalysisExpressionList.Find(
                        expression => expression.Id == source.Id
                    );
                // The return leaves only this lambda call, so a stored row with no incoming match
                // is left unchanged but is still written in the next loop.
                if (target == null) return;

                //UseModeとStandardValueのみ更新する。
                source.UseMode = target.UseMode;
                source.StandardValue = target.StandardValue;
            });

            methodContext.SourceList.ForEach(source =>
            {
                // Every source row is written, matched or not, and each returned entity is
                // appended in SourceList order. affectedCount is overwritten each time.
                result.Target.Add(DAFactory.Instance.CreateDABusinessAnalysisExpression().UpdateExpression(source, out affectedCount));
            });

            return result;
        }

        #region Private Method

        // 初期化
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + MethodCode_Initialize + ExpErrCode)]
        public BusinessResult Initialize()
        {
            // Rebuilds the items and their entries from the initial data scripts, then adds the
            // account entries in AddItemEntry. When ApplicationInfo.Type is Basic, it returns an
            // empty success without touching data.
            BusinessResult result = new BusinessResult();

            if (ApplicationInfo.Type == ApplicationType.Basic)
            {
                return result;
            }

            BCBusinessAnalysisExpressionMethodContext methodContext = new BCBusinessAnalysisExpressionMethodContext();
            methodContext.MethodCode = BCBusinessAnalysisExpression.MethodCode_Initialize;

            // A separate account-item context carries its own all-locks constraint.
            // ConstraintKmkLock runs that context's constraints during this context's check, after
            // this master's all-locks constraint.
            methodContext.KmkContext = new BCKmkMethodContext();
            methodContext.KmkContext.Constraints.Add(new ConstraintBeginAllLocks());
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            methodContext.Constraints.Add(new ConstraintKmkLock());

            const string itemFileName = "BusinessAnalysisItem.InitialData.sql";
            const string itemEntryFileName = "BusinessAnalysisItemEntry.InitialData.sql";
            // Both data files are checked before anything is deleted, so a missing file stops the
            // method while the existing rows are still intact.
            methodContext.Constraints.Add(new ExceptionConstraintDataFileExist(itemFileName));
            methodContext.Constraints.Add(new ExceptionConstraintDataFileExist(itemEntryFileName));

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DABusinessAnalysisExpression da = DAFactory.Instance.CreateDABusinessAnalysisExpression();

            // Entries are deleted before items, matching the item-id foreign key listed in
            // DbConstraints.
            da.DeleteAllItemEntry();
            da.DeleteItem();

            BEDatabaseScriptCondition scriptCondition = new BEDatabaseScriptCondition();
            // One condition object serves both scripts; only TargetTable changes between them, and
            // AutoNewId stays false for both.
            scriptCondition.AutoNewId = false;

            scriptCondition.TargetTable = "BusinessAnalysisItem";
            BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(methodContext.GetDataFilePath(itemFileName), scriptCondition);

            scriptCondition.TargetTable = "BusinessAnalysisItemEntry";
            BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(methodContext.GetDataFilePath(itemEntryFileName), scriptCondition);

            // The result is replaced by AddItemEntry's result, which is a fresh success object.
            result = AddItemEntry();

            // Both contexts are unlocked only on this success path, after all writes.
            methodContext.Unlock();
            methodContext.KmkContext.Unlock();
            return result;
        }

        /// <summary>
        /// 勘定科目ロック
        /// </summary>
        private class ConstraintKmkLock : IBusinessConstraint
        {
            /// <summary>
            /// Runs the account-item context's constraints. Only error code "002" is turned into a
            /// lock message that names the user holding the account lock, from ExclusiveLockUser;
            /// other error statuses set no error here.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext kmkContext = ((BCBusinessAnalysisExpressionMethodContext)methodContext).KmkContext;
                BusinessResult result = kmkContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error && result.ErrorCode.Equals("002"))
                {
                    methodContext.SetConstraintError("002",
                            ErrorMessageConstraint.GetLockMessage4("勘定科目",
                                BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(kmkContext.ExclusiveLockUser),
                                "経営分析計算項目",
                                "初期化")
                    );
                }
            }
        }

        /// <summary>
        /// 初期データファイルの存在チェック
        /// </summary>
        private sealed class ExceptionConstraintDataFileExist : IBusinessConstraint
        {
            /// <summary>
            /// Holds the bare file name; the full path comes from the method context's
            /// GetDataFilePath.
            /// </summary>
            private string m_FileName = string.Empty;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="fileName"></param>
            internal ExceptionConstraintDataFileExist(string fileName)
            {
                m_FileName = fileName;
            }

            /// <summary>
            /// 制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">BCメソッドコンテキスト</param>
            /// <exception cref="TORMETO.BaseFramework.TormetoBCException" />
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // A missing file throws an exception with Warning log level instead of setting a
                // constraint error, so CheckConstraints does not return normally.
                if (!File.Exists(((BCBusinessAnalysisExpressionMethodContext)methodContext).GetDataFilePath(m_FileName)))
                {
                    throw new TormetoBCException("初期データファイルが見つかりません。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 勘定科目追加情報クラス
        /// </summary>
        private class AddItemEntryInfo
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public AddItemEntryInfo()
            {
                // Both lists start empty, so an initializer that sets only one of them leaves the
                // other empty, and the loops in AddItemEntry read it safely.
                AddList = new List<int>();
                SubstractList = new List<int>();
            }
            /// <summary>勘定科目加算リスト</summary>
            public List<int> AddList { get; set; }
            /// <summary>勘定科目減算リスト</summary>
            public List<int> SubstractList { get; set; }
        }

        /// <summary>
        /// 計算項目入力設定追加メソッドです
        /// </summary>
        /// <returns>BusinessResult</returns>
        private BusinessResult AddItemEntry()
        {
            // Appends account entries to chosen calculation items by item code. Each listed number
            // is matched against account KmkAttributeLinkNumber values, and every account sharing
            // that number gets one Plus (add) or Minus (subtract) entry.
            BusinessResult result = new BusinessResult();

            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            //計算項目入力設定追加情報ディクショナリを作成
            Dictionary<string, AddItemEntryInfo> addItemEntryInfoDictionary = new Dictionary<string, AddItemEntryInfo>(StringTool.CreateEqualityComparer(collationType));

            // This list instance is shared by several codes; it is only read, never changed, so
            // sharing it is harmless.
            List<int> kmk1215SubstractList = new List<int>() { 12120510, 12120520, 12120530, 12120540 };
            addItemEntryInfoDictionary.Add("C01", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C05", new AddItemEntryInfo() { SubstractList = new List<int>() { 11210110 } });
            addItemEntryInfoDictionary.Add("C07", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C09", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C11", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C14", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C23", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C24", new AddItemEntryInfo() { AddList = new List<int>() { 12120010, 12120510, 12200040, 12120530 } });
            addItemEntryInfoDictionary.Add("C25", new AddItemEntryInfo() { AddList = new List<int>() { 31200010 } });
            addItemEntryInfoDictionary.Add("C26", new AddItemEntryInfo() { AddList = new List<int>() { 31100010, 31100020 } });
            addItemEntryInfoDictionary.Add("C30", new AddItemEntryInfo() { AddList = new List<int>() { 22100080, 22200040 } });
            addItemEntryInfoDictionary.Add("C31", new AddItemEntryInfo() { AddList = new List<int>() { 27001010, 27001020, 27001030, 27001070, 27001040, 27001110, 27001120, 27001090 } });
            addItemEntryInfoDictionary.Add("C32", new AddItemEntryInfo() { AddList = new List<int>() { 25000190, 27002270 } });
            addItemEntryInfoDictionary.Add("C33", new AddItemEntryInfo() { AddList = new List<int>() { 25000100, 27002020, 25000160, 27002130 } });
            addItemEntryInfoDictionary.Add("C38", new AddItemEntryInfo() { AddList = new List<int>() { 25000100, 27002020, 25000160, 27002130 } });
            addItemEntryInfoDictionary.Add("C39", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });
            addItemEntryInfoDictionary.Add("C41", new AddItemEntryInfo() { SubstractList = kmk1215SubstractList });

            //計算項目を取得
            BusinessEntityResult<List<BEBusinessAnalysisItem>> itemResult = Find();

            //勘定科目を取得
            List<BEKmk> kmkList = DAFactory.Instance.CreateDABusinessAnalysisExpression().SelectKmk();
            // The map is keyed by KmkAttributeLinkNumber and collects every account Id carrying
            // that number, so one link number can stand for several accounts.
            Dictionary<int, List<int>> kmkDictionary = new Dictionary<int, List<int>>();
            kmkList.ForEach(kmk =>
            {
                if(!kmkDictionary.ContainsKey(kmk.KmkAttributeLinkNumber))
                {
                    kmkDictionary.Add(kmk.KmkAttributeLinkNumber, new List<int>());
                }
                kmkDictionary[kmk.KmkAttributeLinkNumber].Add(kmk.Id);
            });

            //計算項目の内容に応じて勘定科目を追加
            DABusinessAnalysisExpression da = DAFactory.Instance.CreateDABusinessAnalysisExpression();
            int outAffectedCount = 0;
            // Items whose code has no entry in the map are neither changed nor written.
            foreach (var item in itemResult.Target)
            {
                //計算項目入力設定あり
                if (addItemEntryInfoDictionary.ContainsKey(item.Code))
                {
                    AddItemEntryInfo addItemEntryInfo = addItemEntryInfoDictionary[item.Code];

                    //加算
                    foreach(int kmkLinkNumber in addItemEntryInfo.AddList)
                    {
                        // A link number with no matching account adds nothing. For example, if two
                        // accounts with Ids 5 and 9 share a number in C24's AddList, C24 gains two
                        // Plus entries, one for each Id.
                        if (kmkDictionary.ContainsKey(kmkLinkNumber))
                        {
                            kmkDictionary[kmkLinkNumber].ForEach(kmkId =>
                            {
                                item.BusinessAnalysisItemEntryList.Add(new BEBusinessAnalysisItemEntry() { DataType = BusinessAnalysisItemEntryDataType.Kmk, MarkType = MarkType.Plus, KmkId = kmkId });
                            });
                        }
                    }

                    //減算
                    foreach (int kmkLinkNumber in addItemEntryInfo.SubstractList)
                    {
                        if (kmkDictionary.ContainsKey(kmkLinkNumber))
                        {
                            kmkDictionary[kmkLinkNumber].ForEach(kmkId =>
                            {
                                // Subtract entries are appended after the add entries, onto the
                                // item's loaded entry list.
                                item.BusinessAnalysisItemEntryList.Add(new BEBusinessAnalysisItemEntry() { DataType = BusinessAnalysisItemEntryDataType.Kmk, MarkType = MarkType.Minus, KmkId = kmkId });
                            });
                        }
                    }

                    //計算項目の更新
                    da.UpdateItemWrapper(item, out outAffectedCount);
                }
            }

            // Always returns a new success result; the outcome of UpdateItemWrapper is not
            // checked.
            return result;
        }

        /// <summary>
        /// 集計軸の作成
        /// </summary>
        /// <param name="beHeader">試算表ヘッダエンティティ</param>
        /// <param name="beLayoutList">試算表階層エンティティリスト</param>
        /// <param name="beKmkList">勘定科目エンティティリスト</param>
        /// <param name="beKmkAttGroupList">科目属性グループエンティティリスト</param>
        /// <param name="beComp">会社情報エンティティ</param>
        /// <returns>検索結果</returns>
        private BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis(BETrialBalanceHeader beHeader, List<BETrialBalanceLayout> beLayoutList, List<BEKmk> beKmkList, List<BEKmkAttributeGroup> beKmkAttGroupList, BEComp beComp)
        {
            // Packs the loaded data into an axis condition; the four AxisOptionFlags values are
            // combined with bitwise OR.
            BETrialBalanceAxisCondition condition = new BETrialBalanceAxisCondition
            {
                Header = beHeader,
                LayoutList = beLayoutList,
                KmkList = beKmkList,
                KmkAttributeGroupList = beKmkAttGroupList,
                Comp = beComp,
                Option = AxisOptionFlags.ExcludeHosai | AxisOptionFlags.OmitDisplay | AxisOptionFlags.OmitCloseAccount | AxisOptionFlags.OmitTrialDisplayOff
            };

            // The axis result from the internal trial balance component is returned unchanged.
            return BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(condition);

        }
        #endregion

        /// <summary>
        /// Holds the constraint names that Modify's catch block compares with
        /// ReferenceConstraintException.Constraint.
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// 計算項目入力設定PKのコンストレイント名
            /// </summary>
            public const string PK_BusinessAnalysisExpression = "PK_BusinessAnalysisExpression";

            /// <summary>
            /// 計算項目入力設定FKのコンストレイント名_計算対象
            /// </summary>
            public const string FK_BusinessAnalysisItemEntry_KmkId= "FK_BusinessAnalysisItemEntry_KmkId";

            /// <summary>
            /// 計算項目入力設定FKのコンストレイント名_表示項目
            /// </summary>
            public const string FK_BusinessAnalysisItemEntry_ItemId = "FK_BusinessAnalysisItemEntry_ItemId";
        }
    }
}
