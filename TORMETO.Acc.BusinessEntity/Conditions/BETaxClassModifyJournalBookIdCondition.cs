using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClassModifyJournalBookIdCondition です。</summary>
    [Serializable]
    public class BETaxClassModifyJournalBookIdCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxClassModifyJournalBookIdCondition()
        {
        }

        public BETaxClassModifyJournalBookIdCondition(BEAccCondition accCondition, BEComp comp)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
