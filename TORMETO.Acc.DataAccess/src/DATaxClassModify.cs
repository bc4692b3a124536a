using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TaxClassModify のデータアクセスです。
    /// </summary>
    public class DATaxClassModify : DAAccBase
    {
        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BETaxClassModifyJournalBookIdCondition taxClassModifyJournalBookIdCondition) => throw NotFilled(nameof(SelectIdList));
    }
}
