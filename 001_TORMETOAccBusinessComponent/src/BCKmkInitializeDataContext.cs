/*
 * Imports initial account data by running a database script chosen by a data pattern number.
 * InitializeData checks the pattern against GetPatternList, builds the script path from it,
 * requires the file to exist, and then executes the script using the settings from
 * CreateCondition. Errors from called components go to BusinessResult through
 * SetAccConstraintError, while an unknown pattern or a missing file throws.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目初期データをインポートするメソッドのコンテキスト
    /// </summary>
    internal class BCKmkInitializeDataContext : BCMasterMethodContext
    {
        #region コンストラクタ

        public BCKmkInitializeDataContext(BusinessResult result, string methodCode)
            : base(result)
        {
            MethodCode = methodCode;
        }

        #endregion

        #region 処理

        /// <summary>
        /// 科目初期データをインポートします
        /// </summary>
        /// <param name="dataPattern">科目データパターン</param>
        /// <returns>BusinessResult</returns>
        public BusinessResult InitializeData(int dataPattern)
        {
            // 科目データパターンを取得する
            var BCKmkAttribute = BCFactory.Instance.CreateBCKmkAttribute();
            BusinessEntityResult<List<int>> patternResult = BCKmkAttribute.GetPatternList();
            if (patternResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(patternResult);
                return BusinessResult;
            }
            
            // 指定された科目データパターン存在チェック
            if (!patternResult.Target.Contains(dataPattern))
            {
                // A pattern missing from the list returned by GetPatternList is rejected with a
                // warning-level exception before any path is built.
                throw new TormetoBCException(ErrorMessageException.GetDataPattern, EventLogEntryType.Warning);
            }

            // データパターンからスクリプトファイル名を作成する
            string scriptFilePath = PathCreator.CreateScriptFilePath(DataPatternTool.GetKmkInitialDataScriptName(dataPattern));
            // スクリプトファイル存在チェック
            if(!File.Exists(scriptFilePath))
            {
                // A missing file throws instead of returning an error result, and nothing is
                // written to the database.
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.FailureAudit);
            }
            
            // BEDatabaseScriptConditionを作成する
            BEDatabaseScriptCondition condition = CreateCondition();

            // スクリプトファイルを実行する
            BusinessIntResult executeScriptFileResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(scriptFilePath, condition);
            // A script failure is copied onto BusinessResult. Both paths return the same object,
            // so callers have to inspect its status.
            if (executeScriptFileResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(executeScriptFileResult);
                return BusinessResult;
            }

            return BusinessResult;
        }

        /// <summary>
        /// 勘定科目初期化データ作成時に呼び出すスクリプトファイルに指定する情報
        /// </summary>
        /// <returns>スクリプト実行条件</returns>
        private BEDatabaseScriptCondition CreateCondition()
        {
            // New IDs are assigned automatically and existing data is removed before the merge.
            // Kmk is both the target table and the only entry in RefTargetTables.
            return new BEDatabaseScriptCondition()
            {
                // idの自動採番
                AutoNewId = true,
                // 既存データを削除してマージする
                Behavior = DatabaseScriptBehavior.MergeWithDelete,
                // 参照整合性の対象テーブル
                RefTargetTables = new Dictionary<string, int>() { { "Kmk", 0 } },
                // 勘定科目が対象テーブル
                TargetTable = "Kmk",
            };
        }

        #endregion
    }
}
