/*
 * Joins account, tax account and sub-account masters onto the slip data of funds journal book
 * detail rows; only the account and sub-account lists are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>資金の仕訳帳明細（BEFundsJournalBookDetail）の一覧にマスターを結び付けます。</summary>
    public static class BEFundsJournalBookDetailExtension
    {
        #region メソッド

        /// <summary>
        /// 明細の借方・貸方に科目（税科目を含む）と補助を結び付けます。補助の一覧が null なら補助は結び付けません。
        /// 明細にはヘッダー・部門・税区分・摘要・付箋の項目がないため、それらの一覧は使いません（部門以降は呼び出し側が null を渡します）。
        /// </summary>
        public static void Join(this List<BEFundsJournalBookDetail> detailList, List<BEJournalBookHeader> headerList,
            List<BEKmk> kmkList, List<BEHojo> hojoList, List<BEBu> buList, List<BETaxClass> taxClassList, List<BERem> remList, List<BELabel> labelList)
        {
            var kmks = BEZanCalcExtension.ToDictionary(kmkList, kmk => kmk.Id);
            var hojos = BEZanCalcExtension.ToDictionary(hojoList, hojo => hojo.Id);
            detailList.ForEach(detail =>
            {
                BEFundsJournalBookData data = detail.SlipData;
                // Rows without slip data are skipped.
                if (data == null) return;
                // Results go onto the slip data, not the detail; an unknown ID gives null, and a
                // null account list gives null for all four properties.
                data.DrKmk = BEZanCalcExtension.Find(kmks, data.DrKmkId);
                data.CrKmk = BEZanCalcExtension.Find(kmks, data.CrKmkId);
                data.DrTaxKmk = BEZanCalcExtension.Find(kmks, data.DrTaxKmkId);
                data.CrTaxKmk = BEZanCalcExtension.Find(kmks, data.CrTaxKmkId);
                // With no sub-account list, any sub-accounts already on the slip data are left as
                // they are.
                if (hojoList != null)
                {
                    data.DrHojoEx = BEZanCalcExtension.Find(hojos, data.DrHojoId);
                    data.CrHojoEx = BEZanCalcExtension.Find(hojos, data.CrHojoId);
                }
            });
        }

        #endregion
    }
}
