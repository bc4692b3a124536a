/*
 * Extends the public IBCTaxInfo contract with two internal-only operations that return
 * AccBusinessEntityResult rather than BusinessEntityResult.
 */
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    internal interface IBCTaxInfoInternal : IBCTaxInfo
    {
        /// <summary>
        /// 消費税情報の更新・照会を行うビジネスロジックです。
        /// </summary>
        AccBusinessEntityResult<BETaxInfo> ModifyTaxCategory_Internal(BETaxInfo.GyousyuType gyousyuType);

        /// <summary>
        /// Takes and returns a whole BETaxInfo list.
        /// </summary>
        AccBusinessEntityResult<List<BETaxInfo>> UpdateAnnual_Internal(List<BETaxInfo> beTaxInfoList);
    }
}
