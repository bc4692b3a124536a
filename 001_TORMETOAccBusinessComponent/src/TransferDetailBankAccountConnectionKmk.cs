/*
 * Configures the shared backup-and-recovery transfer step for the BankAccountConnectionKmk table,
 * with backup target BOTH. Its progress text is passed through Organization.ReplaceCompanyText
 * before being returned.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailBankAccountConnectionKmk : BackupRecoveryTransferDetailBase
    {
        protected override string TableName
        {
            get
            {
                return "BankAccountConnectionKmk";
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
            get { return Organization.ReplaceCompanyText("マスターデータ(会社口座関連科目)を登録中..."); }
        }
    }
}
