/*
 * Updates company information after making sure a default trial-balance pattern and a default
 * financial-statements pattern exist. ExecuteModifyWithPattern runs three steps in order: the
 * trial-balance pattern, the financial-statements pattern, then the company modify. It stops at
 * the first Error and copies that error onto the context's result. Each pattern step goes through
 * a PatternAsRequiresCreatorBase subclass. RequiresCreate counts existing patterns for the default
 * pattern number, and CreatePattern runs only when the count is zero. CreatePattern gets a name,
 * creates the header and writes an operation log entry. Under the BankJournal application type,
 * neither pattern is created. On success, the result holds the modified company and any newly
 * created headers.
 */
using System;

using TORMETO.Acc.BusinessEntity;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BPXCompModifyWithPatternMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// Typed view of the BIXCompWithPatternResult handed to the base in the constructor.
        /// </summary>
        private BIXCompWithPatternResult BusinessResult
        {
            get { return (BIXCompWithPatternResult)base.BusinessResult; }
        }

        public BPXCompModifyWithPatternMethodContext(string methodCode)
            : base(new BIXCompWithPatternResult())
        {
            MethodCode = methodCode;
        }

        public BIXCompWithPatternResult ExecuteModifyWithPattern(BEXComp xComp)
        {
            // The patterns are handled before the company is modified. If either pattern step
            // fails, ModifyXComp is never called.
            var trialBalancePatternResult = CreateTrialBalancePattern(xComp.Comp);
            if (trialBalancePatternResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(trialBalancePatternResult);
                return BusinessResult;
            }

            var financialStatementsPatternResult = CreateFinancialStatementsPattern(xComp.Comp);
            if (financialStatementsPatternResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(financialStatementsPatternResult);
                return BusinessResult;
            }

            var modifyXCompResult = ModifyXComp(xComp);
            if (modifyXCompResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(modifyXCompResult);
                return BusinessResult;
            }

            // A pattern target is left unset when that pattern already existed or its creation was
            // skipped, because Execute then returns a result without setting Target.
            BusinessResult.UpdateData(modifyXCompResult.Target,
                                      trialBalancePatternResult.Target,
                                      financialStatementsPatternResult.Target);
            return BusinessResult;
        }

        private BusinessEntityResult<BEXComp> ModifyXComp(BEXComp xComp)
        {
            // Passes the whole BEXComp, company and month ranges together, to the BPXComp
            // component's Modify.
            return BCFactory.Instance.CreateBPXComp().Modify(xComp);
        }

        private BusinessEntityResult<BETrialBalanceHeader> CreateTrialBalancePattern(BEComp comp)
        {
            return new TrialBalancePatternAsRequiresCreator(comp).Execute();
        }
        private BusinessEntityResult<BEFinancialStatementsHeader> CreateFinancialStatementsPattern(BEComp comp)
        {
            return new FinancialStatementsPatternAsRequiresCreator(comp).Execute();
        }

        private class TrialBalancePatternAsRequiresCreator : PatternAsRequiresCreatorBase<BETrialBalanceHeader>
        {
            public TrialBalancePatternAsRequiresCreator(BEComp comp) : base(comp) { }

            /// <summary>
            /// Returns true only when a pattern must be created. For example, a count of 0 makes
            /// ExistsPattern false and BusinessValue true; a count of 2 makes BusinessValue false.
            /// </summary>
            protected override BusinessBoolResult RequiresCreate()
            {
                var result = new BusinessBoolResult() { BusinessValue = false };
                // Under BankJournal the initial false is returned, so no count query runs and no
                // pattern is created.
                if (ApplicationInfo.Type == ApplicationType.BankJournal)
                {
                    return result;
                }
                var brInt = BCFactory.Instance.CreateBCTrialBalancePattern().GetCount(CreateCondition());
                if (brInt.Status == BusinessStatus.Error)
                {
                    // A failed count is passed on as an error, and Execute then stops before
                    // CreatePattern.
                    result.SetErrorInfo(brInt.ErrorCode, brInt.ErrorMessage);
                    return result;
                }
                result.BusinessValue = !ExistsPattern(brInt);
                return result;
            }

            private bool ExistsPattern(BusinessIntResult result)
            {
                return result.BusinessValue > 0;
            }

            protected override BusinessEntityResult<BETrialBalanceHeader> CreatePattern()
            {
                var result = new BusinessEntityResult<BETrialBalanceHeader>();
                // The name is requested for DefaultPattern first, and that value becomes the new
                // header's Name.
                var brString = BCFactory.Instance.CreateBCTrialBalancePatternInternal().GetUniquePatternName_Internal(DefaultPattern);
                if (brString.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(brString.ErrorCode, brString.ErrorMessage);
                    return result;
                }
                // Create is called with DuplicationType.Replace and 0. Its result replaces the
                // local one entirely, so a create error is returned just as Create reported it.
                result = BCFactory.Instance.CreateBCTrialBalancePattern().Create(DuplicationType.Replace, 0, DefaultPattern, MakeHeader(brString.BusinessValue));
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
                // The log uses the name from the created target. A log failure sets error info on
                // the same result that already holds the created Target.
                var brOpLog = BCCommonFactory.Instance.CreateBCOperationLog().Entry(MakePatternCreatedOperationLog(result.Target.Name));
                if (brOpLog.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(brOpLog.ErrorCode, brOpLog.ErrorMessage);
                }
                return result;
            }

            private BETrialBalanceHeader MakeHeader(string name)
            {
                return new BETrialBalanceHeader()
                {
                    Name = name,
                    Pattern = DefaultPattern,
                };
            }

            private BEOperationLog MakePatternCreatedOperationLog(string name)
            {
                // The summary reads as 試算表パターン[name]を作成, where name is the created header's name.
                return new BEOperationLog()
                {
                    TargetEntityName = "試算表パターン",
                    Type = OperationLogType.Create,
                    Summary = string.Format("{0}[{1}]を作成", "試算表パターン", name),
                };
            }

            private BETrialBalancePatternCondition CreateCondition()
            {
                return new BETrialBalancePatternCondition()
                {
                    DataPattern = DefaultPattern,
                };
            }
        }

        private class FinancialStatementsPatternAsRequiresCreator : PatternAsRequiresCreatorBase<BEFinancialStatementsHeader>
        {
            public FinancialStatementsPatternAsRequiresCreator(BEComp comp)
                : base(comp)
            {
                // The base constructor first sets DefaultPattern from DefaultKmkAttributePattern.
                // This body then overwrites it with the converted value, so counting, naming and
                // creation here all use the converted number.
                DefaultPattern = DataPatternTool.ConvertFinancialStatementsPattern(comp.DefaultKmkAttributePattern);
            }

            protected override BusinessBoolResult RequiresCreate()
            {
                var result = new BusinessBoolResult() { BusinessValue = false };
                // Same BankJournal skip and zero-count rule as the trial-balance creator, but
                // applied to financial-statements headers.
                if (ApplicationInfo.Type == ApplicationType.BankJournal)
                {
                    return result;
                }
                var brInt = BCFactory.Instance.CreateBCFinancialStatementsPattern().GetCount(CreateCondition());
                if (brInt.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(brInt.ErrorCode, brInt.ErrorMessage);
                    return result;
                }
                result.BusinessValue = !ExistsPattern(brInt);
                return result;
            }

            private bool ExistsPattern(BusinessIntResult result)
            {
                return result.BusinessValue > 0;
            }

            protected override BusinessEntityResult<BEFinancialStatementsHeader> CreatePattern()
            {
                var result = new BusinessEntityResult<BEFinancialStatementsHeader>();
                var brString = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().GetUniquePatternName_Internal(DefaultPattern);
                if (brString.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(brString.ErrorCode, brString.ErrorMessage);
                    return result;
                }

                // Same create-then-log sequence as the trial-balance creator, using the
                // financial-statements components and log text.
                result = BCFactory.Instance.CreateBCFinancialStatementsPattern().Create(DuplicationType.Replace, 0, DefaultPattern, MakeHeader(brString.BusinessValue));
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
                var brOpLog = BCCommonFactory.Instance.CreateBCOperationLog().Entry(MakePatternCreatedOperationLog(result.Target.Name));
                if (brOpLog.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(brOpLog.ErrorCode, brOpLog.ErrorMessage);
                }
                return result;
            }

            private BEFinancialStatementsHeader MakeHeader(string name)
            {
                return new BEFinancialStatementsHeader()
                {
                    Name = name,
                    Pattern = DefaultPattern,
                };
            }

            private BEOperationLog MakePatternCreatedOperationLog(string name)
            {
                return new BEOperationLog()
                {
                    TargetEntityName = "決算書パターン",
                    Type = OperationLogType.Create,
                    Summary = string.Format("{0}[{1}]を作成", "決算書パターン", name),
                };
            }

            private BEFinancialStatementsHeaderCondition CreateCondition()
            {
                return new BEFinancialStatementsHeaderCondition()
                {
                    DataPattern = DefaultPattern,
                };
            }
        }

        /// <summary>
        /// Create-if-missing template: subclasses supply the existence check and the creation. T
        /// must be a class implementing IDataPattern.
        /// </summary>
        private abstract class PatternAsRequiresCreatorBase<T> where T : class, IDataPattern
        {
            protected int DefaultPattern { get; set; }

            public PatternAsRequiresCreatorBase(BEComp comp)
            {
                // Set before any subclass constructor body runs, so a subclass can replace it, as
                // the financial-statements creator does.
                DefaultPattern = comp.DefaultKmkAttributePattern;
            }

            public BusinessEntityResult<T> Execute()
            {
                var result = new BusinessEntityResult<T>();
                // BusinessValue true means no pattern exists and one must be created.
                var hasNotPatternResult = RequiresCreate();
                if (hasNotPatternResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(hasNotPatternResult.ErrorCode, hasNotPatternResult.ErrorMessage);
                    return result;
                }
                // When a pattern already exists or creation is skipped, a non-error result is
                // returned with Target not set.
                if (hasNotPatternResult.BusinessValue == false)
                {
                    return result;
                }
                var createHeaderResult = CreatePattern();
                if (createHeaderResult.Status == BusinessStatus.Error)
                {
                    // Only the error code and message are copied. A Target created before a later
                    // failure, such as a failed operation-log entry, is not passed on.
                    result.SetErrorInfo(createHeaderResult.ErrorCode, createHeaderResult.ErrorMessage);
                    return result;
                }
                result.Target = createHeaderResult.Target;
                return result;
            }

            protected abstract BusinessBoolResult RequiresCreate();
            protected abstract BusinessEntityResult<T> CreatePattern();
        }
    }
}
