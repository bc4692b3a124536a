/*
 * Holds the three amounts shared by parent and child transfer rows: source, destination and
 * after-transfer money. Nothing here derives one amount from the others.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceTransferBase です。</summary>
    [Serializable]
    public class BEBeginningBalanceTransferBase : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBeginningBalanceTransferBase()
        {
        }

        #endregion

        #region プロパティ

        public decimal AfterTransferMoney { get; set; }
        public decimal DestinationMoney { get; set; }
        public decimal SourceMoney { get; set; }

        #endregion
    }
}
