/*
 * Creates, modifies, reads and searches the valuation-account output settings, one entry per book
 * type. Each operation builds a BCValuationOutMethodContext, registers constraint objects and runs
 * CheckConstraints. Only after that does it call the data-access object from DAFactory. Public
 * Modify and the annual batch path share ModifyCore, and the batch path also uses CreateCore, so
 * both routes apply the same validation. The annual update either inserts each entry or rewrites
 * existing rows against a list read before the loop, and it stops at the first failure. Two nested
 * constraints reject a book-type change on update and an incompatible pair of output settings.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    [ExceptionContext("評価勘定の出力方法", "BCVAO", ServerLayerType.BusinessComponent), LoggingContext, SessionContext(SessionMode.Required)]
    public class BCValuationOut : ContextBoundObject, IBCValuationOutInternal, IBCValuationOut
    {
        /// <summary>
        /// The error codes on the method attributes join this prefix, a method number and
        /// ExpErrCode: BCVAO + 020 + 900 gives BCVAO020900.
        /// </summary>
        internal const string ErrCode = "BCVAO";
        internal const string ExpErrCode = "900";
        internal const string Info = "評価勘定の出力方法";
        /// <summary>
        /// These method codes are the same values that the methods write as literals into the
        /// context's MethodCode.
        /// </summary>
        private const string MethodCode_Create = "BCVAO010";
        private const string MethodCode_Find = "BCVAO050";
        private const string MethodCode_Get = "BCVAO060";
        private const string MethodCode_Modify = "BCVAO020";
        private const string MethodCode_UpdateAnnual = "BCVAO951";

        [MethodException(ExceptionVerbType.Modify, ErrCode="BCVAO020900"), TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEValuationOut> Modify(BEValuationOut beValuationOut)
        {
            // Passing no source and allCheck true makes ModifyCore add the lock and update-check
            // constraints and release the lock after a successful update.
            return this.ModifyCore(beValuationOut, null, true);
        }

        [MethodException(ExceptionVerbType.Find, ErrCode="BCVAO050900"), TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityResult<List<BEValuationOut>> Find(BEValuationOutCondition beCondition)
        {
            BusinessEntityResult<List<BEValuationOut>> businessResult = new BusinessEntityResult<List<BEValuationOut>>();
            BCMethodContext methodContext = new BCValuationOutMethodContext(businessResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = "BCVAO050";
            // Only the condition constraint guards the search, and on error Target is left unset.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            businessResult = (BusinessEntityResult<List<BEValuationOut>>) methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            // The condition goes to Select unchanged. UpdateAnnual_Internal calls this method with
            // null to get its comparison list.
            businessResult.Target = DAFactory.Instance.CreateDAValuationOut().Select(beCondition);
            return businessResult;
        }

        [MethodException(ExceptionVerbType.Find, ErrCode="BCVAO060900"), TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEValuationOut> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEValuationOut> businessResult = new BusinessEntityWithLockResult<BEValuationOut>();
            BCValuationOutMethodContext methodContext = new BCValuationOutMethodContext(businessResult) {
                TargetId = id,
                MethodCode = "BCVAO060"
            };
            // With forUpdate, the lock constraint is registered ahead of the id check, and the
            // lock record it yields is copied to ExclusiveRecord on success.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage("評価勘定の出力方法", id.ToString())));
            businessResult = (BusinessEntityWithLockResult<BEValuationOut>) methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            // Source is read back from the context, and BCValuationOutMethodContext.Retrieve is
            // what stores a matching row there.
            businessResult.Target = (BEValuationOut) methodContext.Source;
            businessResult.ExclusiveRecord = methodContext.ExclusiveRecord;
            return businessResult;
        }

        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Modify, ErrCode="BCVAO951900")]
        BusinessEntityResult<List<BEValuationOut>> IBCValuationOutInternal.UpdateAnnual_Internal(List<BEValuationOut> beValuationOutList, bool reUpdate)
        {
            BusinessEntityResult<List<BEValuationOut>> businessResult = new BusinessEntityResult<List<BEValuationOut>>();
            BCValuationOutMethodContext methodContext = new BCValuationOutMethodContext(businessResult) {
                Targets = beValuationOutList,
                MethodCode = "BCVAO951"
            };
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEValuationOut>());
            // The value returned by CheckConstraints is not kept, so returning businessResult
            // relies on the context writing the error into the result it was built with.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            List<BEValuationOut> collection = new List<BEValuationOut>();
            bool failed = false;
            if (reUpdate)
            {
                // The stored rows are read once before the loop, so each modify compares against
                // the state from before this batch.
                List<BEValuationOut> sourceList = this.Find(null).Target;
                // Exists stops at the first delegate that returns true. Entries after a failure
                // are not processed, while those before it have already been written in this
                // transaction.
                failed = beValuationOutList.Exists(delegate (BEValuationOut beValuationOut) {
                    // Year entries are skipped in re-update mode and do not appear in the returned
                    // collection.
                    if (beValuationOut.BookType == BookType.Year)
                    {
                        return false;
                    }
                    // An entry with no stored row gets a null source, so ModifyCore runs with
                    // Source null.
                    BEValuationOut beSource = sourceList.Find(target => target.Id == beValuationOut.Id);
                    // With allCheck false, the lock and update-check constraints are left out and
                    // the unlock is skipped.
                    BusinessEntityResult<BEValuationOut> result = this.ModifyCore(beValuationOut, beSource, false);
                    if (result.Status == BusinessStatus.Error)
                    {
                        // Substring(8) drops eight leading characters, the length of a method code
                        // such as BCVAO020. The rest is recorded as this batch method's constraint
                        // error.
                        methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                        return true;
                    }
                    collection.Add(result.Target);
                    return false;
                });
            }
            else
            {
                failed = beValuationOutList.Exists(delegate (BEValuationOut beValuationOut) {
                    BusinessEntityResult<BEValuationOut> result = this.CreateCore(beValuationOut);
                    if (result.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                        return true;
                    }
                    collection.Add(result.Target);
                    return false;
                });
            }
            // On failure the partly built collection is not assigned, so the caller sees only the
            // error.
            if (failed)
            {
                return businessResult;
            }
            businessResult.Target = collection;
            return businessResult;
        }

        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Create, ErrCode="BCVAO010900")]
        private BusinessEntityResult<BEValuationOut> CreateCore(BEValuationOut beValuationOut)
        {
            BusinessEntityResult<BEValuationOut> businessResult = new BusinessEntityResult<BEValuationOut>();
            BCValuationOutMethodContext methodContext = new BCValuationOutMethodContext(businessResult) {
                Target = beValuationOut,
                MethodCode = "BCVAO010"
            };
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintGensonSetting());
            businessResult = (BusinessEntityResult<BEValuationOut>) methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            try
            {
                businessResult.Target = DAFactory.Instance.CreateDAValuationOut().Insert(beValuationOut);
            }
            catch (DuplicateKeyConstraintException exception)
            {
                IBusinessConstraintError constraintError = null;
                // Only the book-type unique key becomes error 010, and any other duplicate-key
                // constraint, including the primary key, is rethrown. So a second Year entry comes
                // back as a constraint error rather than an exception.
                if (exception.Constraint != "UK_ValuationOut_BookType")
                {
                    throw;
                }
                constraintError = new ConstraintUnique("010", string.Format("{0} は既に登録されています。", beValuationOut.BookType.ToStringEx()));
                return (BusinessEntityResult<BEValuationOut>) methodContext.SetConstraintError(constraintError);
            }
            return businessResult;
        }

        [TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Modify, ErrCode="BCVAO020900")]
        private BusinessEntityResult<BEValuationOut> ModifyCore(BEValuationOut beTarget, BEValuationOut beSource, bool allCheck)
        {
            BusinessEntityResult<BEValuationOut> businessResult = new BusinessEntityResult<BEValuationOut>();
            BCValuationOutMethodContext methodContext = new BCValuationOutMethodContext(businessResult) {
                Target = beTarget,
                MethodCode = "BCVAO020",
                Source = beSource
            };
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage("評価勘定の出力方法", beTarget)));
            methodContext.Constraints.Add(new ExceptionConstraintBookType());
            methodContext.Constraints.Add(new ExceptionConstraintGensonSetting());
            if (allCheck)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
                // The null test is needed because the message is built now, before
                // CheckConstraints runs the not-null constraint.
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2("評価勘定の出力方法", (beTarget != null) ? beTarget.BookType.ToStringEx() : string.Empty)));
            }
            businessResult = (BusinessEntityResult<BEValuationOut>) methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            int resultCount = 0;
            businessResult.Target = DAFactory.Instance.CreateDAValuationOut().Update(beTarget, ref resultCount);
            // This unlock pairs with the ConstraintBeginLock added above. A constraint error
            // returns earlier, before this point.
            if (allCheck)
            {
                methodContext.Unlock();
            }
            return businessResult;
        }

        /// <summary>
        /// Rejects an update whose BookType differs from the stored Source's. When Target or Source
        /// is null nothing is checked, so this takes effect only once a source is present.
        /// </summary>
        private sealed class ExceptionConstraintBookType : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEValuationOut @out = methodContext.Target as BEValuationOut;
                BEValuationOut source = methodContext.Source as BEValuationOut;
                if ((@out != null) && (source != null))
                {
                    if (@out.BookType != source.BookType)
                    {
                        throw new TormetoBCException("更新時は設定対象書類区分を変更できません。", EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Throws when Genka is KIJUN_GAKU and Genson is YORI_HIKIBI_GENKA_SIKIJIKAN_TO_GENSON, and
        /// the same test is made on the MGenka/MGenson pair. Either pair alone is enough to reject
        /// the entry.
        /// </summary>
        private sealed class ExceptionConstraintGensonSetting : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEValuationOut @out = methodContext.Target as BEValuationOut;
                if (@out != null)
                {
                    if (((@out.Genka == ValuationDisplayType.KIJUN_GAKU) && (@out.Genson == ValuationDisplayType.YORI_HIKIBI_GENKA_SIKIJIKAN_TO_GENSON)) || ((@out.MGenka == ValuationDisplayType.KIJUN_GAKU) && (@out.MGenson == ValuationDisplayType.YORI_HIKIBI_GENKA_SIKIJIKAN_TO_GENSON)))
                    {
                        throw new TormetoBCException("減価償却累計額の出力方法を「控除した残額のみ記載」とする場合は、減損損失累計額の出力方法を「減価償却累計額に合算して記載」とすることはできません。", EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// CreateCore compares the duplicate-key exception against the same unique-key text,
        /// written there as a literal.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_ValuationOut = "PK_ValuationOut";
            public const string UK_ValuationOut_BookType = "UK_ValuationOut_BookType";
        }
    }
}
