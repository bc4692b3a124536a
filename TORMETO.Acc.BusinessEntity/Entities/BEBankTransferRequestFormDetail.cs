/*
 * Carries one detail row of a transfer request: the slip data plus Kmk and Hojo records for the Dr
 * side, the Cr side and a Dr match pair, with a Lock flag; every reference starts null and there
 * is no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransferRequestFormDetail です。</summary>
    [Serializable]
    public class BEBankTransferRequestFormDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankTransferRequestFormDetail()
        {
        }

        #endregion

        #region プロパティ

        public BEHojo CrHojo { get; set; }
        public BEKmk CrKmk { get; set; }
        public BEHojo DrHojo { get; set; }
        public BEKmk DrKmk { get; set; }
        public BEHojo DrMatchHojo { get; set; }
        public BEKmk DrMatchKmk { get; set; }
        public bool Lock { get; set; }
        public BEInputSlipData SlipData { get; set; }

        #endregion
    }
}
