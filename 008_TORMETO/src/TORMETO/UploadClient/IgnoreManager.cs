using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TORMETO.FileWatcherLib;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アップロードの対象外とするファイル (除外リスト) を判定します。
    /// Office などの一時ファイル・ロックファイルとシステムが作る管理ファイルを除外します。
    /// </summary>
    internal static class IgnoreManager
    {
        /// <summary>
        /// 除外リスト (パスの各要素の名前に対して照合)
        /// </summary>
        private static readonly Regex[] s_IgnorePatterns =
        {
            new(@"^~\$", RegexOptions.IgnoreCase | RegexOptions.Compiled),                 // Office の所有者ファイル
            new(@"^\.~lock\..*#$", RegexOptions.IgnoreCase | RegexOptions.Compiled),      // LibreOffice のロックファイル
            new(@"^~.*\.tmp$", RegexOptions.IgnoreCase | RegexOptions.Compiled),          // Office の一時ファイル
            new(@"\.(tmp|temp|crdownload|partial)$", RegexOptions.IgnoreCase | RegexOptions.Compiled),
            new(@"^(thumbs\.db|ehthumbs\.db|desktop\.ini|\.ds_store)$", RegexOptions.IgnoreCase | RegexOptions.Compiled),
        };

        /// <summary>
        /// <paramref name="fullPath"/> が除外リストにマッチするとき true を返します。
        /// </summary>
        /// <param name="rootPath">監視フォルダのパス</param>
        /// <param name="fullPath">判定するパス</param>
        public static bool IsIgnored(string rootPath, string fullPath)
        {
            if (string.IsNullOrEmpty(rootPath)) throw new ArgumentNullException(nameof(rootPath));
            if (string.IsNullOrEmpty(fullPath)) throw new ArgumentNullException(nameof(fullPath));

            // Only the segments below rootPath are checked, so names in the root path itself never
            // exclude files.
            var relativePath = Path.GetRelativePath(rootPath, fullPath);
            // Any matching segment excludes the path. For example, "sub\~$report.docx" matches,
            // and so does every file inside a folder named "desktop.ini".
            return relativePath.PathSplit().Any(name => s_IgnorePatterns.Any(p => p.IsMatch(name)));
        }
    }
}
