/*
 * Turns a sidecar properties file into a RequestPatchNode and an optional voucher type.
 * TryGetTargetFileName maps the sidecar path back to the file it describes by stripping the
 * configured extension. TryParseCsv reads the bytes as strict UTF-8, or else as code page 932,
 * splits them with a quote-aware CSV parser and drops blank rows. It then chooses key-value or
 * template layout from the first cell, and any read or format failure yields false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using TORMETO.FileWatcherLib;
using TORMETO.Hub.EDoc.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// ユーザー定義プロパティ ファイル (対象ファイル名 + 拡張子、既定 .edocprops) を扱います。
    /// ファイルは CSV (UTF-8 または Shift_JIS) で、次のどちらかの形式です。
    /// <list type="bullet">
    /// <item>1 行目が「プロパティ名,値」: 2 行目以降の各行が「プロパティ名,値」</item>
    /// <item>それ以外 (テンプレート形式): 1 行目がプロパティ名の並び、2 行目がその値の並び</item>
    /// </list>
    /// プロパティ名「証憑種類」の値は証憑種類としてセットします。
    /// </summary>
    internal static class UserPropertyCsvHelper
    {
        /// <summary>
        /// 既定の拡張子
        /// </summary>
        public const string DefaultExtension = ".edocprops";

        /// <summary>
        /// 証憑種類を表すプロパティ名
        /// </summary>
        public const string VoucherTypePropertyName = "証憑種類";

        private const string KeyValueHeader = "プロパティ名";

        static UserPropertyCsvHelper()
        {
            // Code page 932 cannot be obtained in .NET until this provider is registered; the
            // static constructor runs before ReadAllText can ask for it.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// ユーザー設定の拡張子 (先頭のドット付き)
        /// </summary>
        public static string Extension => ClientContext.Default.GetUserSettings().UserPropertyFileExtension.ExtensionNormalize(DefaultExtension);

        /// <summary>
        /// <paramref name="path"/> がユーザー定義プロパティ ファイルならば、対象ファイルのパスを返します。
        /// </summary>
        public static bool TryGetTargetFileName(string path, [NotNullWhen(true)] out string? targetPath)
        {
            var extension = Extension;
            if (!string.IsNullOrEmpty(path) && path.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            {
                // The range slice drops the extension: for "a.pdf.edocprops" with ".edocprops",
                // targetPath becomes "a.pdf".
                targetPath = path[..^extension.Length];
                return true;
            }
            targetPath = null;
            return false;
        }

        /// <summary>
        /// ユーザー定義プロパティ ファイルを読み込みます。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="requestPatchNode">セットするプロパティ</param>
        /// <param name="voucherType">証憑種類 (指定がなければ null)</param>
        /// <param name="isTemplate">テンプレート形式のとき true</param>
        /// <returns>読み込めたとき true</returns>
        public static bool TryParseCsv(string path, [NotNullWhen(true)] out RequestPatchNode? requestPatchNode, out VoucherType? voucherType, out bool isTemplate)
        {
            requestPatchNode = null;
            voucherType = null;
            isTemplate = false;

            List<string[]> rows;
            try
            {
                // Rows whose cells are all empty, such as a line of only commas, are removed
                // before the row-count and layout checks.
                rows = ParseCsv(ReadAllText(path)).Where(r => r.Any(c => c.Length > 0)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Warning(ex, $"ユーザー定義プロパティファイル {path} を読み込めませんでした。");
                return false;
            }
            if (rows.Count < 2) return false;

            var properties = new Dictionary<string, string>();
            // Only a first cell equal to KeyValueHeader after trimming selects key-value layout;
            // any other first row is read as the list of template names.
            if (rows[0].Length >= 1 && rows[0][0].Trim() == KeyValueHeader)
            {
                foreach (var row in rows.Skip(1))
                {
                    // One malformed row rejects the whole file; columns after the second are
                    // ignored, and a repeated name keeps its last value.
                    if (row.Length < 2 || string.IsNullOrWhiteSpace(row[0])) return false;
                    properties[row[0].Trim()] = row[1];
                }
            }
            else
            {
                isTemplate = true;
                var names = rows[0];
                var values = rows[1];
                // Template layout allows exactly one value row, and that row may be shorter than
                // the names row; for example, names A,B,C with values 1,2 give C an empty string.
                if (rows.Count > 2 || values.Length > names.Length) return false;
                for (var i = 0; i < names.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(names[i])) return false;
                    properties[names[i].Trim()] = i < values.Length ? values[i] : string.Empty;
                }
            }

            // The voucher entry is removed even when its value is blank, so it never reaches the
            // patch as an ordinary property.
            if (properties.Remove(VoucherTypePropertyName, out var voucher) && !string.IsNullOrWhiteSpace(voucher))
            {
                voucherType = new VoucherType(voucher.Trim());
            }
            requestPatchNode = new RequestPatchNode { properties = properties };
            return true;
        }

        /// <summary>
        /// UTF-8 として正しければ UTF-8、そうでなければ Shift_JIS として読み込みます。
        /// </summary>
        private static string ReadAllText(string path)
        {
            var bytes = File.ReadAllBytes(path);
            try
            {
                // throwOnInvalidBytes makes invalid byte sequences raise DecoderFallbackException,
                // so a Shift_JIS file falls through to code page 932; GetString keeps a leading
                // BOM, which is trimmed next.
                var text = new UTF8Encoding(false, true).GetString(bytes);
                return text.TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return Encoding.GetEncoding(932).GetString(bytes);
            }
        }

        /// <summary>
        /// CSV (RFC 4180: "" で囲んだ値の中の改行・カンマ・"" を含む) を行ごとの値の配列にします。
        /// </summary>
        private static IEnumerable<string[]> ParseCsv(string text)
        {
            var row = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote becomes one literal quote and consumes both
                    // characters; a single quote ends quoting, but any following characters still
                    // append to the same value.
                    if (c != '"') value.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') value.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(value.ToString()); value.Clear(); }
                else if (c == '\r' || c == '\n')
                {
                    // CRLF is consumed as one break, so Windows line endings do not produce extra
                    // empty rows.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(value.ToString());
                    value.Clear();
                    yield return row.ToArray();
                    row.Clear();
                }
                else value.Append(c);
            }
            // The iterator throws only when enumeration reaches the end of the text, which happens
            // inside TryParseCsv's try, so an unclosed quote makes it return false.
            if (quoted) throw new FormatException("引用符が閉じられていません。");
            // Flushes a last line that has no trailing newline; text ending in a newline has
            // nothing left to yield here.
            if (value.Length > 0 || row.Count > 0)
            {
                row.Add(value.ToString());
                yield return row.ToArray();
            }
        }
    }
}
