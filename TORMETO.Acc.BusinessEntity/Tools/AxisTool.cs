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

        /// <summary>出力する帳票の種類の組から、同じ名前の用紙区分の一覧を作成します。</summary>
        public static List<PaperType> GetPaperTypeList(OutputSheetTypeFlags outputSheetTypeFlags)
        {
            var paperTypeList = new List<PaperType>();
            foreach (OutputSheetTypeFlags flag in Enum.GetValues(typeof(OutputSheetTypeFlags)))
            {
                if (flag == OutputSheetTypeFlags.None || (outputSheetTypeFlags & flag) != flag) continue;
                PaperType paperType;
                if (Enum.TryParse(flag.ToString(), out paperType) && !paperTypeList.Contains(paperType))
                {
                    paperTypeList.Add(paperType);
                }
            }
            return paperTypeList;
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
