/*
 * Value key made of KmkId and Summary, built for use in hash sets and dictionaries. Equals and
 * GetHashCode both read the static Collation, so every key in use shares one collation.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>科目と摘要の組で表す集計キーです。摘要は Collation の照合順序で比べます。</summary>
    [Serializable]
    public class KmkSummaryUniqueKey : IEquatable<KmkSummaryUniqueKey>
    {
        #region プロパティ

        /// <summary>摘要を比べる照合順序です。キーを作る前に設定します。</summary>
        public static DatabaseCollationType Collation { get; set; }

        public int KmkId { get; set; }

        public string Summary { get; set; }

        #endregion

        #region メソッド

        public bool Equals(KmkSummaryUniqueKey other)
        {
            // A null Summary is treated as an empty string, so null and empty summaries with the
            // same KmkId are equal keys.
            return other != null && KmkId == other.KmkId && StringTool.Equals(Summary ?? string.Empty, other.Summary ?? string.Empty, Collation);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as KmkSummaryUniqueKey);
        }

        public override int GetHashCode()
        {
            // Hashes the Summary with a comparer built for the same Collation that Equals uses, so
            // keys that compare equal also hash equal. Changing Collation while keys are stored in
            // a dictionary changes their hashes.
            return KmkId.GetHashCode() ^ StringTool.CreateEqualityComparer(Collation).GetHashCode(Summary ?? string.Empty);
        }

        #endregion
    }
}
