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

        public BESlipRow(object value)
        {
            throw new NotImplementedException();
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

        public void IsSatisfiedCondition(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
