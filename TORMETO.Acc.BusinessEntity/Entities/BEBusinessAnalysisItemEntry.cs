/*
 * Holds one entry of a BEBusinessAnalysisItem, linked by BusinessAnalysisItemId. It has a
 * BusinessAnalysisItemEntryDataType, a MarkType, and fields for a KmkId, another ItemId, a
 * CalculationCode and a Numeric constant.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisItemEntry です。</summary>
    [Serializable]
    public class BEBusinessAnalysisItemEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBusinessAnalysisItemEntry()
        {
        }

        #endregion

        #region プロパティ

        public int BusinessAnalysisItemId { get; set; }
        public string CalculationCode { get; set; }
        public BusinessAnalysisItemEntryDataType DataType { get; set; }
        public int ItemId { get; set; }
        public int KmkId { get; set; }
        public MarkType MarkType { get; set; }
        public decimal Numeric { get; set; }

        #endregion
    }
}
