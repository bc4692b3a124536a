/*
 * Enumerates files and directories under a folder and reads per-path metadata through Win32 calls
 * wrapped by Vanara. The three public Enumerate methods only choose flags and ignore patterns for
 * one private iterator. That iterator walks Directory.EnumerateFileSystemEntries, opens each entry
 * with CreateFile to get BY_HANDLE_FILE_INFORMATION, and turns it into FileSystemData.
 * GetFileSystemData does the same for a single path, so both produce the same fields. The FileId
 * comes from the volume serial number and file index, which identify the file on its volume rather
 * than by its name. Fully qualified non-UNC paths of MAX_PATH characters or more get the \\?\
 * prefix before reaching these APIs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using Vanara.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.Kernel32;

namespace TORMETO.FileWatcherLib;
public static class FileSystemUtils
{
    /// <summary>
    /// 指定したディレクトリ以下のすべてのファイルのパスを返します。
    /// </summary>
    /// <param name="path">検索の開始位置を示すディレクトリへのパス。</param>
    /// <param name="searchPattern">path にあるファイル名と対応する検索文字列 (たとえば、「*」または「System*.xyz」)。このパラメータには有効な文字を指定しますが、正規表現は指定しません。</param>
    /// <param name="searchOption"> 検索操作に、現在のディレクトリだけを含めるのか、またはすべてのサブディレクトリを含めるのかを指定する SearchOption 値の 1 つ。既定値は <see cref="SearchOption.AllDirectories"/> です。</param>
    /// <param name="ignoreFiles">無視するファイル名。</param>
    /// <returns>指定したディレクトリ内のファイルのパスが格納されている <see cref="IEnumerable{String}"/>。</returns>
    public static IEnumerable<FileSystemData> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.AllDirectories, Regex? ignoreFiles = null)
    {
        // Files only: directories are still descended into by the recursive enumeration, and with
        // ignoreDirs null no subtree is skipped.
        return Enumerate(path, searchPattern, searchOption, true, false, null, ignoreFiles);
    }

    /// <summary>
    /// 指定したディレクトリ以下のすべてのディレクトリのパスを返します。
    /// </summary>
    /// <param name="path">検索の開始位置を示すディレクトリへのパス。</param>
    /// <param name="searchPattern">path にあるファイル名と対応する検索文字列 (たとえば、「*」または「System*.xyz」)。このパラメータには有効な文字を指定しますが、正規表現は指定しません。</param>
    /// <param name="searchOption"> 検索操作に、現在のディレクトリだけを含めるのか、またはすべてのサブディレクトリを含めるのかを指定する SearchOption 値の 1 つ。既定値は <see cref="SearchOption.AllDirectories"/> です。</param>
    /// <param name="ignoreDirs">無視するディレクトリ名。</param>
    /// <returns>指定したディレクトリ以下のすべてのディレクトリのパスが格納されている <see cref="IEnumerable{String}"/>。</returns>
    public static IEnumerable<FileSystemData> EnumerateDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.AllDirectories, Regex? ignoreDirs = null)
    {
        // Directories only: a directory matching ignoreDirs is left out together with everything
        // beneath it.
        return Enumerate(path, searchPattern, searchOption, false, true, ignoreDirs, null);
    }

    /// <summary>
    /// 指定したディレクトリ以下のファイルとディレクトリの名前を返します。
    /// </summary>
    /// <param name="dir">検索の開始位置を示すディレクトリへのパス。</param>
    /// <param name="searchPattern">path にあるファイル名と対応する検索文字列 (たとえば、「*」または「System*.xyz」)。このパラメータには有効な文字を指定しますが、正規表現は指定しません。</param>
    /// <param name="searchOption"> 検索操作に、現在のディレクトリだけを含めるのか、またはすべてのサブディレクトリを含めるのかを指定する <see cref="SearchOption"/> 値の 1 つ。既定値は <see cref="SearchOption.AllDirectories"/> です。</param>
    /// <param name="ignoreDirs">無視するディレクトリ名。</param>
    /// <param name="ignoreFiles">無視するファイル名。</param>
    /// <returns><paramref name="dir"/>内のファイルとディレクトリのパスが格納されている <see cref="IEnumerable{String}"/></returns>
    public static IEnumerable<FileSystemData> EnumerateFileSystemEntries(string dir, string searchPattern = "*", SearchOption searchOption = SearchOption.AllDirectories, Regex? ignoreDirs = null, Regex? ignoreFiles = null)
    {
        return Enumerate(dir, searchPattern, searchOption, true, true, ignoreDirs, ignoreFiles);
    }

    /// <summary>
    /// 指定したディレクトリ以下のファイルとディレクトリの情報を返します。
    /// </summary>
    /// <param name="path">検索の開始位置を示すディレクトリへのパス。</param>
    /// <param name="searchPattern">path にあるファイル名と対応する検索文字列 (たとえば、「*」または「System*.xyz」)。このパラメータには有効な文字を指定しますが、正規表現は指定しません。</param>
    /// <param name="searchOption"> 検索操作に、現在のディレクトリだけを含めるのか、またはすべてのサブディレクトリを含めるのかを指定する SearchOption 値の 1 つ。既定値は <see cref="SearchOption.AllDirectories"/> です。</param>
    /// <param name="includeFiles">ファイル情報を含めるとき、true、それ以外、false。</param>
    /// <param name="includeDirs">ディレクトリ情報を含めるとき、true、それ以外、false。</param>
    /// <param name="ignoreDirs">無視するディレクトリ名。</param>
    /// <param name="ignoreFiles">無視するファイル名。</param>
    /// <returns>指定したディレクトリのパスが格納されている <see cref="IEnumerable{FileSystemData}"/></returns>
    ///<exception cref="ArgumentNullException"><paramref name="path"/> が null の場合。</exception>
    ///<exception cref="ArgumentNullException"><paramref name="searchPattern"/> が null の場合。</exception>
    private static IEnumerable<FileSystemData> Enumerate(string path, string searchPattern, SearchOption searchOption, bool includeFiles, bool includeDirs, Regex? ignoreDirs, Regex? ignoreFiles)
    {
        // Because this is an iterator, these argument exceptions surface on the first MoveNext,
        // not when the method is called.
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException(nameof(path));
        }
        if (string.IsNullOrEmpty(searchPattern))
        {
            throw new ArgumentNullException(nameof(searchPattern));
        }
        // A missing start directory yields an empty sequence rather than an exception.
        if (!Directory.Exists(path))
        {
            yield break;
        }

        // IgnoreInaccessible skips folders that cannot be opened instead of ending the walk.
        // AttributesToSkip None replaces the default that skips hidden and system entries, so
        // those entries are returned too.
        var enumerationOptions = new EnumerationOptions()
        {
            IgnoreInaccessible = true,
            RecurseSubdirectories = searchOption == SearchOption.AllDirectories,
            ReturnSpecialDirectories = false,
            AttributesToSkip = FileAttributes.None,
        };
        // Holds "dir\" prefixes of ignored directories. The recursive enumeration still descends
        // into them, so each later entry is checked against these prefixes and dropped.
        var ignoredDirPrefixes = new List<string>();
        foreach (var fs in Directory.EnumerateFileSystemEntries(PathExtendedPrefixIfNeeded(path), searchPattern, enumerationOptions))
        {
            var name = Path.GetFileName(fs);
            // Example: ignoring C:\w\obj stores "C:\w\obj\", which drops C:\w\obj\a.txt but keeps
            // C:\w\objects\b.txt because of the trailing separator.
            if (ignoredDirPrefixes.Exists(p => fs.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
            {
                continue;
            }
            // Entries that cannot be opened or queried, such as ones removed after being listed,
            // are skipped without an error.
            if (!TryGetFileInformationByHandle(fs, out var fileInfo))
            {
                continue;
            }
            if (!fileInfo.dwFileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                // ignoreFiles is matched against the file name only, not against the full path.
                if (!includeFiles || ignoreFiles?.IsMatch(name) == true) continue;
            }
            else
            {
                // A directory matching ignoreDirs by name is recorded as a prefix even when
                // includeDirs is false, so its contents are skipped in that mode too.
                if (ignoreDirs?.IsMatch(name) == true)
                {
                    ignoredDirPrefixes.Add(fs + Path.DirectorySeparatorChar);
                    continue;
                }
                if (!includeDirs) continue;
            }
            // Length joins the two 32-bit halves: high 1 and low 16 give 4294967312 bytes. The
            // times are raw FILETIME values in 100-nanosecond ticks since 1601 UTC.
            yield return new FileSystemData()
            {
                FullPath = fs,
                Attributes = (FileAttributes)fileInfo.dwFileAttributes,
                CreationFileTimeUtc = fileInfo.ftCreationTime.ToInt64(),
                LastWriteFileTimeUtc = fileInfo.ftLastWriteTime.ToInt64(),
                Length = (long)fileInfo.nFileSizeHigh << 32 | fileInfo.nFileSizeLow,
                Name = name,
                FileId = GetFileId(in fileInfo),
            };
        }

    }

    /// <summary>
    /// UNC 共有パスをサポートしない一部 API で UNC パスをサポートするためにプレフィックスをつけたパスを取得する。
    /// プレフィックス: \\?\UNC\
    /// 継承するセマンティクス: Non-UNC，\\?\
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// <remarks>canonicalized: システムによってファイル名に / が \ に変換され、相対パスのドットが解決されることを指す?
    /// </remarks>
    [return: NotNullIfNotNull(nameof(path))]
    private static string? PathExtendedPrefixIfNeeded(string? path)
    {
        // Example: a fully qualified "C:\..." path of 260 characters becomes "\\?\C:\...". Shorter
        // paths, relative paths, and anything starting with \\ (UNC or already prefixed) are
        // returned unchanged.
        return path != null && path.Length >= MAX_PATH && Path.IsPathFullyQualified(path) && !path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) ? @"\\?\" + path : path;
    }

    /// <summary>
    /// 指定したパスのファイル属性を取得します。
    /// </summary>
    /// <param name="path">ファイルまたはディレクトリのパス。</param>
    /// <param name="attributes">指定したパスのファイル属性。</param>
    /// <returns>成功時、true、それ以外、false。</returns>
    public static bool TryGetAttributes(string path, out FileAttributes attributes)
    {
        if (string.IsNullOrEmpty(path))
        {
            attributes = FileAttributes.None;
            return false;
        }
        // The path is made absolute first because the long-path prefix is added only to fully
        // qualified paths.
        path = Path.GetFullPath(path);
        var r = GetFileAttributes(PathExtendedPrefixIfNeeded(path));
        // INVALID_FILE_ATTRIBUTES is the failure return of GetFileAttributes.
        if (r != (FileFlagsAndAttributes)INVALID_FILE_ATTRIBUTES)
        {
            attributes = (FileAttributes)r;
            return true;
        }
        attributes = FileAttributes.None;
        return false;
    }

    /// <summary>
    /// 指定したパスのファイル情報を取得します。
    /// </summary>
    /// <param name="path">ファイルまたはディレクトリのパス。</param>
    /// <returns> 指定したパスのファイル情報 <see cref="FileSystemData"/>。</returns>
    /// <remarks>
    /// 指定したパスのファイルまたはディレクトリを開くことができない場合、Exception は発生せず、null が返ります。
    /// </remarks>
    public static FileSystemData? GetFileSystemData(string path)
    {
        // GetFullPath still throws for null or malformed input; only a failure to open or query
        // the path turns into null.
        path = Path.GetFullPath(path);
        if (TryGetFileInformationByHandle(path, out var info))
        {
            // The fields are filled the same way as in Enumerate, so FileId and times from both
            // sources can be compared directly.
            return new FileSystemData()
            {
                FullPath = path,
                Attributes = (FileAttributes)info.dwFileAttributes,
                CreationFileTimeUtc = info.ftCreationTime.ToInt64(),
                LastWriteFileTimeUtc = info.ftLastWriteTime.ToInt64(),
                Length = (((long)info.nFileSizeHigh) << 32) | info.nFileSizeLow,
                Name = Path.GetFileName(path),
                FileId = GetFileId(in info)
            };
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// 指定したパスのファイルまたはディレクトリの情報を取得します。
    /// </summary>
    /// <param name="path">ファイルまたはディレクトリのパス。</param>
    /// <param name="fileInfo">取得したファイルまたはディレクトリの情報が格納された構造体。</param>
    /// <returns>呼び出しに成功した場合、true、それ以外、false。</returns>
    public static bool TryGetFileInformationByHandle(string path, [NotNullWhen(true)] out BY_HANDLE_FILE_INFORMATION fileInfo)
    {

        // FILE_READ_ATTRIBUTES opens the entry for metadata only, and FILE_FLAG_BACKUP_SEMANTICS
        // is needed for CreateFile to open a directory. The trailing separator is trimmed so
        // "C:\dir\" opens as "C:\dir", and the handle is closed when the method returns.
        using var hFile = CreateFile(Path.TrimEndingDirectorySeparator(path), Vanara.PInvoke.Kernel32.FileAccess.FILE_READ_ATTRIBUTES, FileShare.ReadWrite, null, FileMode.Open, FileFlagsAndAttributes.FILE_ATTRIBUTE_NORMAL | FileFlagsAndAttributes.FILE_FLAG_BACKUP_SEMANTICS);
        if (!hFile.IsInvalid && GetFileInformationByHandle(hFile, out fileInfo))
        {
            return true;
        }
        // On failure the out value is reset to default, so callers do not see partly filled data.
        fileInfo = default;
        return false;
    }

    /// <summary>
    /// ファイル情報からファイルIDを生成します。
    /// </summary>
    /// <param name="fileInfo">ファイル情報。</param>
    /// <returns>ファイルIDを表す文字列。</returns>
    [return: NotNullIfNotNull(nameof(fileInfo))]
    public static string GetFileId(this in BY_HANDLE_FILE_INFORMATION fileInfo)
    {
        // The volume serial number, high index and low index are copied as three 32-bit words in
        // memory order, 12 bytes in all. Base64 turns these into a 16-character string without
        // padding.
        var buf = new uint[]
        {
            fileInfo.dwVolumeSerialNumber, fileInfo.nFileIndexHigh, fileInfo.nFileIndexLow
        };
        byte[] bytes = new byte[12];
        Buffer.BlockCopy(buf, 0, bytes, 0, bytes.Length); //バイト配列に変換
        return Convert.ToBase64String(bytes);
    }
}
