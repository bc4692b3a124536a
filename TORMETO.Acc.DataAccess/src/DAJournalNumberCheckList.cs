using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalNumberCheckList のデータアクセスです。
    /// </summary>
    public class DAJournalNumberCheckList : DAAccBase
    {
        /// <summary>IsExist</summary>
        public bool IsExist(BEAccCondition accCondition, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(IsExist));

        /// <summary>Select</summary>
        public List<BEJournalNumberCheckList> Select(BEAccCondition accCondition, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(Select));
    }
}
