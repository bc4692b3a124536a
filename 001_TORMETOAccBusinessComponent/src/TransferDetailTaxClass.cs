/*
 * Transfers the TaxClass table through BackupRecoveryTransferDetailBase, supplying only the table
 * name, an area-ID backup scope and a progress message.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 税区分
    /// </summary>
    internal class TransferDetailTaxClass : BackupRecoveryTransferDetailBase
    {
        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(税区分)を登録中...";
            }
        }

        /// <summary>
        /// テーブル名
        /// </summary>
        protected override string TableName
        {
            get { return "TaxClass"; }
        }

        /// <summary>
        /// テーブルのバックアップ先範囲
        /// </summary>
        protected override BackupDataTarget BackupDataTarget
        {
            // AreaId scope, like the other tables moved through this base.
            get { return BackupDataTarget.AreaId; }
        }
    }
}
