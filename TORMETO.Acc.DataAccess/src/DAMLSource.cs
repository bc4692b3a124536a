using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// MLSource のデータアクセスです。
    /// </summary>
    public class DAMLSource : DAAccBase
    {
        /// <summary>SelectBank</summary>
        public List<BEMLBankSource> SelectBank(IExternalApiAccessor iExternalApiAccessor) => throw NotFilled(nameof(SelectBank));

        /// <summary>SelectCard</summary>
        public List<BEMLCardSource> SelectCard(IExternalApiAccessor iExternalApiAccessor) => throw NotFilled(nameof(SelectCard));
    }
}
