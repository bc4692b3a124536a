/*
 * Reads, replaces and copies per-user 予約科目・補助 rows under four ReserveKmkHojoType values. Most
 * methods follow one pattern. They check the type, build a BCReserveKmkHojoMethodContext around a
 * new result and queue IBusinessConstraint objects on it. They then run CheckConstraints and
 * return early on Error status before calling the DAReserveKmkHojo from DAFactory. BatchModify is
 * the write path: it deletes one user's rows for one type, bulk-inserts the list and turns named
 * database constraint violations into result errors. BatchCreate_Internal and Copy regroup or
 * retarget rows and call BatchModify once per group or type. Both request the same named sync lock
 * "ReserveKmkHojo" first, as BatchModify does again.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予約科目・補助 ビジネスコンポーネント
    /// </summary>
    [ExceptionContext("予約科目・補助", "BCRKH", ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.Required)]
    [LoggingContext]
    public class BCReserveKmkHojo : ContextBoundObject, IBCReserveKmkHojoInternal, IBCReserveKmkHojo
    {
        #region 予約科目・補助 定数

        /// <summary>
        /// Info is the entity label passed into the shared ErrorMessageConstraint message builders
        /// below, for the update, unique and reference errors.
        /// </summary>
        internal const string Info = "予約科目・補助";
        internal const string ErrCode = "BCRKH";
        /// <summary>
        /// ExpErrCode is appended to a method code to form the MethodException error code, e.g.
        /// MethodCode_Find + ExpErrCode gives "BCRKH050" + "900" = "BCRKH050900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each method code is ErrCode plus a three-digit suffix, so each is eight characters long.
        /// It is set as MethodCode on the method context and used in the MethodException attribute.
        /// </summary>
        private const string MethodCode_Create = ErrCode + "010";
        private const string MethodCode_Modify = ErrCode + "020";

        private const string MethodCode_Find = ErrCode + "050";
        private const string MethodCode_Get = ErrCode + "060";

        private const string MethodCode_GetContainMasterCount = ErrCode + "310";
        private const string MethodCode_ModifyEntry_Internal = ErrCode + "510";

        private const string MethodCode_EraseUser_Internal = ErrCode + "812";

        private const string MethodCode_BatchCreate = ErrCode + "601";

        private const string MethodCode_BatchModify = ErrCode + "603";

        private const string MethodCode_Copy = ErrCode + "661";

        #endregion

        #region 予約科目・補助 DB制約クラス

        /// <summary>
        /// BatchModify compares these names against the Constraint property of a caught
        /// DuplicateKeyConstraintException or ReferenceConstraintException. A value must equal the
        /// name the database reports, or the catch falls to its default branch and rethrows.
        /// </summary>
        internal static class DbConstraints
        {
            #region 予約科目・補助（ReserveKmkHojo）

            /// <summary>
            /// 予約科目・補助の重複エラー
            /// </summary>
            public const string
                UK_ReserveKmkHojo_AreaUserId_Name_Type_KmkId_HojoId = "UK_ReserveKmkHojo_AreaUserId_Name_Type_KmkId_HojoId";


            /// <summary>
            /// 予約科目・補助の参照エラー
            /// </summary>
            public const string
                FK_ReserveKmkHojo_AreaUserId = "FK_ReserveKmkHojo_AreaUserId";

            /// <summary>
            /// Like the area user key, a violation of this key is mapped by BatchModify to
            /// constraint code 007, with 勘定科目 named in the message.
            /// </summary>
            public const string
                FK_ReserveKmkHojo_KmkId = "FK_ReserveKmkHojo_KmkId";

            public const string
                FK_ReserveKmkHojo_HojoId = "FK_ReserveKmkHojo_HojoId";

            #endregion
        }

        #endregion

        #region IBCReserveKmkHojo メンバ

        /// <summary>
        /// 予約科目・補助登録
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="beReserveKmkHojo">予約科目・補助情報</param>
        /// <returns>BusinessEntityResult＜BEReserveKmkHojo＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Create + ExpErrCode)]
        public BusinessEntityResult<BEReserveKmkHojo> Create(ReserveKmkHojoType type, BEReserveKmkHojo beReserveKmkHojo)
        {
            throw new TormetoBCException("現在このメソッドは使用できません。");
        }

        /// <summary>
        /// 予約科目・補助編集
        /// </summary>
        ///  <param name="type">予約科目・補助種類</param>
        /// <param name="beReserveKmkHojo">予約科目・補助情報</param>
        /// <returns>BusinessEntityResult＜BEReserveKmkHojo＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Modify + ExpErrCode)]
        public BusinessEntityResult<BEReserveKmkHojo> Modify(ReserveKmkHojoType type, BEReserveKmkHojo beReserveKmkHojo)
        {
            throw new TormetoBCException("現在このメソッドは使用できません。");
        }

        /// <summary>
        /// 予約科目・補助検索
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="beCondition">条件</param>
        /// <returns>BusinessEntityResult＜List＜BEReserveKmkHojo＞＞</returns>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BEReserveKmkHojo>> Find(ReserveKmkHojoType type, BEReserveKmkHojoCondition beCondition)
        {
            // Only the four listed types are accepted. Any other value, including an int cast to
            // the enum, throws before a result or context is created.
            switch (type)
            {
                case ReserveKmkHojoType.KmkKashi:
                case ReserveKmkHojoType.HojoKashi:
                case ReserveKmkHojoType.KmkKari:
                case ReserveKmkHojoType.HojoKari:
                    break;
                default:
                    throw new TormetoArgumentException("type に不正な値が渡されました");
            }
            // 業務結果オブジェクトを作成
            BusinessEntityResult<List<BEReserveKmkHojo>> beresult = new BusinessEntityResult<List<BEReserveKmkHojo>>();
            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(beresult) { Condition = beCondition, TargetType = type };
            methodContext.MethodCode = MethodCode_Find;
            // 制約の追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            // CheckConstraints returns the context's result, cast back to the type it was built
            // with. On Error status no query runs; otherwise Select gets the condition and the
            // context's Collation.
            beresult = (BusinessEntityResult<List<BEReserveKmkHojo>>)methodContext.CheckConstraints();
            if (beresult.Status == BusinessStatus.Error)
            {
                return beresult;
            }
            // 処理実行
            beresult.Target = DAFactory.Instance.CreateDAReserveKmkHojo().Select(type, beCondition, methodContext.Collation);
            return beresult;
        }

        /// <summary>
        /// 予約科目・補助取得
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="areaUserId">領域ユーザーID</param>
        /// <param name="forUpdate">データ更新チェック用として取得するかどうか</param>
        /// <returns>BusinessEntityWithLockResult＜List＜BEReserveKmkHojo＞＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        public BusinessEntityWithLockResult<List<BEReserveKmkHojo>> Get(ReserveKmkHojoType type, int areaUserId, bool forUpdate)
        {
            // Same type check as Find. Whether a lock is requested depends only on forUpdate,
            // below.
            switch (type)
            {
                case ReserveKmkHojoType.KmkKashi:
                case ReserveKmkHojoType.HojoKashi:
                case ReserveKmkHojoType.KmkKari:
                case ReserveKmkHojoType.HojoKari:
                    break;
                default:
                    throw new TormetoArgumentException("type に不正な値が渡されました");
            }
            // 業務結果オブジェクトを作成
            BusinessEntityWithLockResult<List<BEReserveKmkHojo>> beresult = new BusinessEntityWithLockResult<List<BEReserveKmkHojo>>();
            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(beresult) { TargetId = areaUserId, TargetType = type };
            methodContext.MethodCode = MethodCode_Get;
            // 制約の追加
            switch (forUpdate)
            {
                case true:
                    // ConstraintBeginLock is queued only when forUpdate is true; with false the
                    // constraint list stays empty before CheckConstraints.
                    methodContext.Constraints.Add(new ConstraintBeginLock());
                    break;
                default:
                    break;
            }
            beresult = (BusinessEntityWithLockResult<List<BEReserveKmkHojo>>)methodContext.CheckConstraints();
            if (beresult.Status == BusinessStatus.Error)
            {
                return beresult;
            }
            // （制約オブジェクトで排他に関してExceptionが発生しなかったら）
            if (methodContext.Retrieve(methodContext.TargetId, forUpdate))
            {
                // When Retrieve reports rows, the result is the values of SourceDict in the
                // dictionary's enumeration order.
                beresult.Target = methodContext.SourceDict.Values.ToList();
            }
            else
            {
                // When Retrieve returns false the caller still gets a one-element list: a new
                // BEReserveKmkHojo with only AreaUserId set, e.g. areaUserId 42 yields
                // [{AreaUserId = 42}].
                beresult.Target = new List<BEReserveKmkHojo>() { new BEReserveKmkHojo() { AreaUserId = methodContext.TargetId } };
            }
            // ExclusiveRecord is copied from the context in both branches, whether or not rows
            // were found.
            beresult.ExclusiveRecord = methodContext.ExclusiveRecord;
            return beresult;
        }

        #endregion

        #region IBCReserveKmkHojoInternal メンバ

        /// <summary>
        /// 予約科目・補助マスタ存在確認
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="id">予約科目・補助ID</param>
        /// <returns>BusinessIntResult</returns>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
        public BusinessIntResult GetContainMasterCount(ReserveKmkHojoType type, int id)
        {
            // Skips the method context and constraints entirely and wraps the data-access count as
            // BusinessValue. The type is not validated here and goes to SelectContainMasterCount
            // as given.
            return new BusinessIntResult() { BusinessValue = DAFactory.Instance.CreateDAReserveKmkHojo().SelectContainMasterCount(type, id) };
        }

        /// <summary>
        /// 予約科目・補助情報変更（入力項目用） 管理用内部メソッド
        /// </summary>
        /// <param name="type">入力項目種類</param>
        /// <param name="idList">ID</param>
        /// <returns>AccBusinessResult</returns>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_ModifyEntry_Internal + ExpErrCode)]
        AccBusinessResult IBCReserveKmkHojoInternal.ModifyEntry_Internal(EntryItemType type, List<int> idList)
        {
            AccBusinessResult accresult = new AccBusinessResult();
            #region null or empty
            // A null or empty id list returns a new, untouched result without creating the
            // data-access object or looking at the type.
            if (idList == null || idList.Count == 0)
            {
                return accresult;
            }
            #endregion
            // The whole id list goes to the data-access object in one call, Kmk ids to
            // DeleteRefKmkReserveKmkHojo and Hojo ids to DeleteRefHojoReserveKmkHojo.
            DAReserveKmkHojo daReserveKmkHojo = DAFactory.Instance.CreateDAReserveKmkHojo();
            switch (type)
            {
                case EntryItemType.Kmk:
                    daReserveKmkHojo.DeleteRefKmkReserveKmkHojo(idList);
                    break;
                case EntryItemType.Hojo:
                    daReserveKmkHojo.DeleteRefHojoReserveKmkHojo(idList);
                    break;
                default:
                    // Only the Kmk and Hojo entry types clear references. Any other type throws
                    // before anything is deleted.
                    throw new TormetoException();
            }
            return accresult;
        }

        /// <summary>
        /// 指定した領域ユーザーが行った予約科目・補助の登録を削除する。
        /// </summary>
        /// <param name="userUniqueId">領域ユーザーの一意キー</param>
        /// <returns>AccBusinessResult</returns>
        [TransactionSupport(TransactionMode.NotSupported)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_EraseUser_Internal + ExpErrCode)]
        AccBusinessResult IBCReserveKmkHojoInternal.EraseUser_Internal(int userUniqueId)
        {
            // ConstraintBeginLock is checked before anything is deleted, so the delete runs only
            // when CheckConstraints returns without Error.
            var beresult = new AccBusinessResult();
            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(beresult) { TargetId = userUniqueId };
            methodContext.MethodCode = MethodCode_EraseUser_Internal;
            methodContext.Constraints.Add(new ConstraintBeginLock());
            beresult = (AccBusinessResult)methodContext.CheckConstraints();
            if (beresult.Status == BusinessStatus.Error)
            {
                // On a lock failure the error result also carries the context's ExclusiveLockUser.
                beresult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return beresult;
            }
            // Deletes by userUniqueId alone through the one-argument Delete overload, unlike the
            // (type, id) form in BatchModify and Copy. Unlock is reached only on this path.
            DAFactory.Instance.CreateDAReserveKmkHojo().Delete(userUniqueId);
            // 排他を解除する。
            methodContext.Unlock();
            return beresult;
        }

        /// <summary>
        /// 予約科目・補助一括登録 管理用内部メソッド
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="beReserveKmkHojoList">予約科目・補助情報リスト</param>
        /// <param name="areaUserInfo">前期から引き継がれた領域ユーザー情報</param>
        /// <returns>BusinessEntityResult＜List＜BEReserveKmkHojo＞＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        BusinessEntityResult<List<BEReserveKmkHojo>> IBCReserveKmkHojoInternal.BatchCreate_Internal(ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList, List<AreaUserInfo> areaUserInfo)
        {
            BusinessEntityResult<List<BEReserveKmkHojo>> beresult = new BusinessEntityResult<List<BEReserveKmkHojo>>();
            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(beresult) { Targets = beReserveKmkHojoList, MethodCode = MethodCode_BatchCreate };
            // 制約を追加
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEReserveKmkHojo>());
            // The named lock is requested before the constraint check, so the request happens even
            // when the null-collection check then fails. BatchModify requests the same name again
            // for each group.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ReserveKmkHojo");
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return beresult;
            }
            //領域ユーザー情報が渡されなかった場合は、全ての領域ユーザーから作成する
            List<AreaUserInfo> infoList = areaUserInfo;
            if (infoList is null)
            {
                var resultAreaUser = BCFactory.Instance.CreateBCAreaUser().Find(null);
                if (resultAreaUser.Status == BusinessStatus.Error)
                {
                    // A failed area user search is forwarded: the inner error code minus its first
                    // eight characters becomes this method's constraint code, and the inner result
                    // is attached.
                    methodContext.SetConstraintError(resultAreaUser.ErrorCode.Substring(8), resultAreaUser.ErrorMessage);
                    beresult.InnerResult = resultAreaUser;
                    return beresult;
                }
                infoList = new List<AreaUserInfo>();
                // Without caller data every area user maps to itself, since OrgId is set to
                // AreaUser.Id. ToDictionary on either list throws ArgumentException if two entries
                // share an OrgId.
                resultAreaUser.Target.ForEach(areaUser => infoList.Add(new AreaUserInfo { OrgId = areaUser.Id, AreaUser = areaUser }));
            }
            // 前期から引き継がれた領域ユーザー情報のDictionaryを作成
            var infoDic = infoList.ToDictionary(target => target.OrgId);
            // 引数(リスト)の領域ユーザーIDを前期引き継ぎ情報の後期の領域ユーザーIDに設定する
            beReserveKmkHojoList.ForEach(target =>
            {
                // Entities are rewritten in place, so the caller's objects keep the new ids.
                // Example: ids 5, 5, 7 with infoDic holding only OrgId 5 -> AreaUser.Id 12 become
                // 12, 12, 0.
                var id = target.AreaUserId;
                // Reset first so an id with no mapping ends as user 0 instead of keeping the old
                // id.
                target.AreaUserId = 0;
                //引き継がれた領域ユーザーが存在しない場合は、ユーザー0として処理を進める
                AreaUserInfo info;
                if (infoDic.TryGetValue(id, out info))
                {
                    target.AreaUserId = info.AreaUser.Id;
                }
            });
            // 領域ユーザーIDが同じ予約科目・補助ごとに一括登録を行う
            var areaUserIdGroup = beReserveKmkHojoList.ToLookup(target => target.AreaUserId);
            // Continuing the example, the lookup forms groups {12: two rows} and {0: one row}.
            // BatchModify runs twice, and this list collects both groups' inserted rows in group
            // order.
            var areaUserIdGroupedList = new List<BEReserveKmkHojo>();
            // Lookupの中身は 領域ユーザーID と 予約科目・補助Listのグループ
            foreach (var group in areaUserIdGroup)
            {
                // Each group replaces that user's rows for this type. A failure in a later group
                // returns without undoing the earlier groups here; any rollback is left to the
                // Required transaction.
                var result = this.BatchModify(type, group.ToList());
                // Errors are forwarded as in the area user search, dropping the first eight
                // characters of the inner code. Unlike that path, InnerResult is not set here.
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    return beresult;
                }
                //領域ユーザーIDごとに登録した予約科目・補助情報をリストに出力する
                areaUserIdGroupedList.AddRange(result.Target);
            }
            // Target is set only after every group succeeded. If an empty list passes the
            // constraints, no groups form and Target is an empty list.
            beresult.Target = areaUserIdGroupedList;
            return beresult;
        }

        #endregion

        #region 予約科目・補助 制約

        /// <summary>
        /// 出力順位重複の制約
        /// </summary>
        private sealed class ExceptionConstraintOrderNumberUnique : IBusinessConstraint
        {
            private const string ErrorMessage = "出力順位が重複しています。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCReserveKmkHojoMethodContext context = methodContext as BCReserveKmkHojoMethodContext;
                // A context of another type or a null Targets list passes silently. BatchModify
                // queues ExceptionConstraintCollectionNotNull before this check.
                if (context == null)
                {
                    return;
                }
                var targetList = context.Targets;
                if (targetList == null)
                {
                    return;
                }
                HashSet<short> orderNumbers = new HashSet<short>();
                // HashSet.Add returns false for a value already seen, so Exists stops at the first
                // repeat. Order numbers 1, 2, 1 fail on the third row. The check spans the whole
                // list passed to one BatchModify call.
                if (targetList.Exists(target => !orderNumbers.Add(target.OrderNumber)))
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 予約科目・補助がユーザー毎に登録されているかの制約
        /// </summary>
        private sealed class ExceptionConstraintMultipleUserId : IBusinessConstraint
        {
            private const string ErrorMessage = "複数のユーザーIDが指定されています。";
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCReserveKmkHojoMethodContext context = methodContext as BCReserveKmkHojoMethodContext;
                if (context == null)
                {
                    return;
                }
                var targetList = context.Targets;
                if (targetList == null)
                {
                    return;
                }
                // Counts distinct AreaUserId values: 3, 3, 3 gives 1 and passes, 3, 4 gives 2 and
                // throws, and an empty list gives 0 and passes. BatchModify deletes by the first
                // row's user on the strength of this.
                int userIdCount = targetList.Select(target => target.AreaUserId).Distinct().Count();
                if (userIdCount > 1)
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }

            }
        }

        /// <summary>
        /// typeListがnullでないかの制約
        /// </summary>
        private sealed class ExceptionConstraintTypeListNotNull : IBusinessConstraint
        {
            private const string ErrorMessage = "指定した予約科目・補助の種類リストに 'null' が指定されています。";

            /// <summary>
            /// The list is captured at construction because Check receives only the method context.
            /// </summary>
            private List<ReserveKmkHojoType> m_TypeList;

            public ExceptionConstraintTypeListNotNull(List<ReserveKmkHojoType> typeList)
            {
                this.m_TypeList = typeList;
            }

            public void Check(BCMethodContext methodContext)
            {
                if (this.m_TypeList == null)
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }
        }


        /// <summary>
        /// 予約科目・補助内に存在する予約帳票IDがそれぞれ重複していないかの制約
        /// </summary>
        private sealed class ExceptionConstraintCollectionReserveIdUnique : IBusinessConstraint
        {
            private const string ErrorMessage = "予約帳票種類、科目ID、補助IDの組み合わせが同じものが設定されています。";
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCReserveKmkHojoMethodContext context = methodContext as BCReserveKmkHojoMethodContext;
                if (context == null)
                {
                    return;
                }
                var targetList = context.Targets;
                if (targetList == null)
                {
                    return;
                }
                // Duplicates are looked for inside each entity's own ReserveIdList, not across
                // entities. [3, 3, 4] has Count 3 but 2 distinct values and throws, while two
                // entities each holding [3] pass.
                if (targetList.Exists(target => target.ReserveIdList.Count > target.ReserveIdList.Distinct().Count()))
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// コレクションの情報がデータベースと相違がないかどうかの制約
        /// </summary>
        private sealed class ConstraintCollectionUpdate : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCReserveKmkHojoMethodContext context = methodContext as BCReserveKmkHojoMethodContext;
                if (context == null)
                {
                    return;
                }
                var targetList = context.Targets;
                if (targetList == null)
                {
                    return;
                }
                // Stored rows are loaded for the first target's user without a lock (second
                // argument false). The first row stands for all because
                // ExceptionConstraintMultipleUserId rejects mixed users.
                methodContext.Retrieve(targetList[0].AreaUserId, false);
                // One ConstraintUpdate with code 004 is reused for every target.
                var constraintUpdate = new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info));
                // Exists is used only for its early stop and its return value is discarded. The
                // loop ends at the first target whose update check returns Error status.
                targetList.Exists(
                    target =>
                    {
                        methodContext.Target = target;
                        methodContext.Source = context.GetSource(target.Name);
                        // Target and Source are set on the shared context before each check. A
                        // target whose Name has no stored row from GetSource is skipped without a
                        // check.
                        return methodContext.Source is null ? false : methodContext.CheckConstraint(constraintUpdate).Status == BusinessStatus.Error;
                    });
            }
        }

        /// <summary>
        /// 指定した領域ユーザーがデータベースに存在するかどうかの制約
        /// </summary>
        private sealed class ConstraintExistsAreaUser : IBusinessConstraint
        {
            private int m_AreaUserId;
            public ConstraintExistsAreaUser(int areaUserId)
            {
                this.m_AreaUserId = areaUserId;
            }
            public void Check(BCMethodContext methodContext)
            {
                // A false RetrieveAreaUser sets constraint error 007 rather than throwing. The
                // cast expects the BCReserveKmkHojoMethodContext that Copy supplies.
                if (!(methodContext as BCReserveKmkHojoMethodContext).RetrieveAreaUser(this.m_AreaUserId))
                {
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage5("領域ユーザー"));
                }
            }
        }

        /// <summary>
        /// 指定した領域ユーザーがログオン中か確認する制約
        /// </summary>
        private sealed class ConstraintNotLogOnAreaUser : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCReserveKmkHojoMethodContext context = methodContext as BCReserveKmkHojoMethodContext;
                var bp = CallContextAccessor.GetBPContext();
                // When RetrieveLogOnInfoList returns false for the current data area, the
                // constraint passes without comparing users.
                if (!context.RetrieveLogOnInfoList(bp.LogOnDataArea))
                {
                    return;
                }
                // Reads context.AreaUser, so Copy queues this after ConstraintExistsAreaUser,
                // which calls RetrieveAreaUser for the same id. User ids are compared with
                // StringTool.Equals under the context's Collation.
                if (context.LogOnInfoList.Exists(logOnInfo => StringTool.Equals(logOnInfo.UserId, context.AreaUser.UserId, context.Collation)))
                {
                    string errorMessage = "ユーザー '{0}' はログオン中のため、予約科目・補助を登録できません。"
                                          + Environment.NewLine
                                          + "しばらく待ってから、もう一度操作してください。";
                    // Error 535 fills {0} with the area user's UserId, and the message spans two
                    // lines joined by Environment.NewLine.
                    methodContext.SetConstraintError("535", string.Format(errorMessage, context.AreaUser.UserId));
                }
            }
        }
        #endregion

        #region GMforAcc_1071




        /// <summary>
        /// 予約科目・補助登録
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="beReserveKmkHojo">予約科目・補助情報</param>
        /// <param name="beAreaUser">領域ユーザー情報</param>
        /// <returns>BusinessEntityResult＜BEReserveKmkHojo＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Create + ExpErrCode)]
        private BusinessEntityResult<BEReserveKmkHojo> CreateCore(ReserveKmkHojoType type, BEReserveKmkHojo beReserveKmkHojo, BEAreaUser beAreaUser)

        {
            throw new TormetoBCException("現在このメソッドは使用できません。");
        }




        /// <summary>
        /// 予約科目・補助情報編集（一括登録用）
        /// </summary>
        /// <param name="type">予約科目・補助種類</param>
        /// <param name="beReserveKmkHojoList">予約科目・補助情報リスト</param>
        /// <returns>BusinessEntityResult＜List＜BEReserveKmkHojo＞＞</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        public BusinessEntityResult<List<BEReserveKmkHojo>> BatchModify(ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList)
        {
            // Invalid types throw before the lock is requested or any constraint runs.
            switch (type)
            {
                case ReserveKmkHojoType.KmkKashi:
                case ReserveKmkHojoType.HojoKashi:
                case ReserveKmkHojoType.KmkKari:
                case ReserveKmkHojoType.HojoKari:
                    break;
                default:
                    throw new TormetoArgumentException("type に不正な値が渡されました。");
            }
            // 業務結果オブジェクトを作成
            BusinessEntityResult<List<BEReserveKmkHojo>> beresult = new BusinessEntityResult<List<BEReserveKmkHojo>>();
            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(beresult) { Targets = beReserveKmkHojoList, TargetType = type };
            methodContext.MethodCode = MethodCode_BatchModify;
            // Requested here as well as by BatchCreate_Internal and Copy before they call this
            // method.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ReserveKmkHojo");
            // 制約を追加
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEReserveKmkHojo>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEReserveKmkHojo>());
            methodContext.Constraints.Add(new ExceptionConstraintMultipleUserId());
            methodContext.Constraints.Add(new ExceptionConstraintOrderNumberUnique());
            // ConstraintBeginLock sits after the input-shape checks and before the reserve-id and
            // stored-data comparisons.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionReserveIdUnique());
            methodContext.Constraints.Add(new ConstraintCollectionUpdate());
            //制約の実行
            beresult = (BusinessEntityResult<List<BEReserveKmkHojo>>)methodContext.CheckConstraints();
            if (beresult.Status == BusinessStatus.Error)
            {
                return beresult;
            }
            //既に存在している予約科目・補助は削除
            DAFactory.Instance.CreateDAReserveKmkHojo().Delete(type, beReserveKmkHojoList[0].AreaUserId);
            // Rows for this type and the first row's AreaUserId were deleted just above, so
            // BatchInsert replaces that user's set. A failure caught here returns after the
            // delete, and the Unlock below is reached only on success.
            try
            {
                // 処理実行
                beresult.Target = DAFactory.Instance.CreateDAReserveKmkHojo().BatchInsert(type, methodContext.Targets);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    // Only the UK_ReserveKmkHojo_AreaUserId_Name_Type_KmkId_HojoId key maps to
                    // code 010. Any other duplicate key is rethrown unchanged.
                    case DbConstraints.UK_ReserveKmkHojo_AreaUserId_Name_Type_KmkId_HojoId:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return beresult;
            }
            catch (ReferenceConstraintException ex)
            {
                // Each known foreign key maps to code 007, with the message naming the missing
                // master: 領域ユーザー, 勘定科目 or 補助科目. Unknown constraints are rethrown.
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (ex.Constraint)
                {
                    // 予約科目・補助
                    case DbConstraints.FK_ReserveKmkHojo_AreaUserId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "領域ユーザー"));
                        break;
                    case DbConstraints.FK_ReserveKmkHojo_KmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        break;
                    case DbConstraints.FK_ReserveKmkHojo_HojoId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceTo);
                return beresult;
            }
            // 排他を解除する。
            methodContext.Unlock();
            return beresult;
        }

        /// <summary>
        /// 予約科目・補助コピー(新規年始処理用)
        /// </summary>
        /// <remarks>
        /// 予約科目・補助を 指定のユーザーにコピーする
        /// コピー先にデータがある場合は削除後、コピー元からコピーする
        /// コピー元にデータがない場合はコピーしない
        /// </remarks>
        /// <param name="areaUserId">領域ユーザーID</param>
        /// <param name="typeList">予約科目・補助種類のリスト</param>
        /// <returns>BusinessResult</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Copy + ExpErrCode)]
        public BusinessResult Copy(int areaUserId,
                                   List<ReserveKmkHojoType> typeList)
        {
            // 業務結果オブジェクトを作成
            BusinessResult result = new BusinessResult();

            // メソッドコンテキストを作成
            var methodContext = new BCReserveKmkHojoMethodContext(result);
            methodContext.MethodCode = MethodCode_Copy;
            // The named lock is requested before any constraint runs. BatchModify requests it
            // again for each copied type.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ReserveKmkHojo");
            // 制約を定義する
            methodContext.Constraints.Add(new ExceptionConstraintTypeListNotNull(typeList));
            // A missing area user sets error 007 and a logged-on one sets error 535, while a null
            // type list throws.
            methodContext.Constraints.Add(new ConstraintExistsAreaUser(areaUserId));
            methodContext.Constraints.Add(new ConstraintNotLogOnAreaUser());

            // 制約を実行する
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Types are checked after the constraints but before any read or delete. One bad entry
            // aborts the copy with TormetoArgumentException and nothing is removed.
            typeList.ForEach(type =>
            {
                switch (type)
                {
                    case ReserveKmkHojoType.KmkKashi:
                    case ReserveKmkHojoType.HojoKashi:
                    case ReserveKmkHojoType.KmkKari:
                    case ReserveKmkHojoType.HojoKari:
                        break;
                    default:
                        throw new TormetoArgumentException("予約科目・補助の種類に不正な値が渡されました。");
                }
            });
            // ログオン情報を取得する
            if (!methodContext.RetrieveLogOnUser())
            {
                // With no logon user retrieved, the copy is skipped and the non-error result is
                // returned.
                return result;
            }

            // ログオン中のユーザーと指定した領域ユーザーが一致していたら処理をとめる
            if (areaUserId == methodContext.LogOnUser.Id)
            {
                // When the target id equals the logged-on user's id, nothing is deleted or copied.
                return result;
            }
            // 予約科目・補助情報をデータベースから検索して、メソッドコンテキストに保持する
            if (!methodContext.RetrieveReserveKmkHojo(typeList))
            {
                // When this retrieval returns false, the target's rows are left as they are.
                return result;
            }

            // Types are handled in list order, and the target's rows are deleted first. A type
            // with no entry in BaseReserveKmkHojoDict therefore ends up empty for that user.
            foreach (ReserveKmkHojoType type in typeList)
            {
                // 領域ユーザに関する予約科目・補助情報を削除する
                DAFactory.Instance.CreateDAReserveKmkHojo().Delete(type, areaUserId);

                // 予約科目・補助情報をコピーする
                List<BEReserveKmkHojo> reserveKmkHojoList;
                if (methodContext.BaseReserveKmkHojoDict.TryGetValue(type, out reserveKmkHojoList))
                {
                    // The source entities are retargeted in place to areaUserId. BatchModify then
                    // deletes that user's rows for the type again and inserts these.
                    reserveKmkHojoList.ForEach(target => { target.AreaUserId = areaUserId; });
                    var resultBatchRegister = this.BatchModify(type, reserveKmkHojoList);
                    if (resultBatchRegister.Status == BusinessStatus.Error)
                    {
                        // On failure the inner code loses its first eight characters and the inner
                        // result is attached. Earlier types' deletes and inserts are not undone
                        // here.
                        methodContext.SetConstraintError(resultBatchRegister.ErrorCode.Substring(8), resultBatchRegister.ErrorMessage);
                        result.InnerResult = resultBatchRegister;
                        return result;
                    }
                }
            }
            // 排他を解除する。
            methodContext.Unlock();
            return result;
        }
        #endregion
    }
}
