/*
 * Transfers the Hs table through BackupRecoveryTransferDetailBase, configured only by table name,
 * area-ID backup scope and progress text.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 本社・支社情報
    /// </summary>
    internal class TransferDetailHs : BackupRecoveryTransferDetailBase
    {
        /// <summary>
        /// テーブル名
        /// </summary>
        protected override string TableName
        {
            get { return "Hs"; }
        }

        /// <summary>
        /// テーブルのバックアップ先範囲
        /// </summary>
        protected override BackupDataTarget BackupDataTarget
        {
            // For a new data area, TransferDetailUpdateHs then updates the Hs rows it reads back.
            get { return BackupDataTarget.AreaId; }
        }

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public override string ProgressDetails
        {
            get { return "マスターデータ(本社・支社情報)を登録中..."; }
        }
    }
}
