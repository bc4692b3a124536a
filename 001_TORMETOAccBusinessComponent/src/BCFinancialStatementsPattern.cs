/*
 * Creates a financial statements pattern header together with its layout, edit values and notes,
 * in one of two modes. In Pattern mode the header takes the given data pattern and the newest
 * QEDRawData title set, and the edit, notes and layout rows come from three script files. In
 * Annual mode the header takes its title set, pattern and version from an existing header, and
 * that header's notes, layouts and edit values are copied row by row with the IDs remapped. Checks
 * are queued on a method context, a named lock is taken, and only then are the checks run. Most
 * failures come back as an error result; an invalid mode or an unexpected key violation throws
 * instead.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Services;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [C#]決算書パターン
    /// [解 説] 決算書パターンの生成・変更・繰越・削除を行う。
    /// [備 考]
    /// </summary>
    [ExceptionContext("決算書パターン", "BCFSP", ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext()]
    [OperationLogContext()]
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
    {
        # region 定数定義

        internal const string Info = "決算書パターン";
        internal const string ErrCode = "BCFSP";
        /// <summary>
        /// Appended to a method code to build the error code on the MethodException attribute, so
        /// Create reports "BCFSP010" + "900", giving "BCFSP010900".
        /// </summary>
        internal const string ExpErrCode = "900";

        // メソッドコンテキストに使用するメソッド単位の定数
        private const string MethodCode_Create = "BCFSP010";
        private const string MethodCode_Modify = "BCFSP020";
        private const string MethodCode_ModifyHeader = "BCFSP021";
        private const string MethodCode_Reflect = "BCFSP591";
        private const string MethodCode_Erase = "BCFSP030";
        private const string MethodCode_Find = "BCFSP050";
        private const string MethodCode_Get = "BCFSP060";
        private const string MethodCode_GetHeader = "BCFSP062";
        private const string MethodCode_GetCount = "BCFSP070";
        private const string MethodCode_ModifyNotes = "BCFSP505";
        private const string MethodCode_UpdateLayoutVersion = "BCFSP662";
        private const string MethodCode_FindLayout = "BCFSP904";
        private const string MethodCode_FindEdit_Internal = "BCFSP905";
        private const string MethodCode_FindNote_Internal = "BCFSP906";
        private const string MethodCode_Initialize_Internal = "BCFSP703";
        private const string MethodCode_AdjustCodeLength_Internal = "BCFSP612";
        private const string MethodCode_BatchErase_Internal = "BCFSP701";
        private const string MethodCode_GetUniquePatternName = "BCFSP927";
        private const string MethodCode_UpdateAnnual_Internal = "BCFSP951";

        // エラーメッセージ
        private const string ErrorMessage_null = "指定した{0}に null が設定されています。({1})";

        # endregion

        # region BC直接呼出メソッド

        /// <summary>
        /// [C#]決算書パターンの生成
        /// [解 説] 指定された決算書パターンの生成を行う。
        /// </summary>
        /// <param name="duplicationType">複製モード</param>
        /// <param name="masterHeaderId">決算書ヘッダーＩＤ</param>
        /// <param name="dataPattern">規定パターンＩＤ</param>
        /// <param name="beFSHeaderCreate">生成対象の決算書ヘッダー</param>
        /// <returns>処理結果に応じたビジネスエンティティのコレクション</returns>
        /// <overloads cref="Create(DuplicationType, int, int, BEFinancialStatementsHeader)">複製モードによる生成指定オーバロード</overloads>
        [TransactionSupport()]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Create + ExpErrCode)]
        public BusinessEntityResult<BEFinancialStatementsHeader> Create(DuplicationType duplicationType, int masterHeaderId, int dataPattern, BEFinancialStatementsHeader beFSHeaderCreate)
        {
            // This object is handed to the method context, but it is replaced by whatever
            // CheckConstraints returns. Every later assignment lands on that returned object.
            BusinessEntityResult<BEFinancialStatementsHeader> result = new BusinessEntityResult<BEFinancialStatementsHeader>();
            BCFinancialStatementsPatternMethodContext mc = new BCFinancialStatementsPatternMethodContext(result);
            // Target and MethodCode are set on the context before any constraint is queued. Later
            // reads of mc.Source, mc.LockName, mc.MasterName and the data file paths all come from
            // this same context.
            mc.Target = beFSHeaderCreate;
            mc.MethodCode = MethodCode_Create;

            // 生成モードチェック
            if ((duplicationType != DuplicationType.Pattern) && (duplicationType != DuplicationType.Annual))
            {
                // Only Pattern and Annual are accepted. This test runs before any constraint is
                // queued or any lock is taken, so a bad mode throws at once instead of returning
                // an error result.
                throw new TormetoArgumentException(string.Format("operationType に不正な値 {0}が渡されました。", duplicationType));
            }

            // リクエスト値チェック
            mc.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書ヘッダー")));
            // Constraints are only collected here; none of them is evaluated until
            // CheckConstraints runs after the lock is taken.
            mc.Constraints.Add(new ExceptionConstraintEntitySpec(beFSHeaderCreate));

            // 生成モードが『パターン』『新規』の場合は複製元の情報を参照しない
            if (duplicationType == DuplicationType.Annual)
            {
                // 複製元の存在チェック
                mc.Constraints.Add(new ConstraintExistHeader(masterHeaderId));
            }
            else
            {
                // 規定パターンＩＤチェック
                mc.Constraints.Add(new ExceptionConstraintWrongDataPattern(dataPattern));
            }

            // 生成モードに対応したデータファイルの存在チェック
            mc.Constraints.Add(new ExceptionConstraintInitDataFileNotExist(duplicationType));

            // 同時実行制御に使用するロックオブジェクトの生成とロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(mc.LockName);

            // チェック実行
            result = (BusinessEntityResult<BEFinancialStatementsHeader>)mc.CheckConstraints();

            // A failed check returns before the header is touched, so nothing is written to the
            // database.
            if (result.Status == BusinessStatus.Error)
            {
                // チェック制約エラー
                return result;
            }

            // Id is cleared before the insert, so any ID the caller set is discarded. The stored
            // header, including its ID, is read back into result.Target.
            beFSHeaderCreate.Id = 0;

            // Declared outside the switch but filled only in the Pattern branch.
            BusinessEntityResult<List<BETitleSet>> titleSetResult = null;
            switch (duplicationType)
            {
                // dataPattern is used only in this branch; in Annual mode the pattern comes from
                // the source header.
                case DuplicationType.Pattern:
                    // 複製モードが『パターンの生成』の場合
                    // 複製元情報の取得
                    beFSHeaderCreate.Pattern = dataPattern;

                    // 最新のタイトルセットＩＤを取得
                    titleSetResult = BCFactory.Instance.CreateBCTitleSet().Find(new BETitleSetCondition() { BookType = BookType.QEDRawData, BookTypeOperator = WhereQueryOperator.Equal, OrderBy = BETitleSetCondition.OrderByType.TitleSetIdDesc });
                    // If the title set search fails, its result is nested as InnerResult and the
                    // header is never inserted.
                    if (titleSetResult.Status == BusinessStatus.Error)
                    {
                        // 検索失敗
                        result.InnerResult = titleSetResult;
                        return result;
                    }

                    // 決算書ヘッダ用のタイトルセットＩＤ
                    beFSHeaderCreate.TitleSetId = 0;
                    // The search is ordered by TitleSetIdDesc, so element 0 has the highest ID:
                    // found IDs 7, 5 and 2 give TitleSetId 7. If nothing is found, TitleSetId
                    // stays 0.
                    if (titleSetResult.Target.Count > 0)
                    {
                        beFSHeaderCreate.TitleSetId = titleSetResult.Target[0].Id;
                    }

                    // 新規作成のため、バージョンは0とする
                    beFSHeaderCreate.Version = 0;

                    break;
                case DuplicationType.Annual:
                    // 複製モードが『決算書の生成』の場合
                    // 複製元情報の取得
                    BEFinancialStatementsHeader beOldHeader = (BEFinancialStatementsHeader)mc.Source;
                    // Title set, pattern and version all carry over from the source header, so the
                    // copy stays on the same pattern and version as its source.
                    beFSHeaderCreate.TitleSetId = beOldHeader.TitleSetId;
                    beFSHeaderCreate.Pattern = beOldHeader.Pattern;
                    // バージョンは複製元を引き継ぐ
                    beFSHeaderCreate.Version = beOldHeader.Version;

                    break;
                default:
                    // Mirrors the mode check above; any value other than the two handled cases
                    // throws.
                    throw new TormetoArgumentException(string.Format("DuplicationType に不正な値 {0}が渡されました。", duplicationType));
            }

            // Covers the header insert and all copying. Only a ReferenceConstraintException or a
            // DuplicateKeyConstraintException is turned into an error result below; other
            // exceptions propagate.
            try
            {
                // ヘッダー生成 呼び出し
                result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().InsertHeader(beFSHeaderCreate);

                // Filled only in Annual mode, where it carries the source notes into the batch
                // insert.
                BusinessEntityResult<List<BEFinancialStatementsNotes>> noteResult = null;

                BEFinancialStatementsLayoutAndEditCondition beCondition = null;
                // 生成モードによって、レイアウト、編集データ、注記情報の複製する場所が違う
                // (生成モード：パターン→データファイルから取得)
                // (生成モード：決算書→マスタから取得)
                // 先に、スクリプトファイルの実行に使用するデータを定義する。
                BEDatabaseScriptCondition beDatabaseScriptCondition = new BEDatabaseScriptCondition()
                {
                    AutoNewId = true, 
                    RefTargetTables = new Dictionary<string, int>(){ 
                        {"FinancialStatementsHeader", 0},
                        {"FinancialStatementsLayout", 0},
                        {"FinancialStatementsEdit", 0},
                        {"FinancialStatementsNotes", 0}
                    },
                    Behavior = DatabaseScriptBehavior.AutoNewId | DatabaseScriptBehavior.UpdateVersion,
                };

                // 生成モードチェック
                switch (duplicationType)
                {
                    // One script condition object serves all three scripts, and only TargetTable
                    // is changed between runs. Scripts run in the order edit, notes, layout, and
                    // the first failure stops the rest.
                    case DuplicationType.Pattern:
                        // パターンから複製の場合、
                        // データファイルから、レイアウト、編集値が格納データファイルを実行する。

                        // // <編集値の複製>
                        //   スクリプトファイルの作成
                        beDatabaseScriptCondition.TargetTable = "FinancialStatementsEdit";
                        // The script path comes from the context and depends on the creation mode.
                        BusinessIntResult editScriptResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(mc.DataFilePathEdit, beDatabaseScriptCondition);
                        // On failure, constraint error "302" is set on the context and the script
                        // result is nested. Scripts later in the order are not run.
                        if (editScriptResult.Status == BusinessStatus.Error)
                        {
                            // スクリプトファイル実行失敗
                            mc.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
                            result.InnerResult = editScriptResult;
                            return result;
                        }

                        // // <注記情報の複製>
                        //   スクリプトファイルの作成
                        beDatabaseScriptCondition.TargetTable = "FinancialStatementsNotes";
                        BusinessIntResult NoteScriptResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(mc.DataFilePathNotes, beDatabaseScriptCondition);
                        if (NoteScriptResult.Status == BusinessStatus.Error)
                        {
                            // スクリプトファイル実行失敗
                            mc.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
                            result.InnerResult = NoteScriptResult;
                            return result;
                        }

                        // // <レイアウトの複製>
                        //   スクリプトファイルの作成
                        beDatabaseScriptCondition.TargetTable = "FinancialStatementsLayout";
                        BusinessIntResult layoutScriptResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(mc.DataFilePathLayout, beDatabaseScriptCondition);
                        if (layoutScriptResult.Status == BusinessStatus.Error)
                        {
                            // スクリプトファイル実行失敗
                            mc.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
                            result.InnerResult = layoutScriptResult;
                            return result;
                        }

                        // レイアウト情報、編集値情報を取得する
                        // レイアウト情報のIDはデータファイルから削除しているため、指定は形式のみ  
                        beCondition = new BEFinancialStatementsLayoutAndEditCondition()
                        {
                            FinancialStatementsHeaderId = result.Target.Id,
                            FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal,
                        };

                        // Layouts are read back by the new header's ID, which selects the rows
                        // just loaded by the layout script.
                        BusinessEntityResult<List<BEFinancialStatementsLayout>> getLayoutResult = this.FindLayout(beCondition);

                        // The header's version is taken from the first layout row, so the layout
                        // script must have produced at least one row for this header.
                        result.Target.Version = getLayoutResult.Target[0].Version;

                        int count = 0;
                        // パターンから生成の場合、最終更新日を更新する
                        DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateHeader(result.Target, out count);

                        break;
                    // Here the rows are copied from the source header's stored notes, layouts and
                    // edit values rather than from data files.
                    case DuplicationType.Annual:
                        // 決算書から生成の場合、
                        // マスターレイアウト、マスター編集値テーブルからコピーする

                        // 注記情報取得
                        noteResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindNote_Internal(new BEFinancialStatementsLayoutAndEditCondition() { FinancialStatementsHeaderId = masterHeaderId, FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal });
                        // The note lookup is filtered on masterHeaderId, so the notes copied are
                        // those of the source header.
                        if (noteResult.Status == BusinessStatus.Error)
                        {
                            mc.SetConstraintError("302", noteResult.ErrorMessage);
                            result.InnerResult = noteResult;
                            return result;
                        }

                        // レイアウト情報、編集値情報を取得する
                        beCondition = new BEFinancialStatementsLayoutAndEditCondition()
                        {
                            FinancialStatementsHeaderId = masterHeaderId,
                            FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal,
                            OrderBy = BEFinancialStatementsLayoutAndEditCondition.OrderByType.OldLayoutIdAsc
                        };
                        // Layouts are ordered by OldLayoutIdAsc. The same condition, with the same
                        // ordering, is reused for the edit lookup below.
                        BusinessEntityResult<List<BEFinancialStatementsLayout>> masterLayoutResult = this.FindLayout(beCondition);
                        if (masterLayoutResult.Status == BusinessStatus.Error)
                        {
                            mc.SetConstraintError("302", masterLayoutResult.ErrorMessage);
                            result.InnerResult = masterLayoutResult;
                            return result;
                        }

                        // A failure here returns after the header and before any layout, edit or
                        // note row has been copied.
                        BusinessEntityResult<List<BEFinancialStatementsEdit>> masterEditResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(beCondition);
                        if (masterEditResult.Status == BusinessStatus.Error)
                        {
                            mc.SetConstraintError("302", masterEditResult.ErrorMessage);
                            result.InnerResult = masterEditResult;
                            return result;
                        }

                        // 新規の編集値クラスを作成する
                        List<BEFinancialStatementsEdit> registEditList = new List<BEFinancialStatementsEdit>();
                        // 編集値を移したレイアウトIDのリストを作成する
                        List<int> newLayoutIndexList = new List<int>();
                        // Each edit value is cloned onto the new header, and the position of its
                        // layout in the source layout list is recorded. Example: source layouts
                        // with IDs 10, 11 and 12 and an edit on layout 12 record index 2.
                        // FindIndex gives -1 when no layout matches, so each edit's layout must be
                        // among the source layouts.
                        masterEditResult.Target.ForEach(edit =>
                            {
                                BEFinancialStatementsEdit newEdit = edit.Clone();
                                newEdit.FinancialStatementsHeaderId = result.Target.Id;

                                // レイアウトのindexを取得
                                int masterLayoutIndex = masterLayoutResult.Target.FindIndex(layout => { return layout.Id == edit.FinancialStatementsLayoutId; });
                                // レイアウトのindexを追加する
                                newLayoutIndexList.Add(masterLayoutIndex);

                                registEditList.Add(newEdit);
                            });

                        // 複製したレイアウトを取得する
                        // ヘッダーIDを新しいものに置き換える
                        int insertRowsLayout = 0;
                        // The fetched source layout entities themselves are retargeted to the new
                        // header; they are not cloned first.
                        masterLayoutResult.Target.ForEach(item =>
                        {
                            item.FinancialStatementsHeaderId = result.Target.Id;
                        });

                        // The mapping below depends on this returned list holding the new layouts
                        // at the same positions as the list passed in.
                        List<BEFinancialStatementsLayout> newLayoutList = DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Layout(masterLayoutResult.Target, out insertRowsLayout, true);

                        // レイアウトIDの関連付け
                        // 複製したレイアウトのリストから、レイアウトのIDを取得し、編集値に格納する
                        // ※編集値を格納したリストとレイアウトのリストはindexの順が同じである
                        int layoutIndex = 0;
                        // Edit number k takes the new ID of the layout at newLayoutIndexList[k].
                        // With recorded index 2 and new layout IDs 51, 52 and 53, the edit gets
                        // 53. The counter stays in step because both lists were filled in the same
                        // loop.
                        registEditList.ForEach(edit =>
                        {
                            // 編集値にレイアウトのIDを格納する
                            edit.FinancialStatementsLayoutId = newLayoutList[newLayoutIndexList[layoutIndex]].Id;
                            layoutIndex++;
                        });
                        // This counter is filled by the edit insert and then passed by ref to the
                        // notes insert as well.
                        int insertRowsEdit = 0;

                        // 編集値を複製
                        DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Edit(registEditList, out insertRowsEdit, true);

                        // 新規の注記情報を作成
                        noteResult.Target.ForEach(item =>
                        {
                            // As with the layouts, the fetched note entities are changed in place
                            // to point at the new header.
                            item.FinancialStatementsHeaderId = result.Target.Id;
                        }); 

                        // 注記を複製
                        DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Notes(noteResult.Target, ref insertRowsEdit, true);

                        // All rows were copied, so result.Target still holds the header inserted
                        // at the start.
                        break;
                    default: 
                        throw new TormetoArgumentException(string.Format("DuplicationType に不正な値 {0}が渡されました。", duplicationType));
                }
            }
            catch (ReferenceConstraintException rcEx)
            {
                // Only foreign key violations listed below become an error result; any other is
                // rethrown unchanged.
                ConstraintReferenceTo cr = null;
                switch (rcEx.Constraint)
                {
                    // A missing title set for the header becomes constraint error "007", with the
                    // header name in the message.
                    case "FK_FinancialStatementHeader_TitleSetId":
                        // 参照先のタイトルセットが存在しないため、追加処理を実行できません。
                        cr = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(mc.MasterName, beFSHeaderCreate.Name, "タイトルセット"));
                        break;

                    default:
                        // 想定外の制約は再スロー
                        throw;
                }
                // The constraint is set on the context, and the context's result is returned as
                // the error.
                return (BusinessEntityResult<BEFinancialStatementsHeader>)mc.SetConstraintError(cr);
            }
            catch (DuplicateKeyConstraintException dkEx)
            {
                // As with foreign keys, only the unique keys listed become an error result; others
                // are rethrown.
                ConstraintUnique cu = null;
                switch (dkEx.Constraint)
                {
                    // A duplicate header name becomes constraint error "009", naming the header.
                    case "UK_FinancialStatementHeader_Name":
                        // 決算書名に同じ値が存在します。
                        cu = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(mc.MasterName, beFSHeaderCreate.Name));
                        break;

                    default:
                        // 想定外の制約は再スロー
                        throw;
                }
                return (BusinessEntityResult<BEFinancialStatementsHeader>)mc.SetConstraintError(cu);
            }
            // On success the result holds the inserted header, whose version was refreshed from
            // the layout in Pattern mode.
            return result;
        }
        #endregion
    }
}
