/*
 * Holds two BEBu values, two Hojo IDs and two Kmk IDs, plus a nested BEAccFindJournalCondition
 * that starts as a new empty object rather than null. AdjastFromTo passes the whole object to
 * FromToAdjuster, as BEAccCondition does.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccFindCondition です。</summary>
    [Serializable]
    public class BEAccFindCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccFindCondition()
        {
        }

        #endregion

        #region プロパティ

        public BEBu Bu1 { get; set; }
        public BEBu Bu2 { get; set; }
        public int Hojo1 { get; set; }
        public int Hojo2 { get; set; }
        public BEAccFindJournalCondition JournalCondition { get; set; } = new BEAccFindJournalCondition();
        public int Kmk1 { get; set; }
        public int Kmk2 { get; set; }

        #endregion

        #region メソッド

        /// <summary>範囲の開始と終了が逆に指定されたものを入れ替えます。</summary>
        public void AdjastFromTo()
        {
            FromToAdjuster.Adjust(this);
        }

        #endregion
    }
}
