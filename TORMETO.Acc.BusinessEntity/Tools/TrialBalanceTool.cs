using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TrialBalanceTool の補助機能です。</summary>
    public static class TrialBalanceTool
    {
        #region メソッド

        public static void CalcRatio<TAxis>(List<TAxis> axisList, int value, bool value2, int value3, List<BETrialBalanceBuList> listBETrialBalanceBuList, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            throw new NotImplementedException();
        }

        public static CalcType GetCalcType(CalcType calcType, BEKmk kmk)
        {
            throw new NotImplementedException();
        }

        /// <summary>条件に合う行を一覧から取り除きます。</summary>
        public static void RemoveAxis<T>(this List<T> collection, Predicate<T> isRemoved)
        {
            collection.RemoveAll(isRemoved);
        }

        #endregion
    }
}
