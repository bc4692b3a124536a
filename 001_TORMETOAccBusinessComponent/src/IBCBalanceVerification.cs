/*
 * Declares the one operation of the carry-forward balance verification component, which computes
 * and returns a list of balance difference entities wrapped in a business result.
 */
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 繰越残高検証処理のinterface
    /// </summary>
    public interface IBCBalanceVerification
    {
        BusinessEntityResult<List<BEBalanceDifference>> CalculateOutput();
    }
}
