/*
 * Value identifier made of a DetailId and an MLAccountId. Equals and GetHashCode compare both, and
 * the account part uses MLAccountId's value equality.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>明細連携の取引明細の識別子（口座と明細ID）です。値で比べます。</summary>
    [Serializable]
    public class MLTransactionDetailId : IEquatable<MLTransactionDetailId>
    {
        #region コンストラクタ

        public MLTransactionDetailId()
        {
        }

        public MLTransactionDetailId(int detailId, MLAccountId accountId)
        {
            DetailId = detailId;
            AccountId = accountId;
        }

        #endregion

        #region プロパティ

        public MLAccountId AccountId { get; set; }
        public int DetailId { get; set; }

        #endregion

        #region メソッド

        public bool Equals(MLTransactionDetailId other)
        {
            // This type defines no == operator, so other != null is a plain reference check.
            // AccountId == other.AccountId uses MLAccountId's operator, so two null accounts
            // match.
            return other != null && DetailId == other.DetailId && AccountId == other.AccountId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLTransactionDetailId);
        }

        public override int GetHashCode()
        {
            // A null AccountId adds 0. Example: DetailId 10 with an account hash of 799 gives 10 ^
            // 799 = 789.
            return DetailId ^ (AccountId == null ? 0 : AccountId.GetHashCode());
        }

        #endregion
    }
}
