/*
 * Holds a BuId with its list of pattern entries, where each entry maps a subsidiary's Kmk code to
 * a KmkId. BECombinationKmkPatternForDB flattens these into rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPattern です。</summary>
    [Serializable]
    public class BECombinationKmkPattern : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// This constructor leaves EntryList null; use the int constructor when entries will be
        /// added.
        /// </summary>
        public BECombinationKmkPattern()
        {
        }

        /// <summary>部門 ID を指定して、明細が空のパターンを作成します。</summary>
        public BECombinationKmkPattern(int buId)
        {
            BuId = buId;
            // Starts empty, so ConvertEntityToDB yields no rows for this pattern until entries are
            // added.
            EntryList = new CombinationKmkPatternEntryCollection();
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public CombinationKmkPatternEntryCollection EntryList { get; set; }

        #endregion
    }
}
