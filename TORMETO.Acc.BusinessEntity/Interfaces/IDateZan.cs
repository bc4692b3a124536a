using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IDateZan です。</summary>
    public interface IDateZan
    {
        int BuId { get; set; }
        CombinationMode CombinationMode { get; set; }
        /// <summary>
        /// Debit and credit amounts are separate decimals, and no sign convention is set here.
        /// </summary>
        decimal CrMoney { get; set; }
        decimal DrMoney { get; set; }
        int HojoId { get; set; }
        int HsId { get; set; }
        int KmkId { get; set; }
    }
}
