/*
 * Converts SQL written with @name parameters into the ? form the servlet takes, recording each
 * name in order of appearance. CreateParameterTypes and CreateParameterValues then emit types and
 * per-row values in that same order. For "where a = @a or b = @b or c = @a", Ordinal becomes
 * "where a = ? or b = ? or c = ?" and ParameterNames is a, b, a, since each occurrence gets its
 * own slot.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json.Linq;
    using java.sql;

    /// <summary>
    /// 名前付きパラメータ (@name) の SQL と、サーブレットへ送る位置指定パラメータ (?) の SQL の組です。
    /// </summary>
    internal class CommandText
    {
        /// <summary>
        /// 名前付きパラメータです。直前が '@' や英数字の場合 (@@、a@b) は対象外です。
        /// </summary>
        private static readonly Regex s_rxParameter = new Regex(@"(?<![@\w])@(?<name>[A-Za-z_]\w*)", RegexOptions.Compiled);

        /// <summary>
        /// 名前付きパラメータの SQL を指定して初期化します。文字列リテラルとコメントの中は置き換えません。
        /// </summary>
        public CommandText(string named)
        {
            this.Named = named;
            var names = new List<string>();
            var sb = new StringBuilder();
            var last = 0;
            // Matches are found in the PreprocessParseSql text, but their indexes slice the
            // original named string, so that text must keep the same character positions.
            foreach (Match m in s_rxParameter.Matches(named.PreprocessParseSql())) {
                sb.Append(named, last, m.Index - last).Append('?');
                names.Add(m.Groups["name"].Value);
                last = m.Index + m.Length;
            }
            // Copies whatever follows the last parameter, or the whole string when there is none.
            sb.Append(named, last, named.Length - last);
            this.Ordinal = sb.ToString();
            this.ParameterNames = names;
        }

        /// <summary>
        /// 名前付きパラメータの SQL を取得します。
        /// </summary>
        public string Named { get; private set; }

        /// <summary>
        /// パラメータを ? に置き換えた SQL を取得します。
        /// </summary>
        public string Ordinal { get; private set; }

        /// <summary>
        /// ? の順のパラメータ名 ('@' なし) を取得します。
        /// </summary>
        public IList<string> ParameterNames { get; private set; }

        /// <summary>
        /// ? の順にパラメータの型を返します。
        /// </summary>
        /// <exception cref="Saas2Exception">SQL のパラメータがコレクションに無い場合</exception>
        public IEnumerable<Types> CreateParameterTypes(Saas2ParameterCollection parameters)
        {
            // ToList runs the lookup now, so a missing parameter throws when this is called rather
            // than later during enumeration.
            return this.ParameterNames.Select(name => {
                // Names match case-insensitively with leading @ stripped from the collection's
                // names, and the first matching parameter wins.
                var p = parameters.FirstOrDefault(x => string.Equals(TrimName(x.ParameterName), name, StringComparison.OrdinalIgnoreCase));
                if (p == null) {
                    throw new Saas2Exception($"パラメータ @{name} が設定されていません。");
                }
                return p.ServletType;
            }).ToList();
        }

        /// <summary>
        /// 各行の値を ? の順に並べた配列の配列を返します。
        /// </summary>
        public JArray CreateParameterValues(List<IDictionary<string, object>> rows)
        {
            var result = new JArray();
            foreach (var row in rows) {
                var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var kv in row) {
                    // Only the first key for a name is kept, so a row holding both @x and x uses
                    // whichever comes first.
                    if (!values.ContainsKey(TrimName(kv.Key))) {
                        values[TrimName(kv.Key)] = kv.Value;
                    }
                }
                result.Add(new JArray(this.ParameterNames.Select(name => {
                    object value;
                    // A name missing from the row becomes a JSON null instead of an error.
                    return new JValue(values.TryGetValue(name, out value) ? value : null);
                })));
            }
            return result;
        }

        private static string TrimName(string name)
        {
            // A null name is treated as empty, and all leading @ characters are removed.
            return (name ?? string.Empty).TrimStart('@');
        }
    }
}
