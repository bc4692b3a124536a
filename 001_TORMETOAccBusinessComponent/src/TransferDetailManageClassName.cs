/*
 * Transfers the ManageClassName table through BackupRecoveryTransferDetailBase, supplying only the
 * table name, an area-ID backup scope and a progress message.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 管理仕訳名称
    /// </summary>
    internal class TransferDetailManageClassName : BackupRecoveryTransferDetailBase
    {
        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(管理仕訳名称)を登録中...";
            }
        }

        /// <summary>
        /// テーブル名
        /// </summary>
        protected override string TableName
        {
            get { return "ManageClassName"; }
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
