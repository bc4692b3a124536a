/*
 * Business operations for BuGroup master records, each holding a list of entries that point at
 * either a Bu or another BuGroup. Each operation builds a BCBuGroupMethodContext around a fresh
 * result and registers IBusinessConstraint checks, both the nested classes here and shared ones.
 * It takes named sync locks where needed, runs CheckConstraints and returns early on error, then
 * calls DABuGroup. Database constraint exceptions are matched by the names in DbConstraints and
 * turned into constraint errors on the context. Operations that begin a lock through
 * ConstraintBeginLock or ConstraintBeginAllLocks call methodContext.Unlock only on the success
 * path, and writers fill the @-placeholders of their OperationLogEntry text through
 * BPContext.SetOpLogSummary. UpdateAnnual_Internal also remaps ids through OrgId, so groups
 * brought in from another area keep their entry links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門グループビジネスコンポーネントクラスです。
    /// </summary>
    [ExceptionContext("部門グループ", "BCBUG")]
    [LoggingContext]
    [SessionContext]
    [OperationLogContext]
    public class BCBuGroup : ContextBoundObject, IBCBuGroup, IBCBuGroupInternal
    {
        /// <summary>
        /// 情報
        /// </summary>
        internal const string Info = "部門グループ";

        /// <summary>
        /// エラーコード
        /// </summary>
        internal const string ErrCode = "BCBUG";

        /// <summary>
        /// 例外エラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 作成
        /// </summary>
        private const string MethodCode_Create = "BCBUG010";

        /// <summary>
        /// 修正
        /// </summary>
        private const string MethodCode_Modify = "BCBUG020";

        /// <summary>
        /// 削除
        /// </summary>
        private const string MethodCode_Erase = "BCBUG030";

        /// <summary>
        /// 検索
        /// </summary>
        private const string MethodCode_Find = "BCBUG050";

        /// <summary>
        /// 取得
        /// </summary>
        private const string MethodCode_Get = "BCBUG060";

        /// <summary>
        /// 件数取得
        /// </summary>
        private const string MethodCode_GetCount = "BCBUG070";

        /// <summary>
        /// コード変更
        /// </summary>
        private const string MethodCode_ChangeCode = "BCBUG040";

        /// <summary>
        /// 拡張コード変更
        /// </summary>
        private const string MethodCode_ChangeExtendedCode = "BCBUG041";

        /// <summary>
        /// キャッシュ同期
        /// </summary>
        private const string MethodCode_SyncCache = "BCBUG120";

        /// <summary>
        /// 展開
        /// </summary>
        private const string MethodCode_Expand_Internal = "BCBUG300";

        /// <summary>
        /// 展開（キャッシュ）
        /// </summary>
        private const string MethodCode_ExpandCache_Internal = "BCBUG318";

        /// <summary>
        /// 含まれるマスター数取得
        /// </summary>
        private const string MethodCode_GetContainMasterCount = "BCBUG310";

        /// <summary>
        /// 明細項目変更
        /// </summary>
        private const string MethodCode_ModifyEntry_Internal = "BCBUG510";

        /// <summary>
        /// コード桁数変更
        /// </summary>
        private const string MethodCode_AdjustCodeLength = "BCBUG612";

        /// <summary>
        /// 一括削除（内部処理）
        /// </summary>
        private const string MethodCode_BatchErase_Internal = "BCBUG701";

        /// <summary>
        /// 一括作成
        /// </summary>
        private const string MethodCode_BatchCreate = "BCBUG601";

        /// <summary>
        /// 更新区分更新
        /// </summary>
        private const string MethodCode_UpdateOrgID = "BCBUG920";

        /// <summary>
        /// 更新区分更新（内部処理）
        /// </summary>
        private const string MethodCode_UpdateAnnual = "BCBUG951";

        #region DBエラーハンドル用の制約名称

        /// <summary>
        /// Constraint names reported by the database layer; the catch blocks below switch on
        /// DuplicateKeyConstraintException.Constraint or ReferenceConstraintException.Constraint
        /// against these to pick a message, and rethrow any name not listed.
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// PK_BuGroup
            /// </summary>
            public const string PK_BuGroup = "PK_BuGroup";

            /// <summary>
            /// UK_BuGroup_Code
            /// </summary>
            public const string UK_BuGroup_Code = "UK_BuGroup_Code";

            /// <summary>
            /// UK_BuGroup_ExtendedCode
            /// </summary>
            public const string UK_BuGroup_ExtendedCode = "UK_BuGroup_ExtendedCode";

            /// <summary>
            /// UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId
            /// </summary>
            public const string UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId = "UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId";

            /// <summary>
            /// FK_BuGroupEntry_EntryBuId
            /// </summary>
            public const string FK_BuGroupEntry_EntryBuId = "FK_BuGroupEntry_EntryBuId";

            /// <summary>
            /// FK_BuGroupEntry_EntryBuGroupId
            /// </summary>
            public const string FK_BuGroupEntry_EntryBuGroupId = "FK_BuGroupEntry_EntryBuGroupId";
        }

        #endregion

        #region 制約

        /// <summary>
        /// 部門グループ内容整合チェック制約
        /// </summary>
        private sealed class ExceptionConstraintBuGroupEntry : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private const string ErrorMessage = "部門グループ '{0} {1}' の部門グループ内容に誤りがあります。";

            /// <summary>
            /// エラーメッセージ（2行目）
            /// </summary>
            private const string ErrorMessageSecondLine = "部門IDと部門グループIDのどちらか一方を指定してください。";

            #endregion

            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // ビジネスエンティティから部門グループを取得
                BEBuGroup target = methodContext.Target as BEBuGroup;

                // An entry is valid only when exactly one of EntryBuGroupId and EntryBuId is
                // non-zero: (0, 5) and (3, 0) pass, while (0, 0) and (3, 5) fail. Exists stops at
                // the first bad entry, and one bad entry rejects the whole group.
                if (target.BuGroupEntryList.Exists(targetEntry =>
                    (targetEntry.EntryBuGroupId == 0 && targetEntry.EntryBuId == 0)
                    || (targetEntry.EntryBuGroupId != 0 && targetEntry.EntryBuId != 0)))
                {
                    // The message names the group by code and name and adds a second line telling
                    // the user to set only one of the two ids.
                    throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name) + Environment.NewLine + ErrorMessageSecondLine,
                        EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 部門グループコード桁数整合チェック制約
        /// </summary>
        private sealed class ExceptionConstraintBuGroupCodeLength : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private static readonly string ErrorMessage =
                 BaseFramework.Menu.Organization.ReplaceCompanyText("部門グループ '{0} {1}' は会社基本情報の部門グループコード桁数を超えています。");

            #endregion

            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // ビジネスエンティティから部門グループを取得
                BEBuGroup target = methodContext.Target as BEBuGroup;

                // メソッドコンテキストを取得
                BCBuGroupMethodContext method = methodContext as BCBuGroupMethodContext;

                // 会社基本情報を取得する
                if (method.Comp == null)
                {
                    // BuGroupCodeLength comes from the company settings; when the caller did not
                    // preset Comp they are loaded here, and if loading fails the length check is
                    // skipped instead of reported.
                    if (!method.RetrieveComp())
                    {
                        return;
                    }
                }

                // 部門グループの桁数チェック
                if ((target.Code.Length - 1) > method.Comp.BuGroupCodeLength)
                {
                    // Reached when Code.Length - 1, the code length without its first character,
                    // exceeds BuGroupCodeLength: with a length of 4, "*0012" gives 4 and passes,
                    // while "*00123" gives 5 and throws.
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat(ErrorMessage, target.Code, target.Name);

                    // Thrown with a Warning entry type instead of being recorded through
                    // SetConstraintError; the template went through ReplaceCompanyText once, when
                    // the static field was initialised.
                    throw new TormetoBCException(message.ToString(), EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 部門グループコード桁数整合チェック制約（数字のみに対して）
        /// </summary>
        private sealed class ExceptionConstraintBuGroupNumberCodeLength : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private static readonly string ErrorMessage =
                 BaseFramework.Menu.Organization.ReplaceCompanyText("部門グループ '{0} {1}' は会社基本情報の部門グループコード桁数と一致していません。");

            #endregion

            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // ビジネスエンティティから部門グループを取得
                BEBuGroup target = methodContext.Target as BEBuGroup;

                // The first regex match must cover the whole code, so only codes made of '*'
                // followed by digits go on to the check: "*0012" matches itself and continues,
                // while "*12A" matches only "*12" and returns.
                if (Regex.Match(target.Code, "[*][0-9]*").Value != target.Code)
                {
                    return;
                }

                // メソッドコンテキストを取得
                BCBuGroupMethodContext method = methodContext as BCBuGroupMethodContext;

                // 会社基本情報を取得する
                if (method.Comp == null)
                {
                    // Same lazy load of company settings as the length-cap constraint; a failed
                    // load skips the check.
                    if (!method.RetrieveComp())
                    {
                        return;
                    }
                }

                // 部門グループの桁数チェック
                if ((target.Code.Length - 1) != method.Comp.BuGroupCodeLength)
                {
                    // Unlike the previous constraint, which only caps the length, numeric codes
                    // must match it exactly: with BuGroupCodeLength 4, "*012" gives 3 and is
                    // rejected here even though it passes the cap.
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat(ErrorMessage, target.Code, target.Name);

                    throw new TormetoBCException(message.ToString(), EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 部門グループ一意性整合チェック制約
        /// </summary>
        private sealed class ExceptionConstraintBuGroupUnique : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private const string ErrorMessage = "部門グループ '{0} {1}' に部門ID、部門グループIDの組み合わせが同じものが設定されています。";

            #endregion

            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // ビジネスエンティティから部門グループを取得
                BEBuGroup target = methodContext.Target as BEBuGroup;

                // A Target that is null or not a BEBuGroup ends the check without error.
                if (target == null)
                {
                    return;
                }

                // BuGroupEntryComparer decides which entries count as equal; HashSet.Add returns
                // false for the second of two equal entries, so Exists below stops at the first
                // repeat within this one group.
                HashSet<BEBuGroupEntry> hashSet = new HashSet<BEBuGroupEntry>(new BuGroupEntryComparer());

                if (target.BuGroupEntryList.Exists(beEntry => { return !hashSet.Add(beEntry); }))
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name), EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 部門グループ一意性整合チェック制約
        /// </summary>
        private sealed class ExceptionConstraintBuGroupUniqueForList : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private const string ErrorMessage = "部門グループ '{0} {1}' に部門ID、部門グループIDの組み合わせが同じものが設定されています。";

            #endregion

            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Works on method.Targets instead of Target, so it checks every group of a list in
                // one call.
                BCBuGroupMethodContext method = methodContext as BCBuGroupMethodContext;

                // 会社基本情報を取得する
                if (method.Comp == null)
                {
                    // If company settings cannot be loaded, the whole check is skipped.
                    if (!method.RetrieveComp())
                    {
                        return;
                    }
                }

                List<BEBuGroup> targetList = method.Targets;

                // A null Targets list ends the check without error.
                if (targetList == null)
                {
                    return;
                }

                // Each group gets its own HashSet, so the same Bu or BuGroup may appear in entries
                // of different groups; only a repeat inside one group's BuGroupEntryList throws,
                // naming that group, and the first such group stops the loop.
                targetList.ForEach(beBuGroup =>
                    {
                        HashSet<BEBuGroupEntry> hashSet = new HashSet<BEBuGroupEntry>(new BuGroupEntryComparer());

                        if (beBuGroup.BuGroupEntryList.Exists(beEntry => { return !hashSet.Add(beEntry); }))
                        {
                            throw new TormetoBCException(string.Format(ErrorMessage, beBuGroup.Code, beBuGroup.Name), EventLogEntryType.Warning);
                        }
                    });
            }

            #endregion
        }

        /// <summary>
        /// 更新区分更新時部門グループコード桁数整合チェック制約
        /// </summary>
        private sealed class ConstraintUpdateAnnualBuGroupCodeLength : IBusinessConstraint
        {
            #region IBusinessConstraintメンバ

            /// <summary>
            /// 制約チェック
            /// </summary>
            /// <param name="methodContext"></param>
            public void Check(BCMethodContext methodContext)
            {
                // メソッドコンテキストを取得
                BCBuGroupMethodContext method = methodContext as BCBuGroupMethodContext;

                // Check is public here instead of an explicit interface implementation; a context
                // of another type ends the check without error.
                if (method == null)
                {
                    return;
                }

                // 会社基本情報を取得する
                if (method.Comp == null)
                {
                    if (!method.RetrieveComp())
                    {
                        return;
                    }
                }

                // An empty Targets list returns before Max, which would throw on an empty
                // sequence.
                if (method.Targets.Count == 0)
                {
                    return;
                }

                #region エラーチェック

                // Whole codes are compared, hence the +1 for the leading character: with
                // BuGroupCodeLength 4, codes of up to 5 characters such as "*0012" pass, and any
                // longer code anywhere in the list sets error 311.
                if (method.Targets.Max(target => { return target.Code.Length; }) > (method.Comp.BuGroupCodeLength + 1))
                {
                    string message = "更新先領域の部門グループコード桁数が更新元領域より小さいため、更新できません。" + Environment.NewLine +
                        "更新先領域のコード桁数を変更してください。";
                    // Records the error on the context with number 311 and a two-line message,
                    // instead of throwing as the other nested constraints do.
                    method.SetConstraintError("311", message);
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region 公開メソッド

        #region データ操作

        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport]
        [OperationLogEntry(OperationLogType.Create, "部門グループ[@Code @Name]を作成")]
        public BusinessEntityResult<BEBuGroup> Create(BEBuGroup beBuGroup)
        {
            // 戻り値の作成
            BusinessEntityResult<BEBuGroup> result =
                new BusinessEntityResult<BEBuGroup>();

            // メソッドコンテキストの作成
            BCMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = MethodCode_Create;

            // Only the null check runs in Create's own context; the context inside CreateCore
            // repeats it along with the content checks.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());

            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");
            // Both named locks are taken before CheckConstraints, so the checks run with the locks
            // already held.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("BuGroup");

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBuGroup>;

            // On error the result from CheckConstraints goes back unchanged and the entity's ids
            // are left as sent.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ユーザー再利用に伴い部門/部門グループのIDを0にして登録
            beBuGroup.Id = 0;
            // Id and OrgId are forced to 0 whatever the caller sent, so the new record carries no
            // origin id from another area.
            beBuGroup.OrgId = 0;

            // beComp null makes the length constraints load the company settings themselves,
            // allCheck true adds the input-lock check, and notInsertEntry false selects
            // InsertWrapper.
            result = CreateCore(beBuGroup, null, true, false);

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // サマリを設定
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Fills the @Code and @Name placeholders of the OperationLogEntry text; reached only
            // after a successful insert.
            bpContext.SetOpLogSummary("@Code", beBuGroup.Code);
            bpContext.SetOpLogSummary("@Name", beBuGroup.Name);

            // 戻り値を返す
            return result;
        }

        /// <summary>
        /// 修正
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport]
        [OperationLogEntry(OperationLogType.Modify, "部門グループ[@Code @Name]を修正")]
        public BusinessEntityResult<BEBuGroup> Modify(BEBuGroup beBuGroup)
        {
            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");
            // Modify takes the same two locks as Create; all checks and the update live in
            // ModifyCore, called with checkMasterLock true so the input-lock constraint is
            // included.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("BuGroup");

            // 修正
            return ModifyCore(beBuGroup, MethodCode_Modify, true);
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport]
        [OperationLogEntry(OperationLogType.Erase, "部門グループ[@Code @Name]を削除")]
        public BusinessResult Erase(BEBuGroup beBuGroup)
        {
            // 戻り値の作成
            BusinessResult result = new BusinessResult();

            // メソッドコンテキストの作成
            BCMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // The delete at the end uses methodContext.Source, the record held by the context
            // after the checks, not this Target.
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = MethodCode_Erase;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // ConstraintBeginLock pairs with the methodContext.Unlock near the end of the method,
            // which only the success path reaches.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // コンカレント用（操作開始）
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在
            methodContext.Constraints.Add(new ConstraintExist(ConstraintExistKind.Exist,
                ErrorMessageConstraint.ErrorNumber3, ErrorMessageConstraint.GetNotExistMessage3(Info, beBuGroup)));
            // コンカレント用（更新チェック）
            methodContext.Constraints.Add(new ConstraintUpdate(ErrorMessageConstraint.ErrorNumber4, ErrorMessageConstraint.GetUpdateMessage3(Info, beBuGroup)));
            // 入力ロック（マスター削除時）
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));

            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 部門グループ内容の参照情報を変更
            BusinessResult buGroupEntryModifyResult =
                BCFactory.Instance.CreateBCBuGroupInternal().ModifyEntry_Internal(BuGroupEntryItemType.部門グループ, beBuGroup.Id, false);

            // 部門グループ内容の変更でエラーになったら
            if (buGroupEntryModifyResult.Status == BusinessStatus.Error)
            {
                // 制約エラー
                methodContext.SetConstraintError(buGroupEntryModifyResult.ErrorCode.Substring(8, 3), buGroupEntryModifyResult.ErrorMessage);
                // Before deleting, entry references to this group are updated through
                // ModifyEntry_Internal with type 部門グループ and denial false. Its error code is the
                // 8-character method code followed by a 3-digit number, so Substring(8, 3) keeps
                // the number: "BCBUG510900" gives "900".
                return result;
            }

            // 一覧表出力パターン内容のロックチェック
            AccBusinessEntityResult<List<BEListCondition>> listConditionEntryLockCheckResult =
                BCFactory.Instance.CreateBCListConditionInternal().ModifyEntry_Internal(ListConditionEntryItemType.部門グループ, beBuGroup.Id, false);

            // 一覧表出力パターン内容にロックされていたら
            if (listConditionEntryLockCheckResult.Status == BusinessStatus.Error)
            {
                // 制約エラー
                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("一覧表出力パターン",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(listConditionEntryLockCheckResult.ExclusiveLockUser), Info, "削除"));
                // The list-condition result is kept as InnerResult, and its ExclusiveLockUser is
                // turned into a user name for the lock message; the delete is not reached.
                result.InnerResult = listConditionEntryLockCheckResult;
                return result;
            }

            // Source is deleted and later supplies @Code and @Name, so the log shows the stored
            // values, not what the caller sent.
            BEBuGroup target = methodContext.Source as BEBuGroup;

            // 削除
            try
            {
                // DeleteWrapper can raise ReferenceConstraintException; only the list-condition
                // entry foreign key becomes a referenced-by error, and any other constraint name
                // rethrows the same exception.
                DAFactory.Instance.CreateDABuGroup().DeleteWrapper(target);
            }
            catch (ReferenceConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintReferenceBy outConst = null;

                switch (expr.Constraint)
                {
                    // 参照チェック（被参照：一覧表出力パターン内容）
                    case BCListCondition.DbConstraints.FK_ListConditionEntry_EntryBuGroupId:
                        outConst = new ConstraintReferenceBy(
                            ErrorMessageConstraint.ErrorNumber5,
                            ErrorMessageConstraint.GetRefByMessage(Info, BCListConditionEntry.Info, "削除"));
                        break;

                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst);

            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // サマリを設定
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", target.Code);
            bpContext.SetOpLogSummary("@Name", target.Name);

            // 戻り値を返す
            return result;
        }

        #endregion

        #region クエリ

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ検索条件</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBuGroup>> Find(BEBuGroupCondition beCondition)
        {
            // 戻り値の作成
            BusinessEntityResult<List<BEBuGroup>> result =
                new BusinessEntityResult<List<BEBuGroup>>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // beCondition may be null; ExceptionConstraintConditionSpec is the only check, and the
            // ByCache read below also handles null by using false.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEBuGroup>>;

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ビジネスエンティティの取得
            List<BEBuGroup> beBuGroupList =
                DAFactory.Instance.CreateDABuGroup().SelectWrapper(beCondition);

            // 領域跨ぎの場合
            if (methodContext.MasterLocks == null)
            {
                // コンテキストから他領域のマスターロック一覧を取得する
                if (!methodContext.RetrieveMasterLocks())
                {
                    // If the other area's master-lock list cannot be retrieved, the method returns
                    // without setting Target. Otherwise every group, read with the same ByCache
                    // flag, is loaded so CheckMasterLockForAllReference can compare the found
                    // groups against it.
                    return result;
                }
            }

            // 対象仮領域のマスターを取得する
            List<BEBuGroup> otherList = DAFactory.Instance.CreateDABuGroup().SelectWrapper(new BEBuGroupCondition() { ByCache = (beCondition != null) ? beCondition.ByCache : false });
            // 領域跨ぎチェック
            methodContext.CheckMasterLockForAllReference(beBuGroupList, otherList);
            // 結果を格納
            result.Target = beBuGroupList;

            // 戻り値を返す
            return result;
        }

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新目的かどうか</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport]
        public BusinessEntityWithLockResult<BEBuGroup> Get(int id, bool forUpdate)
        {
            // 戻り値の作成
            BusinessEntityWithLockResult<BEBuGroup> result =
                new BusinessEntityWithLockResult<BEBuGroup>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // Only the id is given; after the checks the record is read from methodContext.Source.
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // With forUpdate a concurrency lock is begun; this method never calls Unlock, so that
            // lock is not ended here, and ExclusiveRecord from the context is copied into the
            // result.
            if (forUpdate)
            {
                // コンカレント用（操作開始）
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // 存在
            methodContext.Constraints.Add(
                    new ConstraintExist(ConstraintExistKind.NotExist,
                        ErrorMessageConstraint.ErrorNumber3, ErrorMessageConstraint.GetNotExistMessage1(Info)));


            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BEBuGroup>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ビジネスエンティティの取得
            BEBuGroup beBuGroup = methodContext.Source as BEBuGroup;

            // 領域跨ぎの場合
            if (methodContext.MasterLocks == null)
            {
                // コンテキストから他領域のマスターロック一覧を取得する
                if (!methodContext.RetrieveMasterLocks())
                {
                    // As in Find, a failed master-lock retrieval returns before Target and
                    // ExclusiveRecord are set.
                    return result;
                }
            }

            // 領域跨ぎチェック
            methodContext.CheckMasterLockForAllReference(beBuGroup, false);
            // 結果を格納
            result.Target = beBuGroup;
            // 排他レコードを設定する
            result.ExclusiveRecord = methodContext.ExclusiveRecord;


            // 戻り値を返す
            return result;
        }

        /// <summary>
        /// 存在チェック
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ検索条件</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEBuGroupCondition beCondition)
        {
            // 戻り値の作成
            BusinessIntResult result =
                new BusinessIntResult();

            // メソッドコンテキストの作成
            BCMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // Applies the same condition check as Find but returns only SelectCount's number and
            // skips the cross-area master-lock step.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessIntResult;

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.BusinessValue =
                DAFactory.Instance.CreateDABuGroup().SelectCount(beCondition);

            // 戻り値を返す
            return result;
        }
    #endregion

        #region 特殊データ操作

        /// <summary>
        /// 部門グループコード変更
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "部門グループ[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport]
        public BusinessEntityResult<BEBuGroup> ChangeCode(BEBuGroup beBuGroup)
        {
            // 戻り値の作成
            BusinessEntityResult<BEBuGroup> result =
                new BusinessEntityResult<BEBuGroup>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // ChangeCode also runs both code-length constraints, because the new code in
            // beBuGroup.Code must fit BuGroupCodeLength; Comp is not preset, so each constraint
            // loads the company settings.
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = MethodCode_ChangeCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupNumberCodeLength());

            // コンカレント用（操作開始）
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在
            methodContext.Constraints.Add(new ConstraintExist(ConstraintExistKind.Exist,
                ErrorMessageConstraint.ErrorNumber3, ErrorMessageConstraint.GetNotExistMessage3(Info, beBuGroup)));
            // コンカレント用（更新チェック）
            methodContext.Constraints.Add(new ConstraintUpdate(ErrorMessageConstraint.ErrorNumber4, ErrorMessageConstraint.GetUpdateMessage3(Info, beBuGroup)));

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBuGroup>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // DBの照合順序 取得。
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // StringTool.Equals below compares under this collation type, so case or width
            // differences count as the database counts them.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).
                BusinessValue;

            // Source is the stored record. If its ExtendedCode equals its old Code, the extended
            // code moves with the code: stored "*001"/"*001" with new Code "*002" gives
            // ExtendedCode "*002". Otherwise any ExtendedCode sent by the caller is replaced by
            // the stored one.
            BEBuGroup target = methodContext.Source as BEBuGroup;
            // 拡張コードが変更前コードと等しいならば、
            if (StringTool.Equals(target.Code, target.ExtendedCode, collationType))
            {
                // 拡張コードも一緒に変更
                beBuGroup.ExtendedCode = beBuGroup.Code;
            }
            else
            {
                // 元の拡張コードをそのままセットしておく
                beBuGroup.ExtendedCode = target.ExtendedCode;
            }

            // コード変更（DA）
            try
            {
                int retId = 0;
                result.Target =
                    DAFactory.Instance.CreateDABuGroup().ChangeCode(beBuGroup, out retId);
            }
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                // A clash can come from the new code or from the extended code that followed it;
                // each maps to its own error number, and other names are rethrown.
                switch (expr.Constraint)
                {
                    // UK_BuGroup_Code
                    case DbConstraints.UK_BuGroup_Code:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beBuGroup));
                        break;
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBuGroup.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<BEBuGroup>;

            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // サマリを設定
            bpContext.SetOpLogSummary("@OldCode", (methodContext.Source as BEBuGroup).Code);
            // Old code and name come from Source, the record as it was before the change; the new
            // code comes from the caller's entity.
            bpContext.SetOpLogSummary("@OldName", (methodContext.Source as BEBuGroup).Name);
            bpContext.SetOpLogSummary("@Code", beBuGroup.Code);

            // 戻り値を返す
            return result;
        }

        /// <summary>
        /// 部門グループ拡張コード変更
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeExtendedCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "部門グループ[@OldCode @OldName]を[@Code]に拡張コード変更")]
        [TransactionSupport]
        public BusinessEntityResult<BEBuGroup> ChangeExtendedCode(BEBuGroup beBuGroup)
        {
            // 戻り値の作成
            BusinessEntityResult<BEBuGroup> result =
                new BusinessEntityResult<BEBuGroup>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // Only the extended code changes, so no code-length constraints are added here.
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = MethodCode_ChangeExtendedCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // コンカレント用（操作開始）
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在
            methodContext.Constraints.Add(new ConstraintExist(ConstraintExistKind.Exist,
                ErrorMessageConstraint.ErrorNumber3, ErrorMessageConstraint.GetNotExistMessage3(Info, beBuGroup)));
            // コンカレント用（更新チェック）
            methodContext.Constraints.Add(new ConstraintUpdate(ErrorMessageConstraint.ErrorNumber4, ErrorMessageConstraint.GetUpdateMessage3(Info, beBuGroup)));

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBuGroup>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 拡張コード変更（DA）
            try
            {
                int retId = 0;
                // The DA call receives beBuGroup.Clone() instead of beBuGroup itself;
                // beBuGroup.ExtendedCode is what the messages and the log use.
                result.Target =
                    DAFactory.Instance.CreateDABuGroup().ChangeExtendedCode(beBuGroup.Clone(), out retId);
            }
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                switch (expr.Constraint)
                {
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBuGroup.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<BEBuGroup>;

            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // サマリを設定
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Here @OldCode is the stored ExtendedCode, not Code, and @Code is the new
            // ExtendedCode, matching the extended-code wording of the log text.
            bpContext.SetOpLogSummary("@OldCode", (methodContext.Source as BEBuGroup).ExtendedCode);
            bpContext.SetOpLogSummary("@OldName", (methodContext.Source as BEBuGroup).Name);
            bpContext.SetOpLogSummary("@Code", beBuGroup.ExtendedCode);

            // 戻り値を返す
            return result;
        }
        #endregion

        #region キャッシュ

        /// <summary>
        /// 部門グループキャッシュ同期
        /// </summary>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // 戻り値を返す
            return new BusinessIntResult()
            { BusinessValue = DAFactory.Instance.CreateDABuGroup().SyncCache() };
        }

        #endregion

        #region 内部処理用

        /// <summary>
        /// 展開
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Expand_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<int>> IBCBuGroupInternal.Expand_Internal(BEBuGroup beBuGroup)
        {
            // Expand_Internal and ExpandCache_Internal both call GetExpandEntryBuIdList and differ
            // only in its second argument, false here and true in the cache variant; no constraint
            // runs first.
            return new BusinessEntityResult<List<int>>()
            {
                // 戻り値を返す
                Target = DAFactory.Instance.CreateDABuGroup().GetExpandEntryBuIdList(beBuGroup, false)
            };
        }

        /// <summary>
        /// 展開（キャッシュ）
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_ExpandCache_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<int>> IBCBuGroupInternal.ExpandCache_Internal(BEBuGroup beBuGroup)
        {
            return new BusinessEntityResult<List<int>>()
            {
                // 戻り値を返す
                Target = DAFactory.Instance.CreateDABuGroup().GetExpandEntryBuIdList(beBuGroup, true)
            };
        }

        /// <summary>
        /// マスター含数取得
        /// </summary>
        /// <param name="entryItemType">項目種別</param>
        /// <param name="id">マスターID</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetContainMasterCount(BuGroupEntryItemType entryItemType, int id)
        {
            // Passes entryItemType and id straight to the DA count without constraints or locks,
            // wrapping the number in a BusinessIntResult.
            return new BusinessIntResult()
            {
                // 戻り値を返す
                BusinessValue = DAFactory.Instance.CreateDABuGroup().GetContainMasterCount(entryItemType, id)
            };
        }

        /// <summary>
        /// マスター参照情報の変更
        /// </summary>
        /// <param name="entryItemType">項目種別</param>
        /// <param name="id">部門/部門グループID</param>
        /// <param name="denial">拒否フラグ</param>
        /// <returns>業務処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        AccBusinessEntityResult<List<BEBuGroup>> IBCBuGroupInternal.ModifyEntry_Internal(
            BuGroupEntryItemType entryItemType, int id, bool denial)
        {
            // 戻り値の作成
            AccBusinessEntityResult<List<BEBuGroup>> result =
                new AccBusinessEntityResult<List<BEBuGroup>>();

            // メソッドコンテキストを作成する
            BCMethodContext methodContext = new BCBuGroupMethodContext(result);
            // No constraints are registered and CheckConstraints is not called; the context only
            // carries the method code.
            methodContext.MethodCode = MethodCode_ModifyEntry_Internal;

            // データアクセスクラスを作成する
            DABuGroup da = DAFactory.Instance.CreateDABuGroup();

            // 項目種別毎の処理
            if (entryItemType == BuGroupEntryItemType.部門
                || entryItemType == BuGroupEntryItemType.部門グループ)
            {
                // 参照情報更新処理
                da.UpdateRefBuBuGroup(entryItemType, id, denial);
            }
            else
            {
                // Any entry type other than 部門 and 部門グループ throws a plain TormetoException before
                // anything is written.
                throw new TormetoException();
            }

            // 同期ログ出力
            da.WriteSyncLog_ModifyEntry();

            // The sync log is written after the reference update; the result carries no Target,
            // and Erase reads only its Status and ErrorCode.
            return result;
        }

        /// <summary>
        /// コード桁数変更
        /// </summary>
        /// <param name="codeLength">コード桁数</param>
        /// <returns>業務処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_AdjustCodeLength + ExpErrCode)]
        [TransactionSupport]
        BusinessResult IBCBuGroupInternal.AdjustCodeLength_Internal(int codeLength)
        {
            // 戻り値の作成
            BusinessResult result = new BusinessResult();

            // メソッドコンテキストを作成する
            BCBuGroupMethodContext methodContext = new BCBuGroupMethodContext(result);
            // Changes the code length of every stored group at once, so ConstraintBeginAllLocks is
            // used instead of a single-record lock, together with the Bu named lock.
            methodContext.MethodCode = MethodCode_AdjustCodeLength;

            // 他端末チェック
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            // 制約のチェックを行う
            result = methodContext.CheckConstraints() as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Unique-key violations from the resize on Code or ExtendedCode become messages that
            // name the length change ('桁数を変更') instead of a single record; other names are
            // rethrown.
            try
            {
                // コード桁数変更
                DAFactory.Instance.CreateDABuGroup().AdjustCodeLengthFillZero(codeLength);
            }
            catch (DuplicateKeyConstraintException cons)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                switch (cons.Constraint)
                {
                    // UK_BuGroup_Code
                    case DbConstraints.UK_BuGroup_Code:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "桁数を変更"));
                        break;
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "桁数を変更"));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessResult;

            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // 戻り値を返す
            return result;
        }

        #endregion

        #region 一括処理メソッド（内部処理用）
        /// <summary>
        /// 部門グループ一括削除処理（内部処理）
        /// </summary>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchErase_Internal + ExpErrCode)]
        [TransactionSupport]
        BusinessResult IBCBuGroupInternal.BatchErase_Internal()
        {
            // 戻り値を作成する
            BusinessResult result = new BusinessResult();
            // メソッドコンテキストを作成する
            BCMethodContext methodContext = new BCBuGroupMethodContext(result);
            // Removes every group, so all locks are checked through ConstraintBeginAllLocks;
            // unlike the other writers, no named sync lock is taken.
            methodContext.MethodCode = MethodCode_BatchErase_Internal;

            // コンカレント用（操作開始チェック）
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // 制約のチェックを行う
            result = methodContext.CheckConstraints() as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 外部参照ロック制約チェック

            // 一覧表出力パターン内容
            AccBusinessResult entryLockCheckResult =
                BCFactory.Instance.CreateBCListConditionInternal().BatchEraseEntry_Internal(ListConditionEntryItemType.部門グループ);
            // 一覧表出力パターン内容でロックされていた場合
            if (entryLockCheckResult.Status == BusinessStatus.Error)
            {
                // If the list-condition entries that refer to groups are locked, error 002 names
                // the locking user and the inner result is attached; DeleteAll is not reached.
                result = methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("一覧表出力パターン",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(entryLockCheckResult.ExclusiveLockUser), Info, "削除"));
                result.InnerResult = entryLockCheckResult;
                return result;
            }


            // DeleteAll can still hit the list-condition foreign key; that case becomes a
            // referenced-by error and any other constraint name is rethrown.
            try
            {
                // 削除
                DAFactory.Instance.CreateDABuGroup().DeleteAll();
            }
            catch (ReferenceConstraintException expr1)
            {

                // 制約エラー格納用
                ConstraintReferenceBy outConst = null;

                switch (expr1.Constraint)
                {
                    // 参照チェック（被参照：一覧表出力パターン内容）
                    case BCListCondition.DbConstraints.FK_ListConditionEntry_EntryBuGroupId:
                        outConst = new ConstraintReferenceBy(
                            ErrorMessageConstraint.ErrorNumber5,
                            ErrorMessageConstraint.GetRefByMessage(Info, BCListConditionEntry.Info, "削除"));
                        break;

                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst);

            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // 戻り値を返す
            return result;
        }

        #endregion

        #region 一括処理メソッド

        /// <summary>
        /// 部門グループ一括作成処理
        /// </summary>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport]
        public BusinessEntityResult<List<BEBuGroup>> BatchCreate(BEComp beComp, List<BEBuGroup> beBuGroupList)
        {
            // 戻り値の作成
            BusinessEntityResult<List<BEBuGroup>> result =
                new BusinessEntityResult<List<BEBuGroup>>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            // Targets holds the whole list for the collection constraints, and Comp is preset from
            // beComp so the code-length constraints below skip their own load.
            methodContext.Targets = beBuGroupList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            // 会社基本情報
            methodContext.Comp = beComp;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBuGroup>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBuGroup>());

            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            // 制約のチェック
            BusinessResult checkResult = methodContext.CheckConstraints() as BusinessResult;

            // The first pass checks only the list as a whole; the per-group checks follow on the
            // same context.
            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The constraint list is cleared and refilled with checks that read
            // methodContext.Target, so one context can run them once per group.
            methodContext.Constraints.Clear();
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupNumberCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupEntry());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupUnique());

            // Exists walks the list in order, setting Target and rerunning the checks for each
            // group. The first failing group stops the walk, so groups after it are neither
            // checked nor given a default ExtendedCode. A group that passes gets ExtendedCode =
            // Code when its ExtendedCode is empty.
            if (beBuGroupList.Exists(target =>
            {
                methodContext.Target = target;

                checkResult = methodContext.CheckConstraints() as BusinessResult;
                if (checkResult.Status == BusinessStatus.Error)
                {
                    return true;
                }

                // 拡張コードの復元
                if (string.IsNullOrEmpty(target.ExtendedCode))
                {
                    target.ExtendedCode = target.Code;
                }
                return false;
            }))
            {
                return result;
            }
            
            DABuGroup da = DAFactory.Instance.CreateDABuGroup();
            List<BEBuGroup> resultList = null;
            try
            {
                // BatchInsert returns the inserted groups. Their Id values are copied into each
                // entry's BuGroupId, and then all entries are inserted in one call, so entries are
                // written only after their groups.
                resultList = da.BatchInsert(beBuGroupList);

                List<BEBuGroupEntry> entryList = new List<BEBuGroupEntry>();
                resultList.ForEach(target =>
                    {
                        target.BuGroupEntryList.ForEach(targetEntry => targetEntry.BuGroupId = target.Id);
                        entryList.AddRange(target.BuGroupEntryList);
                    });
                // 部門グループ内容マスターを登録
                da.BatchInsertEntry(entryList);
            }
            // ユニーク制約エラー
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                // Same constraint names and error numbers as CreateCore, but the messages name the
                // batch ('一括作成') instead of one record.
                switch (expr.Constraint)
                {
                    // UK_BuGroup_Code
                    case DbConstraints.UK_BuGroup_Code:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;
                    // UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId
                    case DbConstraints.UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber10,
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBuGroupEntry.Info));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<List<BEBuGroup>>;
            }
            // 外部キー制約エラー
            catch (ReferenceConstraintException expr1)
            {

                // 制約エラー格納用
                ConstraintReferenceTo outConst = null;

                // A foreign-key failure means an entry points at a Bu or BuGroup id with no row;
                // the message says which of the two masters it is.
                switch (expr1.Constraint)
                {
                    // FK_BuGroupEntry_EntryBuId
                    case DbConstraints.FK_BuGroupEntry_EntryBuId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BCBu.Info));

                        break;
                    // FK_BuGroupEntry_EntryBuGroupId
                    case DbConstraints.FK_BuGroupEntry_EntryBuGroupId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BCBuGroup.Info));

                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<List<BEBuGroup>>;
            }

            // 戻り値を返す
            result.Target = resultList;
            return result;
        }
        #endregion

        #region 次年度繰越

        /// <summary>
        /// 更新区分更新時部門更新処理（内部処理）
        /// </summary>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateOrgID + ExpErrCode)]
        [TransactionSupport]
        BusinessEntityResult<List<BEBuGroup>> IBCBuGroupInternal.UpdateOrgID_Internal(
            List<BEBuGroup> beBuGroupList)
        {
            // Target starts as an empty list, so a null or empty input returns a non-null Target
            // without a database call.
            BusinessEntityResult<List<BEBuGroup>> result = new BusinessEntityResult<List<BEBuGroup>>()
            {
                Target = new List<BEBuGroup>()
            };

            if ((beBuGroupList == null) || (beBuGroupList.Count == 0))
            {
                return result;
            }

            // BatchUpdateOrgId receives the groups whose OrgId the caller has set and returns the
            // list placed in result.Target.
            result.Target = DAFactory.Instance.CreateDABuGroup().BatchUpdateOrgId(beBuGroupList);
            return result;
        }

        /// <summary>
        /// 部門グループ一括更新区分更新更新処理
        /// </summary>
        /// <param name="beBuGroupList">部門グループのビジネスエンティティ</param>
        /// <param name="reUpdate">再更新フラグ</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport]
        BusinessEntityResult<List<BEBuGroup>> IBCBuGroupInternal.UpdateAnnual_Internal(List<BEBuGroup> beBuGroupList,
            bool reUpdate, BEComp beComp, List<BEBu> beBuList)
        {
            BusinessEntityResult<List<BEBuGroup>> result = new BusinessEntityResult<List<BEBuGroup>>();

            // メソッドコンテキストの作成
            BCBuGroupMethodContext methodContext = new BCBuGroupMethodContext(result);
            // Targets and Comp feed the list-level constraints; Comp comes from beComp, so the
            // re-update length check compares against the given company settings.
            methodContext.Targets = beBuGroupList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;

            // 会社基本情報
            methodContext.Comp = beComp;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBuGroup>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBuGroup>());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupUniqueForList());
            // The code-length check is added only on re-update, the path that pads codes to the
            // company length below.
            if (reUpdate)
            {
                methodContext.Constraints.Add(new ConstraintUpdateAnnualBuGroupCodeLength());
            }

            // 排他ロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            // 制約のチェック
            BusinessResult checkResult = methodContext.CheckConstraints() as BusinessResult;

            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 元データコピー
            List<BEBuGroup> targetCollection = new List<BEBuGroup>();
            // targetCollection is a new list holding the same entities as beBuGroupList, so
            // removals from it leave the caller's list whole, while changes to the entities
            // themselves are shared.
            targetCollection.AddRange(beBuGroupList);
            // 作成結果一覧
            List<BEBuGroup> afterCreateList = new List<BEBuGroup>();
            // 戻り値
            Dictionary<int, BEBuGroup> buGroupOrgIdKeyDic = new Dictionary<int, BEBuGroup>();

            #region データ整備

            // Re-update path: the incoming groups are merged with those already stored. They are
            // matched first by OrgId and then by code, and only the remaining groups are created.
            if (reUpdate == true)
            {
                // 部門更新元検索
                int buCodeLength = methodContext.Comp.BuGroupCodeLength;
                // The regex finds any character that is not a digit or '*'; codes without such a
                // character count as numeric and are padded.
                Regex regex = new Regex("[^0-9*]");

                // DBの照合順序 取得。
                BPContext bpContext = CallContextAccessor.GetBPContext();
                BusinessResult<DatabaseCollationType> databaseCollationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);
                DatabaseCollationType collationType = databaseCollationResult.BusinessValue;

                // コードを桁数に合わせる
                targetCollection.ForEach(target =>
                {
                    // Example with BuGroupCodeLength 4: "*12" trims to "12", pads to "0012" and
                    // becomes "*0012", while "*A1" contains a letter and is left as is. An
                    // ExtendedCode equal to the old Code under the collation moves along; Code is
                    // assigned last, so that comparison still sees the old value.
                    if (!regex.IsMatch(target.Code))
                    {
                        // 現コードを0埋め
                        string newCode = target.Code.TrimStart(new char[] { '*' });
                        newCode = newCode.PadLeft(buCodeLength, '0');
                        newCode = "*" + newCode;
                        // 拡張コードがコードと同じ場合は拡張コードも合わせる
                        if (StringTool.Equals(target.Code, target.ExtendedCode, collationType))
                        {
                            target.ExtendedCode = newCode;
                        }
                        target.Code = newCode;
                    }
                });

                // 登録済部門グループの取得
                BusinessEntityResult<List<BEBuGroup>> retrieveBuGroupResult = Find(null);

                // マージする
                afterCreateList.AddRange(retrieveBuGroupResult.Target);


                // Find(null) has put every stored group into afterCreateList.
                // associateTargetBuGroupDic keys them by Id, and buGroupOrgIdKeyDic keys them by
                // non-zero OrgId, keeping the first group when an OrgId repeats.
                Dictionary<int, BEBuGroup> associateTargetBuGroupDic = new Dictionary<int, BEBuGroup>();
                // 作成済部門グループ一覧を部門IDをキーに辞書化
                afterCreateList.ForEach(target =>
                {
                    associateTargetBuGroupDic.Add(target.Id, target);

                    if (target.OrgId == 0)
                    {
                        return;
                    }

                    if (!buGroupOrgIdKeyDic.ContainsKey(target.OrgId))
                    {
                        buGroupOrgIdKeyDic.Add(target.OrgId, target);
                    }
                });
                // 部門更新設定部門グループを作成済部門グループから一括処理対象部門グループを削除
                targetCollection.RemoveAll(target =>
                {
                    // An incoming group whose Id already appears as a stored group's OrgId was
                    // carried over before. It is dropped from the work list, and its stored
                    // counterpart leaves associateTargetBuGroupDic, so it cannot be matched again
                    // by code. Example: stored Id 7 with OrgId 30 and incoming Id 30 removes both
                    // from further matching.
                    if (buGroupOrgIdKeyDic.ContainsKey(target.Id))
                    {
                        associateTargetBuGroupDic.Remove(buGroupOrgIdKeyDic[target.Id].Id);
                        return true;
                    }
                    return false;
                });

                // 部門グループを部門グループコードをキーに辞書化
                Dictionary<string, BEBuGroup> targetDic = new Dictionary<string, BEBuGroup>(StringTool.CreateEqualityComparer(collationType));
                // Keys use the collation comparer; if two incoming groups share a code, only the
                // first is indexed.
                targetCollection.ForEach(delegate(BEBuGroup target)
                {
                    if (!targetDic.ContainsKey(target.Code))
                    {
                        targetDic.Add(target.Code, target);
                    }
                });

                // 更新区分更新対象の部門グループ数を取得
                List<BEBuGroup> updateOrgIdTargetList = associateTargetBuGroupDic.Values.ToList()
                    .FindAll(updateAreaBuGroup =>
                {
                    // A remaining stored group whose code equals an incoming code is linked to it:
                    // its OrgId becomes the incoming Id. The incoming group leaves both
                    // targetCollection and targetDic, so no second stored group can claim it.
                    // Stored groups without a match stay out of the list.
                    BEBuGroup target = null;
                    // 部門グループコードが一致する部門グループがあるかどうか
                    if (!targetDic.TryGetValue(updateAreaBuGroup.Code, out target))
                    {
                        return false;
                    }

                    updateAreaBuGroup.OrgId = target.Id;
                    targetCollection.Remove(target);
                    targetDic.Remove(updateAreaBuGroup.Code);
                    return true;
                });

                // 更新区分更新対象の部門グループを更新
                BusinessEntityResult<List<BEBuGroup>> updateOrgIdResult = BCFactory.Instance.CreateBCBuGroupInternal().UpdateOrgID_Internal(updateOrgIdTargetList);

                // エラーの場合
                if (updateOrgIdResult.Status == BusinessStatus.Error)
                {
                    // Substring(8) drops the 8-character method code from the inner error code and
                    // keeps the rest as the constraint number.
                    methodContext.SetConstraintError(updateOrgIdResult.ErrorCode.Substring(8),
                        updateOrgIdResult.ErrorMessage);
                    result.InnerResult = updateOrgIdResult;
                    return result;
                }

                // 作成済部門グループから更新区分更新できた部門グループを削除
                updateOrgIdTargetList.ForEach(target =>
                {
                    // The linked stored groups are swapped in afterCreateList for the versions
                    // returned by the update.
                    afterCreateList.Remove(target);
                });

                // 更新区分更新した部門グループを作成済部門グループリストにマージ
                updateOrgIdResult.Target.ForEach(target =>
                {
                    afterCreateList.Add(target);
                    // These OrgId keys are Ids of incoming groups that survived the earlier OrgId
                    // removal, so they are not keys yet; entries that point at those incoming ids
                    // will resolve to the linked stored group.
                    buGroupOrgIdKeyDic.Add(target.OrgId, target);
                });

                // 更新区分更新した部門グループを一括処理対象部門グループから削除
                targetCollection.RemoveAll(target =>
                {
                    return updateOrgIdTargetList.Contains(target);
                });

                // 新規作成対象の部門グループを整備
                targetCollection.ForEach(target =>
                {
                    // Groups still left are created new: the old Id is kept as OrgId and Id is
                    // reset to 0, so incoming Id 12 becomes OrgId 12, Id 0. An empty ExtendedCode
                    // takes the code.
                    target.OrgId = target.Id;
                    target.Id = 0;
                    if (string.IsNullOrEmpty(target.ExtendedCode))
                    {
                        target.ExtendedCode = target.Code;
                    }
                });

                #region ビジネスチェック

                // Both sets use the collation comparer and start with every group now in the area.
                // A new group whose Code or ExtendedCode clashes with a stored one, or with an
                // earlier new one, fails. The first clash records the ErrorNumber1 or ErrorNumber8
                // error and ends the method before any insert.
                HashSet<string> codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                HashSet<string> exCodeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                afterCreateList.ForEach(target =>
                {
                    codeHashSet.Add(target.Code);
                    exCodeHashSet.Add(target.ExtendedCode);
                });
                if (targetCollection.Exists(target =>
                {
                    if (!codeHashSet.Add(target.Code))
                    {
                        methodContext.SetConstraintError(ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));
                        return true;
                    }
                    else if (!exCodeHashSet.Add(target.ExtendedCode))
                    {
                        methodContext.SetConstraintError(ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, target.ExtendedCode));
                        return true;
                    }
                    return false;
                }))
                {
                    return result;
                }

                #endregion
            }
            else
            {
                // 部門更新元検索
                targetCollection.ForEach(target =>
                {
                    // Plain path with no merging: each incoming group keeps its Id, records it as
                    // OrgId too, and takes the code as ExtendedCode when that is empty.
                    target.OrgId = target.Id;
                    if (string.IsNullOrEmpty(target.ExtendedCode))
                    {
                        target.ExtendedCode = target.Code;
                    }
                });

            }

            #endregion

            // ビジネスエンティティの取得
            DABuGroup da = DAFactory.Instance.CreateDABuGroup();
            try
            {
                // Both paths insert targetCollection. The inserted groups join afterCreateList,
                // which becomes the returned Target, and are indexed by OrgId unless it is 0 or
                // already present.
                List<BEBuGroup> resultList = da.BatchInsert(targetCollection);
                afterCreateList.AddRange(resultList);
                resultList.ForEach(target =>
                {
                    if (target.OrgId == 0)
                    {
                        return;
                    }

                    if (!buGroupOrgIdKeyDic.ContainsKey(target.OrgId))
                    {
                        buGroupOrgIdKeyDic.Add(target.OrgId, target);
                    }
                });

                // 部門更新元を元に部門グループ内容を変更
                Dictionary<int, BEBu> buOrgIdKeyDic = new Dictionary<int, BEBu>();
                // Maps each Bu's OrgId, its id in the source area, to the Bu here; beBuList must
                // hold every Bu that the entries refer to, since the lookups below use the
                // indexer.
                beBuList.ForEach(target =>
                {
                    if (target.OrgId == 0)
                    {
                        return;
                    }

                    if (!buOrgIdKeyDic.ContainsKey(target.OrgId))
                    {
                        buOrgIdKeyDic.Add(target.OrgId, target);
                    }
                });
                List<BEBuGroupEntry> entryList = new List<BEBuGroupEntry>();
                targetCollection.ForEach(target =>
                {
                    // 部門グループ内容を整理
                    target.BuGroupEntryList.ForEach(targetEntry =>
                    {
                        // Entries are rewritten from source ids to ids here. An EntryBuId of 15,
                        // whose Bu here has OrgId 15 and Id 42, becomes 42, and a group id is
                        // resolved the same way through buGroupOrgIdKeyDic. An id with no matching
                        // OrgId throws KeyNotFoundException.
                        targetEntry.BuGroupId = target.Id;
                        if (targetEntry.EntryBuId > 0)
                        {
                            targetEntry.EntryBuId = buOrgIdKeyDic[targetEntry.EntryBuId].Id;
                        }
                        else if (targetEntry.EntryBuGroupId > 0)
                        {
                            targetEntry.EntryBuGroupId = buGroupOrgIdKeyDic[targetEntry.EntryBuGroupId].Id;
                        }
                    });
                    entryList.AddRange(target.BuGroupEntryList);
                });

                // 部門グループ内容マスターを登録
                da.BatchInsertEntry(entryList);
            }
            // ユニーク制約エラー
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                // Same mapping of unique-key names to error numbers and batch messages as
                // BatchCreate.
                switch (expr.Constraint)
                {
                    // UK_BuGroup_Code
                    case DbConstraints.UK_BuGroup_Code:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;
                    // UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId
                    case DbConstraints.UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber10,
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBuGroupEntry.Info));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<List<BEBuGroup>>;
            }
            // 外部キー制約エラー
            catch (ReferenceConstraintException expr1)
            {

                // 制約エラー格納用
                ConstraintReferenceTo outConst = null;

                switch (expr1.Constraint)
                {
                    // FK_BuGroupEntry_EntryBuId
                    case DbConstraints.FK_BuGroupEntry_EntryBuId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BCBu.Info));

                        break;
                    // FK_BuGroupEntry_EntryBuGroupId
                    case DbConstraints.FK_BuGroupEntry_EntryBuGroupId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BCBuGroup.Info));

                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<List<BEBuGroup>>;
            }

            // 戻り値を返す
            result.Target = afterCreateList;
            return result;
        }
        #endregion
        #endregion

        #region 内部処理

        /// <summary>
        /// 修正
        /// </summary>
        /// <param name="beBuGroup">ビジネスエンティティ</param>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="checkMasterLock">入力ロックをチェックするかどうか</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport]
        [OperationLogEntry(OperationLogType.Modify, "部門グループ[@Code @Name]を修正")]
        private AccBusinessEntityResult<BEBuGroup> ModifyCore(BEBuGroup beBuGroup, string methodCode, bool checkMasterLock)
        {
            // 戻り値の作成
            AccBusinessEntityResult<BEBuGroup> result =
                new AccBusinessEntityResult<BEBuGroup>();

            // メソッドコンテキストの作成
            BCMethodContext methodContext =
                new BCBuGroupMethodContext(result);
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = methodCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // コンカレント用（操作開始）
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在
            methodContext.Constraints.Add(new ConstraintExist(ConstraintExistKind.Exist,
                ErrorMessageConstraint.ErrorNumber3, ErrorMessageConstraint.GetNotExistMessage3(Info, beBuGroup)));
            // コンカレント用（更新チェック）
            methodContext.Constraints.Add(new ConstraintUpdate(ErrorMessageConstraint.ErrorNumber4, ErrorMessageConstraint.GetUpdateMessage3(Info, beBuGroup)));
            // Besides the existence and update-stamp checks, a modify runs ExceptionConstraintCode
            // and both entry checks, but not the code-length constraints.
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupEntry());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupUnique());
            // 入力ロック（入力チェック時）
            if (checkMasterLock)
            {
                // Modify passes true; with false the input-lock constraint is left out.
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            }

            // 制約のチェック
            result = methodContext.CheckConstraints() as AccBusinessEntityResult<BEBuGroup>;
            if (result.Status == BusinessStatus.Error)
            {
                // When the failure is ErrorNumber2 under this method code, the user holding the
                // lock is copied from the context into the result; the test relies on error codes
                // being the method code followed by the number.
                if (result.ErrorCode == methodCode + ErrorMessageConstraint.ErrorNumber2)
                {
                    result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                }
                return result;
            }
            // Source is the stored record; its OrgId overwrites the one on the caller's entity, so
            // a modify cannot change OrgId.
            BEBuGroup target = methodContext.Source as BEBuGroup;

            // 更新区分はDBから取得した値をそのままセット。
            beBuGroup.OrgId = target.OrgId;

            // 修正（DA）
            try
            {
                int retId = 0;
                result.Target = DAFactory.Instance.CreateDABuGroup().UpdateWrapper(beBuGroup, out retId);
            }
            // ユニーク制約エラー
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                // Only the entry unique key is mapped here; any other unique name, Code and
                // ExtendedCode included, is rethrown.
                switch (expr.Constraint)
                {
                    // UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId
                    case DbConstraints.UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber10,
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBuGroupEntry.Info));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as AccBusinessEntityResult<BEBuGroup>;
            }
            // 外部キー制約エラー
            catch (ReferenceConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintReferenceTo outConst = null;

                switch (expr.Constraint)
                {
                    // The foreign-key message names this group and whether the absent master is a
                    // Bu or a BuGroup.
                    case DbConstraints.FK_BuGroupEntry_EntryBuId:
                        outConst = new ConstraintReferenceTo(
                                                        ErrorMessageConstraint.ErrorNumber7,
                                                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBuGroup, BCBu.Info));
                        break;

                    case DbConstraints.FK_BuGroupEntry_EntryBuGroupId:
                        outConst = new ConstraintReferenceTo(
                                                        ErrorMessageConstraint.ErrorNumber7,
                                                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBuGroup, BCBuGroup.Info));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as AccBusinessEntityResult<BEBuGroup>;
            }
            // コンカレント用（操作終了）
            methodContext.Unlock();

            // サマリを設定
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Log placeholders come from the caller's entity after the update, and the detail
            // records the name change from the stored name to the new one.
            bpContext.SetOpLogSummary("@Code", beBuGroup.Code);
            bpContext.SetOpLogSummary("@Name", beBuGroup.Name);

            // オペレーションログの詳細を作成する
            bpContext.CurrentOpLog.AddDetailValue("部門グループ名", target.Name, beBuGroup.Name);


            // 戻り値を返す
            return result;
        }

        /// <summary>
        /// 部門グループ作成処理
        /// </summary>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport]
        private BusinessEntityResult<BEBuGroup> CreateCore(BEBuGroup beBuGroup, BEComp beComp, bool allCheck, bool notInsertEntry)
        {
            // 戻り値の作成
            BusinessEntityResult<BEBuGroup> result = new BusinessEntityResult<BEBuGroup>();

            // CreateCore builds its own context and result; a preset beComp skips the
            // company-settings load in the length constraints.
            BCBuGroupMethodContext methodContext = new BCBuGroupMethodContext(result);
            methodContext.Target = beBuGroup;
            methodContext.MethodCode = MethodCode_Create;

            // 会社
            methodContext.Comp = beComp;

            // The full content checks for a new group: a cap on code length, an exact length for
            // numeric codes, exactly one id per entry, and no repeated entry. allCheck adds the
            // input-lock check.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupNumberCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupEntry());
            methodContext.Constraints.Add(new ExceptionConstraintBuGroupUnique());
            if (allCheck)
            {
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            }

            // 制約のチェック
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBuGroup>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // コード変更機能における拡張コードの変更に備えて、
            // 拡張コードが空の場合は、コードをセット。
            if (string.IsNullOrEmpty(beBuGroup.ExtendedCode))
            {
                // An empty ExtendedCode takes the Code before insert, so both start equal, and
                // ChangeCode will later move them together.
                beBuGroup.ExtendedCode = beBuGroup.Code;
            }

            try
            {
                // 作成(DA)
                if (notInsertEntry)
                {
                    // With notInsertEntry, Insert writes the group and each entry of the returned
                    // entity gets its new Id as BuGroupId; Create passes false, so it always takes
                    // the InsertWrapper branch.
                    result.Target = DAFactory.Instance.CreateDABuGroup().Insert(beBuGroup);
                    result.Target.BuGroupEntryList.ForEach(target => target.BuGroupId = result.Target.Id);
                }
                else
                {
                    result.Target = DAFactory.Instance.CreateDABuGroup().InsertWrapper(beBuGroup);
                }
            }
            // ユニーク制約エラー
            catch (DuplicateKeyConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintUnique outConst = null;

                switch (expr.Constraint)
                {
                    // UK_BuGroup_Code
                    case DbConstraints.UK_BuGroup_Code:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber1,
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beBuGroup));
                        break;
                    // UK_BuGroup_ExtendedCode
                    case DbConstraints.UK_BuGroup_ExtendedCode:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber8,
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBuGroup.ExtendedCode));
                        break;
                    // UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId
                    case DbConstraints.UK_BuGroupEntry_BuGroupId_EntryBuId_EntryBuGroupId:
                        outConst = new ConstraintUnique(
                            ErrorMessageConstraint.ErrorNumber10,
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBuGroupEntry.Info));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<BEBuGroup>;
            }
            // 外部キー制約エラー
            catch (ReferenceConstraintException expr)
            {

                // 制約エラー格納用
                ConstraintReferenceTo outConst = null;

                switch (expr.Constraint)
                {
                    // FK_BuGroupEntry_EntryBuId
                    case DbConstraints.FK_BuGroupEntry_EntryBuId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBuGroup, BCBu.Info));
                        break;
                    // FK_BuGroupEntry_EntryBuGroupId
                    case DbConstraints.FK_BuGroupEntry_EntryBuGroupId:
                        outConst =
                            new ConstraintReferenceTo(ErrorMessageConstraint.ErrorNumber7,
                                ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBuGroup, BCBuGroup.Info));
                        break;
                    default:
                        throw;
                }
                // 制約エラー
                return methodContext.SetConstraintError(outConst) as BusinessEntityResult<BEBuGroup>;
            }

            // 戻り値を返す
            return result;
        }
        #endregion
    }
}
