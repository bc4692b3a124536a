/*
 * A dated Zan record that repeats BEDateZan's keys and amounts and adds a ForeignCurrencyId with
 * FC money and FC tax amounts for each side. It does not derive from BEDateZan, so code that
 * handles both types goes through the interfaces they share, such as IDateZan.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEDateZanFCInfo です。</summary>
    [Serializable]
    public class BEDateZanFCInfo : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId, IDateZan
    {
        #region コンストラクタ

        public BEDateZanFCInfo()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public CombinationMode CombinationMode { get; set; }
        /// <summary>
        /// Each side has four amounts: FC money, FC tax, money and tax money. Nothing here converts
        /// one amount into another or checks that they agree.
        /// </summary>
        public decimal CrFCMoney { get; set; }
        public decimal CrFCTaxMoney { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public IntDate Date { get; set; }
        public int DateClass { get; set; }
        public decimal DrFCMoney { get; set; }
        public decimal DrFCTaxMoney { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public JournalClass JournalClass { get; set; }
        public int KmkId { get; set; }
        public ManageClass ManageClass { get; set; }
        public int TaxClassId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns a separate copy from the base class's serializer, cast back to BEDateZanFCInfo,
        /// so edits to the copy leave this instance unchanged.
        /// </summary>
        public BEDateZanFCInfo Clone()
        {
            return (BEDateZanFCInfo)CloneBySerializer();
        }

        #endregion
    }
}
