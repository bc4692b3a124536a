/*
 * Holds one field's text as received (Raw) alongside its decoded form (Value). Setting Raw trims
 * it, removes one pair of enclosing double quotes, and turns doubled quotes and the backslash
 * escapes for backslash, CR, LF and tab into the characters they stand for. A raw value of "?"
 * marks a database null.
 */
using java.sql;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace TORMETO.SaasClient2
{
    [System.Diagnostics.DebuggerDisplay("Value = {Value}, Raw = {Raw}")]
    class FieldValue
    {
        string m_Raw;
        public FieldValue(string raw)
        {
            Raw = raw;
        }

        public string Raw
        {
            set
            {
                // Comparing against the trimmed text skips decoding again when the same value is
                // set twice; a null raw leaves Value at null.
                if(m_Raw == value?.Trim()) return;

                m_Raw = value?.Trim();

                var result = m_Raw;
                if (!string.IsNullOrEmpty(result))
                {
                    // 前後のクォートを削除
                    if (2 <= result.Length && result[0] == '"' && result[result.Length - 1] == '"')
                        result = result.Substring(1, result.Length - 2);

                    // エスケープ文字を解決
                    if (result.Contains('\\') || result.Contains('"'))
                    {
                        // Matches are replaced in one left-to-right pass, so the three characters
                        // \\n decode to a backslash followed by n, not a newline, and a""b decodes
                        // to a"b.
                        result = Regex.Replace(
                            result,
                            @"(""""|\\\\|\\r|\\n|\\t)",
                            m =>
                            {
                                switch (m.Value)
                                {
                                    case @"""""": return @"""";
                                    case @"\\": return @"\";
                                    case @"\r": return "\r";
                                    case @"\n": return "\n";
                                    case @"\t": return "\t";
                                    default: return m.Value;
                                }
                            },
                            RegexOptions.Compiled);
                    }
                }

                Value = result;
            }
            get { return m_Raw; }
        }

        public string Value { get; private set; }

        /// <summary>
        /// This checks Raw after trimming but before unquoting, so a quoted "?" is an ordinary
        /// value and not a null.
        /// </summary>
        public bool IsDbNull { get { return string.CompareOrdinal(this.Raw, "?") == 0; } }
    }
}
