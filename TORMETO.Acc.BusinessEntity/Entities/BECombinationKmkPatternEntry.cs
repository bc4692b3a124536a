/*
 * One entry of a combination Kmk pattern: a subsidiary's Kmk code and the KmkId it matches.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPatternEntry です。</summary>
    [Serializable]
    public class BECombinationKmkPatternEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPatternEntry()
        {
        }

        /// <summary>子会社の科目コードと、それに当たるこの領域の勘定科目 ID を指定して作成します。</summary>
        public BECombinationKmkPatternEntry(object value, object value1)
        {
            // The cast throws InvalidCastException when value is neither a string nor null; a null
            // value gives a null code.
            SubsidiaryKmkCode = (string)value;
            // Convert.ToInt32 gives 0 for null and accepts numeric types or numeric text; for
            // example "12" becomes 12, while other text throws FormatException.
            KmkId = Convert.ToInt32(value1);
        }

        #endregion

        #region プロパティ

        public int KmkId { get; set; }
        public string SubsidiaryKmkCode { get; set; }

        #endregion
    }
}
