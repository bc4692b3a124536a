/*
 * Reduces a journal row to the Kmk, Hojo, tax class and tax Kmk IDs of its debit and credit sides,
 * so the row can be matched against a master combination. The constructor copies these IDs from
 * the row's journal data. IsSatisfiedCondition tests each side through IsSatisfied, where a zero
 * field in the combination matches any value. Tax Kmk IDs are copied but never compared.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BESlipRow です。</summary>
    [Serializable]
    public class BESlipRow : BusinessEntityBase
    {
        #region コンストラクタ

        public BESlipRow()
        {
        }

        /// <summary>伝票の行から作ります。借方・貸方の仕訳データの科目・補助・税区分・消費税科目を持ちます。</summary>
        public BESlipRow(BEJournalRow journalRow)
        {
            foreach (BEJournalData data in journalRow.JournalDataList)
            {
                // Any mode other than Dr fills the credit side. When several data fall on one
                // side, the last one overwrites the earlier ones, and a side with no data keeps
                // zero IDs.
                if (data.DrCrMode == DrCrMode.Dr)
                {
                    DrKmkId = data.KmkId;
                    DrHojoId = data.HojoId;
                    DrTaxClassId = data.TaxClassId;
                    DrTaxKmkId = data.TaxKmkId;
                }
                else
                {
                    CrKmkId = data.KmkId;
                    CrHojoId = data.HojoId;
                    CrTaxClassId = data.TaxClassId;
                    CrTaxKmkId = data.TaxKmkId;
                }
            }
        }

        #endregion

        #region プロパティ

        public int CrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public int CrTaxClassId { get; set; }
        public int CrTaxKmkId { get; set; }
        public int DrHojoId { get; set; }
        public int DrKmkId { get; set; }
        public int DrTaxClassId { get; set; }
        public int DrTaxKmkId { get; set; }

        #endregion

        #region メソッド

        public void CalculateTaxMoney(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>借方・貸方のどちらかが科目の組み合わせ（指定された項目すべて）に一致するかを返す</summary>
        public bool IsSatisfiedCondition(BEMasterCombination masterCombination)
        {
            return IsSatisfied(masterCombination, this.DrKmkId, this.DrHojoId, this.DrTaxClassId)
                || IsSatisfied(masterCombination, this.CrKmkId, this.CrHojoId, this.CrTaxClassId);
        }

        private static bool IsSatisfied(BEMasterCombination masterCombination, int kmkId, int hojoId, int taxClassId)
        {
            // Example: a combination with KmkId 100 and zero HojoId and TaxClassId matches a row
            // whose debit or credit Kmk is 100, whatever its Hojo and tax class.
            return (masterCombination.KmkId == 0 || masterCombination.KmkId == kmkId)
                && (masterCombination.HojoId == 0 || masterCombination.HojoId == hojoId)
                && (masterCombination.TaxClassId == 0 || masterCombination.TaxClassId == taxClassId);
        }

        #endregion
    }
}
