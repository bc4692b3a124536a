/*
 * Empty entity with only a constructor, adding no properties or behaviour to BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalId です。</summary>
    [Serializable]
    public class BEJournalId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalId()
        {
        }

        #endregion
    }
}
