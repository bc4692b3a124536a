using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBankTransferRequestFormJournalResult です。</summary>
    [Serializable]
    public class BIBankTransferRequestFormJournalResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBankTransferRequestFormJournalResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBankTransferRequestFormDetail> DetailList { get; set; } = new List<BEBankTransferRequestFormDetail>();
        public List<BEBankTransferRequestFormHeader> HeaderList { get; set; } = new List<BEBankTransferRequestFormHeader>();

        #endregion

        #region メソッド

        public static void HojoUnionKmkCodeListExtract(List<BEHojo> listBEHojo, List<BEKmk> listBEKmk)
        {
            throw new NotImplementedException();
        }

        public static bool IsRemoveKmk(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
