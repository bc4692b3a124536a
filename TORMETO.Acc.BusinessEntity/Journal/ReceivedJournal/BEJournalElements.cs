using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEJournalElements です。</summary>
    [Serializable]
    public class BEJournalElements : BusinessEntityBase
    {
        #region 型

        /// <summary>JournalElementType</summary>
        public enum JournalElementType
        {
            Main = 0,
            Match = 1,
        }

        #endregion

        #region コンストラクタ

        public BEJournalElements()
        {
        }

        public BEJournalElements(object value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int FeeId { get; set; }
        public decimal FixedFeeValue { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }
        public FeeType SelectedFeeType { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public int TaxClassId { get; set; }

        #endregion
    }
}
