/*
 * Transfers the Common_App_ProgramLevelPerm table through BackupRecoveryTransferDetailBase,
 * configured by table name, area-ID backup scope and progress text, just like the ProgramLevel
 * step.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCommonAppProgramLevelPerm : BackupRecoveryTransferDetailBase
    {

        protected override string TableName
        {
            get { return "Common_App_ProgramLevelPerm"; }
        }

        /// <summary>
        /// テーブルのバックアップ先範囲
        /// </summary>
        protected override BackupDataTarget BackupDataTarget
        {
            // AreaId scope, as for the ProgramLevel table.
            get { return BackupDataTarget.AreaId; }
        }

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(処理レベル権限)を登録中...";
            }
        }
    }
}
