/*
 * Pairs a BeginningBalance amount with a PreviousFinalBalance amount for one row labelled by Kmk,
 * Hojo and Bu display names; it only carries data and checks nothing.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBalanceDifference です。</summary>
    [Serializable]
    public class BEBalanceDifference : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBalanceDifference()
        {
        }

        #endregion

        #region プロパティ

        public decimal BeginningBalance { get; set; }
        public string BuName { get; set; }
        public string HojoName { get; set; }
        public string KmkName { get; set; }
        public decimal PreviousFinalBalance { get; set; }

        #endregion
    }
}
