/*
 * Builds a trial balance pattern name that no existing header uses yet, starting from the outline
 * text of the data pattern given to the constructor. ExecuteGetUniquePatternName loads all
 * headers, then the database collation. It passes the header names, the default name and the
 * collation to UniqueTextCreator.ExecuteAppendSerialNumber. The candidate is accepted only if the
 * nested serial-number constraint passes. An error from either lookup is copied onto this context
 * and returned at once, and a completed header lookup that finds no rows throws.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class BCTrialBalancePatternGetUniquePatternNameContext : BCMasterMethodContext
    {
        /// <summary>
        /// Matched against the Pattern of each DataPatternTool.DataPatternList entry to pick the
        /// default name.
        /// </summary>
        private readonly int m_DataPattern;

        /// <summary>
        /// The result object is created here as a BusinessStringResult, which is why the
        /// BusinessResult property below can cast it back.
        /// </summary>
        public BCTrialBalancePatternGetUniquePatternNameContext(string methodCode, int dataPattern) : base(new BusinessStringResult())
        {
            base.MethodCode = methodCode;
            this.m_DataPattern = dataPattern;
        }

        private string GetDefaultDataPatternName()
        {
            // List.Find gives null when no entry has this pattern, so the validator call sits
            // before OutLine is read.
            DataPattern dataPatternTarget = DataPatternTool.DataPatternList.Find(dataPattern => dataPattern.Pattern == this.m_DataPattern);
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.NullReference, new object[] { dataPatternTarget });
            return dataPatternTarget.OutLine;
        }

        /// <summary>
        /// Deferred projection of header names, enumerated only when the appender walks it; it
        /// expects Target to be non-null.
        /// </summary>
        private IEnumerable<string> GetNameCollection(BusinessEntityResult<List<BETrialBalanceHeader>> findResult) =>
            from header in findResult.Target select header.Name;

        public BusinessStringResult ExecuteGetUniquePatternName()
        {
            // Can throw instead of returning when the lookup completes with an empty list.
            BusinessEntityResult<List<BETrialBalanceHeader>> findResult = this.RetrieveTrialBalanceHeader();
            if (findResult.Status == BusinessStatus.Error)
            {
                BCMethodContextExtension.SetAccConstraintError(this, findResult);
                return this.BusinessResult;
            }
            BusinessResult<DatabaseCollationType> collationResult = this.RetrieveDababaseCollation();
            if (collationResult.Status == BusinessStatus.Error)
            {
                BCMethodContextExtension.SetAccConstraintError(this, collationResult);
                return this.BusinessResult;
            }
            string defaultDataPatternName = this.GetDefaultDataPatternName();
            string patterName = UniqueTextCreator.ExecuteAppendSerialNumber(this.GetNameCollection(findResult), defaultDataPatternName, collationResult.BusinessValue);
            // BusinessValue is set only when the check completes; otherwise the result carries the
            // constraint error and no name.
            if (this.ValidateConstraints(patterName, defaultDataPatternName).Status == BusinessStatus.Completed)
            {
                this.BusinessResult.BusinessValue = patterName;
            }
            return this.BusinessResult;
        }

        private BusinessResult<DatabaseCollationType> RetrieveDababaseCollation() =>
            BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);

        private BusinessEntityResult<List<BETrialBalanceHeader>> RetrieveTrialBalanceHeader()
        {
            BusinessEntityResult<List<BETrialBalanceHeader>> findResult = BCFactory.Instance.CreateBCTrialBalancePattern().Find(null);
            // Only a Completed result with zero headers is rejected; an Error result passes
            // through so the caller can report it.
            if (!this.ValidateTrialBalancePatternFindResult(findResult))
            {
                throw AccExceptionFactory.CreateInvalidOperationException("result");
            }
            return findResult;
        }

        private BusinessStringResult BusinessResult =>
            (BusinessStringResult) base.BusinessResult;

        /// <summary>
        /// Worked cases: Completed with 0 headers gives false, Completed with 2 gives true, Error
        /// gives true whatever Target holds.
        /// </summary>
        private bool ValidateTrialBalancePatternFindResult(BusinessEntityResult<List<BETrialBalanceHeader>> findResult) => 
            findResult.Status != BusinessStatus.Completed || (findResult.Target.Count != 0);

        private BusinessStringResult ValidateConstraints(string patterName, string defaultDataPatternName)
        {
            // Cleared first so only the serial-number limit is checked, even if constraints were
            // added to this context before.
            base.Constraints.Clear();
            base.Constraints.Add(new ConstraintPatternNameSerialNumberLimit(patterName, defaultDataPatternName));
            return (BusinessStringResult) base.CheckConstraints();
        }

        private sealed class ConstraintPatternNameSerialNumberLimit : IBusinessConstraint
        {
            /// <summary>
            /// The check uses "greater than", so 100 is still allowed and 101 is the first rejected
            /// number.
            /// </summary>
            private const int LimitSerialNumber = 100;
            private readonly string m_PatternName;
            private readonly string m_DefaultDataPatternName;
            /// <summary>
            /// The same text fills both placeholders of the message.
            /// </summary>
            private readonly string m_ErrorMessage = string.Format("{0}名の連番が100を超えてしまうため、{0}を作成できません。", "試算表パターン");

            public ConstraintPatternNameSerialNumberLimit(string patternName, string defaultDataPatternName)
            {
                this.m_PatternName = patternName;
                this.m_DefaultDataPatternName = defaultDataPatternName;
            }

            private int GetAppendedSerialNumber()
            {
                // Every occurrence of the default name is removed, not only a prefix: default "P"
                // and candidate "P12" leave "12", which parses to 12; a candidate equal to the
                // default leaves an empty string and counts as 0.
                string s = this.m_PatternName.Replace(this.m_DefaultDataPatternName, string.Empty);
                if (string.IsNullOrEmpty(s))
                {
                    return 0;
                }
                int serialNumber;
                // A remainder that is not a whole number, such as "a3", throws rather than being
                // treated as within the limit.
                if (!int.TryParse(s, out serialNumber))
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("serialNumber");
                }
                return serialNumber;
            }

            public void Check(BCMethodContext methodContext)
            {
                BCTrialBalancePatternGetUniquePatternNameContext context = methodContext as BCTrialBalancePatternGetUniquePatternNameContext;
                // A context of another type becomes null through the as-cast, and the validator is
                // there to reject it before SetConstraintError is used.
                ObjectNullValidator.ExecuteThrowException(NullExceptionType.ArgumentNull, new object[] { context });
                // For example, a serial of 101 records error "552" on the outer context; 100 or
                // below records nothing.
                if (this.GetAppendedSerialNumber() > LimitSerialNumber)
                {
                    context.SetConstraintError("552", this.m_ErrorMessage);
                }
            }
        }
    }
}
