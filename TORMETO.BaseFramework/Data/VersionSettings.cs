/*
 * Loads version information from a key=value file in the application folder and falls back to the
 * entry assembly's version for any key that is missing. It also compares dot-separated version
 * strings part by part as integers.
 */
namespace TORMETO.BaseFramework
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// 製品のバージョン情報を表します。
    /// </summary>
    public class VersionSettings
    {
        #region 定数

        /// <summary>
        /// アプリケーションフォルダに置くバージョン情報ファイルの名前です (1 行に 1 つの「キー=値」)。
        /// </summary>
        public const string FileName = "VersionSettings.ini";

        #endregion

        #region プロパティ

        /// <summary>
        /// 公開バージョン (例: 5.50) を取得します。
        /// </summary>
        public string PublicVersion { get; private set; }

        /// <summary>
        /// 公開リビジョンを取得します。
        /// </summary>
        public string PublicRevision { get; private set; }

        /// <summary>
        /// 公開ビルド番号を取得します。
        /// </summary>
        public string PublicBuild { get; private set; }

        /// <summary>
        /// 更新パッチ番号を取得します。
        /// </summary>
        public int UpdatePatch { get; private set; }

        /// <summary>
        /// データ領域のデータバージョン (例: 2.8) を取得します。
        /// </summary>
        public string AreaDataVersion { get; private set; }

        /// <summary>
        /// 更新パッチ番号を 2 桁で書式化して返します。
        /// </summary>
        public string FormattedUpdatePatch
        {
            get
            {
                // The patch number is zero-padded to two digits: 3 gives "03", and 123 stays
                // "123".
                return this.UpdatePatch.ToString("00");
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// アプリケーションフォルダのバージョン情報ファイルを読み込みます。
        /// ファイルが無い場合や値が欠けている場合は実行アセンブリのバージョンを使います。
        /// </summary>
        public static VersionSettings FromFile()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            if (File.Exists(path)) {
                foreach (var line in File.ReadAllLines(path)) {
                    var i = line.IndexOf('=');
                    // A line with no '=' or with '=' as its first character is skipped. Keys and
                    // values are trimmed, keys ignore case, and a later duplicate key overwrites
                    // an earlier one.
                    if (0 < i) {
                        values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                    }
                }
            }
            // GetEntryAssembly can return null when there is no managed entry point, so the
            // executing assembly is used instead.
            var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            string value;
            int patch;
            return new VersionSettings {
                PublicVersion = values.TryGetValue("PublicVersion", out value) ? value : version.ToString(2),
                PublicRevision = values.TryGetValue("PublicRevision", out value) ? value : version.Revision.ToString(),
                PublicBuild = values.TryGetValue("PublicBuild", out value) ? value : version.Build.ToString(),
                UpdatePatch = values.TryGetValue("UpdatePatch", out value) && int.TryParse(value, out patch) ? patch : 0,
                AreaDataVersion = values.TryGetValue("AreaDataVersion", out value) ? value : version.ToString(2),
            };
        }

        /// <summary>
        /// 「.」で区切ったバージョンを数値として比べます (空や null は最も古いとします)。
        /// </summary>
        /// <returns>x が新しければ正、同じなら 0、古ければ負</returns>
        public static int Compare(string x, string y)
        {
            var xs = (x ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var ys = (y ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // A missing part counts as "0", and a part that is not a number parses as 0. So "5.50"
            // against "5.5" compares 50 with 5 and returns a positive value, "1.2" equals "1.2.0",
            // and null or "" equals "0".
            for (var i = 0; i < Math.Max(xs.Length, ys.Length); i++) {
                int a, b;
                int.TryParse(i < xs.Length ? xs[i] : "0", out a);
                int.TryParse(i < ys.Length ? ys[i] : "0", out b);
                if (a != b) {
                    return a.CompareTo(b);
                }
            }
            return 0;
        }

        #endregion
    }
}
