/*
 * Holds the results for the R1 general taxation case. The base constructor runs first and creates
 * the declaration dictionary, and this constructor then adds five more: one for the breakdown
 * sheet and one each for appendix tables 1-1, 1-2, 2-1 and 2-2. Each maps a short item number to a
 * nullable amount.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// [結果_一般課税] に相当する項目を保持するクラスです。
    /// </summary>
    internal sealed class R1GeneralResult : InnerResultBase
    {
        /// <summary>
        /// 課税標準額等の内訳系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_課税標準額等の内訳書 { get; private set; }

        /// <summary>
        /// 付表１ー１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表１ー１ { get; private set; }

        /// <summary>
        /// 付表１ー２系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表１ー２ { get; private set; }

        /// <summary>
        /// 付表２ー１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表２ー１ { get; private set; }

        /// <summary>
        /// 付表２ー２系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表２ー２ { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        public R1GeneralResult()
        {
            // All five start empty; because the setters are private, entries are added through the
            // exposed dictionaries rather than by replacing them.
            this.Results_課税標準額等の内訳書 = new Dictionary<short, decimal?>();
            this.Results_付表１ー１ = new Dictionary<short, decimal?>();
            this.Results_付表１ー２ = new Dictionary<short, decimal?>();
            this.Results_付表２ー１ = new Dictionary<short, decimal?>();
            this.Results_付表２ー２ = new Dictionary<short, decimal?>();
        }
    }
}
