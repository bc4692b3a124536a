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

        /// <summary>
        /// Leaves the element type at its default, Main (0).
        /// </summary>
        public BEJournalElements()
        {
        }

        /// <summary>仕訳要素の種類（主／相手）を指定して作成します。</summary>
        public BEJournalElements(JournalElementType elementType)
        {
            m_ElementType = elementType;
        }

        #endregion

        #region フィールド

        /// <summary>仕訳要素の種類</summary>
        private JournalElementType m_ElementType;

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int FeeId { get; set; }
        /// <summary>
        /// When FeeElements has both FixedFeeValue and KmkId nonzero, CreateJournal adds a fee
        /// line; if either is 0, no fee line is added.
        /// </summary>
        public decimal FixedFeeValue { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }
        public FeeType SelectedFeeType { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public int TaxClassId { get; set; }

        #endregion
    }
}
