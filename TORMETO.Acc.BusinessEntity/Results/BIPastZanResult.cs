/*
 * Returns a main BEPastZan in Target and a second one for tax items.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIPastZanResult です。</summary>
    [Serializable]
    public class BIPastZanResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIPastZanResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Both are null until the producer assigns them.
        /// </summary>
        public BEPastZan Target { get; set; }
        public BEPastZan TaxKmkPastZan { get; set; }

        #endregion
    }
}
