/*
 * Loads the initial data of the financial deliverables pattern by running one SQL script per
 * table. SatisfiesConstraints comes first: it takes all locks and confirms that every script file
 * exists. ExecuteScriptFile then runs the scripts in the order of s_TargetTables, reusing one
 * condition object and changing only its TargetTable. A lock failure or a failed script returns
 * false, while a missing file throws.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.McaFinancialDeliverablesPattern
{
    /// <summary>
    /// 決算届パターンの初期化（初期データの取込）のメソッドコンテキストです。
    /// </summary>
    internal class InitializeMethodContext : BCMcaFinancialDeliverablesPatternMethodContext
    {
        /// <summary>
        /// 初期データを取り込むテーブル（ヘッダーを先に取り込み、レイアウトと注記はヘッダーのIDを参照します）
        /// </summary>
        private static readonly string[] s_TargetTables =
        {
            "McaFinancialDeliverablesHeader", "McaFinancialDeliverablesLayout", "McaFinancialDeliverablesNotes"
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        public InitializeMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// すべてのロックを取り、初期データのファイルがあることを確かめます。
        /// </summary>
        /// <returns>満たせば true</returns>
        public bool SatisfiesConstraints()
        {
            this.Constraints.Add(new ConstraintBeginAllLocks());
            // A lock error returns false before any file is checked.
            if (this.CheckConstraints().Status == BusinessStatus.Error)
            {
                return false;
            }
            // All three paths are checked before any script runs. When this method is called
            // first, nothing is imported if even one file is absent.
            foreach (string table in s_TargetTables)
            {
                if (!File.Exists(PathCreator.CreateScriptFilePath(table + ".InitialData.sql")))
                {
                    // A missing file throws a warning-level exception instead of returning false,
                    // so it takes a different path from a lock failure.
                    throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.Warning);
                }
            }
            return true;
        }

        /// <summary>
        /// 初期データのスクリプトを実行します。
        /// </summary>
        /// <returns>成功すれば true</returns>
        public bool ExecuteScriptFile()
        {
            // AutoNewId and the header entry in RefTargetTables apply to every table, because this
            // single condition is reused and only TargetTable changes on each pass.
            var condition = new BEDatabaseScriptCondition
            {
                AutoNewId = true,
                RefTargetTables = new Dictionary<string, int> { { s_TargetTables[0], 0 } }
            };
            // Scripts run in array order. Reordering s_TargetTables would run layout or notes
            // before the header.
            foreach (string table in s_TargetTables)
            {
                condition.TargetTable = table;
                // The file path is built the same way as in SatisfiesConstraints, so the checked
                // file and the executed file match.
                var result = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(PathCreator.CreateScriptFilePath(table + ".InitialData.sql"), condition);
                // Processing stops at the first failing script. Scripts already run for earlier
                // tables are not undone by this method.
                if (result.Status == BusinessStatus.Error)
                {
                    // The failed result is handed to SetAccConstraintError before returning false.
                    this.SetAccConstraintError(result);
                    return false;
                }
            }
            return true;
        }
    }
}
