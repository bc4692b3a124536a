/*
 * Internal extension of IBCZanCalc whose balance calculations are grouped by input: BEComp-based
 * methods, BEXComp-based monthly methods that also take past-term lists, and one method that takes
 * a BEKmk list.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [ZanCalc] 各勘定科目の残高を計算するビジネスロジックです。
    /// </summary>
    internal interface IBCZanCalcInternal : IBCZanCalc
    {
        /// <summary>
        /// Like the public Calculate, but with an explicit BEComp.
        /// </summary>
        BusinessEntityResult<List<BEZanCalc>> Calculate_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp);

        /// <summary>
        /// Narrows the calculation with explicit kmk and hojo id lists.
        /// </summary>
        BusinessEntityResult<List<BEZanCalc>> CalculateBlock_Internal(
            BEZanCalcCondition beZanCalcCondition,
            List<int> kmkIdList,
            List<int> hojoIdList,
            BEComp comp);

        /// <summary>
        /// Existence checks: this one returns a single bool, while the two methods below return
        /// lists of ints.
        /// </summary>
        BusinessBoolResult IsExist_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp);

        BusinessEntityResult<List<int>> ExistsKmkZan_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp);

        BusinessEntityResult<List<int>> ExistsHojoZan_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp);

        /// <summary>
        /// The monthly results are keyed by IntDate, and each key holds a BEZanCalc list.
        /// </summary>
        BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalcMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList);

        BusinessBoolResult IsExistMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList);

        BusinessEntityResult<List<int>> ExistsKmkZanMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList);

        BusinessEntityResult<List<BEZanCalc>> CalcSE_Internal(BEZanCalcCondition beZanCalcCondition, List<BEKmk> kmkList);
    }
}
