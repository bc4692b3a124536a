using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AxisTool の補助機能です。</summary>
    public static class AxisTool
    {
        #region メソッド

        public static int GetInsertPosition<TAxis, TEdit>(List<TAxis> axisList, TEdit edit, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            throw new NotImplementedException();
        }

        public static List<long> GetKmkAttributeGroupList(List<BEKmkAttributeGroup> listBEKmkAttributeGroup, object value, object value2)
        {
            throw new NotImplementedException();
        }

        public static KmkAttributeType? GetKmkAttributeType(BEKmk kmk)
        {
            throw new NotImplementedException();
        }

        public static List<PaperType> GetPaperTypeList(OutputSheetTypeFlags outputSheetTypeFlags)
        {
            throw new NotImplementedException();
        }

        public static ValuationDisplayType? GetValuationDisplayType(BEKmk kmk, BEValuationOut valuationOut)
        {
            throw new NotImplementedException();
        }

        /// <summary>科目が未設定（null または空）かどうかを返します。</summary>
        public static bool KmkIsNullOrEmpty(BEKmk kmk)
        {
            return BEKmk.IsNullOrEmpty(kmk);
        }

        public static List<TAxis> MergeBaseResultWithValuationOutHelper<TAxis>(IAxisTool iAxisTool, List<TAxis> axisList, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
