/*
 * Value identifier made of an MLIndustryType and a SystemId. Equals, GetHashCode and the == and !=
 * operators all compare these two values, so two separate instances with the same pair count as
 * the same id.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>明細連携の口座の識別子（業種とシステムID）です。値で比べます。</summary>
    [Serializable]
    public class MLAccountId : IEquatable<MLAccountId>
    {
        #region コンストラクタ

        public MLAccountId()
        {
        }

        public MLAccountId(MLIndustryType industryType, int systemId)
        {
            IndustryType = industryType;
            SystemId = systemId;
        }

        #endregion

        #region プロパティ

        public MLIndustryType IndustryType { get; set; }
        public int SystemId { get; set; }

        #endregion

        #region メソッド

        public bool Equals(MLAccountId other)
        {
            // Uses ReferenceEquals instead of != null, because != would call the overloaded
            // operator, which calls Equals again.
            return !ReferenceEquals(other, null) && IndustryType == other.IndustryType && SystemId == other.SystemId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLAccountId);
        }

        public override int GetHashCode()
        {
            // Example: an IndustryType whose underlying value is 2 with SystemId 5 gives (2 * 397)
            // ^ 5, which is 794 ^ 5 = 799; unchecked int arithmetic wraps on overflow.
            return ((int)IndustryType * 397) ^ SystemId;
        }

        public static bool operator ==(MLAccountId x, MLAccountId y)
        {
            // Checks for null on the left first, so no method is called on null; two nulls are
            // equal, and a null and a non-null are not.
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator !=(MLAccountId x, MLAccountId y)
        {
            return !(x == y);
        }

        #endregion
    }
}
