/*
 * Configures the shared backup-and-recovery transfer step for the FinancingItem table, with backup
 * target BOTH. It is an alternative to the text-file based TransferDetailFinancingItem for the
 * same table.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailFinancingItemBackupRecovery : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "FinancingItem";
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
            get { return "マスターデータ(資金繰計算項目)を登録中..."; }
        }
    }
}
