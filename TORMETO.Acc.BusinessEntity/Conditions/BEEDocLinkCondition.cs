/*
 * Serializable condition with an Id, a LinkId and an EDocLinkType. The two ints start at 0 and the
 * type starts at its zero value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEDocLinkCondition です。</summary>
    [Serializable]
    public class BEEDocLinkCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEEDocLinkCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public int LinkId { get; set; }
        public EDocLinkType LinkType { get; set; }

        #endregion
    }
}
