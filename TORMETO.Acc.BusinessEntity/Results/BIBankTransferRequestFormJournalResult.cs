/*
 * Carries the header and detail rows of bank transfer request forms. It also offers two static
 * helpers: one groups account codes by hojo union, and one tells whether an account belongs to the
 * cash and deposit group.
 */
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

        /// <summary>補助科目の統合IDごとに、その補助科目が属する勘定科目のコードを集めます（科目が見つからない補助は数えません）。</summary>
        public static Dictionary<int, List<string>> HojoUnionKmkCodeListExtract(List<BEHojo> listBEHojo, List<BEKmk> listBEKmk)
        {
            // Indexes the accounts by Id once, so each hojo's lookup below does not scan the whole
            // list.
            var kmks = BEZanCalcExtension.ToDictionary(listBEKmk, kmk => kmk.Id);
            var result = new Dictionary<int, List<string>>();
            foreach (BEHojo hojo in listBEHojo)
            {
                // A hojo whose KmkId matches no account is skipped, so its union gets no entry
                // unless another hojo adds one.
                BEKmk kmk = BEZanCalcExtension.Find(kmks, hojo.KmkId);
                if (kmk == null) continue;
                List<string> codeList;
                // The first hojo seen for a union creates that union's list, and later hojos in
                // the same union reuse it.
                if (!result.TryGetValue(hojo.HojoUnionId, out codeList))
                {
                    codeList = new List<string>();
                    result.Add(hojo.HojoUnionId, codeList);
                }
                // Codes are deduplicated and kept in first-seen order. For example, hojos in union
                // 10 on KmkId 1, 2 and 1 again give {10: [code of 1, code of 2]}.
                if (!codeList.Contains(kmk.Code)) codeList.Add(kmk.Code);
            }
            return result;
        }

        /// <summary>
        /// 振込先の借方の相手科目が差引未調整から除く科目（現金・預金）かを返します。
        /// </summary>
        public static bool IsRemoveKmk(BEKmk value)
        {
            // A null account returns false before IsGroupType is called, so callers may pass the
            // result of a failed lookup.
            return value != null && value.IsGroupType(KmkAttributeGroupType.GenYokin);
        }

        #endregion
    }
}
