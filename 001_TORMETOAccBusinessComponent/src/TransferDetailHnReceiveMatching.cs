/*
 * Configures the shared backup-and-recovery transfer step for the HnReceiveMatching table by
 * overriding the base class's table name, backup target (BOTH) and progress text, with no logic of
 * its own.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailHnReceiveMatching : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "HnReceiveMatching";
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
            get { return "マスターデータ(ほのぼのNEXT受入設定)を登録中..."; }
        }
    }
}
