using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// LinkHoujin のデータアクセスです。
    /// </summary>
    public class DALinkHoujin : DAAccBase
    {
        /// <summary>SelectGaikyosyo</summary>
        public List<BEGaikyosyo> SelectGaikyosyo(BEAccCondition accCondition, int defaultKmkAttributePattern) => throw NotFilled(nameof(SelectGaikyosyo));

        /// <summary>SelectGetsuji</summary>
        public List<BEGetsuji> SelectGetsuji(BEAccCondition accCondition, int defaultKmkAttributePattern) => throw NotFilled(nameof(SelectGetsuji));

        /// <summary>SelectOuterMonthly</summary>
        public List<BEOuterMonthly> SelectOuterMonthly() => throw NotFilled(nameof(SelectOuterMonthly));

        /// <summary>SelectUchiwake</summary>
        public List<BEUchiwake> SelectUchiwake(BEAccCondition accCondition) => throw NotFilled(nameof(SelectUchiwake));
    }
}
