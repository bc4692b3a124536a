/*
 * Throws a warning exception when the layout initial-data script for the relevant data pattern is
 * missing. For a copy, the pattern comes from the context's Source header; for any other
 * duplication type it comes from context.DataPattern. The path is cached on the first call, so a
 * later check on the same context reuses it whatever pattern it computes.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;
    using System.IO;

    internal sealed class ExceptionConstraintDataFileExist : IBusinessConstraint
    {
        private DuplicationType m_duplicationType;

        internal ExceptionConstraintDataFileExist(DuplicationType duplicationType)
        {
            this.m_duplicationType = duplicationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            int dataPattern = 0;
            if (this.m_duplicationType == DuplicationType.Copy)
            {
                dataPattern = (context.Source as BETrialBalanceHeader).Pattern;
            }
            else
            {
                dataPattern = context.DataPattern;
            }
            // Covers both an empty path and a path to a file that does not exist.
            if (!context.RetrieveDataFilePath(dataPattern) || !File.Exists(context.DataFilePath))
            {
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.Warning);
            }
        }
    }
}
