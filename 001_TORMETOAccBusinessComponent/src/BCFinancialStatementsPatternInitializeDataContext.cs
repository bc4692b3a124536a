/*
 * Loads the initial financial statements pattern data for one data pattern by running three data
 * script files through the database manager. InitializeData first confirms that the
 * account-attribute component offers the pattern and that all three files exist, throwing
 * otherwise. It then runs the header, edit and layout scripts in that order with one shared
 * condition object. A failing script stops the sequence, copies its error onto this context, and
 * returns the result given to the constructor.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンのデータ初期化メソッドコンテキストのクラス。
    /// </summary>
    class BCFinancialStatementsPatternInitializeDataContext : BCMasterMethodContext
    {
        #region -- コンストラクタ --

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="result">処理結果クラス。</param>
        /// <param name="methodCode">メソッドコード。</param>
        public BCFinancialStatementsPatternInitializeDataContext(BusinessResult result, string methodCode)
            : base(result)
        {
            // The result passed in is the one InitializeData returns, so the caller sees any
            // errors recorded into it.
            this.MethodCode = methodCode;
        }

        #endregion

        /// <summary>
        /// データ初期化を実行します。
        /// </summary>
        /// <returns>処理結果クラス。</returns>
        public BusinessResult InitializeData(int dataPattern)
        {
            //属性設定で使用可能なデータパターンリスト取得
            var findPattarnListResult = BCFactory.Instance.CreateBCKmkAttribute().GetPatternList();
            // A failed lookup of the pattern list is recorded as an error, while a pattern missing
            // from a successful list throws below instead.
            if (findPattarnListResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(findPattarnListResult);
                return this.BusinessResult;
            }
            //指定されたデータパターンが使用可能な場合のみ初期化を実行する
            if (!findPattarnListResult.Target.Contains(dataPattern))
            {
                // Raised as a Warning-level exception rather than recorded on the result, so the
                // caller receives an exception and no returned result.
                throw new TormetoBCException(ErrorMessageException.GetDataPattern, EventLogEntryType.Warning);
            }

            //データ初期化スクリプトのパス取得
            var headerInitDataFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsHeaderInitialDataScriptName(dataPattern));
            var layoutInitDataFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsLayoutInitialDataScriptName(dataPattern));
            var editInitDataFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsEditInitialDataScriptName(dataPattern));
            
            // All three files are checked before any script runs, so a missing file never leaves
            // header rows inserted without their edit and layout rows.
            if (!File.Exists(headerInitDataFilePath)
                || !File.Exists(layoutInitDataFilePath)
                || !File.Exists(editInitDataFilePath))
            {
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.FailureAudit);
            }

            //初期化スクリプトの実行　※　順番を守った方が良い
            //決算書ヘッダーデータ挿入
            var condition = this.CreateCondition();
            // The same condition instance is reused for all three scripts with only TargetTable
            // changed, so anything the database manager stores in it is visible to the later
            // scripts.
            condition.TargetTable = "FinancialStatementsHeader";
            var headerResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(headerInitDataFilePath, condition);

            if (headerResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(headerResult);
                return this.BusinessResult;
            }

            //決算書編集データ挿入
            condition.TargetTable = "FinancialStatementsEdit";
            var editResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(editInitDataFilePath, condition);

            if (editResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(editResult);
                return this.BusinessResult;
            }

            //決算書レイアウトデータ挿入
            condition.TargetTable = "FinancialStatementsLayout";
            var resultLayoutInit = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(layoutInitDataFilePath, condition);

            if (resultLayoutInit.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(resultLayoutInit);
                return this.BusinessResult;
            }
            return this.BusinessResult;
        }

        /// <summary>
        /// 初期化データ取込の結果が警告またはエラーかを返します。
        /// </summary>
        /// <param name="result">初期化データ取込の結果</param>
        /// <returns>警告またはエラーなら true</returns>
        public bool isWarnError(BusinessResult result)
        {
            // Returns true only for a non-null result whose status is Error; a null result gives
            // false.
            return result != null && result.Status == BusinessStatus.Error;
        }

        /// <summary>
        /// 初期化に使用する条件を作成して返します。
        /// </summary>
        /// <returns>作成した初期化条件。</returns>
        private BEDatabaseScriptCondition CreateCondition()
        {
            var condition = new BEDatabaseScriptCondition();
            // RefTargetTables lists the header and layout tables, each starting at 0. Because one
            // condition is created per InitializeData call, this same dictionary is passed to all
            // three scripts.
            condition.AutoNewId = true;
            condition.RefTargetTables = new Dictionary<string, int>()
            {                
                { "FinancialStatementsHeader", 0 },               
                { "FinancialStatementsLayout", 0 }
            };

            return condition;
        }
    }
}
