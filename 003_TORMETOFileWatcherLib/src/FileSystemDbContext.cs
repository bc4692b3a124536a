/*
 * Entity Framework Core context that stores FileSystemEntry rows in a SQLite file, with
 * lazy-loading proxies and debug logging. The static DatabaseFilePath must be assigned before any
 * context is configured, and all instances share it. Saves from every instance are serialized by
 * one static lock and retried while SQLite reports it is busy.
 */
using System.IO;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Proxies;

namespace TORMETO.FileWatcherLib;

public sealed class FileSystemDbContext : DbContext
{
    private static readonly object s_SyncSaveObj = new();

    public static string? DatabaseFilePath { get; set; }

    internal DbSet<FileSystemEntry> FileSystems { get; set; } = null!;

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Configuration fails fast when no path is set, and the target directory is created before
        // SQLite opens the file.
        if (string.IsNullOrEmpty(DatabaseFilePath))
        {
            throw new InvalidOperationException("DatabaseFilePath が設定されていません。");
        }

        Directory.CreateDirectory(Path.GetDirectoryName(DatabaseFilePath)!);
        optionsBuilder
            .UseSqlite($"DataSource ={DatabaseFilePath};")
            .UseLazyLoadingProxies()
            .LogTo(message => DebugWriter.WriteLine(message), LogLevel.Debug);
    }

    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        int result;

        lock (s_SyncSaveObj)
        {
            var count = 0;
            while (true)
            {
                try
                {
                    result = base.SaveChanges(acceptAllChangesOnSuccess);
                    break;
                }
                catch (Exception ex) when (ex.HasSQLiteErrorCode(SQLiteErrorCode.Busy))
                {
                    // Trace: attempts 1 to 3 fail busy with count 0, 1 and 2, each followed by a
                    // 100 ms sleep, and the fourth busy failure is rethrown; any other exception
                    // propagates at once.
                    if (count++ >= 3)
                    {
                        throw;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        return result;
    }
}
