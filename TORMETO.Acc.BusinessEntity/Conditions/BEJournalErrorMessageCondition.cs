/*
 * Carries one integer Id as a serializable condition object with no logic; a new instance has Id
 * 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalErrorMessageCondition です。</summary>
    [Serializable]
    public class BEJournalErrorMessageCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalErrorMessageCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
