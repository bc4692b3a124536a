/*
 * Holds the results for the simplified taxation case: the inherited declaration dictionary plus
 * three more for appendix tables 5, 4 and 5-2, each keyed by short item number.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// [結果_簡易課税]に相当するデータをもつクラスです。
    /// </summary>
    internal sealed class SimpleResult : InnerResultBase
    {
        /// <summary>
        /// 付表５系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表５ { get; private set; }

        /// <summary>
        /// 付表４系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表４ { get; private set; }

        /// <summary>
        /// 付表５系（特定収入）の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表５ー２ { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        public SimpleResult()
        {
            // All three start empty, and the private setters keep them from being replaced later.
            this.Results_付表５ = new Dictionary<short, decimal?>();
            this.Results_付表４ = new Dictionary<short, decimal?>();
            this.Results_付表５ー２ = new Dictionary<short, decimal?>();
        }
    }
}
