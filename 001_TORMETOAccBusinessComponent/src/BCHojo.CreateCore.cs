/*
 * Registers, locks and bulk-updates Hojo records, with the constraint classes that guard those
 * operations. Each public or internal method builds a method context around a result object, adds
 * constraints to it, and runs CheckConstraints; it returns early whenever the status comes back as
 * Error. Only after the checks pass does it call the data-access object from DAFactory. Constraint
 * failures reach the caller in one of two ways. The constraint classes whose names begin with
 * Exception throw TormetoBCException, while the others record an error code and message on the
 * context through SetConstraintError.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessComponent.Master.Hojo;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.Data;
    using TORMETO.BaseFramework.Menu;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;

    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        /// <summary>
        /// Creates one Hojo. The checks run in two rounds on the same context, and when a matching
        /// Hojo already exists, its shared items are merged in before the insert. Database
        /// duplicate-key and reference violations are turned into constraint errors rather than
        /// passed on as exceptions.
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode="BCHJO010900"), TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEHojo> CreateCore(BEHojo beHojo, BEComp beComp, List<BEHojo> beHojoList, BEKmk beKmk, DatabaseCollationType? collationType, bool allCheck, bool isWrapper, bool isOverWriteCommonHojoItem)
        {
            BusinessEntityResult<BEHojo> result = new BusinessEntityResult<BEHojo>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.Target = beHojo;
            methodContext.MethodCode = "BCHJO010";
            methodContext.Comp = beComp;
            methodContext.Kmk = beKmk;
            // An explicit collation type skips the lookup. Otherwise, if the context cannot
            // retrieve one, the still-empty result is returned as it is.
            if (collationType.HasValue)
            {
                methodContext.CollationType = collationType.Value;
            }
            else if (!methodContext.RetrieveCollationType())
            {
                return result;
            }
            // This collation drives both the in-memory code/name match below and the extended-code
            // uniqueness check, so comparisons follow the database's case and width rules.
            DatabaseCollationType type = methodContext.CollationType;
            // Wrapper callers skip the null and spec checks and, further down, the code-length
            // checks. These are presumably already done on their side.
            if (!isWrapper)
            {
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                result = methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }
            // A Hojo with the same Code and Name is looked up, from the database when no list is
            // given, or from the supplied list. If one is found, the new row is linked to that
            // existing record's common data.
            BEHojo compareHojo = null;
            if (beHojoList == null)
            {
                compareHojo = methodContext.RetrieveHojo(beHojo.Code, beHojo.Name);
            }
            else
            {
                compareHojo = beHojoList.Find(target => StringTool.Equals(target.Code, beHojo.Code, type) && StringTool.Equals(target.Name, beHojo.Name, type));
            }
            // The first-round constraints are removed here so that the second CheckConstraints
            // call does not run them again.
            methodContext.Constraints.Clear();
            if (!isWrapper)
            {
                methodContext.Constraints.Add(new ExceptionConstraintHojoCodeLength());
                methodContext.Constraints.Add(new ExceptionConstraintHojoCodeNumberCodeLength());
            }
            methodContext.Constraints.Add(new ExceptionConstraintUnjustKmkId());
            methodContext.Constraints.Add(new ExceptionConstraintHojoGenYokinTaxClass());
            // The input-lock check runs only for full checks by non-wrapper callers.
            if (allCheck && !isWrapper)
            {
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            }
            methodContext.Constraints.Add(new ConstraintUniqueHojoCode());
            methodContext.Constraints.Add(new ConstraintUniqueHojoExtendedCode(ConstraintUniqueHojoExtendedCode.CheckMethodType.Create, type));
            methodContext.Constraints.Add(new ConstraintHojoUnusedKmk());
            // Overwriting shared items changes the common record, so its HojoUnionId is locked
            // first. For example, a match with HojoUnionId 12 puts 12 into LockUnionId before
            // ConstraintBeginLock runs.
            if ((compareHojo != null) && isOverWriteCommonHojoItem)
            {
                methodContext.LockUnionId = new int?(compareHojo.HojoUnionId);
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // An empty or null ExtendedCode defaults to the Code. For example, Code "0012" with no
            // extended code is stored with ExtendedCode "0012". This happens after the constraint
            // round, just before the insert.
            if (string.IsNullOrEmpty(beHojo.ExtendedCode))
            {
                beHojo.ExtendedCode = beHojo.Code;
            }
            // With overwrite on, SetEditingImpossibleCommonHojoItem is called. Otherwise,
            // SetCommonHojoItem copies values from the matched record. Either way, beHojo is
            // changed in place before it is inserted.
            if (compareHojo != null)
            {
                if (isOverWriteCommonHojoItem)
                {
                    SetEditingImpossibleCommonHojoItem(beHojo, compareHojo);
                }
                else
                {
                    SetCommonHojoItem(beHojo, compareHojo);
                }
            }
            try
            {
                // The second argument tells Insert whether a matching record with the same code
                // and name was found.
                result.Target = DAFactory.Instance.CreateDAHojo().Insert(beHojo, compareHojo != null);
                if ((compareHojo != null) && isOverWriteCommonHojoItem)
                {
                    // The common record is updated from beHojo only in the overwrite case, and
                    // only after the insert succeeded.
                    DAFactory.Instance.CreateDAHojo().UpdateHojoUnion(beHojo);
                }
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraintError = null;
                // Known unique-key names are mapped to constraint errors "001" (code and name) or
                // "008" (extended code and name). Any other key name is rethrown unchanged.
                switch (e.Constraint)
                {
                    case "UK_HojoUnion_Code_Name":
                    case "UK_Hojo_HojoUnionId_KmkId":
                        constraintError = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1("補助科目", beHojo));
                        break;

                    case "UK_HojoUnion_ExtendedCode_Name":
                        constraintError = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1("補助科目", beHojo.ExtendedCode));
                        break;

                    default:
                        throw;
                }
                return (BusinessEntityResult<BEHojo>) methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException exception2)
            {
                // GetConstraintRefTo turns a foreign-key name into a constraint error. A null
                // result means the key is not recognised, and the original exception is rethrown.
                ConstraintReferenceTo constraintReferenceTo = GetConstraintRefTo(exception2.Constraint, beHojo);
                if (constraintReferenceTo == null)
                {
                    throw;
                }
                return (BusinessEntityResult<BEHojo>) methodContext.SetConstraintError(constraintReferenceTo);
            }
            // The lock taken for the overwrite case is released on the success path before the
            // result is returned.
            methodContext.Unlock();
            return result;
        }

        /// <summary>
        /// Takes every lock, runs the bulk 5-percent tax-class update and writes a sync log entry
        /// for an all-record update, then releases the locks.
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode="BCHJO659900"), TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCHojoInternal.Update5PercentTaxClass_Internal()
        {
            AccBusinessResult result = new AccBusinessResult();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = "BCHJO659";
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            result = (AccBusinessResult) methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // When the locks cannot be taken, the user holding the exclusive lock is copied
                // onto the result so the caller can report it.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }
            try
            {
                DAFactory.Instance.CreateDAHojo().Update5PercentTaxClass();
            }
            catch
            {
                methodContext.Unlock();
                throw;
            }
            DAFactory.Instance.CreateDAHojo().WriteSynclog_AllRecordUpdate();
            methodContext.Unlock();
            return result;
        }

        /// <summary>
        /// All the work, checks included, is delegated to a dedicated context that is built with
        /// the method code.
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode="BCHJO676900"), TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCHojoInternal.Update8PercentTaxClass_Internal() => 
            new Update8PercentTaxClassInternalMethodContext("BCHJO676").Execute();

        /// <summary>
        /// Takes a batch lock on a list of Hojo records. With isExistCheck, it first confirms that
        /// each record still exists with the same HojoUnionId, and then returns the stored rows
        /// along with the locks.
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode="BCHJO924900"), TransactionSupport(TransactionMode.Required)]
        public BILockHojoResult BatchLockIntegration(List<BEHojo> beHojoList, bool isExistCheck)
        {
            // A null or empty list is treated as a caller error and throws, rather than producing
            // a result.
            if ((beHojoList == null) || (beHojoList.Count <= 0))
            {
                throw new TormetoBCException("指定したロック対象キーのリストの要素が空です。");
            }
            BILockHojoResult result = new BILockHojoResult();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.Targets = beHojoList;
            methodContext.MethodCode = "BCHJO924";
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEHojo>());
            methodContext.Constraints.Add(new ConstraintUnspecifiedId());
            methodContext.Constraints.Add(new ConstraintUnspecifiedKmkId());
            // Without the existence check, the caller's own entities are used for the reference
            // master lock. With the check, the stored rows are used instead, further down.
            if (!isExistCheck)
            {
                methodContext.Constraints.Add(new ConstraintSetReferenceMasterLock(methodContext.Targets));
            }
            result = (BILockHojoResult) methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            if (isExistCheck)
            {
                // Ids are de-duplicated before the IN query. For example, targets with ids 5, 5
                // and 7 produce the query condition Id IN (5, 7).
                IEnumerable<int> idCollection = (from target in methodContext.Targets select target.Id).Distinct<int>();
                BEHojoCondition condition = new BEHojoCondition();
                condition.IdCollection.AddRange(idCollection);
                condition.IdOperator = WhereQueryOperator.In;
                List<BEHojo> storedHojoList = DAFactory.Instance.CreateDAHojo().Select(condition);
                Dictionary<int, int> idDict = new Dictionary<int, int>();
                storedHojoList.ForEach(beHojo => idDict.Add(beHojo.Id, beHojo.HojoUnionId));
                // Each target must exist and keep its HojoUnionId. For example, a target with Id 7
                // and HojoUnionId 3, whose stored row has HojoUnionId 4, fails with error "003",
                // and so does a target whose Id was not returned at all.
                foreach (BEHojo beHojo in methodContext.Targets)
                {
                    int storedUnionId;
                    if (!idDict.TryGetValue(beHojo.Id, out storedUnionId) || (beHojo.HojoUnionId != storedUnionId))
                    {
                        return (BILockHojoResult) methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1("補助科目"));
                    }
                }
                // The earlier constraints are cleared, and the reference lock is rebuilt from the
                // database rows instead of the caller's copies.
                methodContext.Constraints.Clear();
                methodContext.Constraints.Add(new ConstraintSetReferenceMasterLock(storedHojoList));
                result = (BILockHojoResult) methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
                result.BEHojoList.AddRange(storedHojoList);
            }
            // The batch lock is attempted only after every check has passed.
            methodContext.Constraints.Add(new ConstraintBeginBatchLock());
            result = (BILockHojoResult) methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Each record the context locked exclusively is wrapped in a BELock, so the caller can
            // release it later.
            result.BELockList.AddRange(methodContext.ExcusiveRecordList.ConvertAll<BELock>(lockedRecord => new BELock(lockedRecord)));
            return result;
        }

        /// <summary>
        /// Validates the batch tax-class condition first. Execute runs only when the validation
        /// reports no error, and its result replaces the validation result.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode="BCHJO667900"), TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCHojoInternal.BatchModifyTaxClass_Internal(BEHojoBatchModifyTaxClassCondition condition)
        {
            BusinessResult result = new BusinessResult();
            BCHojoBatchModifyTaxClassContext methodContext = new BCHojoBatchModifyTaxClassContext(result);
            methodContext.MethodCode = "BCHJO667";
            methodContext.Condition = condition;
            result = methodContext.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            result = methodContext.Execute(condition);
            return result;
        }

        /// <summary>
        /// Rejects registration under a Kmk whose UseMode is false. It records error "305" instead
        /// of throwing, so CheckConstraints reports it as an ordinary error status.
        /// </summary>
        private sealed class ConstraintHojoUnusedKmk : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                BEHojo target = context.Target as BEHojo;
                if ((context != null) && (target != null))
                {
                    // When RetrieveKmk fails, the check is skipped silently.
                    if (context.RetrieveKmk(target.KmkId))
                    {
                        if (!context.Kmk.UseMode)
                        {
                            context.SetConstraintError("305", string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、補助科目を登録できません。", context.Kmk.Code, context.Kmk.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fails with error "311" when the longest code among the Targets is longer than the
        /// company's HojoCodeLength. For example, the codes "12" and "12345" against a length of 4
        /// give a maximum of 5, which is greater than 4, so it fails.
        /// </summary>
        private sealed class ConstraintUpdateAnnualHojoCodeLength : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                // A Comp already set on the context is reused. Only when none is set does the
                // check retrieve it.
                if ((context != null) && ((context.Comp != null) || context.RetrieveComp()))
                {
                    // The count is checked first because Max throws on an empty sequence.
                    if (context.Targets.Count != 0)
                    {
                        if (context.Targets.Max(target => target.Code.Length) > context.Comp.HojoCodeLength)
                        {
                            string message = "更新先領域の補助科目コード桁数が更新元領域より小さいため、更新できません。" + Environment.NewLine + "更新先領域のコード桁数を変更してください。";
                            context.SetConstraintError("311", message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used on updates. Comparing the Source and Target KmkId stops an update from moving a
        /// Hojo to a different Kmk, and a mismatch throws as a warning.
        /// </summary>
        private sealed class ExceptionConstraintChangeKmkId : IBusinessConstraint
        {
            private const string ErrorMessage = "更新時は勘定科目を変更できません。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEHojo source = methodContext.Source as BEHojo;
                BEHojo target = methodContext.Target as BEHojo;
                if (source.KmkId != target.KmkId)
                {
                    throw new TormetoBCException("更新時は勘定科目を変更できません。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Throws when the code is longer than the company's HojoCodeLength. For example, a length
        /// of 4 rejects "12345" but accepts "12".
        /// </summary>
        private sealed class ExceptionConstraintHojoCodeLength : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                BEHojo target = context.Target as BEHojo;
                if ((context != null) && (target != null))
                {
                    if (context.RetrieveComp())
                    {
                        short hojoCodeLength = context.Comp.HojoCodeLength;
                        if (target.Code.Length > hojoCodeLength)
                        {
                            throw new TormetoBCException(string.Format(Organization.ReplaceCompanyText("補助科目 '{0} {1}' は会社基本情報の補助科目コード桁数を超えています。"), target.Code, target.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only when the company zero-fills codes, and only to codes made entirely of
        /// digits. Those must have exactly HojoCodeLength characters.
        /// </summary>
        private sealed class ExceptionConstraintHojoCodeNumberCodeLength : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                BEHojo target = context.Target as BEHojo;
                if ((context != null) && (target != null))
                {
                    if (context.RetrieveComp())
                    {
                        if (context.Comp.HojoCodeFillZero)
                        {
                            // The pattern finds any non-digit character, so a failed match means
                            // the code is all digits. For example, with a length of 4, "0012"
                            // passes, "12" throws and "A1" is not checked. An empty code has no
                            // non-digit, so its length of 0 also throws.
                            if (!new Regex("[^0-9]").Match(target.Code).Success)
                            {
                                short hojoCodeLength = context.Comp.HojoCodeLength;
                                if (target.Code.Length != hojoCodeLength)
                                {
                                    throw new TormetoBCException(string.Format(Organization.ReplaceCompanyText("補助科目 '{0} {1}' は会社基本情報の補助科目コード桁数と一致していません。"), target.Code, target.Name));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a Kmk in the Cash attribute group, both the debit and credit tax class must be the
        /// unrelated-consumption-tax class. If either one differs, a warning exception is thrown.
        /// </summary>
        private sealed class ExceptionConstraintHojoGenYokinTaxClass : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEHojo target = methodContext.Target as BEHojo;
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                if (context.RetrieveKmk(target.KmkId) && context.RetrieveUnrelatedConsumptionTax())
                {
                    if (context.Kmk.IsGroupType(KmkAttributeGroupType.Cash))
                    {
                        if ((target.CrTaxClassId != context.UnrelatedConsumptionTax.Id) || (target.DrTaxClassId != context.UnrelatedConsumptionTax.Id))
                        {
                            throw new TormetoBCException(string.Format("補助科目 '{0} {1}' の勘定科目は現預金属性です。" + Environment.NewLine + "借方税区分と貸方税区分に [{2}] を指定してください。", new object[] { target.Code, target.Name, context.UnrelatedConsumptionTax.Caption }), EventLogEntryType.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to conditions that ask for the Previous area. It throws when the company
        /// has no PreviousAreaName set.
        /// </summary>
        private sealed class ExceptionConstraintHojoPreviousArea : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                BEHojoCondition condition = methodContext.Condition as BEHojoCondition;
                if ((context != null) && (condition != null) && (condition.AreaType == AreaType.Previous))
                {
                    if (context.RetrieveComp())
                    {
                        if (string.IsNullOrEmpty(context.Comp.PreviousAreaName))
                        {
                            throw new TormetoBCException("前年度領域が設定されていないため、前年度のデータは取得できません。");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the Kmk's attribute link number appears in a fixed list. The attribute's
        /// FormalName is looked up only so it can be named in the message.
        /// </summary>
        private sealed class ExceptionConstraintUnjustKmkId : IBusinessConstraint
        {
            /// <summary>
            /// These are attribute link numbers under which Hojo registration is refused. The check
            /// compares them for exact equality.
            /// </summary>
            private List<int> m_UnjustLinkNumbers = new List<int> { 11150100, 12120420, 13330010, 19900010 };

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext context = methodContext as BCHojoMethodContext;
                BEHojo target = context.Target as BEHojo;
                if ((context != null) && (target != null))
                {
                    if (context.RetrieveKmk(target.KmkId))
                    {
                        foreach (int linkNumber in this.m_UnjustLinkNumbers)
                        {
                            if (context.Kmk.KmkAttributeLinkNumber == linkNumber)
                            {
                                // The lookup uses the matched link number and the Kmk's Pattern,
                                // and reads through the cache. Its first row supplies the name
                                // used in the message.
                                BEKmkAttributeCondition condition = new BEKmkAttributeCondition();
                                condition.LinkNumber = linkNumber;
                                condition.LinkNumberOperator = WhereQueryOperator.Equal;
                                condition.Pattern = context.Kmk.Pattern;
                                condition.ByCache = true;
                                BusinessEntityResult<List<BEKmkAttribute>> result = BCFactory.Instance.CreateBCKmkAttribute().Find(condition);
                                throw new TormetoBCException(string.Format("補助科目 '{0} {1}' の勘定科目に、補助科目を登録できない勘定科目属性 [{2}] が設定されています。", new object[] { target.Code, target.Name, result.Target[0].FormalName }), EventLogEntryType.Warning);
                            }
                        }
                    }
                }
            }
        }
    }
}
