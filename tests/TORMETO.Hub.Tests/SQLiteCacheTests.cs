using Microsoft.EntityFrameworkCore;
using TORMETO.FileWatcherLib;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>The file-state cache database: creation, repair of a damaged file, and the upsert helpers.</summary>
public class SQLiteCacheTests
{
	private readonly string m_Dir = Directory.CreateTempSubdirectory("fscache").FullName;

	public SQLiteCacheTests() => FileSystemDbContext.DatabaseFilePath = Path.Combine(m_Dir, "cache.db");

	[Fact]
	public void VerifyAndRepair_CreatesOnlyWhenAsked()
	{
		new FileSystemDbContext().VerifyAndRepairSQLite();
		Assert.False(File.Exists(FileSystemDbContext.DatabaseFilePath));

		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);
		using var db = new FileSystemDbContext();
		Assert.Empty(db.FileSystems);
	}

	[Fact]
	public void VerifyAndRepair_MovesDamagedFileAsideAndRecreates()
	{
		File.WriteAllBytes(FileSystemDbContext.DatabaseFilePath!, Enumerable.Repeat((byte)0x5A, 8192).ToArray());

		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);

		Assert.Single(Directory.GetFiles(m_Dir, "cache_damaged_*.db"));
		using var db = new FileSystemDbContext();
		db.FileSystems.Add(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "1" });
		db.SaveChanges();
		Assert.Single(db.FileSystems.AsNoTracking());
	}

	[Fact]
	public void AddOrSetAndRemoveByKey_UpsertByPrimaryKey()
	{
		new FileSystemDbContext().VerifyAndRepairSQLite(createIfNotExists: true);
		using (var db = new FileSystemDbContext())
		{
			db.FileSystems.AddOrSet(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "1" }, e => e.FullPath, (from, to) => from.CopyTo(to));
			db.SaveChanges();
			db.FileSystems.AddOrSet(new FileSystemEntry { FullPath = "/w/a.txt", FileId = "2" }, e => e.FullPath, (from, to) => from.CopyTo(to));
			db.SaveChanges();
		}
		using (var db = new FileSystemDbContext())
		{
			Assert.Equal("2", db.FileSystems.Single().FileId);
			Assert.NotNull(db.FileSystems.RemoveByKey("/w/a.txt"));
			Assert.Null(db.FileSystems.RemoveByKey("/w/none.txt"));
			db.SaveChanges();
			Assert.Empty(db.FileSystems);
		}
	}
}
