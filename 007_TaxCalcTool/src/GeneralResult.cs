/*
 * Holds the results for the general taxation case. On top of the declaration dictionary inherited
 * from InnerResultBase, it owns four more dictionaries, each mapping a short item number to a
 * nullable amount. The private setters let callers fill the dictionaries but not replace them.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// [結果_一般課税]に相当する結果クラスです。
    /// </summary>
    internal sealed class GeneralResult : InnerResultBase
    {
        /// <summary>
        /// 別表１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_別表 { get; private set; }

        /// <summary>
        /// 付表２系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表２ { get; private set; }

        /// <summary>
        /// 付表１系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表１ { get; private set; }

        /// <summary>
        /// 付表２系（特定収入）の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_付表２ー２ { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        public GeneralResult()
        {
            // All four start empty, and a key may hold null because the value type is decimal?.
            this.Results_別表 = new Dictionary<short, decimal?>();
            this.Results_付表２ = new Dictionary<short, decimal?>();
            this.Results_付表１ = new Dictionary<short, decimal?>();
            this.Results_付表２ー２ = new Dictionary<short, decimal?>();
        }
    }
}
