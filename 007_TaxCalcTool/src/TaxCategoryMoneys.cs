/*
 * Keeps seven string-keyed dictionaries of TaxMoneys, one for each 業種区分 value except 合計. The
 * indexer hands out the matching dictionary itself, so callers add and read entries in place.
 * Enumerating the object yields a flat list of text lines: each category's enum name as a header,
 * followed by one line per entry. Nothing in the class reassigns the dictionary fields, so a
 * dictionary returned by the indexer stays the one that enumeration later walks.
 */
using System;
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// 業種区分毎の金額情報を保持するクラスです。
    /// </summary>
    internal sealed class TaxCategoryMoneys : IEnumerable<string>
    {
        /// <summary>
        /// 指定なし の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_NotSpecified = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第1種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category1 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第2種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category2 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第3種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category3 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第4種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category4 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第5種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category5 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 第6種事業 の情報を保持するディクショナリ．
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Dictionary<string, TaxMoneys> m_Category6 = new Dictionary<string, TaxMoneys>();

        /// <summary>
        /// 指定した業種区分に紐づくディクショナリ．
        /// </summary>
        /// <param name="taxCategory">対象の業種区分．</param>
        /// <returns>指定した業種区分に紐づくディクショナリ．</returns>
        public Dictionary<string, TaxMoneys> this[業種区分 taxCategory]
        {
            get
            {
                // Returns the stored dictionary itself rather than a copy, so entries a caller
                // adds or changes appear in later enumeration.
                switch (taxCategory)
                {
                    case 業種区分.指定なし:
                        return m_NotSpecified;
                    case 業種区分.第１業種:
                        return m_Category1;
                    case 業種区分.第２業種:
                        return m_Category2;
                    case 業種区分.第３業種:
                        return m_Category3;
                    case 業種区分.第４業種:
                        return m_Category4;
                    case 業種区分.第５業種:
                        return m_Category5;
                    case 業種区分.第６業種:
                        return m_Category6;
                    // 合計 has no dictionary of its own, so it throws ArgumentException here. An
                    // undefined number cast to 業種区分 falls through to the same throw.
                    case 業種区分.合計:
                    default:
                        throw new ArgumentException("TaxCategory に不正な値が渡されました。");
                }
            }
        }

        /// <summary>
        /// Yields lazily in a fixed order: 指定なし, then 第１業種 through 第６業種. An empty category still
        /// yields its header line. Entries within a category follow Dictionary enumeration order,
        /// which is not guaranteed to be insertion order.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            yield return 業種区分.指定なし.ToString();
            // Adding or removing entries in a dictionary while this loop is walking it throws
            // InvalidOperationException on the next step.
            foreach (var kvp in m_NotSpecified)
            {
                // KeyValuePair.ToString gives "[key, value]", with the value formatted by
                // TaxMoneys.ToString. For example, key "A" with amounts 100, 10 and 110 gives "[A,
                // 税抜金額 = 100 , 積上消費税額 = 10 , 税込金額 = 110 ]".
                yield return kvp.ToString();
            }

            yield return 業種区分.第１業種.ToString();
            foreach (var kvp in m_Category1)
            {
                yield return kvp.ToString();
            }

            yield return 業種区分.第２業種.ToString();
            foreach (var kvp in m_Category2)
            {
                yield return kvp.ToString();
            }

            yield return 業種区分.第３業種.ToString();
            foreach (var kvp in m_Category3)
            {
                yield return kvp.ToString();
            }

            yield return 業種区分.第４業種.ToString();
            foreach (var kvp in m_Category4)
            {
                yield return kvp.ToString();
            }

            yield return 業種区分.第５業種.ToString();
            foreach (var kvp in m_Category5)
            {
                yield return kvp.ToString();
            }

            yield return 業種区分.第６業種.ToString();
            foreach (var kvp in m_Category6)
            {
                yield return kvp.ToString();
            }
        }

        /// <summary>
        /// The non-generic form forwards to the generic enumerator, so both return the same
        /// sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
