using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Report のデータアクセスです。
    /// </summary>
    public class DAReport : DAAccBase
    {
        /// <summary>GetJournalCount</summary>
        public int GetJournalCount(BEAccCondition accCondition, BEComp comp) => throw NotFilled(nameof(GetJournalCount));

        /// <summary>GetJournalCountForTrialBalance</summary>
        public int GetJournalCountForTrialBalance(BEAccCondition accCondition, BEComp comp) => throw NotFilled(nameof(GetJournalCountForTrialBalance));
    }
}
