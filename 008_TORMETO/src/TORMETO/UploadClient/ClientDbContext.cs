using System;
using System.IO;
using Microsoft.EntityFrameworkCore;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アップロード タスクの予約と履歴を保存するローカル SQLite データベースです。
    /// 列挙値は文字列で保存します (生 SQL で Operation = 'Move' のように比較するため)。
    /// </summary>
    internal sealed class ClientDbContext : DbContext
    {
        /// <summary>
        /// データベース ファイルのパス
        /// </summary>
        public static string? DatabaseFilePath { get; set; }

        /// <summary>
        /// 実行待ちのタスク
        /// </summary>
        public DbSet<TaskReserved> TaskReserveds { get; set; } = null!;

        /// <summary>
        /// タスクの履歴
        /// </summary>
        public DbSet<TaskHistory> TaskHistories { get; set; } = null!;

        /// <summary>
        /// データ形式のバージョン
        /// </summary>
        public DbSet<DataVersion> DataVersions { get; set; } = null!;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (string.IsNullOrEmpty(DatabaseFilePath))
            {
                // DatabaseFilePath must be set before any context is created.
                throw new InvalidOperationException("DatabaseFilePath が設定されていません。");
            }

            // SQLite creates the database file but not its directory.
            Directory.CreateDirectory(Path.GetDirectoryName(DatabaseFilePath)!);
            optionsBuilder.UseSqlite($"Data Source={DatabaseFilePath};");
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Enums are stored by member name. Renaming a member breaks existing rows and the raw
            // SQL comparisons.
            configurationBuilder.Properties<UploadTaskOperations>().HaveConversion<string>();
            configurationBuilder.Properties<UploadTaskStatus>().HaveConversion<string>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TaskReserved>().HasKey(t => t.Id);
            // Keyed by full path, so there is at most one history row per file.
            modelBuilder.Entity<TaskHistory>().HasKey(t => t.FullPath);
            modelBuilder.Entity<DataVersion>().HasKey(t => t.Id);
        }

        /// <summary>
        /// 変更を保存します。保存中に別のタスクがすでに削除した予約 (更新対象の行がない) は破棄して保存し直します。
        /// </summary>
        public int SaveChangesWithFixTaskReserveds(bool acceptAllChangesOnSuccess)
        {
            // Retries until a save succeeds. Only concurrency failures retry; other exceptions
            // propagate. The failed entries are detached and their changes are dropped.
            while (true)
            {
                try
                {
                    return this.SaveChanges(acceptAllChangesOnSuccess);
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    foreach (var entry in ex.Entries)
                    {
                        entry.State = EntityState.Detached;
                    }
                }
            }
        }
    }
}
