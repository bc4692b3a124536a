/*
 * Manages the stored set of 給与仕訳 rows. Modify validates a submitted list through a chain of
 * constraints and then rewrites the stored rows with it. Get reads the rows, optionally under
 * locks, and annotates them with Kmk and lock data, while the internal entry points react to
 * master deletions and tax-class updates. Most flows build a BCJournalPayMethodContext around
 * their result, register constraints, call CheckConstraints and return early when the status is
 * Error. The nested constraint classes read Targets, KmkDictionary and HojoDictionary from that
 * shared context: those named Exception… throw TormetoBCException, and the Constraint… ones report
 * failures through SetConstraintError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessComponent.Master.JournalPay;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using o = TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 給与仕訳 ビジネスコンポーネント
    /// </summary>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCJournalPay : ContextBoundObject, IBCJournalPayInternal, IBCJournalPay
    {
        #region 定数定義
        internal const string Info = "給与仕訳";
        internal const string ErrCode = "BCJPY";
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Method codes are ErrCode plus a three-digit suffix, e.g. "BCJPY" + "020" = "BCJPY020".
        /// The MethodException attributes build the same prefix and append ExpErrCode, giving
        /// "BCJPY020900" for Modify.
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        private const string MethodCode_Get = ErrCode + "060";
        private const string MethodCode_ModifyEntry = ErrCode + "510";
        private const string MethodCode_Update5PercentTaxClass = ErrCode + "659";
        private const string MethodCode_Update8PercentTaxClass = ErrCode + "676";

        /// <summary>
        /// DatabaseExceptionのユニーク制約定数定義
        /// 主に<see cref="DuplicateKeyConstraintException.Constraint"/>で使用する
        /// </summary>
        internal static class DbConstraints
        {
            public const string UK_JournalPay_Id = "UK_JournalPay_Id"; //不要

            /// <summary>
            /// Foreign-key names are matched against ReferenceConstraintException.Constraint in
            /// Modify. The debit (Dr) and credit (Cr) names of each pair share one message, so a
            /// renamed key must be kept in its case group.
            /// </summary>
            public const string FK_JournalPay_DrKmkId = "FK_JournalPay_DrKmkId";
            public const string FK_JournalPay_DrHojoId = "FK_JournalPay_DrHojoId";
            public const string FK_JournalPay_DrTaxClassId = "FK_JournalPay_DrTaxClassId";

            public const string FK_JournalPay_CrKmkId = "FK_JournalPay_CrKmkId";
            public const string FK_JournalPay_CrHojoId = "FK_JournalPay_CrHojoId";
            public const string FK_JournalPay_CrTaxClassId = "FK_JournalPay_CrTaxClassId";
        }
        #endregion

        #region IBCJournalPay Member

        #region 修正(Modify)
        /// <summary>
        /// 修正
        /// </summary>
        /// <param name="beJournalPayList"><see cref="BEJournalPay">給与仕訳情報</see>のリスト</param>
        /// <returns>ビジネスエンティティ結果(<see cref="BusinessEntityResult{T}.Target">BusinessEntityResult{List{BEJournalPay}}</see>)</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, Info + "を修正")]
        public BusinessEntityResult<List<BEJournalPay>> Modify(List<BEJournalPay> beJournalPayList)
        {
            var bResult = new BusinessEntityResult<List<BEJournalPay>>();
            // Targets exposes the submitted list to every constraint through the context, and
            // MethodCode ties any error to this method.
            var bcContext = new BCJournalPayMethodContext(bResult) { Targets = beJournalPayList, MethodCode = MethodCode_Modify };

            // The constraints are added in this order. ConstraintNecessaryToSpecifyHojo comes
            // before ExceptionConstraintNoJournalPayLine assigns LineNumber, and it counts rows
            // itself rather than reading LineNumber.
            bcContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalPay>());
            bcContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEJournalPay>());
            bcContext.Constraints.Add(new ExceptionConstraintTooJournalPay());
            bcContext.Constraints.Add(new ConstraintNecessaryToSpecifyHojo());
            bcContext.Constraints.Add(new ExceptionConstraintNoJournalPayLine());
            bcContext.Constraints.Add(new ExceptionConstraintOverlapKmk());
            bcContext.Constraints.Add(new ExceptionConstraintJournalPayLocked());
            bcContext.Constraints.Add(new ConstraintInputLockEntity());
            bcContext.Constraints.Add(new ConstraintExistHojoCombinationJournalPay());

            // The returned result replaces bResult, so errors recorded on the context show up in
            // its status here; a constraint that throws leaves the method before this check.
            bResult = (BusinessEntityResult<List<BEJournalPay>>)bcContext.CheckConstraints();
            if (bResult.Status == BusinessStatus.Error)
                return bResult;

            try
            {
                // Delete takes no key, so it is not limited to the submitted rows; Insert then
                // writes the whole list and its return value becomes Target. Both calls run inside
                // the Required transaction declared on the method.
                DAJournalPay daJournalPay = TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAJournalPay();
                daJournalPay.Delete();
                bResult.Target = daJournalPay.Insert(beJournalPayList);
            }
            catch (DuplicateKeyConstraintException)
            {
                // Duplicate-key failures propagate unchanged instead of being turned into a
                // constraint error.
                throw;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo error;
                // Each known foreign key picks a message naming the referenced master, all with
                // code "007". Example: a missing credit Hojo raises FK_JournalPay_CrHojoId, which
                // lands in the 補助科目 case; any other constraint name is rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_JournalPay_DrKmkId:
                    case DbConstraints.FK_JournalPay_CrKmkId:
                        error = new ConstraintReferenceTo("007",
                            string.Format(o.GetNotExistRefMasterMessage1(Info, "勘定科目")));
                        break;

                    case DbConstraints.FK_JournalPay_DrHojoId:
                    case DbConstraints.FK_JournalPay_CrHojoId:
                        error = new ConstraintReferenceTo("007",
                            string.Format(o.GetNotExistRefMasterMessage1(Info, "補助科目")));
                        break;

                    case DbConstraints.FK_JournalPay_DrTaxClassId:
                    case DbConstraints.FK_JournalPay_CrTaxClassId:
                        error = new ConstraintReferenceTo("007",
                            string.Format(o.GetNotExistRefMasterMessage1(Info, "税区分")));
                        break;

                    default:
                        throw;
                }

                // The mapped error is recorded on the context, and the context's result is
                // returned in place of bResult.
                return (BusinessEntityResult<List<BEJournalPay>>)bcContext.SetConstraintError(error);
            }

            return bResult;
        }
        #endregion

        #region 取得(Get)
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="forUpdate">更新モード指定</param>
        /// <returns><see cref="BusinessEntityWithLockResult{T}.Target">BusinessEntityWithLockResult{List{BEJournalPay}}</see></returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEJournalPay>> Get(bool forUpdate)
        {
            var bResult = new BusinessEntityWithLockResult<List<BEJournalPay>>();
            var bcContext = new BCJournalPayMethodContext(bResult) { MethodCode = MethodCode_Get };

            // Locks are requested only in update mode; a plain read registers no constraints here.
            if (forUpdate)
                bcContext.Constraints.Add(new ConstraintBeginAllLocks());

            bResult = (BusinessEntityWithLockResult<List<BEJournalPay>>)bcContext.CheckConstraints();
            if (bResult.Status == BusinessStatus.Error)
                return bResult;

            // ExclusiveRecord is read from the context only after the constraints have run.
            bResult.Target = TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAJournalPay().Select(forUpdate);
            bResult.ExclusiveRecord = bcContext.ExclusiveRecord;
            // CheckMasterLock runs only when RetrieveKmk returns true, so without Kmk data the
            // rows come back without lock annotation.
            if (bcContext.RetrieveKmk(bResult.Target))
                bcContext.CheckMasterLock(bResult.Target);

            return bResult;
        }
        #endregion (Get)

        #endregion

        #region IBCJournalPayInternal Member

        #region 給与仕訳明細の内部化修正(ModifyEntry)
        /// <summary>
        /// 給与仕訳明細の内部化修正
        /// </summary>
        /// <param name="entryItemType">対象マスタ種別</param>
        /// <param name="id">対象マスタがDelete行となった場合の対象ID</param>
        /// <returns>更新対象があった場合、 更新済給与仕訳情報のリスト。なければ空リスト</returns>
        /// <remarks>
        /// <para>勘定科目・補助科目がDelete行となった場合、対象給与仕訳情報が存在すれば、そのIDを変更する</para>
        /// </remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "510" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        AccBusinessEntityResult<List<BEJournalPay>> IBCJournalPayInternal.ModifyEntry_Internal(EntryItemType entryItemType, int id)
        {
            var bResult = new AccBusinessEntityResult<List<BEJournalPay>>();

            // A Bu deletion returns the empty result without reading or writing any rows.
            if (entryItemType == EntryItemType.Bu)
                return bResult;

            var daJournalPay = TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAJournalPay();
            // Rows are read in update mode. With no stored rows, every entryItemType returns an
            // empty result here, including types the switch below would reject.
            var list = daJournalPay.Select(true);
            if (list == null || list.Count == 0)
                return bResult;

            // isModify turns true only when some row referenced id. Without it nothing is written,
            // even though modifyList is filled.
            bool isModify = false;
            var modifyList = new List<BEJournalPay>();

            list.ForEach(beJournalPay =>
            {
                switch (entryItemType)
                {
                    // A deleted Kmk clears the Kmk, Hojo and tax class on each side that used it.
                    // Example with id 12: a row Dr 12 / Cr 30 loses its debit side and is kept; a
                    // row Dr 12 / Cr 12 loses both sides and is dropped below.
                    case EntryItemType.Kmk:
                        if (beJournalPay.DrKmkId == id)
                        {
                            beJournalPay.DrKmkId = 0;
                            beJournalPay.DrHojoId = 0;
                            beJournalPay.DrTaxClassId = 0;
                            isModify = true;
                        }
                        if (beJournalPay.CrKmkId == id)
                        {
                            beJournalPay.CrKmkId = 0;
                            beJournalPay.CrHojoId = 0;
                            beJournalPay.CrTaxClassId = 0;
                            isModify = true;
                        }
                        break;

                    // A deleted Hojo clears only the Hojo id on the matching side, leaving that
                    // side's Kmk and tax class in place.
                    case EntryItemType.Hojo:
                        if (beJournalPay.DrHojoId == id)
                        {
                            beJournalPay.DrHojoId = 0;
                            isModify = true;
                        }
                        if (beJournalPay.CrHojoId == id)
                        {
                            beJournalPay.CrHojoId = 0;
                            isModify = true;
                        }
                        break;

                    default:
                        // Any type other than Kmk and Hojo throws, but only once a row is visited.
                        throw new TormetoBCException();
                }

                // Rows left with no Kmk on either side are dropped from the rewrite. Rows that
                // were not touched are kept as long as they have a Kmk.
                if (beJournalPay.DrKmkId > 0 | beJournalPay.CrKmkId > 0)
                    modifyList.Add(beJournalPay);
            });

            if (isModify)
            {
                // SetLineNumber runs on the filtered list, so the numbering follows the surviving
                // rows. The stored rows are then rewritten with the same Delete/Insert pair that
                // Modify uses.
                modifyList.SetLineNumber();

                daJournalPay.Delete();
                bResult.Target = daJournalPay.Insert(modifyList);
            }

            return bResult;
        }
        #endregion

        #region 課税仕入の8％軽減税率課対応(5 ⇒ 8)
        /// <summary>
        /// 課税仕入の8％軽減税率課対応(5 ⇒ 8)
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "659" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalPayInternal.Update5PercentTaxClass_Internal()
        {
            var bcResult = new AccBusinessResult();
            var bcContext = new BCJournalPayMethodContext(bcResult) { MethodCode = MethodCode_Update5PercentTaxClass };

            // All locks are requested before the update. If CheckConstraints reports an error, the
            // lock holder from the context is passed on in the result.
            bcContext.Constraints.Add(new ConstraintBeginAllLocks());

            bcResult = (AccBusinessResult)bcContext.CheckConstraints();
            if (bcResult.Status == BusinessStatus.Error)
            {
                bcResult.ExclusiveLockUser = bcContext.ExclusiveLockUser;
                return bcResult;
            }

            try
            {
                // The update itself is done in the data layer; this method only adds locking
                // around it.
                TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAJournalPay().Update5PercentTaxClass();
            }
            catch
            {
                bcContext.Unlock();
                throw;
            }

            // A failed update releases the locks before rethrowing; the early error return leaves
            // nothing to release.
            bcContext.Unlock();
            return bcResult;
        }
        #endregion

        #region 課税仕入の8％軽減税率課対応(5,6,7 ⇒ 8)

        /// <summary>
        /// 課税仕入の8％軽減税率課対応(5,6,7 ⇒ 8)
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "676" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalPayInternal.Update8PercentTaxClass_Internal()
        {
            // Every step is delegated to the method context built with this method's code, and its
            // result is returned unchanged.
            return new Update8PercentTaxClassInternalMethodContext(MethodCode_Update8PercentTaxClass).Execute();
        }

        #endregion

        #endregion

        #region Event BC Check

        /// <summary>
        /// 給与仕訳が100件を超過していた場合に例外を発生する制約
        /// </summary>
        internal sealed class ExceptionConstraintTooJournalPay : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorMessage = "給与仕訳の内容が100件を超えているため、登録できません。";

            #endregion
            #region IBusinessConstraint メンバ
            /// <summary>
            /// Contexts that do not expose a BEJournalPay collection skip the check. A list of 100
            /// rows passes and 101 rows throw.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var targetsHolder = methodContext as ICollectionMethodContext<BEJournalPay>;
                if (targetsHolder == null)
                    return;

                if (targetsHolder.Targets.Count > 100)
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
            }

            #endregion
        }

        /// <summary>
        /// 借方・貸方の勘定科目・補助科目が両方とも指定されていない場合に例外を発生する制約
        /// </summary>
        internal sealed class ExceptionConstraintNoJournalPayLine : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorMessage = "{0}行目に [{1}] を指定してください。";

            #endregion
            #region IBusinessConstraint メンバ
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Only BCJournalPayMethodContext is handled; any other context skips the check
                // without error.
                var bcContext = methodContext as BCJournalPayMethodContext;
                if (bcContext == null)
                    return;
                // Line numbers are assigned here so the message can cite target.LineNumber.
                // KmkDictionary is filled for the Hojo test below.
                bcContext.Targets.SetLineNumber();
                bcContext.RetrieveKmk(bcContext.Targets);

                string errorEntity = string.Empty;
                // Find returns the first failing row, and errorEntity holds what that row lacks. A
                // side counts as used once any of its Kmk, Hojo or tax-class ids is positive. A
                // used side needs a Kmk, a Hojo when that Kmk's HojoCount is positive, and a tax
                // class. Example: Dr Kmk 5 with HojoCount 2 and Dr Hojo 0 gives 補助科目.
                BEJournalPay target = bcContext.Targets.Find(beJournalPay =>
                {
                    // A row with neither Kmk is rejected outright, even if its other ids are set.
                    if (beJournalPay.DrKmkId == 0 && beJournalPay.CrKmkId == 0)
                    {
                        errorEntity = "勘定科目";
                        return true;
                    }

                    if (beJournalPay.DrKmkId > 0 || beJournalPay.DrHojoId > 0 || beJournalPay.DrTaxClassId > 0)
                    {
                        if (beJournalPay.DrKmkId == 0)
                        {
                            errorEntity = "勘定科目";
                            return true;
                        }
                        // A Kmk id missing from KmkDictionary skips the Hojo requirement instead
                        // of failing it.
                        if (bcContext.KmkDictionary.ContainsKey(beJournalPay.DrKmkId) &&
                            bcContext.KmkDictionary[beJournalPay.DrKmkId].HojoCount > 0 && beJournalPay.DrHojoId == 0)
                        {
                            errorEntity = "補助科目";
                            return true;
                        }
                        if (beJournalPay.DrTaxClassId == 0)
                        {
                            errorEntity = "税区分";
                            return true;
                        }
                    }
                    if (beJournalPay.CrKmkId > 0 || beJournalPay.CrHojoId > 0 || beJournalPay.CrTaxClassId > 0)
                    {
                        if (beJournalPay.CrKmkId == 0)
                        {
                            errorEntity = "勘定科目";
                            return true;
                        }
                        if (bcContext.KmkDictionary.ContainsKey(beJournalPay.CrKmkId) &&
                            bcContext.KmkDictionary[beJournalPay.CrKmkId].HojoCount > 0 && beJournalPay.CrHojoId == 0)
                        {
                            errorEntity = "補助科目";
                            return true;
                        }
                        if (beJournalPay.CrTaxClassId == 0)
                        {
                            errorEntity = "税区分";
                            return true;
                        }
                    }

                    return false;
                });
                if (target != null)
                {
                    var errorMessage = new StringBuilder();
                    errorMessage.AppendFormat(ErrorMessage, target.LineNumber, errorEntity);
                    throw new TormetoBCException(errorMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 同じ勘定科目、補助科目の組み合わせを持つ給与仕訳が複数ある場合に例外を発生する制約
        /// </summary>
        internal sealed class ExceptionConstraintOverlapKmk : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorMessage = "{0}に同じ勘定科目と補助科目の組み合わせを持つ給与仕訳が複数指定されています。";

            #endregion
            #region IBusinessConstraint メンバ
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCJournalPayMethodContext;
                if (bcContext == null)
                    return;

                // Groups the debit sides by (Kmk, Hojo) and fails when any group with a positive
                // Kmk has two or more rows, so sides with Kmk 0 may repeat. Example: two rows with
                // Dr (5, 0) fail, while Dr (5, 0) and Dr (5, 3) pass. The Select and Count only
                // test whether such a group exists.
                if (bcContext.Targets.GroupBy(journalPay => new { KmkId = journalPay.DrKmkId, HojoId = journalPay.DrHojoId }).Where(grouping => grouping.Count() > 1 && grouping.Key.KmkId > 0).Select(grouping => new { grouping.Key.KmkId, Count = grouping.Count() }).Count() > 0)
                {
                    var errorMessage = new StringBuilder();

                    errorMessage.AppendFormat(ErrorMessage, "借方");

                    throw new TormetoBCException(errorMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                }

                // The credit side is checked on its own, so a pair used once as debit and once as
                // credit is allowed.
                if (bcContext.Targets.GroupBy(journalPay => new { KmkId = journalPay.CrKmkId, HojoId = journalPay.CrHojoId }).Where(grouping => grouping.Count() > 1 && grouping.Key.KmkId > 0).Select(grouping => new { grouping.Key.KmkId, Count = grouping.Count() }).Count() > 0)
                {
                    var errorMessage = new StringBuilder();

                    errorMessage.AppendFormat(ErrorMessage, "貸方");

                    throw new TormetoBCException(errorMessage.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 給与仕訳がロックされていない場合に例外を発生する制約
        /// </summary>
        internal sealed class ExceptionConstraintJournalPayLocked : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // 給与仕訳のロック取得を確認
                var exclusiveRecord = new BEExclusiveRecord("JournalPay", 0);
                // Asks whether the caller holds the lock on the JournalPay record with key 0.
                // Anything other than a Completed status with true throws, so a failed lookup
                // counts as not locked.
                var bResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(exclusiveRecord, true);
                if (bResult.Status == BusinessStatus.Completed && bResult.BusinessValue)
                    return;

                throw new TormetoBCException(ErrorMessageException.GetNotLocked, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// ロックされている勘定科目、補助科目を参照している場合にエラーを発生させる制約
        /// </summary>
        /// <remarks>
        /// マスタのチェーンはテーブル参照関係図を参照
        /// </remarks>
        internal sealed class ConstraintInputLockEntity : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorCode = "011";
            #endregion

            #region IBusinessConstraint メンバ
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCJournalPayMethodContext;
                if (bcContext == null)
                    return;

                // CheckMasterLock fills KmkLockType on each row. Self or Item on any row records
                // error "011" on the context rather than throwing.
                bcContext.CheckMasterLock(bcContext.Targets);
                if (bcContext.Targets.Exists(beJournalPay => beJournalPay.KmkLockType == MasterLockType.Self || beJournalPay.KmkLockType == MasterLockType.Item))
                {
                    string message = o.GetMasterLockMessage2("給与仕訳", "勘定科目", "登録");
                    methodContext.SetConstraintError(ErrorCode, message);
                }
            }
            #endregion
        }

        /// <summary>
        /// 勘定科目-補助科目が存在しない組み合わせをエラーにする制約
        /// </summary>
        internal sealed class ConstraintExistHojoCombinationJournalPay : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorCode = "007";
            #endregion

            #region IBusinessConstraint メンバ
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCJournalPayMethodContext;
                if (bcContext == null)
                    return;

                // When RetrieveHojo returns false, the combination test is skipped and no error is
                // recorded.
                if (!bcContext.RetrieveHojo(bcContext.Targets))
                    return;

                // HojoDictionary is tested as pairs of Hojo id and Kmk id, so a row passes only if
                // each non-zero Hojo id pairs with the Kmk on the same side. Example: Dr Hojo 7
                // with Dr Kmk 3 passes only when the pair (7, 3) is present; a Hojo id of 0 is not
                // checked.
                var error = bcContext.Targets.Find(entry =>
                {
                    var result = true;

                    if (entry.DrHojoId != 0)
                        result = bcContext.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.DrHojoId, entry.DrKmkId));
                    if (!result)
                        return true;

                    if (entry.CrHojoId != 0)
                        result = bcContext.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.CrHojoId, entry.CrKmkId));
                    if (!result)
                        return true;

                    return false;
                });

                if (error != null)
                {
                    // Only the first mismatching row is found, and the message names neither the
                    // row nor the side.
                    string message = o.GetNotExistRefMasterMessage1("給与仕訳", "補助科目");
                    methodContext.SetConstraintError(ErrorCode, message);
                }
            }
            #endregion
        }

        /// <summary>
        /// 借方・貸方の勘定科目が補助科目を持つ時、補助科目が指定されていないならエラーにする制約
        /// </summary>
        internal sealed class ConstraintNecessaryToSpecifyHojo : IBusinessConstraint
        {
            #region 定数定義
            private const string ErrorMessage1 = "{0}行目に補助科目が指定されていません。";
            private const string ErrorMessage2 = "他のユーザーに変更された可能性があるため [最新の情報に更新] を実行してください。";
            #endregion

            #region IBusinessConstraint メンバ
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCJournalPayMethodContext;
                // Unlike the constraints above that cast the context, a wrong context type throws
                // an ArgumentException here instead of skipping the check.
                if (bcContext == null)
                    throw AccExceptionFactory.CreateArgumentException("methodContext");

                bcContext.RetrieveKmk(bcContext.Targets);
                // Exists stops at the first match, so lineNumber ends as that row's 1-based
                // position; a failing third row gives 3. When no row fails, the counter is not
                // used.
                int lineNumber = 0;
                if (bcContext.Targets.Exists(beJournalPay =>
                {
                    lineNumber++;

                    BEKmk beKmk;
                    // A Kmk id absent from KmkDictionary, or one with HojoCount 0, needs no Hojo
                    // on that side.
                    if (beJournalPay.DrKmkId != 0 && bcContext.KmkDictionary.TryGetValue(beJournalPay.DrKmkId, out beKmk) && beKmk.HojoCount != 0 && beJournalPay.DrHojoId == 0)
                        return true;

                    beKmk = null;
                    if (beJournalPay.CrKmkId != 0 && bcContext.KmkDictionary.TryGetValue(beJournalPay.CrKmkId, out beKmk) && beKmk.HojoCount != 0 && beJournalPay.CrHojoId == 0)
                        return true;

                    return false;
                }))
                {
                    var errorMessage1 = string.Format(ErrorMessage1, lineNumber);
                    // The row hint and the prompt to refresh are joined on two lines and recorded
                    // as error "302".
                    string message = errorMessage1 + Environment.NewLine + ErrorMessage2;
                    bcContext.SetConstraintError("302", message);
                }
            }
            #endregion
        }
        #endregion
    }
}
