using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BillMaturityReport のデータアクセスです。
    /// </summary>
    public class DABillMaturityReport : DAAccBase
    {
        /// <summary>SelectData</summary>
        public List<BEJournalData> SelectData(List<int> intList) => throw NotFilled(nameof(SelectData));

        /// <summary>SelectHeader</summary>
        public List<BEJournalHeader> SelectHeader(BEAccCondition accCondition, BEComp comp) => throw NotFilled(nameof(SelectHeader));

        /// <summary>SelectRem</summary>
        public List<BEJournalRem> SelectRem(BEAccCondition accCondition, List<int> intList, BEComp comp) => throw NotFilled(nameof(SelectRem));
    }
}
