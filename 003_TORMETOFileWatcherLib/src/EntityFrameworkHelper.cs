/*
 * Helpers for an EF Core DbContext backed by SQLite and for DbSet. They check a database file's
 * integrity and move a corrupt file aside before recreating it, delete the file, remove or upsert
 * an entity by primary key, and search an exception chain for a SQLite error code. Both file
 * methods read the path from the Data Source of the context's connection string. Before moving or
 * deleting the file, they close the connection and clear its pool, and they dispose the context
 * before returning when the dispose flag is true. RemoveByKey and AddOrSet only change what the
 * context tracks; nothing reaches the database until the caller saves changes.
 */
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace TORMETO.FileWatcherLib;
public static class EntityFrameworkHelper
{
    /// <summary>
    /// sqlite データベースの整合性を検証します。
    /// 参考：https://www.sqlite.org/pragma.html#pragma_integrity_check
    /// </summary>
    /// <param name="dbContext">dbContext インスタンス。</param>
    /// <param name="dispose">dbContext を解放するとき、true、それ以外、false。</param>
    /// <param name="createIfNotExists">データベースファイルがないとき作成するなら、true、それ以外、false (何もしない)。</param>
    public static void VerifyAndRepairSQLite(this DbContext dbContext, bool dispose = true, bool createIfNotExists = false)
    {
        if (dbContext == null)
        {
            throw new ArgumentNullException(nameof(dbContext));
        }

        // Only the Data Source is used, and every file check, move and delete below works on this
        // same string.
        string file = new SqliteConnectionStringBuilder(dbContext.Database.GetConnectionString()).DataSource;
        // With createIfNotExists false, a missing file stays missing; otherwise EnsureCreated
        // below would create it.
        if (!createIfNotExists && !File.Exists(file))
        {
            if (dispose)
            {
                dbContext.Dispose();
            }
            return;
        }
        try
        {
            //データベースを作成（同時に、整合性検証の例外発生のため）
            dbContext.Database.EnsureCreated();
            //データベースが壊れていないか検査（壊れていると例外発生）
            dbContext.Database.OpenConnection();
            // The finally closes the connection opened above whether the check passes or throws,
            // so the catch starts from a closed connection.
            try
            {
                using DbCommand cmd = dbContext.Database.GetDbConnection().CreateCommand();
                cmd.CommandText = "pragma integrity_check;";
                // integrity_check returns a single row "ok" when it finds no problem, and
                // otherwise returns problem descriptions. ExecuteScalar reads only the first
                // value, so null or any other text counts as corruption.
                string? result = cmd.ExecuteScalar() as string;
                if (!string.Equals(result, "ok", StringComparison.OrdinalIgnoreCase))
                {
                    // Throwing SqliteException with SQLITE_CORRUPT sends a failed check into the
                    // same catch as a file SQLite cannot open, so both lead to the repair path.
                    throw new SqliteException($"integrity_check: {result}", SQLitePCL.raw.SQLITE_CORRUPT);
                }
            }
            finally
            {
                dbContext.Database.CloseConnection();
            }
            if (dispose)
            {
                dbContext.Dispose();
            }
            return;
        }
        catch (SqliteException ex)
        {
            // Only SqliteException is caught here; any other exception from EnsureCreated or the
            // check propagates to the caller without repair and without the dispose below.
            Log.Error(ex, $"sqlite データファイル {file} が破損しています。");
        }

        try
        {
            // If the file is already gone, nothing is moved or recreated and the method returns
            // normally.
            if (File.Exists(file))
            {
                // The damaged copy keeps the directory and extension and gets "_damaged_" plus the
                // local time to the second after the base name. If that name already exists,
                // File.Move throws and the catch below logs and rethrows.
                var f = Path.Combine(
                    Path.GetDirectoryName(file)!, $"{Path.GetFileNameWithoutExtension(file)}_damaged_{DateTime.Now:yyyyMMdd_HHmmss}{Path.GetExtension(file)}");

                Log.Information($"破損 sqlite データファイル {file} を {f} に移動します。");
                //リソースリーク回避
                if (dbContext.Database.GetDbConnection() is SqliteConnection conn)
                {
                    // Close alone returns the connection to the Microsoft.Data.Sqlite pool, which
                    // can keep the file handle open. ClearPool releases the pooled connections so
                    // the move is not blocked by a lock on the file.
                    conn.Close();
                    SqliteConnection.ClearPool(conn);
                }
                File.Move(file, f);

                // Recreates an empty database with the model's schema at the original path; the
                // old data exists only in the moved copy.
                dbContext.Database.EnsureCreated();
            }

            return;
        }
        catch (Exception ex)
        {
            // Move and recreate failures are logged and rethrown, and the finally still disposes
            // the context when requested.
            Log.Error(ex, $"破損 sqlite データファイルの再作成中にエラーが発生しました。");
            throw;
        }
        finally
        {
            if (dispose)
            {
                dbContext.Dispose();
            }
        }
    }

    /// <summary>
    /// sqlite データベースファイルを削除します。
    /// </summary>
    /// <param name="dbContext">dbContext インスタンス。</param>
    /// <param name="dispose">dbContext を解放するとき、true、それ以外、false。</param>
    /// <returns>削除に成功したとき、true、それ以外、false。</returns>
    public static bool DeleteDatabaseFile(this DbContext dbContext, bool dispose)
    {
        if (dbContext == null)
        {
            throw new ArgumentNullException(nameof(dbContext));
        }

        string file = new SqliteConnectionStringBuilder(dbContext.Database.GetConnectionString()).DataSource;
        try
        {
            // A missing file counts as success, so true means "no file remains", not "a file was
            // deleted".
            if (File.Exists(file))
            {
                Log.Information($"sqlite データファイル {file} を削除します。");

                //リソースリーク回避
                if (dbContext.Database.GetDbConnection() is SqliteConnection conn)
                {
                    // Released as in VerifyAndRepairSQLite, so a pooled handle does not block
                    // File.Delete.
                    conn.Close();
                    SqliteConnection.ClearPool(conn);
                }

                File.Delete(file);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, $"sqlite データファイルの削除中にエラーが発生しました。");
            // Failures are reported as false instead of being thrown, and the context is still
            // disposed by the finally.
            return false;
        }
        finally
        {
            if (dispose)
            {
                dbContext.Dispose();
            }
        }
    }

    /// <summary>
    /// 引数で指定した主キーの値と一致する主キーをもつエンティティをデータベースから削除します。
    /// </summary>
    /// <typeparam name="TEntity">エンティティの型。</typeparam>
    /// <param name="dbSet">dbSet インスタンス。</param>
    /// <param name="keyValue">主キーの値。</param>
    /// <returns>削除したエンティティ。</returns>
    public static TEntity? RemoveByKey<TEntity>(this DbSet<TEntity> dbSet, object keyValue)
           where TEntity : class
    {
        if (dbSet == null)
        {
            throw new ArgumentNullException(nameof(dbSet));
        }

        // Find looks in the context's tracked entities first and queries the database only if the
        // key is not tracked; keyValue is passed as a single key value.
        TEntity? entity = dbSet.Find(keyValue);
        if (entity != null)
        {
            // Remove only marks the entity Deleted, and the row goes away when the caller saves.
            // When no entity has this key, the method returns null.
            dbSet.Remove(entity);
            return entity;
        }
        return null;
    }

    /// <summary>
    /// エンティティが必ずあるときに利用可能、エンティティがなければDBに追加、それ以外、DB上の値を更新。
    /// </summary>
    /// <typeparam name="TEntity">エンティティの型。</typeparam>
    /// <param name="dbSet">dbSet インスタンス。</param>
    /// <param name="entity">エンティティ。</param>
    /// <param name="keySelector">パラメーターに指定したエンティティの主キーを返すデリゲート。</param>
    /// <param name="setter">エンティティの主キー以外のプロパティを更新するデリゲート。</param>
    /// <returns>追加・更新したエンティティ。</returns>
    public static TEntity? AddOrSet<TEntity>(this DbSet<TEntity> dbSet, TEntity entity, EntitiyKeySelectorDelegate<TEntity> keySelector, EntityPropertySetterDelegate<TEntity> setter)
            where TEntity : class
    {
        if (dbSet == null)
        {
            throw new ArgumentNullException(nameof(dbSet));
        }

        // A null entity is ignored and reported as null rather than throwing.
        if (entity == null)
        {
            return null;
        }

        // keySelector must return the key in the type Find expects, for example the int value for
        // an int primary key.
        TEntity? entity0 = dbSet.Find(keySelector(entity));
        if (entity0 == null)
        {
            // When no entity has the key, the passed entity is tracked as Added and that same
            // instance is returned.
            return dbSet.Add(entity).Entity;
        }
        else
        {
            // When an entity exists, setter copies values from the passed entity onto the tracked
            // entity0 so change tracking records the update. The passed entity is not attached,
            // and entity0 is returned.
            setter(entity, entity0);
            return entity0;
        }
    }

    /// <summary>
    /// SQLite エラーコードが存在するか確認します。
    /// </summary>
    /// <param name="exception">例外インスタンス。</param>
    /// <param name="sqliteErrorCode">確認するSQLite エラーコード。</param>
    /// <returns>確認するSQLite エラーコードが存在するとき、true、それ以外、false。</returns>
    public static bool HasSQLiteErrorCode(this Exception exception, int sqliteErrorCode)
    {
        // Walks from the exception itself through each InnerException, so a SqliteException
        // wrapped by an EF Core exception is still found; the first match ends the search.
        for (Exception? ex = exception; ex != null; ex = ex.InnerException)
        {
            if (ex is SqliteException sqliteEx && sqliteEx.SqliteErrorCode == sqliteErrorCode)
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// エンティティの主キーを返すデリゲート。
/// </summary>
/// <typeparam name="TEntity">エンティティの型。</typeparam>
/// <param name="entity">エンティティ。</param>
/// <returns>エンティティの主キー。</returns>
public delegate object EntitiyKeySelectorDelegate<TEntity>(TEntity entity) where TEntity : class;

/// <summary>
/// エンティティの主キー以外のプロパティを更新するデリゲート。
/// </summary>
/// <typeparam name="TEntity">エンティティの型。</typeparam>
/// <param name="fromValue">代入元エンティティ。</param>
/// <param name="toValue">代入先エンティティ。</param>
public delegate void EntityPropertySetterDelegate<TEntity>(TEntity fromValue, TEntity toValue) where TEntity : class;
