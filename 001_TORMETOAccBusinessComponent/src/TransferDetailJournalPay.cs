/*
 * Configures the shared backup-and-recovery transfer step for the JournalPay table by overriding
 * the base class's table name, backup target (BOTH) and progress text, with no logic of its own.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailJournalPay : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "JournalPay";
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
            get { return "マスターデータ(給与仕訳)を登録中..."; }
        }
    }
}
