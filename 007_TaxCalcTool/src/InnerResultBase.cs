/*
 * Abstract base for the result containers: every subclass gets one declaration dictionary, keyed
 * by short item number with nullable amounts, which is created empty here.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// 結果シートに相当するデータテーブルを担う、内部結果基底クラスです。
    /// </summary>
    internal abstract class InnerResultBase
    {
        /// <summary>
        /// 申告書系の計算結果データを保持するディクショナリです。
        /// </summary>
        public Dictionary<short, decimal?> Results_申告書 { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// ディクショナリ系プロパティのアサインを行います。
        /// </summary>
        public InnerResultBase()
        {
            this.Results_申告書 = new Dictionary<short, decimal?>();
        }
    }
}
