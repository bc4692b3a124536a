namespace TORMETO.FileWatcherLib;

/// <summary>
/// SQLite の結果コード (https://www.sqlite.org/rescode.html) です。
/// <see cref="EntityFrameworkHelper.HasSQLiteErrorCode(Exception, int)"/> に渡すため int 定数で定義します。
/// </summary>
public static class SQLiteErrorCode
{
    /// <summary>SQLITE_BUSY: データベース ファイルがロックされています。</summary>
    public const int Busy = 5;
}
