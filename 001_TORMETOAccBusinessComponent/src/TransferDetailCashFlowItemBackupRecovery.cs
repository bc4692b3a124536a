/*
 * Configures the shared backup-and-recovery transfer step for the CashFlowItem table, with backup
 * target BOTH. It is an alternative to the text-file based TransferDetailCashFlowItem for the same
 * table.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCashFlowItemBackupRecovery : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "CashFlowItem";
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
            get { return "マスターデータ(キャッシュ・フロー項目)を登録中..."; }
        }
    }
}
