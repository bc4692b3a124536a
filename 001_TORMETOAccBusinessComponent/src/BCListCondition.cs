/*
 * Manages list-condition patterns (BEListCondition with its ListConditionEntryList): single
 * create, modify and erase, find, count, get with optional lock, copying one user's patterns to
 * another area user, batch creation, and internal clean-up paths. Each operation builds a
 * BCListConditionMethodContext around a fresh result, adds constraint objects, runs
 * CheckConstraints and returns early on an error status before any database call. Write paths take
 * the named "ListCondition" sync lock before checking. After that, database unique and foreign-key
 * violations are translated into constraint errors, and unknown constraint names are rethrown.
 * Nested Exception* constraints throw TormetoBCException, while the others record errors on the
 * context; the collection variants reuse the single-entity checks by swapping the context Target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 一覧表出力パターンに関するビジネスコンポーネントです。
    /// </summary>
    [ExceptionContext("一覧表出力パターン", "BCLCO", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCListCondition : ContextBoundObject, IBCListCondition, IBCListConditionInternal
    {
        /// <summary>
        /// Subject text passed to the ErrorMessageConstraint helpers. It repeats the first
        /// ExceptionContext argument on the class.
        /// </summary>
        internal const string Info = "一覧表出力パターン";
        internal const string ErrCode = "BCLCO";
        /// <summary>
        /// Suffix appended to every method code in the MethodException attributes. For example,
        /// MethodCode_Create + ExpErrCode yields "BCLCO010900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>編集コード：データベースの作成</summary>
        private const string MethodCode_Create = "BCLCO010";
        /// <summary>編集コード：データベースの更新</summary>
        private const string MethodCode_Modify = "BCLCO020";
        /// <summary>編集コード：データベースの削除</summary>
        private const string MethodCode_Erase = "BCLCO030";
        /// <summary>編集コード：データベースの検索</summary>
        private const string MethodCode_Find = "BCLCO050";
        /// <summary>編集コード：データベースの取得</summary>
        private const string MethodCode_Get = "BCLCO060";
        /// <summary>編集コード：データベースの件数取得</summary>
        private const string MethodCode_GetCount = "BCLCO070";
        /// <summary>編集コード：科目含有判断</summary>
        private const string MethodCode_GetContainMasterCount = "BCLCO310";
        /// <summary>編集コード：一覧表出力パターンのコピー保存</summary>
        private const string MethodCode_Copy = "BCLCO661";
        /// <summary>編集コード：データベースの明細項目による更新（内部共通用）</summary>
        private const string MethodCode_ModifyEntry_Internal = "BCLCO510";
        /// <summary>編集コード：データベースの削除（ユーザーの削除処理用）</summary>
        private const string MethodCode_EraseUser_Internal = "BCLCO812";
        /// <summary>編集コード：データベースの明細項目の一括削除（内部共通用）</summary>
        private const string MethodCode_BatchEraseEntry_Internal = "BCLCO702";
        /// <summary>編集コード：データベースの一括新規作成</summary>
        private const string MethodCode_BatchCreate = "BCLCO601";

        #region メソッド

        #region パブリック メソッド

        /// <summary>
        /// 一覧表出力パターンを作成します。
        /// </summary>
        /// <param name="beListCondition">一覧表出力パターンエンティティ</param>
        /// <returns>業務結果エンティティ</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEListCondition> Create(BEListCondition beListCondition)
        {
            // The result object is handed to the context, which records errors in it.
            // CheckConstraints returns it, and the caller casts it back to the concrete result
            // type.
            BusinessEntityResult<BEListCondition> result = new BusinessEntityResult<BEListCondition>();
            BCListConditionMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.Target = beListCondition;
            methodContext.MethodCode = MethodCode_Create;

            // NotNull is added first because later constraints such as
            // ExceptionConstraintColumnNumber dereference Target without a null check. Exception
            // constraints throw, so the first failure stops the remaining checks.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintColumnNumber());
            methodContext.Constraints.Add(new ExceptionConstraintBuListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintRemListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintCommonHojoListConditionSpec());
            methodContext.Constraints.Add(new ConstraintNotCommonHojo());
            // The "ListCondition" lock is taken before the checks, so validation and the insert
            // run under the same named lock that ModifyCore, Copy and BatchCreate_Internal also
            // take.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ListCondition");
            // 制約のチェック
            result = (BusinessEntityResult<BEListCondition>)methodContext.CheckConstraints();
            // On a constraint error nothing is written, and the error result from CheckConstraints
            // is returned as is.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Any Id supplied by the caller is discarded, so Create never updates an existing row.
            beListCondition.Id = 0; // 強制的に新規作成

            // 明細項目部門の枝番号設定とグループ部門の枝番削除
            methodContext.AdjustListConditionEntry(
                beListCondition.Type,
                beListCondition.ListConditionEntryList);

            // データベースの操作
            try
            {
                // The entity returned by InsertWrapper, not the argument, becomes the result
                // Target.
                result.Target = DAFactory.Instance.CreateDAListCondition().InsertWrapper(beListCondition);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;

                // A name clash maps to code 009 and a duplicate entry page/column pair maps to
                // 010. Any other unique constraint is rethrown, so it reaches the MethodException
                // handling instead of being reported as a business error.
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_ListCondition_Id_Type_Name:
                        constraintUnique = new ConstraintUnique(
                            "009",
                            ErrorMessageConstraint.GetUniqueNameMessage(Info, beListCondition));
                        break;
                    case DbConstraints.UK_ListConditionEntry_ListConditionId_PageNumber_ColumnNumber:
                        constraintUnique = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("一覧表出力パターン内容"));
                        break;
                    default:
                        throw;
                }
                // SetConstraintError returns the result bound to the context with its error status
                // set, so it is cast back to the method's result type.
                return (BusinessEntityResult<BEListCondition>)
                    methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;

                // Every referenced-master failure uses code 007. Only the master label in the
                // message differs, and unlisted foreign keys are rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_ListCondition_AreaUserId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "領域ユーザー"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "部門"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuGroupId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "部門グループ"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryHojoUnionId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEListCondition>)
                    methodContext.SetConstraintError(constraintReferenceTo);
            }

            return result;
        }

        /// <summary>
        /// 一覧表出力パターンを更新します。
        /// </summary>
        /// <param name="beListCondition">一覧表出力パターンエンティティ</param>
        /// <returns>業務結果エンティティ</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEListCondition> Modify(BEListCondition beListCondition)
        {
            // userCheck is true here, so ModifyCore adds the deleted-area-user constraint.
            // ModifyEntry_Internal passes false instead.
            return ModifyCore(beListCondition, true, MethodCode_Modify);
        }

        /// <summary>
        /// 一覧表出力パターンを削除します。
        /// </summary>
        /// <param name="beListCondition">一覧表出力パターンエンティティ</param>
        /// <returns>業務結果エンティティ</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEListCondition beListCondition)
        {
            // EraseCore returns an AccBusinessResult, which is returned through the BusinessResult
            // signature.
            return EraseCore(beListCondition, MethodCode_Erase);
        }

        /// <summary>
        /// 指定された条件に対応するデータベースの一覧取得です。
        /// </summary>
        /// <param name="beCondition">一覧表出力パターン条件エンティティ</param>
        /// <returns>一覧表出力パターンエンティティのリスト</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEListCondition>> Find(BEListConditionCondition beCondition)
        {
            BusinessEntityResult<List<BEListCondition>> result = new BusinessEntityResult<List<BEListCondition>>();
            BCMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            // Only the condition is validated. Find takes no sync lock and runs without a
            // transaction.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            result = (BusinessEntityResult<List<BEListCondition>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // データベースの操作
            result.Target = DAFactory.Instance.CreateDAListCondition().SelectWrapper(beCondition);
            return result;
        }

        /// <summary>
        /// 一覧表出力パターンを取得します。
        /// </summary>
        /// <param name="id">一覧表出力パターンID</param>
        /// <param name="forUpdate">排他処理を行う場合は true</param>
        /// <returns>一覧表出力パターンエンティティ</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEListCondition> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEListCondition> result = new BusinessEntityWithLockResult<BEListCondition>();
            BCMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // Row locking is added only for forUpdate. Without it, the record is read without an
            // exclusive lock, and ExclusiveRecord is whatever the context holds.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // The existence check reports 003 when the id is not found. Its first argument is
            // false here, while ModifyCore and EraseCore pass true.
            methodContext.Constraints.Add(new ConstraintExist(
                false,
                "003",
                ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = (BusinessEntityWithLockResult<BEListCondition>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }


            // No query is made in this method. The record is read from the context's Source, which
            // the constraints fill during CheckConstraints.
            result.Target = (BEListCondition)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 指定された条件のレコード数を取得します。
        /// </summary>
        /// <param name="beCondition">一覧表出力パターン条件エンティティ</param>
        /// <returns>件数</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetCount(BEListConditionCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;
            // GetCount uses the same condition validation as Find, so both reject the same
            // conditions.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            result = (BusinessIntResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The count comes from SelectCount and is returned as BusinessValue.
            result.BusinessValue = DAFactory.Instance.CreateDAListCondition().SelectCount(beCondition);
            return result;
        }

        /// <summary>
        /// 科目 （部門・部門グループ・補助科目） を含む一覧表出力パターンの数を取得します。
        /// </summary>
        /// <param name="type">一覧表出力パターン明細項目の種類</param>
        /// <param name="id">科目 （部門・部門グループ・補助科目） のID</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetContainMasterCount(ListConditionEntryItemType type, int id)
        {
            // There is no context, constraint or lock. The count is taken straight from the data
            // layer for the given entry type and master id.
            return new BusinessIntResult()
                       {
                           BusinessValue = DAFactory.Instance.CreateDAListCondition().SelectContainMasterCount(type, id)
                       };
        }

        /// <summary>
        /// ログオンユーザーの一覧表出力パターンを指定した領域ユーザーへコピーします。
        /// </summary>
        /// <param name="areaUserId">コピー先の領域ユーザーID</param>
        /// <param name="type">一覧表出力パターンの種類</param>
        /// <param name="overWrite">同じ名称の一覧表出力パターンを上書きする場合は true</param>
        /// <returns>コピー先の一覧表出力パターンエンティティのリスト</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Copy + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEListCondition>> Copy(int areaUserId, ListConditionType type, bool overWrite)
        {
            var result = new BusinessEntityResult<List<BEListCondition>>();
            var methodContext = new BCListConditionMethodContext(result);
            methodContext.MethodCode = MethodCode_Copy;

            // 照合順序の取得
            var collationResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(null);
            if (collationResult.Status == BusinessStatus.Error)
            {
                // Substring(8) drops an eight-character prefix, the length of codes such as
                // BCLCO010, and re-reports the rest under this method's code. An ErrorCode shorter
                // than eight characters would throw.
                methodContext.SetConstraintError(collationResult.ErrorCode.Substring(8), collationResult.ErrorMessage);
                result.InnerResult = collationResult;
                return result;
            }
            DatabaseCollationType collationType = collationResult.BusinessValue;

            // Order matters: ConstraintExistAreaUser loads the target user into context.AreaUser,
            // which ConstraintAreaUserNotLogOn then reads.
            methodContext.Constraints.Add(new ConstraintExistAreaUser(areaUserId));
            methodContext.Constraints.Add(new ConstraintAreaUserNotLogOn(collationType));
            // The lock is taken before the checks, so the logon check and the later erase and
            // insert run under it.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ListCondition");
            // 制約のチェック
            result = (BusinessEntityResult<List<BEListCondition>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // コピー元（ログオンユーザー）の一覧表出力パターンの取得
            methodContext.RetrieveLogOnAreaUser();
            // The source patterns are read through this class's own Find, so condition validation
            // applies. Only patterns of the requested type are copied.
            var fromResult = Find(CreateCondition(methodContext.LogOnAreaUser.Id, type));
            if (fromResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(fromResult.ErrorCode.Substring(8), fromResult.ErrorCode);
                result.InnerResult = fromResult;
                return result;
            }
            List<BEListCondition> fromList = fromResult.Target;
            // Copying to oneself writes nothing and returns the source patterns unchanged.
            if (areaUserId == methodContext.LogOnAreaUser.Id)
            {
                result.Target = fromList;
                return result;
            }

            // コピー先の一覧表出力パターンの取得
            var toResult = Find(CreateCondition(areaUserId, type));
            if (toResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(toResult.ErrorCode.Substring(8), toResult.ErrorCode);
                result.InnerResult = toResult;
                return result;
            }
            List<BEListCondition> toList = toResult.Target;

            // With overWrite, each destination pattern whose name equals a source name under the
            // collation comparer is erased first. For example, source {A, B} and destination {A,
            // C} erase only A, and C is left in place.
            if (overWrite)
            {
                // 同じ名称のコピー先の一覧表出力パターンを削除する
                var fromNameHashSet = new HashSet<string>(
                    fromList.Select(beListCondition => beListCondition.Name),
                    StringTool.CreateEqualityComparer(collationType));
                foreach (BEListCondition eraseTarget in toList.FindAll(toListCondition => fromNameHashSet.Contains(toListCondition.Name)))
                {
                    // Each erase runs under the copy method code. The first failure returns at
                    // once, and the remaining matches are left unerased.
                    var eraseResult = EraseCore(eraseTarget, MethodCode_Copy);
                    if (eraseResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(eraseResult.ErrorCode.Substring(8), eraseResult.ErrorMessage);
                        result.InnerResult = eraseResult;
                        return result;
                    }
                }
            }

            List<BEListCondition> copyList = null;
            // With overWrite, every source pattern is copied, because the clashing names were
            // erased above.
            if (overWrite)
            {
                copyList = fromList;
            }
            else
            {
                // コピー先に同じ名称がないものだけをコピーする
                var toNameHashSet = new HashSet<string>(
                    toList.Select(beListCondition => beListCondition.Name),
                    StringTool.CreateEqualityComparer(collationType));
                // Without overwrite, names already present are skipped. For example, source {A, B}
                // and destination {B} copy only A.
                copyList = fromList.FindAll(fromListCondition => !toNameHashSet.Contains(fromListCondition.Name));
            }
            // The source entities themselves are retargeted to the destination user.
            // BatchCreate_Internal, called with null user info, maps that id to the same area
            // user's Id, so it stays areaUserId when the user exists.
            copyList.ForEach(beListCondition => beListCondition.AreaUserId = areaUserId);

            // When nothing is left to copy, the batch insert is skipped, but the destination list
            // is still re-read and returned.
            if (copyList.Count > 0)
            {
                // The batch insert goes through the factory-created internal interface rather than
                // a direct call on this instance.
                var createResult = BCFactory.Instance.CreateBCListConditionInternal().BatchCreate_Internal(copyList, null);
                if (createResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                    result.InnerResult = createResult;
                    return result;
                }
            }

            // コピー後の一覧表出力パターンの取得
            var copiedResult = Find(CreateCondition(areaUserId, type));
            if (copiedResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(copiedResult.ErrorCode.Substring(8), copiedResult.ErrorMessage);
                result.InnerResult = copiedResult;
                return result;
            }
            result.Target = copiedResult.Target;
            return result;
        }

        /// <summary>
        /// 一覧表出力パターンを一括作成します。
        /// </summary>
        /// <param name="beListConditionList">一覧表出力パターンエンティティのリスト</param>
        /// <param name="areaUserInfo">領域ユーザー情報のリスト</param>
        /// <returns>一覧表出力パターンエンティティのリスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEListCondition>> IBCListConditionInternal.BatchCreate_Internal(List<BEListCondition> beListConditionList, List<AreaUserInfo> areaUserInfo)
        {
            BusinessEntityResult<List<BEListCondition>> result = new BusinessEntityResult<List<BEListCondition>>();
            BCListConditionMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.Targets = beListConditionList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            // These are the collection forms of Create's checks. Each one walks Targets and
            // applies the single-entity constraint to every element.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEListCondition>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEListCondition>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionColumnNumber());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionBuListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionRemListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionCommonHojoListConditionSpec());
            // The lock is held before validation, so Copy's call into this method takes it again
            // under the same name.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ListCondition");

            var constraintCheckResult = methodContext.CheckConstraints();
            if (constraintCheckResult.Status == BusinessStatus.Error)
            {
                // On a constraint error, the result that was bound to the context is returned.
                return result;
            }

            var infoList = areaUserInfo;
            // Without supplied user info, every area user is loaded and mapped to itself (OrgId
            // equals Id), so AreaUserId values pass through unchanged for users that exist.
            if (infoList == null)
            {
                // ユーザーリストの取得
                var getResult = BCFactory.Instance.CreateBCAreaUser().Find(null);
                if (getResult.Status == BusinessStatus.Error)
                {
                    // A failed user lookup is re-reported under this method's code with the inner
                    // result attached.
                    methodContext.SetConstraintError(getResult.ErrorCode.Substring(8), getResult.ErrorMessage);
                    result.InnerResult = getResult;
                    return result;
                }

                infoList = new List<AreaUserInfo>();
                getResult.Target.ForEach(
                    areaUser =>
                    infoList.Add(
                        new AreaUserInfo()
                            {
                                OrgId = areaUser.Id,
                                AreaUser = areaUser
                            }));
            }

            // OrgIdから検索できるようにDictionaryに変換する
            var infoDic = infoList.ToDictionary(target => target.OrgId);
            // Each entity's AreaUserId is treated as an OrgId and replaced with the mapped user's
            // Id. For example, with OrgId 5 mapped to a user with Id 12, AreaUserId 5 becomes 12,
            // while an unmapped 9 becomes 0.
            beListConditionList.ForEach(target => 
            {
                int orgId = target.AreaUserId;
                target.AreaUserId = 0;
                AreaUserInfo info;
                BEAreaUser areaUser = null;
                if (infoDic.TryGetValue(orgId, out info))
                {
                    areaUser = info.AreaUser;
                    target.AreaUserId = areaUser.Id;
                }
            });

            try
            {
                // All entities are inserted in one data-layer call, and the returned list becomes
                // Target.
                result.Target = DAFactory.Instance.CreateDAListCondition().BatchCreate(beListConditionList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;

                switch (ex.Constraint)
                {
                    // The batch messages use general wording ("一括作成", or Message1 without an
                    // entity) because the failing entity is not known here. The codes match
                    // Create.
                    case DbConstraints.UK_ListCondition_Id_Type_Name:
                        constraintUnique = new ConstraintUnique(
                            "009",
                            ErrorMessageConstraint.GetUniqueNameMessage2(Info, "一括作成"));
                        break;
                    case DbConstraints.UK_ListConditionEntry_ListConditionId_PageNumber_ColumnNumber:
                        constraintUnique = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("一覧表出力パターン内容"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEListCondition>>)
                    methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;

                switch (ex.Constraint)
                {
                    // As in Create, every foreign-key failure maps to 007 and unlisted constraints
                    // are rethrown.
                    case DbConstraints.FK_ListCondition_AreaUserId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "領域ユーザー"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuGroupId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門グループ"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryHojoUnionId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEListCondition>>)
                    methodContext.SetConstraintError(constraintReferenceTo);
            }

            return result;
        }
        #endregion

        #region プライベート メソッド
        /// <summary>指定された一覧表出力パターンを更新します。</summary>
        /// <param name="beListCondition">一覧表出力パターンエンティティ</param>
        /// <param name="userCheck">ユーザー有効無効チェックを行う場合は true</param>
        /// <param name="methodCode">編集コード</param>
        /// <returns>改められた業務結果エンティティ</returns>
        private BusinessEntityResult<BEListCondition> ModifyCore(
            BEListCondition beListCondition,
            bool userCheck,
            string methodCode)
        {
            var result = new BusinessEntityResult<BEListCondition>();
            var methodContext = new BCListConditionMethodContext(result);
            methodContext.Target = beListCondition;
            methodContext.MethodCode = methodCode;
            // The constraint order is null check, spec, row lock, existence (003), update check
            // (004), then the content checks. Exception constraints throw, so a failure stops the
            // later checks.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(
                new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(Info, beListCondition)));
            methodContext.Constraints.Add(
                new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(
                    Info, 
                    beListCondition)));
            methodContext.Constraints.Add(new ExceptionConstraintColumnNumber());
            methodContext.Constraints.Add(new ExceptionConstraintBuListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintRemListConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintCommonHojoListConditionSpec());
            methodContext.Constraints.Add(new ConstraintNotCommonHojo());
            // The deleted-area-user check applies only when userCheck is true.
            // ModifyEntry_Internal skips it.
            if (userCheck)
            {
                methodContext.Constraints.Add(
                    new ConstraintDeletedAreaUserForListCondition(
                        ConstraintDeletedAreaUserForListCondition.TargetType.Source));
            }

            // The named lock is taken after the constraint list is built but before it is checked.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ListCondition");
            // 制約のチェック
            result = (BusinessEntityResult<BEListCondition>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The AreaUserId and Type of the stored record overwrite the caller's values, so
            // Modify cannot move a pattern to another user or change its type.
            var source = (BEListCondition)methodContext.Source;
            beListCondition.AreaUserId = source.AreaUserId;
            beListCondition.Type = source.Type;

            // 明細項目部門の枝番号設定とグループ部門の枝番削除
            methodContext.AdjustListConditionEntry(
                beListCondition.Type,
                beListCondition.ListConditionEntryList);

            // データベースの操作
            try
            {
                // The affected row count from UpdateWrapper is not checked, and the returned
                // entity becomes Target.
                int rowCount = 0;
                result.Target = DAFactory.Instance.CreateDAListCondition().UpdateWrapper(
                    beListCondition, 
                    out rowCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;

                // The duplicate-key mapping is the same as in Create: 009 for a name clash, 010
                // for a page/column clash, and rethrow for anything else.
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_ListCondition_Id_Type_Name:
                        constraintUnique = new ConstraintUnique(
                            "009",
                            ErrorMessageConstraint.GetUniqueNameMessage(Info, beListCondition));
                        break;
                    case DbConstraints.UK_ListConditionEntry_ListConditionId_PageNumber_ColumnNumber:
                        constraintUnique = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("一覧表出力パターン内容"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEListCondition>)methodContext.SetConstraintError(
                    constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_ListCondition_AreaUserId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "領域ユーザー"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "部門"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryBuGroupId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "部門グループ"));
                        break;
                    case DbConstraints.FK_ListConditionEntry_EntryHojoUnionId:
                        constraintReferenceTo = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage2(Info, beListCondition, "補助科目"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEListCondition>)methodContext.SetConstraintError(
                    constraintReferenceTo);
            }

            // アンロックを行う
            methodContext.Unlock();
            return result;
        }

        /// <summary>指定された一覧表出力パターンを削除します。</summary>
        /// <param name="beListCondition">一覧表出力パターンエンティティ</param>
        /// <param name="methodCode">編集コード</param>
        /// <returns>改められた業務結果エンティティ</returns>
        private AccBusinessResult EraseCore(BEListCondition beListCondition, string methodCode)
        {
            // AccBusinessResult is used here because it can carry ExclusiveLockUser.
            AccBusinessResult result = new AccBusinessResult();
            BCListConditionMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.Target = beListCondition;
            methodContext.MethodCode = methodCode;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(
                true,
                "003",
                ErrorMessageConstraint.GetNotExistMessage2(Info, beListCondition)));
            methodContext.Constraints.Add(new ConstraintUpdate(
                "004",
                ErrorMessageConstraint.GetUpdateMessage2(Info, beListCondition)));

            // 制約のチェック
            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // On failure, the lock holder known to the context is copied to the result so the
                // caller can see who holds the record.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }
            // データベースの操作
            BEListCondition source = methodContext.Source as BEListCondition;
            try
            {
                DAFactory.Instance.CreateDAListCondition().DeleteWrapper(source);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }
            // アンロックを行う
            methodContext.Unlock();
            return result;
        }

        /// <summary>領域ユーザーIDと種類で検索する一覧表出力パターン条件を作成します。</summary>
        /// <param name="areaUserId">領域ユーザーID</param>
        /// <param name="type">一覧表出力パターンの種類</param>
        /// <returns>一覧表出力パターン条件エンティティ</returns>
        private BEListConditionCondition CreateCondition(int areaUserId, ListConditionType type)
        {
            // Both filters use Equal, so only patterns of the given user and the given type match.
            return new BEListConditionCondition()
                       {
                           AreaUserId = areaUserId,
                           AreaUserIdOperator = WhereQueryOperator.Equal,
                           Type = type,
                           TypeOperator = WhereQueryOperator.Equal
                       };
        }
        #endregion

        #region 内部メソッド

        /// <summary>
        /// 科目 （部門・部門グループ・補助科目） を含む一覧表出力パターンから、その科目の明細項目を削除して更新します。
        /// </summary>
        /// <param name="type">一覧表出力パターン明細項目の種類</param>
        /// <param name="id">科目 （部門・部門グループ・補助科目） のID</param>
        /// <param name="locked">ロック済みなら true</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        AccBusinessEntityResult<List<BEListCondition>> IBCListConditionInternal.ModifyEntry_Internal(ListConditionEntryItemType type, int id, bool locked)
        {
            var result = new AccBusinessEntityResult<List<BEListCondition>>();
            var methodContext = new BCListConditionMethodContext(result);
            methodContext.MethodCode = MethodCode_ModifyEntry_Internal;
            // When the caller reports that the locks are already held, the all-locks constraint
            // and its check are skipped.
            if (!locked)
            {
                methodContext.Constraints.Add(new ConstraintBeginAllLocks());
                result = (AccBusinessEntityResult<List<BEListCondition>>)
                    methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    // The lock holder is exposed when the locks cannot be taken.
                    result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                    return result;
                }
            }

            // 対象一覧表出力パターンを一覧表出力パターンエンティティとして取得
            List<BEListCondition> targetList =
                DAFactory.Instance.CreateDAListCondition().SelectContainMasterEntities(type, id, true);
            List<BEListCondition> newList = new List<BEListCondition>();

            foreach (BEListCondition target in targetList)
            {
                // Only entries matching the type and id are removed. For example, with type Bu and
                // id 7, entries whose EntryBuId is 7 go, and other entries stay. A type not listed
                // removes nothing, but the pattern is still saved.
                switch (type)
                {
                    case ListConditionEntryItemType.Bu:
                        target.ListConditionEntryList.RemoveAll(delegate(BEListConditionEntry targetEntry)
                        {
                            return targetEntry.EntryBuId == id;
                        });
                        break;
                    case ListConditionEntryItemType.BuGroup:
                        target.ListConditionEntryList.RemoveAll(delegate(BEListConditionEntry targetEntry)
                        {
                            return targetEntry.EntryBuGroupId == id;
                        });
                        break;
                    case ListConditionEntryItemType.Hojo:
                        target.ListConditionEntryList.RemoveAll(delegate(BEListConditionEntry targetEntry)
                        {
                            return targetEntry.EntryHojoUnionId == id;
                        });
                        break;
                }

                // Each pattern is saved through ModifyCore without the user check. ModifyCore
                // takes its own row lock and named lock, and it overwrites AreaUserId and Type
                // from the stored record.
                var modifyResult = ModifyCore(target, false, MethodCode_ModifyEntry_Internal);

                if (modifyResult.Status == BusinessStatus.Error)
                {
                    // The first failed save stops the loop. Patterns saved before it stay saved,
                    // and Unlock is skipped.
                    result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                    return result;
                }

                newList.Add(modifyResult.Target);
            }
            // アンロックを行う
            methodContext.Unlock();
            // Target lists the updated patterns in the order they were loaded.
            result.Target = newList;
            return result;
        }

        /// <summary>
        /// 指定したユーザーIDに対応する一覧表出力パターンをすべて削除します。
        /// </summary>
        /// <param name="userUniqueId">領域ユーザーID</param>
        /// <returns>改められた業務結果エンティティ</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_EraseUser_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        AccBusinessResult IBCListConditionInternal.EraseUser_Internal(int userUniqueId)
        {
            var result = new AccBusinessResult();

            // Only the user filter is set, so patterns of every type owned by that user are
            // erased.
            var condition = new BEListConditionCondition();
            condition.AreaUserId = userUniqueId;
            condition.AreaUserIdOperator = WhereQueryOperator.Equal;

            // Find's Target is used directly without checking its status.
            List<BEListCondition> targetList = this.Find(condition).Target;

            foreach (BEListCondition target in targetList)
            {
                // Each erase overwrites result, so success returns the last erase's result, and an
                // empty list returns the fresh result.
                result = this.EraseCore(target, MethodCode_EraseUser_Internal);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// 一覧表出力パターン明細項目を一括削除を行います。
        /// </summary>
        /// <param name="type">明細項目の種類</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchEraseEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        AccBusinessResult IBCListConditionInternal.BatchEraseEntry_Internal(ListConditionEntryItemType type)
        {
            var result = new AccBusinessResult();
            BCListConditionMethodContext methodContext = new BCListConditionMethodContext(result);
            methodContext.MethodCode = MethodCode_BatchEraseEntry_Internal;
            // All locks are taken before the bulk delete. Failure exposes the lock holder, like
            // the other internal paths.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }
            // データベースの操作
            try
            {
                // Entries of the given type are removed in one data-layer call for every pattern.
                DAFactory.Instance.CreateDAListCondition().BatchEraseEntry(type);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }
            // アンロックを行う
            methodContext.Unlock();
            return result;
        }
        #endregion
        #endregion

        #region 制約

        #region 例外場合の制約

        /// <summary>列番号の値が項目数よりも大きいかどうかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintColumnNumber : IBusinessConstraint
        {
            /// <summary>
            /// This rejects any entry whose ColumnNumber exceeds the pattern's Count. For example,
            /// with Count 5, column 6 throws and column 5 passes. Only the upper bound is checked.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEListCondition beListCondition = methodContext.Target as BEListCondition;
                int columnCount = beListCondition.Count;

                if (beListCondition.ListConditionEntryList.Exists(delegate(BEListConditionEntry targetEntry)
                {
                    return targetEntry.ColumnNumber > columnCount;
                }))
                {
                    throw new TormetoBCException(
                        string.Format(
                            "一覧表出力パターン '{0}' の一覧表出力パターン内容に誤りがあります。" + Environment.NewLine +
                            "列番号に項目数 '{1}' を超えた数値を指定できません。",
                            beListCondition.Name,
                            columnCount),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>一覧表出力パターンのコレクションの列番号をチェックする制約クラスです。</summary>
        private class ExceptionConstraintCollectionColumnNumber : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var listConditionContext = methodContext as BCListConditionMethodContext;
                // The current Target is saved so it can be restored after each element has been
                // checked in turn.
                IBusinessEntityBase saveTarget = listConditionContext.Target;
                var constraintCore = new ExceptionConstraintColumnNumber();

                try
                {
                    // Each element becomes Target before the single-entity check runs. The first
                    // element that throws stops the loop.
                    listConditionContext.Targets.ForEach(
                        beListCondition => {
                                              listConditionContext.Target = beListCondition;
                                              listConditionContext.CheckConstraint(constraintCore);
                        }   );
                }
                finally
                {
                    // The finally block restores Target even when an element check throws, so
                    // later constraints see the original Target.
                    listConditionContext.Target = saveTarget;
                }
            }
        }

        /// <summary>一覧表出力パターンを部門もしくは部門グループのどちらかの指定をしているかチェックする制約クラスです。</summary>
        private class ExceptionConstraintBuListConditionSpec : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEListCondition beListCondition = methodContext.Target as BEListCondition;
                // Only Bu-type patterns are checked, and any other type passes.
                if (beListCondition.Type != ListConditionType.Bu)
                {
                    return;
                }

                if (beListCondition.ListConditionEntryList.Exists(delegate(BEListConditionEntry targetEntry)
                {
                    // Exactly one of EntryBuId and EntryBuGroupId must be nonzero. For example,
                    // (0, 0) and (3, 4) fail, while (3, 0) and (0, 4) pass.
                    return (targetEntry.EntryBuId == 0 && targetEntry.EntryBuGroupId == 0) ||
                             (targetEntry.EntryBuId != 0 && targetEntry.EntryBuGroupId != 0);
                }))
                {
                    throw new TormetoBCException(
                        string.Format(
                            "一覧表出力パターン '{0}' の一覧表出力パターン内容に誤りがあります。" + Environment.NewLine +
                            "部門と部門グループのどちらか一方を指定してください。",
                            beListCondition.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>一覧表出力パターンのコレクションを部門もしくは部門グループのどちらかの指定をしているかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintCollectionBuListConditionSpec : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var listConditionContext = methodContext as BCListConditionMethodContext;
                IBusinessEntityBase saveTarget = listConditionContext.Target;
                var constraintCore = new ExceptionConstraintBuListConditionSpec();

                try
                {
                    // This uses the same swap-and-restore pattern as the column-number collection
                    // check, applied to the Bu rule.
                    listConditionContext.Targets.ForEach(
                        beListCondition => {
                                              listConditionContext.Target = beListCondition;
                                              listConditionContext.CheckConstraint(constraintCore);
                                          });
                }
                finally
                {
                    listConditionContext.Target = saveTarget;
                }
            }
        }

        /// <summary>一覧表出力パターンを摘要文字列が指定されているかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintRemListConditionSpec : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEListCondition beListCondition = methodContext.Target as BEListCondition;
                // Only Rem-type patterns are checked.
                if (beListCondition.Type != ListConditionType.Rem)
                {
                    return;
                }

                if (beListCondition.ListConditionEntryList.Exists(delegate(BEListConditionEntry targetEntry)
                {
                    // A null or empty EntryRemString fails, while a string of spaces passes.
                    return string.IsNullOrEmpty(targetEntry.EntryRemString);
                }))
                {
                    throw new TormetoBCException(
                        string.Format(
                            "一覧表出力パターン '{0}' の一覧表出力パターン内容に誤りがあります。" + Environment.NewLine +
                            "摘要文字列を指定してください。",
                            beListCondition.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>一覧表出力パターンのコレクションを摘要文字列が指定されているかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintCollectionRemListConditionSpec : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var listConditionContext = methodContext as BCListConditionMethodContext;
                IBusinessEntityBase saveTarget = listConditionContext.Target;
                var constraintCore = new ExceptionConstraintRemListConditionSpec();

                try
                {
                    // This applies the Rem rule to each element, and Target is restored in the
                    // finally block.
                    listConditionContext.Targets.ForEach(
                        beListCondition => {
                                              listConditionContext.Target = beListCondition;
                                              listConditionContext.CheckConstraint(constraintCore);
                                          });
                }
                finally
                {
                    listConditionContext.Target = saveTarget;
                }
            }
        }

        /// <summary>一覧表出力パターンを補助科目が指定されているかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintCommonHojoListConditionSpec : IBusinessConstraint
        {
            /// <summary>
            /// The message is built once, and only the pattern name is formatted in per failure.
            /// </summary>
            private static readonly string MessageFormat =
                "一覧表出力パターン '{0}' の一覧表出力パターン内容に誤りがあります。" + Environment.NewLine +
                "補助科目を指定してください。";
            public void Check(BCMethodContext methodContext)
            {
                var beListCondition = methodContext.Target as BEListCondition;
                // Unlike the Bu and Rem checks, a Target that is not a BEListCondition raises an
                // argument exception instead of a null dereference.
                if (beListCondition == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext.Target");
                }

                if (beListCondition.Type != ListConditionType.Hojo)
                {
                    return;
                }

                // For Hojo-type patterns, an entry with EntryHojoUnionId 0 fails.
                if (beListCondition.ListConditionEntryList.Exists(delegate(BEListConditionEntry targetEntry)
                {
                    return targetEntry.EntryHojoUnionId == 0;
                }))
                {
                    throw new TormetoBCException(
                        string.Format(MessageFormat, beListCondition.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>一覧表出力パターンのコレクションを補助科目が指定されているかチェックを行う制約クラスです。</summary>
        private class ExceptionConstraintCollectionCommonHojoListConditionSpec : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCListConditionMethodContext;
                // A context of any other type raises an argument exception before Target is
                // touched.
                if (bcContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }
                IBusinessEntityBase saveTarget = bcContext.Target;
                var constraintCore = new ExceptionConstraintCommonHojoListConditionSpec();

                try
                {
                    // Each element is checked in turn, and Target is restored in the finally
                    // block.
                    bcContext.Targets.ForEach( 
                        delegate(BEListCondition beListCondition)
                        {
                                              bcContext.Target = beListCondition;
                                              bcContext.CheckConstraint(constraintCore);
                        });
                }
                finally
                {
                    bcContext.Target = saveTarget;
                }
            }
        }

        /// <summary>指定の領域ユーザーが存在することをチェックする制約クラスです。</summary>
        private class ConstraintExistAreaUser : IBusinessConstraint
        {
            /// <summary>
            /// This holds the destination user id passed in by Copy.
            /// </summary>
            private int m_AreaUserId;

            public ConstraintExistAreaUser(int areaUserId)
            {
                this.m_AreaUserId = areaUserId;
            }

            public void Check(BCMethodContext methodContext)
            {
                BCListConditionMethodContext context = methodContext as BCListConditionMethodContext;
                // A context of any other type skips the check silently.
                if (context == null)
                {
                    return;
                }
                // A successful lookup stores the area user in the context for later constraints.
                // Otherwise, error 007 is recorded.
                if (context.RetrieveAreaUser(this.m_AreaUserId))
                {
                    return;
                }
                methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage5("領域ユーザー"));
            }
        }

        /// <summary>指定の領域ユーザーがログオンしていないことをチェックする制約クラスです。</summary>
        private class ConstraintAreaUserNotLogOn : IBusinessConstraint
        {
            /// <summary>
            /// This is the collation used to compare data-area and user-id strings.
            /// </summary>
            private DatabaseCollationType m_CollationType;

            public ConstraintAreaUserNotLogOn(DatabaseCollationType collationType)
            {
                this.m_CollationType = collationType;
            }

            public void Check(BCMethodContext methodContext)
            {
                BCListConditionMethodContext context = methodContext as BCListConditionMethodContext;
                if (context == null)
                {
                    return;
                }
                // When the logon information cannot be retrieved, the check passes.
                if (!context.RetrieveLogOnInfos(this.m_CollationType))
                {
                    return;
                }
                BPContext bp = CallContextAccessor.GetBPContext();
                // The target counts as logged on when some entry matches both the caller's logon
                // data area and the target user's UserId under the collation. Such a match records
                // error 535.
                if (!context.LogOnInfos.Exists(
                    (info) => StringTool.Equals(info.DataArea, bp.LogOnDataArea, this.m_CollationType) && 
                        StringTool.Equals(info.UserId, context.AreaUser.UserId, this.m_CollationType)))
                {
                    return;
                }
                string messageFormat =
                    "ユーザー '{0}' はログオン中のため、一覧出力パターンを登録できません。" + Environment.NewLine +
                    "しばらく待ってから、もう一度操作してください。";
                methodContext.SetConstraintError(
                    "535",
                    string.Format(messageFormat, context.AreaUser));
            }
        }

        /// <summary>補助科目が共通補助であることをチェックする制約クラスです。</summary>
        private class ConstraintNotCommonHojo : IBusinessConstraint
        {
            /// <summary>
            /// The two placeholders take the code and the name of the Hojo record.
            /// </summary>
            private const string MessageFormat = "補助科目 '{0} {1}' は共通補助でないため、一覧表出力パターンに登録できません。";
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCListConditionMethodContext;
                if (bcContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }
                var listCondition = bcContext.Target as BEListCondition;
                if (listCondition == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext.Target");
                }
                // Only Hojo-type patterns are checked.
                if (listCondition.Type != ListConditionType.Hojo)
                {
                    return;
                }

                // This collects one id per entry and removes duplicates. For example, entries with
                // ids 3, 3 and 8 give {3, 8}. The query is deferred and re-evaluated by each later
                // enumeration, always over the same list.
                var hojoUnionIdArray =
                    listCondition.ListConditionEntryList.ConvertAll(entry => entry.EntryHojoUnionId).Distinct();
                // The set is empty only when the pattern has no entries, and then the check
                // passes.
                if (hojoUnionIdArray.Count() == 0)
                {
                    return;
                }

                // When the records cannot be retrieved, the check passes without recording an
                // error.
                if (!bcContext.RetrieveHojoSimpleList(hojoUnionIdArray))
                {
                    return;
                }

                // The fetched records are grouped by HojoUnionId, and each distinct id is tested
                // on its own.
                var hojoLookup = bcContext.HojoSimpleList.ToLookup(beHojo => beHojo.HojoUnionId);

                foreach (var hojoUnionId in hojoUnionIdArray)
                {
                    // An error 345 is recorded for each id with exactly one fetched record. For
                    // example, id 3 with one record fails, while id 8 with two records or none
                    // passes.
                    if (hojoLookup.Contains(hojoUnionId) && hojoLookup[hojoUnionId].Count() == 1)
                    {
                        var beHojo = hojoLookup[hojoUnionId].First();
                        methodContext.SetConstraintError(
                            "345",
                            string.Format(MessageFormat, beHojo.Code, beHojo.Name));
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>データベース制約の名称を保持するインナークラスです。</summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// These strings are compared with ex.Constraint in the catch blocks, so they must
            /// match the names the database reports exactly.
            /// </summary>
            public const string PK_ListCondition = "PK_ListCondition";
            public const string UK_ListCondition_Id_Type_Name = "UK_ListCondition_Id_Type_Name";
            public const string FK_ListCondition_AreaUserId = "FK_ListCondition_AreaUserId";

            public const string UK_ListConditionEntry_ListConditionId_PageNumber_ColumnNumber =
                "UK_ListConditionEntry_ListConditionId_PageNumber_ColumnNumber";
            public const string FK_ListConditionEntry_EntryBuId = "FK_ListConditionEntry_EntryBuId";
            public const string FK_ListConditionEntry_EntryBuGroupId = "FK_ListConditionEntry_EntryBuGroupId";
            public const string FK_ListConditionEntry_EntryHojoUnionId = "FK_ListConditionEntry_EntryHojoUnionId";
        }
    }
}
