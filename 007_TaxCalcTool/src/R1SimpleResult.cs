/*
 * Holds the results for the R1 simplified taxation case. After the base constructor creates the
 * declaration dictionary, this constructor adds one for the breakdown sheet and one each for
 * appendix tables 4-1, 4-2, 5-1 and 5-2. Each maps a short item number to a nullable amount.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// [結果_簡易課税] に相当する項目を保持するクラスです。
    /// </summary>
    internal sealed class R1SimpleResult : InnerResultBase
    {
        /// <summary>
        /// 課税標準額等の内訳書系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_課税標準額等の内訳書 { get; private set; }

        /// <summary>
        /// 付表４ー１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表４ー１ { get; private set; }

        /// <summary>
        /// 付表４ー２系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表４ー２ { get; private set; }

        /// <summary>
        /// 付表５ー１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表５ー１ { get; private set; }

        /// <summary>
        /// 付表５ー２系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表５ー２ { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        public R1SimpleResult()
        {
            // All five start empty; because the setters are private, entries are added through the
            // exposed dictionaries rather than by replacing them.
            this.Results_課税標準額等の内訳書 = new Dictionary<short, decimal?>();
            this.Results_付表４ー１ = new Dictionary<short, decimal?>();
            this.Results_付表４ー２ = new Dictionary<short, decimal?>();
            this.Results_付表５ー１ = new Dictionary<short, decimal?>();
            this.Results_付表５ー２ = new Dictionary<short, decimal?>();
        }
    }
}
