/*
 * Loads the initial header and layout rows of a trial balance pattern for a data pattern by
 * running two script files through the database manager. The data pattern must be in the list from
 * the kmk attribute component, or a warning exception is thrown. Both script files must exist
 * before anything runs. The header script runs first, then the layout script, using one shared
 * condition whose TargetTable is switched between the runs. An error from any step is copied onto
 * this context and returned early, so a failed layout script leaves the header script already
 * executed.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    internal class BCTrialBalancePatternInitializeDataContext : BCMasterMethodContext
    {
        public BCTrialBalancePatternInitializeDataContext(BusinessResult result, string methodCode) : base(result)
        {
            base.MethodCode = methodCode;
        }

        public BusinessResult InitializeData(int dataPattern)
        {
            BusinessEntityResult<List<int>> patternListResult = BCFactory.Instance.CreateBCKmkAttribute().GetPatternList();
            if (patternListResult.Status == BusinessStatus.Error)
            {
                BCMethodContextExtension.SetAccConstraintError(this, patternListResult);
                return base.BusinessResult;
            }
            // An unknown pattern is treated as an exception, not as an error status on the result.
            if (!patternListResult.Target.Contains(dataPattern))
            {
                throw new TormetoBCException(ErrorMessageException.GetDataPattern, EventLogEntryType.Warning);
            }
            string headerFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetTrialBalanceHeaderInitialDataScriptName(dataPattern));
            string layoutFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetTrialBalanceLayoutInitialDataScriptName(dataPattern));
            // Both files are checked before either script runs, so a missing layout file stops the
            // work before any header data is written.
            if (!File.Exists(headerFilePath) || !File.Exists(layoutFilePath))
            {
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.FailureAudit);
            }
            // The same condition object serves both scripts; only TargetTable is changed between
            // them.
            BEDatabaseScriptCondition condition = CreateCondition();
            condition.TargetTable = "TrialBalanceHeader";
            BusinessIntResult headerResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(headerFilePath, condition);
            if (headerResult.Status == BusinessStatus.Error)
            {
                BCMethodContextExtension.SetAccConstraintError(this, headerResult);
                return base.BusinessResult;
            }
            condition.TargetTable = "TrialBalanceLayout";
            BusinessIntResult layoutResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(layoutFilePath, condition);
            if (layoutResult.Status == BusinessStatus.Error)
            {
                BCMethodContextExtension.SetAccConstraintError(this, layoutResult);
                return base.BusinessResult;
            }
            return base.BusinessResult;
        }

        /// <summary>
        /// AutoNewId is on, and both trial balance tables are listed in RefTargetTables with a
        /// value of 0.
        /// </summary>
        private BEDatabaseScriptCondition CreateCondition() =>
            new BEDatabaseScriptCondition { AutoNewId = true, RefTargetTables = new Dictionary<string, int> { { 
                "TrialBalanceHeader",
                0
            }, { 
                "TrialBalanceLayout",
                0
            } } };
    }
}
