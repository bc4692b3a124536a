/*
 * Offers three checks that take an object and report whether it is a particular AllocationBasis
 * member. Each check tests the type first, so any other value yields false instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AllocationPatternTool の補助機能です。</summary>
    public static class AllocationPatternTool
    {
        #region メソッド

        /// <summary>配賦基準が計算項目実績配賦かどうかを返します。</summary>
        public static bool IsAllocationBasisCalculatedItem(object value)
        {
            // The is test runs before the cast, so null or a non-enum value short-circuits to
            // false. For example, passing AllocationBasis.CalculatedItem gives true, while null or
            // "x" gives false.
            return value is AllocationBasis && (AllocationBasis)value == AllocationBasis.CalculatedItem;
        }

        /// <summary>配賦基準が集計科目実績配賦かどうかを返します。</summary>
        public static bool IsAllocationBasisCalculation(object value)
        {
            return value is AllocationBasis && (AllocationBasis)value == AllocationBasis.Calculation;
        }

        /// <summary>配賦基準が科目実績配賦かどうかを返します。</summary>
        public static bool IsAllocationBasisKmk(object value)
        {
            // Same pattern for Kmk: AllocationBasis.Kmk returns true, and
            // AllocationBasis.Calculation returns false.
            return value is AllocationBasis && (AllocationBasis)value == AllocationBasis.Kmk;
        }

        #endregion
    }
}
