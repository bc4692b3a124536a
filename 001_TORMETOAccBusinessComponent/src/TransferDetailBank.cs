/*
 * Groups the backup-and-recovery transfer steps for the Bank, BankBranch and BankAccount tables
 * behind one ITransferDetail, so callers see them as a single step. The constructor creates the
 * inner steps in that order. OutputTempFile and Update pass the same context to each inner step in
 * turn and stop at the first one that reports false. Each nested class only overrides the table
 * name, backup target and progress text of BackupRecoveryTransferDetailBase.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailBank : ITransferDetail
    {
        /// <summary>
        /// Assigned only in the constructor. Its order is the order in which the inner steps run.
        /// </summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }



        public TransferDetailBank()
        {
            InnerTransferDetailList = new List<ITransferDetail>()
            {
                new InnerTransferDetailBank(),
                new InnerTransferDetailBankBranch(),
                new InnerTransferDetailBankAccount(),
            };
        }



        #region ITransferDetail Member

        string ITransferDetail.ProgressDetails 
        {
            get { return "マスターデータ(金融機関)を登録中..."; }
        }

        /// <summary>
        /// Has no body and does not call the inner steps, so they get no initialization through
        /// this object.
        /// </summary>
        public void Initialize()
        {
        }

        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            // Exists stops at the first inner step whose call returns false, so the steps after it
            // are skipped and the method returns false. True means every step returned true. For
            // example, if BankBranch fails, BankAccount's temp file is never written.
            return !InnerTransferDetailList.Exists(delegate(ITransferDetail target)
            {
                return target.OutputTempFile(methodContext) == false;
            });
        }

        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            // Follows the same short-circuit rule as OutputTempFile: a false from Bank skips
            // BankBranch and BankAccount, and the method returns false.
            return !InnerTransferDetailList.Exists(delegate(ITransferDetail target)
            {
                return target.Update(methodContext) == false;
            });
        }

        #endregion 



        /// <summary>
        /// TransferDetail内部クラス
        /// </summary>
        class InnerTransferDetailBank : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get
                {
                    return "Bank";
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
                get { return "マスターデータ(金融機関)を登録中..."; }
            }
        }

        /// <summary>
        /// TransferDetail内部クラス
        /// </summary>
        class InnerTransferDetailBankBranch : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get
                {
                    return "BankBranch";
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
                get { return "マスターデータ(金融機関)を登録中..."; }
            }
        }

        /// <summary>
        /// TransferDetail内部クラス
        /// </summary>
        class InnerTransferDetailBankAccount : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get
                {
                    return "BankAccount";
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
                get { return "マスターデータ(金融機関)を登録中..."; }
            }
        }


    }
}
