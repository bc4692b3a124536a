/*
 * Creates, modifies, deletes, searches and fetches report title sets using one pattern: build a
 * BCTitleSetMethodContext around a fresh result, add constraints, call CheckConstraints and return
 * early on Error, then call DATitleSet. Duplicate-key and foreign-key failures on the constraint
 * names listed in DbConstraints become constraint errors on the result. Any other constraint name
 * is rethrown. Create and UpdateAnnual_Internal share CreateCore, whose sameId flag decides
 * whether the entity's Id is kept or reset to 0 before insert. Modify and Erase call Unlock after
 * a successful write and record the book type and name as operation-log summary values in the
 * BPContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Remoting.Contexts;
using TORMETO.TypeInterface;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC帳票タイトル設定
    /// </summary>
    [LoggingContext, SessionContext(SessionMode.None),
        ExceptionContext("帳票タイトルセット", BCTitleSet.ErrCode, ServerLayerType.BusinessComponent)]
    public class BCTitleSet : ContextBoundObject, IBCTitleSet
    {
        #region 定数

        /// <summary>帳票名</summary>
        internal const string Info = "帳票タイトルセット";

        /// <summary>例外コード識別文字列</summary>
        internal const string ErrCode = "BCTIS";

        /// <summary>データベース例外用エラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary>処理コード ： 作成</summary>
        private const string MethodCode_Create = "BCTIS010";

        /// <summary>処理コード ： 更新</summary>
        private const string MethodCode_Modify = "BCTIS020";

        /// <summary>処理コード ： 削除</summary>
        private const string MethodCode_Erase = "BCTIS030";

        /// <summary>処理コード ： 検索</summary>
        private const string MethodCode_Find = "BCTIS050";

        /// <summary>処理コード ： 取得</summary>
        private const string MethodCode_Get = "BCTIS060";

        /// <summary>処理コード ： 自動処理用帳票タイトル情報の更新 ※外部公開しない</summary>
        private const string MethodCode_UpdateAnnual_Internal = "BCTIS951";

        #endregion 定数

        #region 作成

        /// <summary>
        /// BC帳票タイトル情報を作成する。
        /// </summary>
        /// <param name="beTitleSet">BE帳票タイトル情報</param>
        /// <returns>作成した帳票タイトル情報</returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
        public BusinessEntityResult<BETitleSet> Create(BETitleSet beTitleSet)
        {
            // sameId is false, so CreateCore sets the entity's Id to 0 before inserting and
            // discards whatever Id the caller set.
            BusinessEntityResult<BETitleSet> result
                = this.CreateCore(beTitleSet, false);

            BPContext bpContext = CallContextAccessor.GetBPContext();

            // The result status is not checked, so the summary is written even when CreateCore
            // returned a constraint error.
            bpContext.SetOpLogSummary("@BookType", beTitleSet.BookType.ToStringEx());
            bpContext.SetOpLogSummary("@Name", beTitleSet.Name);

            return result;
        }

        #endregion 作成

        #region 更新

        /// <summary>
        /// BC帳票タイトル情報を更新する。
        /// </summary>
        /// <param name="beTitleSet">BE帳票タイトル情報</param>
        /// <returns>作成した帳票タイトル情報</returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        public BusinessEntityResult<BETitleSet> Modify(BETitleSet beTitleSet)
        {
            // The MethodException code here joins ErrCode, MethodCode_Modify and ExpErrCode into
            // BCTISBCTIS020900. This result is replaced below by the object CheckConstraints
            // returns.
            BusinessEntityResult<BETitleSet> b_Result = new BusinessEntityResult<BETitleSet>();

            BCTitleSetMethodContext methodContext 
                = new BCTitleSetMethodContext(b_Result);

            methodContext.Target = beTitleSet;
            methodContext.MethodCode = MethodCode_Modify;

            // Constraints are added in this sequence: null and spec checks, required titles, lock,
            // existence with code 003, then the update check with code 004.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            // ExceptionConstraintNoTitleName, defined below, throws TormetoBCException when a
            // title required by the BookType is empty.
            methodContext.Constraints.Add(new ExceptionConstraintNoTitleName());
            methodContext.Constraints.Add(new ConstraintBeginLock());

            // The message text is built now, from MasterName and the entity, before any constraint
            // runs.
            methodContext.Constraints.Add(new ConstraintExist(true,
                "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beTitleSet)));

            methodContext.Constraints.Add(new ConstraintUpdate(
                "004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beTitleSet)));

            b_Result = methodContext.CheckConstraints() as BusinessEntityResult<BETitleSet>;
            if (b_Result.Status == BusinessStatus.Error)
            {
                return b_Result;
            }

            try
            {
                int iRecordsAffected = 0;

                // The entity that Update returns, not the argument, becomes the result's Target.
                b_Result.Target = DAFactory.Instance.CreateDATitleSet().Update(beTitleSet, out iRecordsAffected);
            }
            catch (DuplicateKeyConstraintException de)
            {
                ConstraintUnique constraintUnique = null;

                // Only a clash on the book type and name unique key becomes error 009. Any other
                // duplicate-key constraint rethrows the original exception.
                switch (de.Constraint)
                {
                    case DbConstraints.UK_TitleSet_BookType_Name:
                        constraintUnique
                            = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(methodContext.MasterName, beTitleSet));
                        break;
                    default:
                        throw;
                }

                // Returning the error result here skips Unlock and the log summary.
                return methodContext.SetConstraintError(constraintUnique) as BusinessEntityResult<BETitleSet>;
            }
            catch (ReferenceConstraintException)
            {
                // Foreign-key failures are passed on unchanged.
                throw;
            }

            // Unlock runs only on the success path. The early returns above do not reach it.
            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();

            // @BookType and @Name come from the argument, not from the Target that Update
            // returned.
            bpContext.SetOpLogSummary("@BookType", beTitleSet.BookType.ToStringEx());
            bpContext.SetOpLogSummary("@Name", beTitleSet.Name);

            return b_Result;
        }

        #endregion 更新

        #region 削除

        /// <summary>
        /// BC帳票タイトル情報を削除する。
        /// </summary>
        /// <param name="beTitleSet">BE帳票タイトル情報</param>
        /// <returns>削除結果</returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode)]
        public BusinessResult Erase(BETitleSet beTitleSet)
        {
            BusinessResult result = new BusinessResult();
            BCTitleSetMethodContext methodContext
                = new BCTitleSetMethodContext(result);

            methodContext.Target = beTitleSet;
            methodContext.MethodCode = MethodCode_Erase;

            // Erase adds the same constraints as Modify, except the required-title check.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());

            methodContext.Constraints.Add(new ConstraintExist(true,
                "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beTitleSet)));

            methodContext.Constraints.Add(new ConstraintUpdate(
                "004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beTitleSet)));

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                DAFactory.Instance.CreateDATitleSet().Delete(beTitleSet);
            }
            catch (ReferenceConstraintException ref_e)
            {
                ConstraintReferenceBy constraintReferenceBy = null;

                // Each known foreign key maps to error 005, naming the referencing header: trial
                // balance, financial statement or cash flow. Any other foreign key rethrows.
                switch (ref_e.Constraint)
                {
                    case DbConstraints.FK_TrialBalanceHeader_TitleSetId:
                        constraintReferenceBy = new ConstraintReferenceBy("005",
                            ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "試算表ヘッダー", "削除"));
                        break;
                    case DbConstraints.FK_FinancialStatementHeader_TitleSetId:
                        constraintReferenceBy = new ConstraintReferenceBy("005",
                            ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "決算書ヘッダー", "削除"));
                        break;
                    case DbConstraints.FK_CashFlowHeader_TitleSetId:
                        constraintReferenceBy = new ConstraintReferenceBy("005",
                            ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "キャッシュ・フローヘッダー", "削除"));
                        break;
                    default:
                        throw;
                }

                // Returning here skips Unlock and the log summary, so neither runs when the record
                // is still referenced.
                return methodContext.SetConstraintError(constraintReferenceBy);
            }

            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();

            bpContext.SetOpLogSummary("@BookType", beTitleSet.BookType.ToStringEx());
            bpContext.SetOpLogSummary("@Name", beTitleSet.Name);

            // result holds no Target; Erase returns only the status.
            return result;
        }

        #endregion 削除

        #region 検索

        /// <summary>
        /// BC帳票タイトル情報を検索する。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>マッチしたBE帳票タイトル情報リスト</returns>
        [TransactionSupport(TransactionMode.NotSupported), MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BETitleSet>> Find(BETitleSetCondition beCondition)
        {
            // Find checks only the condition's spec and adds no lock constraint. Its transaction
            // mode is NotSupported.
            BusinessEntityResult<List<BETitleSet>> result = new BusinessEntityResult<List<BETitleSet>>();
            BCMethodContext methodContext = new BCTitleSetMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BETitleSet>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The list from Select is returned as is; an empty list is not treated as an error.
            result.Target = DAFactory.Instance.CreateDATitleSet().Select(beCondition);

            return result;
        }

        #endregion 検索

        #region 取得

        /// <summary>
        /// BC帳票タイトル情報を取得する。
        /// </summary>
        /// <param name="id">帳票情報ID</param>
        /// <param name="forUpdate">排他制御ON/OFF</param>
        /// <returns>BE帳票タイトル情報</returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
        public BusinessEntityWithLockResult<BETitleSet> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BETitleSet> result = new BusinessEntityWithLockResult<BETitleSet>();
            BCTitleSetMethodContext methodContext = new BCTitleSetMethodContext(result);

            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // A lock constraint is added only when forUpdate is true. A plain read goes straight
            // to the existence check.
            if (forUpdate == true)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // The message uses the Info constant rather than the entity, because only an Id is
            // known here.
            methodContext.Constraints.Add(new ConstraintExist(false,
                "003", ErrorMessageConstraint.GetNotExistMessage1(BCTitleSet.Info)));

            result = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BETitleSet>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ソース退避
            result.Target = methodContext.Source as BETitleSet;
            // The context's ExclusiveRecord is copied to the result along with the Source entity.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        #endregion 取得
        #region Internal
        /// <summary>
        /// BC帳票タイトル情報を更新する。
        /// </summary>
        /// <param name="beTitleSetList"></param>
        /// <param name="reUpdate"></param>
        /// <returns></returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual_Internal + ExpErrCode)]
        public BusinessEntityResult<List<BETitleSet>> UpdateAnnual_Internal(List<BETitleSet> beTitleSetList, bool reUpdate)
        {
            BusinessEntityResult<List<BETitleSet>> b_Result = new BusinessEntityResult<List<BETitleSet>>();
            // No constraints are added to this context. It is used to record an error reported by
            // CreateCore.
            BCTitleSetMethodContext methodContext = new BCTitleSetMethodContext(b_Result);
            methodContext.MethodCode = MethodCode_UpdateAnnual_Internal;
            //②既存の帳票タイトル全体を削除（オプション）
            DATitleSet da = DAFactory.Instance.CreateDATitleSet();

            if (reUpdate)
            {
                // Runs before any inserts, so the Id and name unique keys are free when the list
                // is re-created under new Ids.
                da.DeleteAll(true);
            }
            // Collects, in list order, the entities returned by each successful insert.
            List<BETitleSet> allTitleList = new List<BETitleSet>();
            // List.Exists stops at the first item for which the lambda returns true. The first
            // failed insert therefore ends the loop, and later items are not attempted.
            bool errorFlg =
            beTitleSetList.Exists(titleSet =>
            {
                // With reUpdate, entries whose BookType is None are skipped and not inserted.
                // Without reUpdate they are created like the rest.
                if (reUpdate && titleSet.BookType == BookType.None)
                {
                    return false;
                }
                // sameId is the inverse of reUpdate. For example, with reUpdate true CreateCore
                // gets false and sets each Id to 0. With reUpdate false the Ids the entities carry
                // are kept for the insert.
                BusinessEntityResult<BETitleSet> result =
                   this.CreateCore(titleSet, !reUpdate);
                if (result.Status == BusinessStatus.Error)
                {
                    // Substring(8) keeps the error code from its ninth character onward. BCTIS010,
                    // the method code CreateCore sets, is eight characters long. An ErrorCode
                    // shorter than eight characters makes Substring throw.
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    return true;
                }
                allTitleList.Add(result.Target);
                return false;
            });
            // On error Target stays unset, and the entities already inserted in this call are not
            // returned.
            if (errorFlg)
            {
                return b_Result;
            }
            // On success Target lists the inserted entities. With reUpdate, any BookType None
            // entries are missing from it.
            b_Result.Target = allTitleList;

            return b_Result;
        }
        #endregion
        #region 作成

        /// <summary>
        /// BC帳票タイトル情報を作成する。
        /// </summary>
        /// <param name="beTitleSet">BE帳票タイトル情報</param>
        /// <param name="sameId">IDをそのまま使用するかどうか</param>
        /// <returns>作成した帳票タイトル情報</returns>
        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
        private BusinessEntityResult<BETitleSet> CreateCore(BETitleSet beTitleSet, bool sameId)
        {
            // No lock, existence or update constraint is added here, unlike in Modify and Erase.
            BusinessEntityResult<BETitleSet> b_Result = new BusinessEntityResult<BETitleSet>();
            BCTitleSetMethodContext methodContext = new BCTitleSetMethodContext(b_Result);

            methodContext.Target = beTitleSet;
            methodContext.MethodCode = MethodCode_Create;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintNoTitleName());

            b_Result = methodContext.CheckConstraints() as BusinessEntityResult<BETitleSet>;
            if (b_Result.Status == BusinessStatus.Error)
            {
                return b_Result;
            }

            try
            {
                // The Id is cleared on the caller's own BETitleSet object, so the caller sees the
                // change after the call.
                if (!sameId)
                {
                    beTitleSet.Id = 0; // ID初期化
                }
                // The entity that Insert returns becomes the result's Target.
                b_Result.Target = DAFactory.Instance.CreateDATitleSet().Insert(beTitleSet);
            }
            catch (DuplicateKeyConstraintException de)
            {
                ConstraintUnique constraintUnique = null;

                switch (de.Constraint)
                {
                    // This uses the same mapping as Modify: a clash on book type plus name becomes
                    // error 009, and other keys rethrow.
                    case DbConstraints.UK_TitleSet_BookType_Name:
                        constraintUnique
                            = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(methodContext.MasterName, beTitleSet));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintUnique) as BusinessEntityResult<BETitleSet>;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            return b_Result;
        }
        #endregion 作成

        /// <summary>帳票タイトルがありません 制約エラー</summary>
        private sealed class ExceptionConstraintNoTitleName : IBusinessConstraint
        {
            /// <summary>エラーメッセージ</summary>
            private const string ErrorMessage = "帳票タイトルセット '{0}' の{1}を指定してください。";

            /// <summary>項目の区切文字</summary>
            private const string SplitStrin = "、";

            #region IBusinessConstraint メンバ

            /// <summary>
            /// Collects the name of every empty title the BookType requires, each followed by the
            /// separator. It then throws once, listing them all.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                StringBuilder returnStrin = new StringBuilder(string.Empty);
                BETitleSet beTitleSet = methodContext.Target as BETitleSet;
                // None needs the balance sheet, profit and loss, and manufacturing cost titles.
                // Corp needs those plus the selling and administrative expenses, shareholders'
                // equity and notes titles. Cash needs only the cash flow title. IncExp and any
                // unlisted value need none.
                switch (beTitleSet.BookType)
                {
                    case BookType.None:
                        if (string.IsNullOrEmpty(beTitleSet.BSTitle))
                        {
                            returnStrin.Append("貸借対照表タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.PLTitle))
                        {
                            returnStrin.Append("損益計算書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.CRTitle))
                        {
                            returnStrin.Append("製造原価報告書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        break;

                    case BookType.Corp:
                        if (string.IsNullOrEmpty(beTitleSet.BSTitle))
                        {
                            returnStrin.Append("貸借対照表タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.PLTitle))
                        {
                            returnStrin.Append("損益計算書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.CRTitle))
                        {
                            returnStrin.Append("製造原価報告書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.SGTitle))
                        {
                            returnStrin.Append("販売費及び一般管理費明細書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.SETitle))
                        {
                            returnStrin.Append("株主資本等変動計算書タイトル");
                            returnStrin.Append(SplitStrin);
                        }
                        if (string.IsNullOrEmpty(beTitleSet.NTTitle))
                        {
                            returnStrin.Append("注記表タイトル");
                            returnStrin.Append(SplitStrin);
                        }

                        break;

                    case BookType.Cash:
                        if (string.IsNullOrEmpty(beTitleSet.CFTitle))
                        {
                            returnStrin.Append("キャッシュ・フロータイトル");
                            returnStrin.Append(SplitStrin);
                        }

                        break;

                    case BookType.IncExp:
                        break;
                }
                // With no missing title the builder is empty and the check passes without
                // throwing.
                if (returnStrin.Length > 0)
                {
                    // Remove drops the trailing separator, which is one character long. For
                    // example, a Corp set named A with empty BSTitle and NTTitle yields the list
                    // 貸借対照表タイトル、注記表タイトル in the message.
                    returnStrin.Remove(returnStrin.Length - 1, 1);
                    throw new TormetoBCException(string.Format(ErrorMessage, beTitleSet.Name, returnStrin.ToString()));
                }
            }

            #endregion IBusinessConstraint メンバ
        }

        /// <summary>
        /// These are database constraint names, compared with the Constraint property of the
        /// exceptions caught in Modify, Erase and CreateCore. They have to match the names the data
        /// layer reports.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_TitleSet = "PK_TitleSet";
            public const string UK_TitleSet_BookType_Name = "UK_TitleSet_BookType_Name";
            public const string FK_FinancialStatementHeader_TitleSetId = "FK_FinancialStatementHeader_TitleSetId";
            public const string FK_CashFlowHeader_TitleSetId = "FK_CashFlowHeader_TitleSetId";
            public const string FK_TrialBalanceHeader_TitleSetId = "FK_TrialBalanceHeader_TitleSetId";
        }
    }
}
