/*
 * Places one display row of type FundsDisplayItemType into the financing definition that
 * FinancingHeaderId names.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingLayout です。</summary>
    [Serializable]
    public class BEFinancingLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancingLayout()
        {
        }

        #endregion

        #region プロパティ

        public FundsDisplayItemType DisplayItemType { get; set; }
        public int FinancingHeaderId { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
