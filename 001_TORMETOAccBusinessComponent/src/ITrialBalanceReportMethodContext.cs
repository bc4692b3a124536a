/*
 * Exposes a read-only list of BETrialBalanceAxis entries named AxisList.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    interface ITrialBalanceReportMethodContext
    {
        List<BETrialBalanceAxis> AxisList { get; }

    }
}
