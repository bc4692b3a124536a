/*
 * Parses a semicolon-separated list of name=value pairs into a lookup where a missing name reads
 * as the empty string.
 */
using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 呼び出し元 ID ("ProgramId=…;Machine=…" の形式) の項目です。無い項目は空文字列になります。
    /// </summary>
    public class CallerIdSettings
    {
        #region フィールド

        /// <summary>
        /// Names compare case-insensitively, so programid and ProgramId are the same item.
        /// </summary>
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region プロパティ

        /// <summary>
        /// 項目の値を取得します。
        /// </summary>
        /// <param name="key">項目名</param>
        /// <returns>値 (無ければ空文字列)</returns>
        public string this[string key]
        {
            get
            {
                string value;
                return m_Values.TryGetValue(key, out value) ? value : string.Empty;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 呼び出し元 ID を解析します。
        /// </summary>
        /// <param name="callerId">呼び出し元 ID</param>
        /// <returns>項目</returns>
        public static CallerIdSettings Parse(string callerId)
        {
            CallerIdSettings settings = new CallerIdSettings();
            foreach (string pair in (callerId ?? string.Empty).Split(';'))
            {
                int index = pair.IndexOf('=');
                // Pairs without = or starting with = are skipped. Both sides are trimmed, and a
                // later duplicate overwrites an earlier one, e.g. "A=1; a = 2" leaves A as 2.
                if (index > 0)
                {
                    settings.m_Values[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
                }
            }
            return settings;
        }

        #endregion
    }
}
