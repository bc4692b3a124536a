/*
 * Exercises FileSystemDbContext against a real SQLite file in a fresh temp directory per test. The
 * tests cover VerifyAndRepairSQLite creating the database only on request, and moving a non-SQLite
 * file and an index-corrupted file aside as cache_damaged_*.db before recreating the database.
 * They also cover the AddOrSet and RemoveByKey helpers on the FileSystems set. Each test calls
 * VerifyAndRepairSQLite before it opens a context for use.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using TORMETO.FileWatcherLib;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>The file-state cache database: creation, repair of a damaged file, and the upsert helpers.</summary>
public class SQLiteCacheTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own directory.
	/// </summary>
	private readonly string m_Dir = Directory.CreateTempSubdirectory("fscache").FullName;

	/// <summary>
	/// DatabaseFilePath is static, so every context created afterwards opens this file.
	/// </summary>
	public SQLiteCacheTests() => FileSystemDbContext.DatabaseFilePath = Path.Combine(m_Dir, "cache.db");

	[Fact]
	public void VerifyAndRepair_CreatesOnlyWhenAsked()
	{
		new FileSystemDbContext().VerifyAndRepairSQLite();
		// Without createIfNotExists, a missing file stays missing.
		Assert.False(File.Exists(FileSystemDbContext.DatabaseFilePath));

		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);
		using var db = new FileSystemDbContext();
		Assert.Empty(db.FileSystems);
	}

	[Fact]
	public void VerifyAndRepair_MovesDamagedFileAsideAndRecreates()
	{
		// Writes 8192 identical bytes with no SQLite header, so the file cannot be opened as a
		// database at all.
		File.WriteAllBytes(FileSystemDbContext.DatabaseFilePath!, Enumerable.Repeat((byte)0x5A, 8192).ToArray());

		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);

		// The damaged file is kept under a new name, and the fresh database accepts writes.
		Assert.Single(Directory.GetFiles(m_Dir, "cache_damaged_*.db"));
		using var db = new FileSystemDbContext();
		db.FileSystems.Add(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "1" });
		db.SaveChanges();
		Assert.Single(db.FileSystems.AsNoTracking());
	}

	[Fact]
	public void VerifyAndRepair_MovesAsideAFileThatOpensButFailsTheIntegrityCheck()
	{
		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);
		using (var db = new FileSystemDbContext())
		{
			db.FileSystems.Add(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "1" });
			db.SaveChanges();
		}
		// Releases pooled connections so that no open handle holds the file while it is rewritten
		// below.
		SqliteConnection.ClearAllPools();
		int pageSize, offset;
		using (var conn = new SqliteConnection($"Data Source={FileSystemDbContext.DatabaseFilePath};Pooling=False"))
		{
			conn.Open();
			using var cmd = conn.CreateCommand();
			// Switching journal_mode to DELETE makes the main file hold all committed pages, so
			// the bytes read below contain the index.
			cmd.CommandText = "PRAGMA journal_mode = DELETE;";
			cmd.ExecuteNonQuery();
			cmd.CommandText = "PRAGMA page_size;";
			pageSize = Convert.ToInt32(cmd.ExecuteScalar());
			cmd.CommandText = "SELECT rootpage FROM sqlite_master WHERE name LIKE 'sqlite_autoindex_FileSystems%';";
			// Pages are numbered from 1, so the index root page starts at (rootpage - 1) *
			// page_size. For example, with 4096-byte pages and root page 3 that is 8192.
			offset = (Convert.ToInt32(cmd.ExecuteScalar()) - 1) * pageSize;
		}
		// The key in the primary-key index no longer matches its row: the file opens, but the check finds it damaged.
		var bytes = File.ReadAllBytes(FileSystemDbContext.DatabaseFilePath!);
		var at = offset + bytes.AsSpan(offset, pageSize).IndexOf("/w/a.txt"u8);
		// Index 3 of /w/a.txt is the a, so the index key becomes /w/b.txt while the table row
		// keeps /w/a.txt.
		bytes[at + 3] = (byte)'b';
		File.WriteAllBytes(FileSystemDbContext.DatabaseFilePath!, bytes);

		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);

		Assert.Single(Directory.GetFiles(m_Dir, "cache_damaged_*.db"));
	}

	[Fact]
	public void AddOrSetAndRemoveByKey_UpsertByPrimaryKey()
	{
		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);
		using (var db = new FileSystemDbContext())
		{
			// Both calls use FullPath as the key. The second call finds the first row and copies
			// FileId 2 onto it instead of inserting a new row.
			db.FileSystems.AddOrSet(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "1" }, e => e.FullPath, (from, to) => from.CopyTo(to));
			db.SaveChanges();
			db.FileSystems.AddOrSet(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "2" }, e => e.FullPath, (from, to) => from.CopyTo(to));
			db.SaveChanges();
		}
		using (var db = new FileSystemDbContext())
		{
			Assert.Equal("2", db.FileSystems.Single().FileId);
			// RemoveByKey returns the removed entity, or null when no row has that key.
			Assert.NotNull(db.FileSystems.RemoveByKey("/w/a.txt"));
			Assert.Null(db.FileSystems.RemoveByKey("/w/none.txt"));
			db.SaveChanges();
			Assert.Empty(db.FileSystems);
		}
	}
}
