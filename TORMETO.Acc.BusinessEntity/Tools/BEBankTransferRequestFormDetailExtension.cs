/*
 * Joins account and sub-account masters onto transfer request detail rows by the IDs in each row's
 * slip data. The lookups use dictionaries that BEZanCalcExtension.ToDictionary builds once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>振込依頼書の明細（BEBankTransferRequestFormDetail）の一覧にマスターを結び付けます。</summary>
    public static class BEBankTransferRequestFormDetailExtension
    {
        #region メソッド

        /// <summary>
        /// 明細の借方・貸方に科目と補助を結び付け、借方の相手（同じ仕訳行の貸方）の科目と補助を DrMatchKmk・DrMatchHojo に入れます。
        /// 見つからない補助は BEHojo.Empty、科目は BEKmk.Empty になります。ヘッダーには結び付ける項目がないため使いません。
        /// </summary>
        public static void Join(this List<BEBankTransferRequestFormDetail> detailList, List<BEBankTransferRequestFormHeader> headerList,
            List<BEHojo> hojoList, List<BEKmk> kmkList)
        {
            var hojos = BEZanCalcExtension.ToDictionary(hojoList, hojo => hojo.Id);
            var kmks = BEZanCalcExtension.ToDictionary(kmkList, kmk => kmk.Id);
            detailList.ForEach(detail =>
            {
                BEInputSlipData data = detail.SlipData;
                // Rows without slip data are left unchanged.
                if (data == null) return;
                detail.DrKmk = BEZanCalcExtension.Find(kmks, data.DrKmkId) ?? BEKmk.Empty;
                detail.CrKmk = BEZanCalcExtension.Find(kmks, data.CrKmkId) ?? BEKmk.Empty;
                detail.DrHojo = BEZanCalcExtension.Find(hojos, data.DrHojoId) ?? BEHojo.Empty;
                detail.CrHojo = BEZanCalcExtension.Find(hojos, data.CrHojoId) ?? BEHojo.Empty;
                // The debit match values copy the credit side after the Empty fallback, so they
                // are never null for rows with slip data.
                detail.DrMatchKmk = detail.CrKmk;
                detail.DrMatchHojo = detail.CrHojo;
            });
        }

        #endregion
    }
}
