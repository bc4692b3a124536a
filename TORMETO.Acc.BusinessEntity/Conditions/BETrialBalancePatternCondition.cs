/*
 * Describes a trial balance pattern query by Id and DataPattern, with an ordering choice from the
 * nested OrderByType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePatternCondition です。</summary>
    [Serializable]
    public class BETrialBalancePatternCondition : BusinessEntityBase
    {
        #region 型

        /// <summary>OrderByType</summary>
        public enum OrderByType
        {
            /// <summary>
            /// The only member and the zero value, so OrderBy always means ordering by
            /// TrialBalancePatternId.
            /// </summary>
            TrialBalancePatternId = 0,
        }

        #endregion

        #region コンストラクタ

        public BETrialBalancePatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int DataPattern { get; set; }
        public int Id { get; set; }
        public BETrialBalancePatternCondition.OrderByType OrderBy { get; set; }

        #endregion
    }
}
