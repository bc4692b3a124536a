using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TotalLedger のデータアクセスです。
    /// </summary>
    public class DATotalLedger : DAAccBase
    {
        /// <summary>ExistsJournalData</summary>
        public bool ExistsJournalData(BEAccCondition accCondition) => throw NotFilled(nameof(ExistsJournalData));

        /// <summary>SelectExistsCalcDataKmkId</summary>
        public List<int> SelectExistsCalcDataKmkId(BEAccCondition accCondition, List<BEMonthRange> monthRangeList) => throw NotFilled(nameof(SelectExistsCalcDataKmkId));

        /// <summary>SelectKmkIdList</summary>
        public List<int> SelectKmkIdList(BEAccCondition accCondition, List<BEMonthRange> monthRangeList) => throw NotFilled(nameof(SelectKmkIdList));

        /// <summary>SelectUsedKmkId</summary>
        public List<int> SelectUsedKmkId(BEAccCondition accCondition) => throw NotFilled(nameof(SelectUsedKmkId));
    }
}
