/*
 * String helpers for Windows paths. They decide whether one fully qualified path equals, contains
 * or lies under another, optionally after replacing a mapped network drive with its remote name,
 * and they split, normalize, uniquify and cut paths and normalize extensions. The comparison
 * methods call Path.GetRelativePath and classify its result with the two regexes. They therefore
 * compare case-insensitively as Windows does, and they touch the system only for the mapped-drive
 * lookup. GetUniqueFilePath is the one helper that checks for existing files on disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using Vanara.PInvoke;

namespace TORMETO.FileWatcherLib;
public static class PathExtensions
{
    //↓System.IO.Path クラスの GetRelativePath の返却値で上位パスの判定に使用するパターン
    private static readonly Regex rxUpperPath = new(@"^\.\.([\\/]\.\.)*$");
    /// <summary>
    /// Matches a relative result that points below the base. It rejects ".", anything starting with
    /// "..", and a drive root such as "D:\" or "\\", which GetRelativePath returns when the paths
    /// share no root. Example: "sub\a.txt" matches, while "..\x" and "D:\x" do not.
    /// </summary>
    private static readonly Regex rxLowerPath = new(@"^(?!(\.$|\.\.|[A-Z]:\\|\\\\))", RegexOptions.IgnoreCase);

    /// <summary>
    /// イベントを発生させたファイルパスが、ウォッチフォルダのパスに対し、配下かを判定します。
    /// ウォッチフォルダのパスは、システムに関係なく絶対パスで渡すこと。
    /// パス区切り文字は \ のみで、/ は考慮しない。
    /// </summary>
    /// <param name="path1">イベントを発生させたファイルパス。</param>
    /// <param name="path2">ウォッチフォルダのパス。</param>
    /// <returns>true 配下のパスである、false 配下のパスではない。</returns>
    /// <exception cref="ArgumentException">引数が完全修飾パスではないとき。</exception>
    public static bool IsPathRelative(this string path1, string path2, bool extractMappedDrive = false)
    {
        // Null or empty arguments return false before the fully-qualified checks, so only
        // non-empty relative paths throw.
        if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
        {
            return false;
        }
        if (!Path.IsPathFullyQualified(path1))
        {
            throw new ArgumentException($"path1 は完全修飾パスではありません。", nameof(path1));
        }
        if (!Path.IsPathFullyQualified(path2))
        {
            throw new ArgumentException($"path2 は完全修飾パスではありません。", nameof(path2));
        }
        //パスが同じ場合は最短の "." が返される
        path1 = extractMappedDrive ? ExtractMappedDrivePath(path1) : path1;
        // Both sides are mapped the same way, because a UNC path and a drive path count as
        // different roots to GetRelativePath.
        path2 = extractMappedDrive ? ExtractMappedDrivePath(path2) : path2;

        //Caution: ".."はパスの移動以外に"．‥"というファイル/ディレクトリ名として、使用することが可能!
        string relativePath = Path.GetRelativePath(path1, path2);
        // Returns true for equal, for a path any number of levels up, or for a path below path1.
        if (relativePath == "." || rxUpperPath.IsMatch(relativePath) || rxLowerPath.IsMatch(relativePath))
        {
            // Examples with path1 C:\w\a: C:\w gives "..", which is true; C:\w\a\b gives "b",
            // which is true; C:\x gives "..\..\x", which matches neither regex, so the result is
            // false.
            return true;
        }
        else
        {
            return false;
        }
    }
    

    /// <summary>
    /// ウォッチフォルダのパスに対し、イベントを発生させたファイルパスが、配下かを判定します。
    /// ウォッチフォルダのパスは、システムに関係なく絶対パスで渡すこと。
    /// パス区切り文字は \ のみで、/ は考慮しない。
    /// </summary>
    /// <param name="pathLower">イベントを発生させたファイルパス。</param>
    /// <param name="pathUpper">ウォッチフォルダのパス。</param>
    /// <returns>true 配下のパスである、false 配下のパスではない。</returns>
    public static bool IsPathLower(this string pathLower, string pathUpper, bool extractMappedDrive = false)
    {
        if (string.IsNullOrEmpty(pathLower) || string.IsNullOrEmpty(pathUpper))
        {
            return false;
        }
        if (!Path.IsPathFullyQualified(pathUpper))
        {
            throw new ArgumentException($"pathUpper は完全修飾パスではありません。", nameof(pathUpper));
        }
        if (!Path.IsPathFullyQualified(pathLower))
        {
            throw new ArgumentException($"pathLower は完全修飾パスではありません。", nameof(pathLower));
        }
        //パスが同じ場合は最短の "." が返される
        pathLower = extractMappedDrive ? ExtractMappedDrivePath(pathLower) : pathLower;
        pathUpper = extractMappedDrive ? ExtractMappedDrivePath(pathUpper) : pathUpper;

        // Equal paths give "." and ancestors give "..", and both return false; only strictly
        // deeper paths are true. Example: pathUpper C:\w with pathLower C:\w\s\f.txt gives
        // "s\f.txt", which is true.
        string relativePath = Path.GetRelativePath(pathUpper, pathLower);
        if (rxLowerPath.IsMatch(relativePath))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 引数で指定した２つのパスがイベントを発生させたファイルパスとウォッチフォルダのパスなら、
    /// イベントを発生させたファイルパスが、ウォッチフォルダのパスに対し、配下かを判定します。
    /// ウォッチフォルダのパスは、システムに関係なく絶対パスで渡すこと。
    /// パス区切り文字は \ のみで、/ は考慮しない。
    /// </summary>
    /// <param name="pathUpper">ウォッチフォルダのパス。</param>
    /// <param name="pathLower">イベントを発生させたファイルパス。</param>
    /// <returns>true 配下のパスである、false pathUpper は、pathLower の配下ではない。</returns>
    public static bool IsPathUpper(this string pathUpper, string pathLower, bool extractMappedDrive = false)
    {
        if (string.IsNullOrEmpty(pathLower) || string.IsNullOrEmpty(pathUpper))
        {
            return false;
        }
        if (!Path.IsPathFullyQualified(pathUpper))
        {
            throw new ArgumentException($"pathUpper は完全修飾パスではありません。", nameof(pathUpper));
        }
        if (!Path.IsPathFullyQualified(pathLower))
        {
            throw new ArgumentException($"pathLower は完全修飾パスではありません。", nameof(pathLower));
        }
        //パスが同じ場合は最短の "." が返される
        pathLower = extractMappedDrive ? ExtractMappedDrivePath(pathLower) : pathLower;
        pathUpper = extractMappedDrive ? ExtractMappedDrivePath(pathUpper) : pathUpper;

        // The same computation as IsPathLower with the receiver as the base:
        // "C:\w".IsPathUpper("C:\w\s") gives "s", which is true, and equal paths give false.
        string relativePath = Path.GetRelativePath(pathUpper, pathLower);
        if (rxLowerPath.IsMatch(relativePath))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 2つのパスが等しいかの判定を行います。
    /// </summary>
    /// <param name="path1">比較するパス1。</param>
    /// <param name="path2">比較するパス2。</param>
    /// <returns>true 等しい。</returns>
    public static bool IsPathEquals(this string path1, string path2, bool extractMappedDrive = false)
    {
        if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
        {
            return false;
        }
        if (!Path.IsPathFullyQualified(path1))
        {
            throw new ArgumentException($"path1 は完全修飾パスではありません。", nameof(path1));
        }
        if (!Path.IsPathFullyQualified(path2))
        {
            throw new ArgumentException($"path2 は完全修飾パスではありません。", nameof(path2));
        }
        //パスが同じ場合は最短の "." が返される
        path1 = extractMappedDrive ? ExtractMappedDrivePath(path1) : path1;
        path2 = extractMappedDrive ? ExtractMappedDrivePath(path2) : path2;
        // "." comes back only when both paths resolve to the same location, so on Windows C:\w and
        // c:\W are equal.
        return Path.GetRelativePath(path1, path2) == "." ? true : false;
    }

    /// <summary>
    /// 引数で指定した文字列が、ネットワークドライブ上のパスなら、実パスに変換して返却します。
    /// </summary>
    /// <param name="path">変換するパス。パス長は UInt32.MaxValue 未満。 </param>
    /// <remarks>
    /// Q. ネットワークドライブの実パスを返してもらえますか？/ A. ネットワークドライブからは取得できません。
    /// ネットワークドライブに割り当てた時に関連付けられたホスト名とパスを取得します。
    /// </remarks>
    [return: NotNullIfNotNull(nameof(path))]
    public static string? ExtractMappedDrivePath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        // A relative path is resolved only for the lookup; when no mapping is found, the original,
        // possibly relative, string is returned.
        string fullPath = Path.IsPathFullyQualified(path) ? path : Path.GetFullPath(path);
        //ネットワークドライブか確認
        if (Regex.Match(fullPath, @"^[a-z]:", RegexOptions.IgnoreCase | RegexOptions.Compiled).Success)
        {
            // WNetGetConnection writes the remote name for the drive "X:" into the buffer. For a
            // local drive, or when the buffer is too small, it returns an error and the path
            // passes through unchanged.
            var charCount = 2048u;
            var lpRemoteName = new StringBuilder((int)charCount);
            if (Win32Error.NO_ERROR == Mpr.WNetGetConnection(fullPath[0..2],lpRemoteName, ref charCount))
            {
                var remoteName = lpRemoteName.ToString();
                // Example: if X: maps to \\srv\share, X:\dir\a.txt becomes \\srv\share\dir\a.txt,
                // because fullPath[3..] drops "X:\".
                return Path.Combine(remoteName, fullPath[3..]);
            }
        }
        return path;
    }

    /// <summary>
    /// パスの先頭から nameUntil に一致するディレクトリまでのパスを取得します。一致するディレクトリが
    /// 見つからなければ、null を返す。
    /// </summary>
    /// <param name="fullPath">パス。パスの区切り文字は \ のみ。</param>
    /// <param name="nameUntil">ディレクトリ名。</param>
    /// <returns>string fileName = Path.Combine("D:\\abc\\eee", "ddd");
    /// nameUntil に指定した "ddd"までのパス。</returns>
    /// <exception cref="ArgumentException">引数が完全修飾パスではないとき。</exception>
    /// <example>
    /// リムーバブルドライブのパスなら、
    /// blank.GetPathUntil(@"D:\Folder\Sub\Index.htm", "Folder")
    /// リムーバブルドライブではないなら、
    /// blank.GetPathUntil(@"C:\Windows\System32\SettingSync\metastore\meta.edb", "metastore")
    /// </example>
    public static string? GetPathUntil(this string fullPath, string nameUntil)
    {
        // A null path returns null, while an empty one is not fully qualified and throws below.
        if (fullPath == null)
        {
            return null;
        }
        if (!Path.IsPathFullyQualified(fullPath))
        {
            throw new ArgumentException($"fullPath は完全修飾パスではありません。", nameof(fullPath));
        }
        //相対パスを絶対パスに変換
        fullPath = Path.GetFullPath(fullPath);

        string pathFile;
        //（例 \fullPath = "D:\\abc\\eee"）
        //（例 Path.GetPathRoot(fullPath) = "D:\\", rootLength = 3）
        int rootLength = Path.GetPathRoot(fullPath)!.Length;
        //（例 splitPath = {"abc","eee"}）
        string[] splitPath = fullPath[rootLength..fullPath.Length].Split(Path.DirectorySeparatorChar);

        //（例 pathFile = "D:\\"）
        pathFile = Path.GetPathRoot(fullPath)!;
        // Matching is case-insensitive and stops at the first matching segment: D:\a\b\a with "a"
        // gives D:\a. The last segment can also match, which returns the whole path.
        foreach (string name in splitPath)
        {
            //先頭から nameUntil の名前まで結合する（例 pathFile = "D:\\abc"、pathFile = "D:\\abc\\eee"）
            pathFile = Path.Combine(pathFile, name);
            if (String.Equals(name, nameUntil, StringComparison.OrdinalIgnoreCase))
            {
                return pathFile;
            }
        }
        return null;
    }

    /// <summary>
    /// ファイルパスのファイル名を、ユニークにします。
    /// 例：C:\txt123.txt が存在するとき、C:\txt123 (1).txt を返します。
    /// </summary>
    /// <param name="fileName">ファイル名。</param>
    /// <returns>ユニークなファイル名を含むパス。</returns>
    public static string GetUniqueFilePath(this string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException(nameof(fileName));
        }
        // Only files are checked, so the input is returned unchanged when no file exists at that
        // path, even if a directory does.
        if (!File.Exists(fileName))
        {
            return fileName;
        }
        var d = Path.GetDirectoryName(fileName);
        var n = Path.GetFileNameWithoutExtension(fileName);
        var e = Path.GetExtension(fileName);
        // The lazy prefix plus an optional " (n)" suffix strips one existing counter, so "report
        // (3)" gives the base "report" and numbering restarts from the bare name.
        var reFileWithoutN = new Regex(@"^(?<prefix>.*?)( \(\d+\))?$", RegexOptions.Compiled);
        var f = reFileWithoutN.Match(n).Groups["prefix"].Value;
        // i = 0 tries the bare base name first. Example: with C:\t.txt and C:\t (1).txt present,
        // the input C:\t (1).txt gives C:\t (2).txt, and an input C:\t (3).txt whose base C:\t.txt
        // is free gives C:\t.txt. After 99,999,999 the method throws.
        for (int i = 0; i <= 99_999_999; i++)
        {
            var nf = i == 0 ? Path.Combine(d!, f + e) : Path.Combine(d!, $"{f} ({i}){e}");
            if (!File.Exists(nf))
            {
                return nf;
            }
        }
        throw new Exception($"ファイル名を見つけられませんでした。");
    }

    /// <summary>
    /// 引数で指定したパスに、引数で指定した名称と一致するディレクトリがあれば、true を返します。
    /// ただし、パス区切り文字は \ と / を認めます。大文字と小文字は区別しない。
    /// </summary>
    /// <param name="path">ファイルまたはディレクトリのパス。</param>
    /// <param name="name">ディレクトリ名。</param>
    /// <remarks>仕様override：正規表現はサポートしない。</remarks>
    public static bool IsPathContains(this string path, string name)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(name))
        {
            return false;
        }
        // Each segment, including the drive "C:" and the file name, is compared whole and
        // case-insensitively: "C:\src\a.cs" contains "src" and "a.cs" but not "sr".
        return path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Contains(name, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 区切り文字を Path.DirectorySeparatorChar に変換し、
    /// 文字列の最後の区切り文字を削除した文字列を返します。
    /// </summary>
    /// <param name="path">絶対パス。</param>
    /// <param name="endWithSeparator">末尾に区切り文字を付加するとき、true、それ以外、false。</param>
    /// <returns>区切り文字を Path.DirectorySeparatorChar で、
    /// 文字列の最後の区切り文字を削除した文字列。</returns>
    [return: NotNullIfNotNull(nameof(path))]
    public static string? PathNormalize(this string path, bool endWithSeparator = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        // Example: "C:/a/b//" becomes "C:\a\b", or "C:\a\b\" with endWithSeparator; every trailing
        // separator is removed first, so "C:\" becomes "C:".
        return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar) + (endWithSeparator ? Path.DirectorySeparatorChar : "");
    }

    /// <summary>
    /// <paramref name="extension"/>が空のとき、<paramref name="defaultExtension"/>を返します。
    /// <paramref name="extension"/>が拡張子のドットがないとき、Path.GetFileNameWithoutExtension が扱える文字列に変換して返します。
    /// </summary>
    /// <param name="extension">.から始まる拡張子。</param>
    /// <param name="defaultExtension">デフォルトの拡張子.から始まる拡張子</param>
    /// <returns>.から始まる拡張子、デフォルトの値。</returns>
    /// <exception cref="ArgumentNullException"><paramref name="defaultExtension"/>が<see langword="null"/> のとき。</exception>
    public static string ExtensionNormalize(this string? extension, string defaultExtension)
    {
        if (defaultExtension == null)
        {
            throw new ArgumentNullException(nameof(defaultExtension));
        }
        // Dots, ASCII spaces and full-width spaces are trimmed from both ends, and if nothing
        // remains the default is returned as given. Examples: "txt", ".txt" and " ..txt " all give
        // ".txt"; null or "." gives the default; "tar.gz" keeps its inner dot and gives ".tar.gz".
        if (string.IsNullOrWhiteSpace(extension?.Trim(new char[] { '.', ' ', '　' })))
        {
            return defaultExtension;
        }
        return '.' + extension.Trim(new char[] { '.', ' ', '　' });
    }

    /// <summary>
    /// パスを区切り文字で分割する。
    /// </summary>
    /// <param name="path">パス。</param>
    /// <returns>分割後の文字列。</returns>
    public static IEnumerable<string> PathSplit(this string? path)
    {
        if (string.IsNullOrEmpty(path))
        {
            yield break;
        }
        // Both separators split and empty entries are dropped, so "\\srv\share\a" yields srv,
        // share and a, and "C:\x" yields "C:" as its own segment.
        var pathSplit = path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var p in pathSplit)
        {
            yield return p;
        }
    }
}
