/*
 * Configures the shared backup-and-recovery transfer step for the TransactionDetailKey table by
 * overriding the base class's table name, backup target (BOTH) and progress text, with no logic of
 * its own.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailTransactionDetailKey : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "TransactionDetailKey";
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
            get { return "マスターデータ(取引明細キー)を登録中..."; }
        }
    }
}
