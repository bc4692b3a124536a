/*
 * Resets the automatic journal master data for one data pattern by running that pattern's
 * initialization SQL script. InitializeData checks the pattern against the list from the Kmk
 * attribute component, builds the script path, confirms the file exists, and then executes it
 * through the database manager using the condition from CreateCondition. Errors from either
 * component are copied into the shared BusinessResult, which is returned. An unknown pattern or a
 * missing script file raises TormetoBCException instead.
 */
using System.Diagnostics;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.Tool;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    class BCAutoInitializeDataContext : BCMasterMethodContext
    {
        public BCAutoInitializeDataContext(BusinessResult result, string methodCode)
            : base(result)
        {
            MethodCode = methodCode;
        }

        public BusinessResult InitializeData(int dataPattern)
        {
            var bcKmkAttribute = BCFactory.Instance.CreateBCKmkAttribute();

            //データパターンリストを取得
            var result = bcKmkAttribute.GetPatternList();
            // When the pattern list cannot be read, the method returns before touching any file,
            // so no script runs.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return this.BusinessResult;
            }
            else if (result.Target.Contains(dataPattern) == false)
            {
                // A pattern absent from the list is treated as a caller error and thrown at
                // Warning level rather than recorded in the result.
                throw new TormetoBCException(ErrorMessageException.GetDataPattern, EventLogEntryType.Warning);
            }

            //自動仕訳の初期化用SQLファイルのパスを取得
            var path = PathCreator.CreateScriptFilePath(DataPatternTool.GetAutoInitialDataScriptName(dataPattern));

            //自動仕訳の初期化用SQLファイルが存在しなければ、エラーを返す。
            if (File.Exists(path) == false)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.FailureAudit);
            }

            //SQL実行用の条件をセット
            var ent = CreateCondition();

            //自動仕訳の初期化用のSQLを実行
            var setResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(path, ent);
            // On success nothing is added, so the returned BusinessResult carries only what
            // earlier steps recorded.
            if (setResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(setResult);
            }
            return this.BusinessResult;
        }
        /// <summary>
        /// SQLファイル実行処理に必要なパラメータをセットした条件クラスを生成する。
        /// </summary>
        /// <returns>SQLファイル実行処理に必要なパラメータをセットした条件クラス</returns>
        private BEDatabaseScriptCondition CreateCondition()
        {
            // The script runs against the Auto table with DELETE_INSERT behavior and AutoNewId
            // enabled.
            var ent = new BEDatabaseScriptCondition()
            {
                AutoNewId = true,
                Behavior = DatabaseScriptBehavior.DELETE_INSERT,
                TargetTable = "Auto",
            };
            return ent;
        }
    }
}
