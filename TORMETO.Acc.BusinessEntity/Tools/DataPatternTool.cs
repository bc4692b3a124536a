using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DataPatternTool の補助機能です。</summary>
    public static class DataPatternTool
    {
        #region プロパティ

        /// <summary>データパターンの一覧（1・2 は病院会計準則、3 は医療法人会計基準）</summary>
        public static List<DataPattern> DataPatternList { get; } = new List<DataPattern>
        {
            new DataPattern(1, "病院会計準則"),
            new DataPattern(2, "病院会計準則"),
            new DataPattern(3, "医療法人会計基準"),
        };

        #endregion

        #region メソッド

        public static int ConvertFinancialStatementsPattern(object value)
        {
            throw new NotImplementedException();
        }

        public static string GetAutoInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetFinancialStatementsEditInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetFinancialStatementsHeaderInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetFinancialStatementsLayoutInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetFinancialStatementsNotesInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetKmkInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static int GetMcaAnnexedDetailedStatementFinancialDeliverablesPattern()
        {
            throw new NotImplementedException();
        }

        public static int GetMcaAnnexedDetailedStatementHospitalAccountingPattern()
        {
            throw new NotImplementedException();
        }

        public static string GetTrialBalanceHeaderInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        public static string GetTrialBalanceLayoutInitialDataScriptName(int value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
