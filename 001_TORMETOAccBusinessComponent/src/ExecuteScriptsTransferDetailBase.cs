/*
 * Runs a list of database script files, chosen by a subclass, as the update step; OutputTempFile
 * has nothing to export and always succeeds.
 */
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// データベースのスクリプトを実行する詳細処理を行うための基底クラスです。
    /// </summary>
    internal abstract class ExecuteScriptsTransferDetailBase : ITransferDetail
    {
        #region プロパティ

        /// <summary>
        /// 処理経過詳細
        /// </summary>
        public abstract string ProgressDetails { get; }

        #endregion

        #region 抽象メソッド

        /// <summary>
        /// 実行するスクリプトファイルパスのリストを作成します。
        /// </summary>
        /// <returns>スクリプトファイルパスのリストを返します。</returns>
        protected abstract List<string> CreateScriptFilePathList(BCTransferMethodContextBase methodContext);

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public void Initialize() { }

        /// <summary>
        /// 製品内データを一時テキストファイルにコピーします。
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        /// <summary>
        /// スクリプトを実行します。
        /// </summary>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // The subclass builds the path list at update time, and the scripts run in list order.
            return ExecuteScripts(methodContext, CreateScriptFilePathList(methodContext));
        }

        /// <summary>
        /// 外部スクリプトを実行します
        /// </summary>
        /// <param name="targetFilePathList">対象となるパスのリスト</param>
        /// <returns>すべて成功した場合はtrue</returns>
        private bool ExecuteScripts(BCTransferMethodContextBase methodContext, List<string> targetFilePathList)
        {
            // Exists stops at the first path whose predicate returns true, which here means a
            // failed script, so later scripts are not run. The negation makes the result true only
            // when every script succeeds, and an empty list gives true.
            return !targetFilePathList.Exists(targetFilePath =>
                {
                    if (File.Exists(targetFilePath) == false)
                    {
                        // A missing file throws instead of returning false; nothing here catches
                        // it, so it propagates out of Update.
                        throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage);
                    }

                    // Script errors are set to continue, and every file is run with the same
                    // TargetTable value.
                    var condition = new BEDatabaseScriptCondition()
                    {
                        Behavior = DatabaseScriptBehavior.IgnoreErrorContinue,
                        TargetTable = "KmkAttribute",
                        FileName = targetFilePath
                    };

                    var bc = new BCDatabaseManager();
                    var result = bc.ExecuteScriptFile_Internal(targetFilePath, condition);

                    if (result.Status == BusinessStatus.Error)
                    {
                        // The error code passed on is the three characters from index 8 of the
                        // result's ErrorCode, and the full result is kept as the inner result.
                        methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                        methodContext.BusinessResult.InnerResult = result;
                        return true;
                    }

                    return false;
                });
        }
        #endregion
    }
}
