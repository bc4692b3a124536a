/*
 * Reads and updates financial-statement filing patterns, each a header row with its notes, plus a
 * layout table linked to headers, by putting every method through the same pipeline. Each method
 * wraps a fresh result in a BCMcaFinancialDeliverablesPatternMethodContext, sets its MethodCode,
 * adds constraint objects and runs them, and returns at once when the result Status is Error; only
 * then does it call data access objects from DAFactory. The nested ExceptionConstraint classes
 * throw TormetoBCException, while Constraint未変更2 records error code 004 on the context instead.
 * ModifyNotes chains null, entity, existence, lock and update checks before writing stored notes
 * back with the caller's edited text. The explicitly implemented internal interface methods
 * search, initialize or replace whole tables.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 決算届パターンBC
    /// </summary>
    [OperationLogContext, SessionContext(SessionMode.Required), LoggingContext, ExceptionContext("決算届パターン", "BCMFP", ServerLayerType.BusinessComponent)]
    public class BCMcaFinancialDeliverablesPattern : ContextBoundObject, IBCMcaFinancialDeliverablesPattern, IBCMcaFinancialDeliverablesPatternInternal
    {
        #region 定数

        /// <summary>
        /// 帳票情報。
        /// </summary>
        internal const string Info = "決算届パターン";

        /// <summary>
        /// エラーコード。
        /// </summary>
        internal const string ErrCode = "BCMFP";

        /// <summary>
        /// 固有エラーコード。
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 検索(決算届ヘッダー)メソッドコード。
        /// </summary>
        private const string MethodCode_Find = "BCMFP050";

        /// <summary>
        /// 取得メソッドコード。
        /// </summary>
        private const string MethodCode_Get = "BCMFP060";

        /// <summary>
        /// 注記変更メソッドコード。
        /// </summary>
        private const string MethodCode_ModifyNotes = "BCMFP505";

        /// <summary>
        /// 会計差分スクリプト版数更新（内部用）メソッドコード。
        /// </summary>
        private const string MethodCode_UpdateLayoutVersion_Internal = "BCMFP662";

        /// <summary>
        /// コネクト専用_初期化メソッドコード。
        /// </summary>
        private const string MethodCode_Initialize = "BCMFP703";

        /// <summary>
        /// 【会計最終版】検索（紙様式のレイアウト通りのデータ）メソッドコード。
        /// </summary>
        private const string MethodCode_FindLayout = "BCMFP904";

        /// <summary>
        /// 【会計最終版】検索（注記）メソッドコード。
        /// </summary>
        private const string MethodCode_FindNotes = "BCMFP906";

        /// <summary>
        /// 年度更新メソッドコード。
        /// </summary>
        private const string MethodCode_UpdateAnnual = "BCMFP951";

        #endregion

        #region 検索

        /// <summary>
        /// 検索メソッド。
        /// </summary>
        /// <param name="beCondition">検索条件（条件を満たすものを検索）。</param>
        /// <returns>処理結果。</returns>
        /// <remarks>
        /// <para>【検索条件】</para>
        /// <para>指定がなければ全件抽出</para>
        /// <para>
        /// 【ソート条件】
        /// 1.連番 昇順
        /// </para>
        /// </remarks>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMcaFinancialDeliverablesHeader>> Find(BEMcaFinancialDeliverablesHeaderCondition beCondition)
        {
            BusinessEntityResult<List<BEMcaFinancialDeliverablesHeader>> businessResult = new BusinessEntityResult<List<BEMcaFinancialDeliverablesHeader>>();

            // Condition and MethodCode are set before CheckConstraints is called, because the
            // constraints are evaluated against this context and the result it wraps.
            BCMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            businessResult = methodContext.CheckConstraints() as BusinessEntityResult<List<BEMcaFinancialDeliverablesHeader>>;
            // On Error the checked result is returned as is and Select never runs, so an invalid
            // condition never reaches the data access layer.
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            // ===== 以下、正常系 =====
            // データアクセス
            businessResult.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().Select(beCondition);

            return businessResult;
        }

        #endregion

        #region 取得

        /// <summary>
        /// 取得メソッド。
        /// </summary>
        /// <param name="headerId">決算届ヘッダーの一意キー。</param>
        /// <param name="forUpdate">ロックを行うか。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern> Get(int headerId, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern> businessResult = new BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern>();

            BCMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_Get;
            methodContext.TargetId = headerId;

            // ConstraintBeginLock is added ahead of ConstraintExist, so the lock is attempted
            // before existence is checked; with forUpdate false the header is only read, without
            // locking.
            if (forUpdate)
            {
                // 更新処理時はロック処理を行う
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // 該当データの存在チェック
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            // When the lock or the existence check fails, the Error result goes back to the caller
            // with no Target set.
            businessResult = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern>;
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }
            
            // 決算届ヘッダー取得
            methodContext.Retrieve(headerId, false);

            // 返却値
            BEMcaFinancialDeliverablesPattern bePattern = new BEMcaFinancialDeliverablesPattern();
            // Retrieve placed the stored header in Source; it is paired with the notes selected by
            // the same HeaderId, so the returned pattern is one header plus its notes.
            bePattern.Header = methodContext.Source as BEMcaFinancialDeliverablesHeader;
            bePattern.NotesList = DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().Select(
                new BEMcaFinancialDeliverablesNotesCondition() { HeaderId = headerId }, false);
            businessResult.Target = bePattern;
            // Lock details the context recorded while checking constraints are copied onto the
            // result unchanged; when forUpdate is false no lock constraint ran.
            businessResult.ExclusiveRecord = methodContext.ExclusiveRecord;
            businessResult.IsRepeatedLock = methodContext.IsRepeatedLock;

            return businessResult;
        }

        #endregion

        #region 注記変更

        /// <summary>
        /// 注記変更メソッド。
        /// </summary>
        /// <param name="bePattern">決算届パターン。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_ModifyNotes + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<BEMcaFinancialDeliverablesPattern> ModifyNotes(BEMcaFinancialDeliverablesPattern bePattern)
        {
            BusinessEntityResult<BEMcaFinancialDeliverablesPattern> businessResult = new BusinessEntityResult<BEMcaFinancialDeliverablesPattern>();

            // The concrete context type is needed here because TargetPattern, NotesTargetList,
            // NotesSourceDict and RetrieveNotes exist only on it.
            BCMcaFinancialDeliverablesPatternMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_ModifyNotes;
            methodContext.TargetPattern = bePattern;

            // nullチェック
            businessResult = methodContext.CheckConstraint(new ExceptionConstraintNullパラメータ()) as BusinessEntityResult<BEMcaFinancialDeliverablesPattern>;
            // The null check runs on its own before Target is set, because reading
            // bePattern.Header below would throw NullReferenceException if bePattern were null.
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            // 事前準備
            methodContext.Target = bePattern.Header;
            // NotesTargetList holds the caller's edited notes; the constraints and the copy loop
            // below read them from the context rather than from bePattern.
            methodContext.NotesTargetList = bePattern.NotesList;

            // 制約チェック
            methodContext.Constraints.Add(new ExceptionConstraint不正業務エンティティ());
            // The entity check runs first and rejects malformed input; the existence check then
            // retrieves the stored header and notes into the context before the lock and update
            // checks run.
            methodContext.Constraints.Add(new ExceptionConstraint存在しないID());
            methodContext.Constraints.Add(new ExceptionConstraintLocked());
            methodContext.Constraints.Add(new Constraint未変更2());
            businessResult = methodContext.CheckConstraints() as BusinessEntityResult<BEMcaFinancialDeliverablesPattern>;
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            // データ取得
            methodContext.Retrieve(bePattern.Header.Id, true);
            // Header and notes are retrieved again once every check has passed, so the copy loop
            // and the header update work from freshly loaded Source and NotesSourceDict.
            methodContext.RetrieveNotes(bePattern.Header.Id, true);

            // ========= ここまで正常系の処理 =======
            // 決算届注記変更用リスト作る
            List<BEMcaFinancialDeliverablesNotes> beUpdateList = new List<BEMcaFinancialDeliverablesNotes>();
            // Only DisplayMode, ItemName and Text are copied from each caller note onto the stored
            // note with the same Id, and all other stored fields are kept. For example, caller
            // notes with Ids 5 and 7 that are both stored yield two stored entities carrying the
            // caller's three values. A note whose Id has no stored match is skipped here.
            methodContext.NotesTargetList.ForEach(notes =>
            {
                BEMcaFinancialDeliverablesNotes source;
                if (methodContext.NotesSourceDict.TryGetValue(notes.Id, out source) == false) { return; }

                source.DisplayMode = notes.DisplayMode;
                source.ItemName = notes.ItemName;
                source.Text = notes.Text;
                beUpdateList.Add(source);
            });

            // データアクセス
            int resultCount = 0;

            // The header written back is the retrieved Source, not the caller's Header; the
            // caller's header only supplies the Id and the values the constraints check.
            businessResult.Target = new BEMcaFinancialDeliverablesPattern();
            businessResult.Target.Header = DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().Update(
                (BEMcaFinancialDeliverablesHeader)methodContext.Source,
                ref resultCount);

            // Both updates share resultCount by ref, and the returned pattern holds the header and
            // notes list handed back by the data access calls.
            businessResult.Target.NotesList = DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().BatchModify(
                beUpdateList,
                ref resultCount);

            return businessResult;
        }

        /// <summary>
        /// 注記変更メソッドの検査クラス（Null）。
        /// </summary>
        private class ExceptionConstraintNullパラメータ : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件チェック。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                // On any other context type the constraint does nothing.
                BCMcaFinancialDeliverablesPatternMethodContext context = methodContext as BCMcaFinancialDeliverablesPatternMethodContext;
                if (context == null) { return; }

                // Checks run in the order pattern, notes list, header, so only the first missing
                // part is reported. An empty NotesList passes, while a list holding any null
                // element is rejected.
                if (context.TargetPattern == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage(Info));
                }
                else if (context.TargetPattern.NotesList == null ||
                    context.TargetPattern.NotesList.Any(item => item == null))
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("決算届注記"));
                }
                else if (context.TargetPattern.Header == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("決算届ヘッダー"));
                }
            }
        }

        /// <summary>
        /// 注記変更メソッドの検査クラス（不正業務エンティティ）。
        /// </summary>
        private class ExceptionConstraint不正業務エンティティ : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件チェック。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                // The header is checked first, so an invalid header is reported before any note is
                // validated.
                CheckHeader(methodContext);
                CheckNotes(methodContext);
            }

            /// <summary>
            /// 決算届ヘッダー
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            private void CheckHeader(BCMethodContext methodContext)
            {
                // The spec constraint runs on this context, whose Target ModifyNotes set to the
                // caller's header, with a header-specific message.
                methodContext.CheckConstraint(new ExceptionConstraintSpec(ErrorMessageException.GetSpecMessage("決算届ヘッダー")));
            }

            /// <summary>
            /// 決算届注記
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            private void CheckNotes(BCMethodContext methodContext)
            {
                BCMcaFinancialDeliverablesPatternMethodContext context = methodContext as BCMcaFinancialDeliverablesPatternMethodContext;

                // Null lists or null elements are passed over here; the null-parameter constraint
                // that ModifyNotes runs earlier deals with them.
                if (context == null ||
                    context.NotesTargetList == null ||
                    context.NotesTargetList.Any(item => item == null))
                {
                    return;
                }

                foreach (BEMcaFinancialDeliverablesNotes notes in context.NotesTargetList)
                {
                    // The first note failing Validate stops the loop, and the message joins the
                    // notes spec message with that note's own invalid-message text.
                    if (notes.Validate() == false)
                    {
                        StringBuilder message = new StringBuilder();
                        message.Append(ErrorMessageException.GetSpecMessage("決算届注記"));
                        message.Append(notes.GetInvalidMessage());
                        throw new TormetoBCException(message.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 注記変更メソッドの検査クラス（存在しないID）。
        /// </summary>
        private class ExceptionConstraint存在しないID : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件チェック。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                BCMcaFinancialDeliverablesPatternMethodContext context = methodContext as BCMcaFinancialDeliverablesPatternMethodContext;
                if (context == null) { return; }

                CheckHeader(context);
                CheckNotes(context);
            }

            /// <summary>
            /// 決算届ヘッダー。
            /// </summary>
            /// <param name="context">メソッドコンテキスト。</param>
            private void CheckHeader(BCMcaFinancialDeliverablesPatternMethodContext context)
            {
                // A missing pattern or header returns silently, since the null-parameter check has
                // already covered those cases.
                if (context.TargetPattern == null)
                {
                    return;
                }
                else if (context.TargetPattern.Header == null)
                {
                    return;
                }

                // 取得に失敗したらIDマスタ不正
                if (context.Retrieve(context.TargetPattern.Header.Id, true) == false)
                {
                    // Retrieve with the lock flag returning false means no stored header has this
                    // Id; the message is built from the caller's header.
                    throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage("決算届ヘッダー", context.TargetPattern.Header));
                }
            }

            /// <summary>
            /// 決算届注記
            /// </summary>
            /// <param name="context">メソッドコンテキスト。</param>
            private void CheckNotes(BCMcaFinancialDeliverablesPatternMethodContext context)
            {
                // headerIdは、前段でチェック済み。
                if (!context.RetrieveNotes(context.TargetPattern.Header.Id, true))
                {
                    // A failed notes retrieval returns without reporting an error, so no note Id
                    // is checked in that case.
                    return;
                }

                // Every caller note Id must be among the stored notes retrieved for this header;
                // the first unmatched Id throws, so a note not stored under this header is
                // rejected.
                context.NotesTargetList.ForEach(item =>
                {
                    // 一致するものがなかったら、IDマスタ不正
                    if (context.NotesSourceDict.ContainsKey(item.Id) == false)
                    {
                        throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage("決算届注記", item));
                    }
                });
            }
        }

        /// <summary>
        /// 注記変更メソッドの検査クラス（未変更）。
        /// </summary>
        private class Constraint未変更2 : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件チェック。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                CheckHeader(methodContext);
                CheckNotes(methodContext);
            }

            /// <summary>
            /// 決算届ヘッダー。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            private void CheckHeader(BCMethodContext methodContext)
            {
                IMasterName target = methodContext.Target as IMasterName;
                // The update constraint runs against this context with error code 004 and a
                // message built from the header through IMasterName.
                methodContext.CheckConstraint(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(Info, target)));
            }

            /// <summary>
            /// 決算届注記。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト。</param>
            private static void CheckNotes(BCMethodContext methodContext)
            {
                BCMcaFinancialDeliverablesPatternMethodContext context = methodContext as BCMcaFinancialDeliverablesPatternMethodContext;
                // Returns when the header is missing; the null-parameter check in ModifyNotes
                // normally rules this out before this point.
                if (context == null || context.Target == null || context.TargetPattern.Header == null)
                {
                    return;
                }

                // 取得に失敗したら返却
                if (context.RetrieveNotes(context.TargetPattern.Header.Id, true) == false)
                {
                    return;
                }

                // The message names the header rather than the note, so a failing note is reported
                // as an update problem on the whole pattern.
                IMasterName target = context.Target as IMasterName;

                // ループで回して、全件検査する
                BCMethodContext shadowContext = new BCMethodContext();
                BEMcaFinancialDeliverablesNotes notesSource;
                // Each note is checked on a separate shadow context, with Target as the caller's
                // note and Source as the stored note, so ConstraintUpdate sees one pair at a time
                // and its result is inspected here instead of landing on the main result. Notes
                // without a stored match are skipped.
                foreach (BEMcaFinancialDeliverablesNotes notesTarget in context.NotesTargetList)
                {
                    shadowContext.Target = notesTarget;

                    if (context.NotesSourceDict.TryGetValue(notesTarget.Id, out notesSource))
                    {
                        shadowContext.Source = notesSource;

                        // 更新制約に違反していないかチェック
                        if (shadowContext.CheckConstraint(new ConstraintUpdate()).Status == BusinessStatus.Error)
                        {
                            // エラーなら変更
                            context.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2(Info, target));
                            // Only the first failing note sets error 004 on the main context; the
                            // loop stops there.
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region 会計差分比較

        /// <summary>
        /// No.4506 内部用会計差分スクリプト版数更新。
        /// </summary>
        /// <param name="newVersion">新しい版数。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_UpdateLayoutVersion_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessResult IBCMcaFinancialDeliverablesPatternInternal.UpdateLayoutVersion_Internal(string newVersion)
        {
            BusinessResult businessResult = new BusinessResult();

            // 呼び出しメソッドの設定
            BCMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_UpdateLayoutVersion_Internal;

            // All locks are taken before the layout update; if that fails the method returns
            // before the try block, so Unlock is never called for locks that were not obtained.
            businessResult = methodContext.CheckConstraint(new ConstraintBeginAllLocks());
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            try
            {
                LayoutUpdateFactory.Create(newVersion).UpdateLayoutVersion();
            }
            finally
            {
                // Unlock in finally releases the locks whether the layout update returns or
                // throws.
                methodContext.Unlock();
            }

            return businessResult;
        }

        /// <summary>
        /// レイアウト更新のファクトリ
        /// </summary>
        private static class LayoutUpdateFactory
        {
            /// <summary>
            /// 引数版数からクラスのインスタンスを作成する
            /// </summary>
            /// <param name="version">版数。</param>
            /// <returns>レイアウト更新クラス。</returns>
            public static LayoutUpdateBase Create(string version)
            {

                // 存在しない場合は、引数例外
                throw AccExceptionFactory.CreateArgumentException(version);
            }
        }

        /// <summary>
        /// レイアウトの基底クラス
        /// </summary>
        private class LayoutUpdateBase
        {
            /// <summary>
            /// 更新処理
            /// </summary>
            public virtual void UpdateLayoutVersion()
            {
            }
        }

        #endregion

        #region 【会計最終版】コネクト専用メソッド（紙様式レイアウト通り）

        /// <summary>
        /// コネクト専用_初期化（非公開）。
        /// </summary>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Initialize + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessResult IBCMcaFinancialDeliverablesPatternInternal.Initialize_Internal()
        {
            BusinessResult businessResult = new BusinessResult();
            // Initialization uses its own InitializeMethodContext, which provides
            // SatisfiesConstraints, ExecuteScriptFile and Unlock.
            McaFinancialDeliverablesPattern.InitializeMethodContext methodContext = new McaFinancialDeliverablesPattern.InitializeMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_Initialize;

            // 初期化制約チェック
            if (methodContext.SatisfiesConstraints() == false)
            {
                // When the initialization constraints are not satisfied, nothing is deleted and
                // the result is returned as the context left it.
                return businessResult;
            }

            // Existing data is deleted before the script runs, and this method does not restore it
            // if the script returns false; the finally block unlocks whether the script succeeds,
            // returns false or throws.
            try
            {
                // データ削除
                this.DeleteMcaFinancialDeliverablesDataAll();

                // コネクトデータ作成
                if (methodContext.ExecuteScriptFile() == false)
                {
                    // A false return still passes through finally, so Unlock runs before the
                    // result reaches the caller.
                    return businessResult;
                }
            }
            finally
            {
                // ロック解除
                methodContext.Unlock();
            }

            return businessResult;
        }

        /// <summary>
        /// データ削除（全件）
        /// </summary>
        private void DeleteMcaFinancialDeliverablesDataAll()
        {
            // Notes and layout rows, which refer to a header by HeaderId, are removed before the
            // header rows.
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().DeleteAll();
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesLayout().DeleteAll();
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().DeleteAll();
        }

        /// <summary>
        /// No.4745 検索（紙様式のレイアウト通りのデータ）（非公開）
        /// </summary>
        /// <param name="beCondition">検索条件。指定がなければ全件抽出。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_FindLayout + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEMcaFinancialDeliverablesLayout>> Acc.BusinessComponent.IBCMcaFinancialDeliverablesPatternInternal.FindLayout_Internal(BEMcaFinancialDeliverablesLayoutCondition beCondition)
        {
            BusinessEntityResult<List<BEMcaFinancialDeliverablesLayout>> businessResult = new BusinessEntityResult<List<BEMcaFinancialDeliverablesLayout>>();

            BCMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindLayout;

            string specInfo = ErrorMessageException.GetSpecMessage("決算届パターンの検索条件");
            // A search-condition-specific spec message is used; on Error, Select is skipped and
            // the result is returned without a Target.
            businessResult = methodContext.CheckConstraint(new ExceptionConstraintConditionSpec(specInfo)) as BusinessEntityResult<List<BEMcaFinancialDeliverablesLayout>>;
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            // ===== 以下、正常系 =====
            // データアクセス
            businessResult.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesLayout().Select(beCondition);

            return businessResult;
        }

        /// <summary>
        /// No.4745 【会計最終版】検索（注記）（非公開）
        /// </summary>
        /// <param name="beCondition">検索条件。指定がなければ全件抽出。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_FindNotes + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEMcaFinancialDeliverablesNotes>> IBCMcaFinancialDeliverablesPatternInternal.FindNotes_Internal(BEMcaFinancialDeliverablesNotesCondition beCondition)
        {
            BusinessEntityResult<List<BEMcaFinancialDeliverablesNotes>> businessResult = new BusinessEntityResult<List<BEMcaFinancialDeliverablesNotes>>();

            BCMethodContext methodContext = new BCMcaFinancialDeliverablesPatternMethodContext(businessResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindNotes;

            string specInfo = ErrorMessageException.GetSpecMessage("決算届パターンの検索条件");
            // Same flow as FindLayout_Internal, but reading notes; this one-argument Select
            // differs from the two-argument overload used in Get.
            businessResult = methodContext.CheckConstraint(new ExceptionConstraintConditionSpec(specInfo)) as BusinessEntityResult<List<BEMcaFinancialDeliverablesNotes>>;
            if (businessResult.Status == BusinessStatus.Error) { return businessResult; }

            // ===== 以下、正常系 =====
            // データアクセス
            businessResult.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().Select(beCondition);

            return businessResult;
        }

        #endregion

        #region 【会計最終版】コネクト専用メソッド（紙様式レイアウト通り）

        /// <summary>
        /// No.4746 コネクト専用_年度更新（非公開）。
        /// </summary>
        /// <param name="beHeaderList">決算届パターンヘッダー。</param>
        /// <param name="beLayoutList">決算届パターンレイアウト。</param>
        /// <param name="beNotesList">決算届パターン注記。</param>
        /// <returns>処理結果。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessResult IBCMcaFinancialDeliverablesPatternInternal.UpdateAnnual_Internal(
            List<BEMcaFinancialDeliverablesHeader> beHeaderList,
            List<BEMcaFinancialDeliverablesLayout> beLayoutList,
            List<BEMcaFinancialDeliverablesNotes> beNotesList)
        {
            // Existing rows are replaced wholesale: layout and notes are deleted before headers,
            // and headers are inserted before layout and notes, so rows carrying a HeaderId are
            // written only after the header rows exist. No constraint check or lock runs here; the
            // three lists go straight to BatchInsert.
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesLayout().DeleteAll();
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().DeleteAll();
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().DeleteAll();

            DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().BatchInsert(beHeaderList);
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesLayout().BatchInsert(beLayoutList);
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().BatchInsert(beNotesList);

            // The returned result is always new, and nothing from the data access calls is
            // recorded on it.
            return new BusinessResult();
        }

        #endregion

        /// <summary>
        /// データベース制約名。
        /// </summary>
        internal static class DbConstraints
        {
            // 決算届ヘッダー
            public const string PK_McaFinancialDeliverablesHeader = "PK_McaFinancialDeliverablesHeader";
            public const string UK_McaFinancialDeliverablesHeader_PaperPattern = "UK_McaFinancialDeliverablesHeader_PaperPattern";

            // 決算届パターンレイアウト
            public const string PK_McaFinancialDeliverablesLayout = "PK_McaFinancialDeliverablesLayout";
            /// <summary>
            /// The FK names show that layout and notes rows link to a header through HeaderId, the
            /// dependency that the delete and insert orders above follow.
            /// </summary>
            public const string FK_McaFinancialDeliverablesLayout_HeaderId = "FK_McaFinancialDeliverablesLayout_HeaderId";

            // 決算届注記
            public const string PK_McaFinancialDeliverablesNotes = "PK_McaFinancialDeliverablesNotes";
            public const string UK_McaFinancialDeliverablesNotes_HeaderId_OrderNumber = "UK_McaFinancialDeliverablesNotes_HeaderId_OrderNumber";
            public const string FK_McaFinancialDeliverablesNotes_HeaderId = "FK_McaFinancialDeliverablesNotes_HeaderId";
        }
    }
}
