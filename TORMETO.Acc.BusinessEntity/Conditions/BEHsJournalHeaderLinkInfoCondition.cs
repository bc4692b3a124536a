/*
 * Holds two integers, HsId and Id, as a serializable condition with no logic; both are 0 on a new
 * instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHsJournalHeaderLinkInfoCondition です。</summary>
    [Serializable]
    public class BEHsJournalHeaderLinkInfoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHsJournalHeaderLinkInfoCondition()
        {
        }

        #endregion

        #region プロパティ

        public int HsId { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
