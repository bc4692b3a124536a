/*
 * Transfers the Common_App_ProgramLevel table through BackupRecoveryTransferDetailBase, supplying
 * only its table name, an area-ID backup scope and a progress message.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// TransferDetailCommonAppProgramLevelPerm handles the companion Common_App_ProgramLevelPerm
    /// table in the same way.
    /// </summary>
    internal class TransferDetailCommonAppProgramLevel : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get { return "Common_App_ProgramLevel"; }
        }

        /// <summary>
        /// テーブルのバックアップ先範囲
        /// </summary>
        protected override BackupDataTarget BackupDataTarget
        {
            get { return BackupDataTarget.AreaId; }
        }

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(処理レベル)を登録中...";
            }
        }
    }
}
