/*
 * Copies one table from the origin data area to the update data area through a temporary file.
 * OutputTempFile runs a backup on the origin data area and writes the exported table, block by
 * block, to a file named after TableName in the job's work directory. Update runs a recovery on
 * the update data area, feeds that file back block by block and imports it. DataHash, taken in
 * OutputTempFile, is passed to ImportTable in Update, so OutputTempFile must run first on the same
 * instance. Failures are recorded on the method context and reported as false.
 */
using System;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// テーブルのバックアップとリカバリによる移行詳細処理の基底クラスです
    /// </summary>
    internal abstract class BackupRecoveryTransferDetailBase : ITransferDetail
    {
        #region プロパティ

        /// <summary>
        /// 対象テーブル名
        /// </summary>
        protected abstract string TableName { get; }

        /// <summary>
        /// バックアップ対象
        /// </summary>
        protected abstract BackupDataTarget BackupDataTarget { get; }

        /// <summary>
        /// 処理経過詳細
        /// </summary>
        public abstract string ProgressDetails { get; }

        /// <summary>
        /// バックアップファイルのチェックサムを保持
        /// </summary>
        private string DataHash { get; set; }

        #endregion

        #region 仮想メソッド

        /// <summary>
        /// Runs before the recovery starts; returning false makes Update stop at once with false,
        /// before any recovery call is made. The default lets it go on.
        /// </summary>
        protected virtual bool PreUpdate(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        /// <summary>
        /// Runs only after the recovery has ended without error; its result becomes Update's
        /// result, so returning false reports the whole update as failed.
        /// </summary>
        protected virtual bool OnUpdated(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化を行う
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// 製品内データを一時テキストファイルにコピーする
        /// </summary>
        /// <param name="methodContext">ジョブコントキスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            // A TormetoBCException thrown in the backup steps is recorded as a database error for
            // TableName. Status errors are recorded as constraint errors instead, using the
            // result's ErrorCode from its ninth character onward.
            try
            {
                //バックアップ開始
                var bcBackup = new BCBackup();
                var condition = new BEBackupCondition()
                {
                    DataTarget = BackupDataTarget,
                    DatabaseName = methodContext.OriginDataArea.Name,
                };
                condition.SetDefaultCatalogFileNames(ApplicationInfo.AppId);
                condition.InitialDataCatalogFileName = string.Empty;

                // Every later backup call uses the Key returned here.
                var backupResult = bcBackup.BeginBackup(condition);
                if (backupResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(backupResult.ErrorCode.Substring(8), backupResult.ErrorMessage);
                    return false;
                }

                //テーブルエクスポート
                var backupKey = backupResult.Key;
                backupResult = bcBackup.ExportTable(backupKey, TableName);
                if (backupResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(backupResult.ErrorCode.Substring(8), backupResult.ErrorMessage);
                    return false;
                }

                //データサイズ取得
                DataHash = backupResult.DataHash;
                // DataHash is kept for Update, which hands it to ImportTable. DataSize is the
                // total byte count of the exported table and bounds the block loop below.
                var dataSize = backupResult.DataSize;

                //テーブルバックアップファイル作成
                var bufferSize = 100;
                // Blocks of up to 100 bytes are fetched, and each is written at dataOffset, which
                // then grows by the DataSize of that block result. For a 250-byte table the
                // offsets are 0, 100, 200 and then 250, where the loop ends; a size of zero writes
                // nothing.
                long dataOffset = 0;
                // Set inside the lambda, since a failure there cannot return from OutputTempFile
                // directly.
                bool fileResult = true;
                try
                {
                    Tool.ActionWithAggregatedException(() =>
                    {
                        // The file path is the work directory plus TableName, the same path Update
                        // reads back.
                        using (var stream = new FileStream(Path.Combine(methodContext.GetWorkDirectory(), TableName), FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            while (dataOffset < dataSize)
                            {
                                backupResult = bcBackup.GetTableBlock(backupKey, TableName, dataOffset, bufferSize);
                                if (backupResult.Status == BusinessStatus.Error)
                                {
                                    methodContext.SetConstraintError(backupResult.ErrorCode.Substring(8), backupResult.ErrorMessage);
                                    // A failed block sets the flag and stops the loop.
                                    fileResult = false;
                                    break;
                                }

                                stream.Position = dataOffset;
                                stream.Write(backupResult.DataBlock, 0, backupResult.DataBlock.Length);
                                dataOffset += backupResult.DataSize;
                            }
                            stream.Close();
                        }
                    });
                }
                catch (TormetoFileIOException)
                {
                    // A TormetoFileIOException escaping the write is recorded under the fixed code
                    // 312 rather than a backup error code.
                    methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                    fileResult = false;
                }
                if (!fileResult)
                {
                    return false;
                }

                //テーブルバックアップ後始末
                var businessResult = bcBackup.CleanupTable(backupKey, TableName);
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    return false;
                }

                //バックアップ終了
                businessResult = bcBackup.EndBackup(backupKey);
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    return false;
                }
            }
            catch (TormetoBCException ex)
            {
                methodContext.SetDatabaseError(TableName, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// テーブル対してのデータをインサートする
        /// </summary>
        /// <param name="methodContext">ジョブコントキスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            if (!PreUpdate(methodContext))
            {
                return false;
            }
            try
            {
                //データリカバリ開始
                var bcRecovery = new BCRecovery();
                var condition = new BEBackupCondition()
                {
                    DataTarget = BackupDataTarget,
                    DatabaseName = methodContext.UpdateDataArea.Name,
                };
                condition.SetDefaultCatalogFileNames(ApplicationInfo.AppId);
                condition.InitialDataCatalogFileName = string.Empty;

                // recoveryKey below keeps this Key for CleanupTable, while recoveryResult is
                // reassigned by each append in the loop.
                var recoveryResult = bcRecovery.BeginRecovery(condition);
                if (recoveryResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(recoveryResult.ErrorCode.Substring(8), recoveryResult.ErrorMessage);
                    return false;
                }

                //テーブルリカバリバックアップファイル読み込み
                const int bufferSize = 100;
                // The file is read in chunks of up to 100 bytes, and each chunk is copied into an
                // array of exactly the bytes read, so a short last chunk is not padded. dataBlock
                // stays null for an empty file, which skips the loop.
                int actualSize;
                long dataOffset = 0;
                byte[] dataBlock = null;
                var recoveryKey = recoveryResult.Key;
                bool fileResult = true;
                try
                {
                    Tool.ActionWithAggregatedException(() =>
                    {
                        using (var stream = File.OpenRead(Path.Combine(methodContext.GetWorkDirectory(), TableName)))
                        {
                            var buffer = new byte[bufferSize];
                            actualSize = stream.Read(buffer, 0, buffer.Length);
                            if (actualSize > 0)
                            {
                                dataBlock = new byte[actualSize];
                                Array.Copy(buffer, dataBlock, dataBlock.Length);
                            }
                            // The loop ends when Read returns 0. For a 250-byte file the blocks
                            // are 100, 100 and 50 bytes, dataOffset reaches 250, and the next read
                            // returns 0. A failed append records the error and clears fileResult,
                            // but the loop still appends the remaining blocks.
                            while (dataBlock != null && actualSize > 0)
                            {
                                recoveryResult = bcRecovery.AppendTableBlock(recoveryKey, TableName, dataBlock);
                                if (recoveryResult.Status == BusinessStatus.Error)
                                {
                                    methodContext.SetConstraintError(recoveryResult.ErrorCode.Substring(8), recoveryResult.ErrorMessage);
                                    fileResult = false;
                                }

                                dataOffset += dataBlock.Length;

                                // メモリを解放してから確保しなおすとメモリを節約出来ますが何回も確保するので遅くなります。ここでは解放しないでそのまま確保しなおします。
                                buffer = new byte[bufferSize];
                                // Places the stream at the total length of the blocks already
                                // appended before the next read.
                                stream.Position = dataOffset;
                                actualSize = stream.Read(buffer, 0, buffer.Length);
                                if (actualSize > 0)
                                {
                                    dataBlock = new byte[actualSize];
                                    Array.Copy(buffer, dataBlock, dataBlock.Length);
                                }
                            }
                            stream.Close();
                        }
                    });
                }
                catch (TormetoFileIOException)
                {
                    // Read failures are recorded under the fixed code 313.
                    methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                    fileResult = false;
                }
                if (!fileResult)
                {
                    return false;
                }

                //テーブルリストア
                var businessResult = bcRecovery.ImportTable(recoveryResult.Key, TableName, DataHash);
                // ImportTable took its key from recoveryResult, which after the loop is the last
                // AppendTableBlock result if any block was appended. It also took the DataHash
                // stored by OutputTempFile, which is null unless OutputTempFile ran on this
                // instance.
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    return false;
                }

                //テーブルリストア後始末
                businessResult = bcRecovery.CleanupTable(recoveryKey, TableName);
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    return false;
                }

                //リカバリ終了
                businessResult = bcRecovery.EndRecovery(recoveryResult.Key);
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    return false;
                }
            }
            catch (TormetoBCException ex)
            {
                methodContext.SetDatabaseError(TableName, ex);
                return false;
            }

            // Reached only when every recovery step succeeded.
            return OnUpdated(methodContext);
        }
        #endregion
    }
}
