/*
 * Configures the shared backup-and-recovery transfer step for the EDoc_UploadDataArea table by
 * overriding the base class's table name, backup target (BOTH) and progress text, with no logic of
 * its own.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailEDocUploadDataArea : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "EDoc_UploadDataArea";
            }
        }

        protected override BackupDataTarget BackupDataTarget
        {
            get
            {
                return BackupDataTarget.BOTH;
            }
        }

        public override string ProgressDetails
        {
            get { return "マスターデータ(eDocアップロード領域)を登録中..."; }
        }
    }
}
