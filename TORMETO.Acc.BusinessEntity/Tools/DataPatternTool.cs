/*
 * Maps accounting data pattern numbers to initial data SQL script names and to the patterns that
 * the annexed detail statements use. Each script name method passes a fixed table name and the
 * pattern number to CreateScriptName. The two annexed-statement lookups search DataPatternList by
 * its OutLine text.
 */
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

        /// <summary>科目データパターンを決算書パターンに変換します。決算書パターンはデータパターンと同じ番号で登録されています。</summary>
        public static int ConvertFinancialStatementsPattern(object value)
        {
            // Convert.ToInt32 returns 0 for null, parses strings, and throws for values it cannot
            // convert; the number otherwise passes through unchanged, since both kinds of pattern
            // share their numbers.
            return Convert.ToInt32(value);
        }

        /// <summary>定型仕訳の初期データスクリプト名を返します。</summary>
        public static string GetAutoInitialDataScriptName(int value)
        {
            return CreateScriptName("Auto", value);
        }

        /// <summary>決算書編集の初期データスクリプト名を返します。</summary>
        public static string GetFinancialStatementsEditInitialDataScriptName(int value)
        {
            return CreateScriptName("FinancialStatementsEdit", value);
        }

        /// <summary>決算書ヘッダーの初期データスクリプト名を返します。</summary>
        public static string GetFinancialStatementsHeaderInitialDataScriptName(int value)
        {
            return CreateScriptName("FinancialStatementsHeader", value);
        }

        /// <summary>決算書レイアウトの初期データスクリプト名を返します。</summary>
        public static string GetFinancialStatementsLayoutInitialDataScriptName(int value)
        {
            return CreateScriptName("FinancialStatementsLayout", value);
        }

        /// <summary>決算書注記の初期データスクリプト名を返します。</summary>
        public static string GetFinancialStatementsNotesInitialDataScriptName(int value)
        {
            return CreateScriptName("FinancialStatementsNotes", value);
        }

        /// <summary>勘定科目の初期データスクリプト名を返します。</summary>
        public static string GetKmkInitialDataScriptName(int value)
        {
            return CreateScriptName("Kmk", value);
        }

        /// <summary>附属明細表（事業報告書等）で使う科目データパターン（医療法人会計基準）を返します。</summary>
        public static int GetMcaAnnexedDetailedStatementFinancialDeliverablesPattern()
        {
            // List.Find returns the first match, which with the list as built is pattern 3.
            return DataPatternList.Find(dataPattern => dataPattern.OutLine == "医療法人会計基準").Pattern;
        }

        /// <summary>附属明細表（病院会計準則）で使う科目データパターンを返します。</summary>
        public static int GetMcaAnnexedDetailedStatementHospitalAccountingPattern()
        {
            // Two entries carry this outline text, and Find returns the first, pattern 1, so
            // pattern 2 is never returned here.
            return DataPatternList.Find(dataPattern => dataPattern.OutLine == "病院会計準則").Pattern;
        }

        /// <summary>試算表ヘッダーの初期データスクリプト名を返します。</summary>
        public static string GetTrialBalanceHeaderInitialDataScriptName(int value)
        {
            return CreateScriptName("TrialBalanceHeader", value);
        }

        /// <summary>試算表レイアウトの初期データスクリプト名を返します。</summary>
        public static string GetTrialBalanceLayoutInitialDataScriptName(int value)
        {
            return CreateScriptName("TrialBalanceLayout", value);
        }

        /// <summary>テーブル名とデータパターンから初期データスクリプト名（例 Kmk.Pattern01.InitialData.sql）を作ります。</summary>
        private static string CreateScriptName(string tableName, int dataPattern)
        {
            // The 00 format pads the number to at least two digits. Example: table
            // TrialBalanceLayout with pattern 3 gives
            // TrialBalanceLayout.Pattern03.InitialData.sql, while pattern 12 stays Pattern12.
            return string.Format("{0}.Pattern{1:00}.InitialData.sql", tableName, dataPattern);
        }

        #endregion
    }
}
