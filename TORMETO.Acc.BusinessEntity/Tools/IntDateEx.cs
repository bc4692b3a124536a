/*
 * Formats an IntDate in the company's calendar mode. When the display style lacks the Day flag,
 * the text is cut to year or month, and the Month flag picks month over year.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IntDate の表示の補助機能です（暦の区分は会計側の KoyomiMode）。</summary>
    public static class IntDateEx
    {
        #region メソッド

        /// <summary>
        /// 会社の暦の区分で、表示形式（年まで・月まで・日まで）の文字列にします。空の日付は空文字列です。
        /// </summary>
        public static string ToDisplayString(this IntDate date, KoyomiMode koyomiMode, IntDateDisplayStyle displayStyle)
        {
            if (koyomiMode == KoyomiMode.和暦)
            {
                string wareki = date.ToAccWarekiString(false, false);
                if ((displayStyle & IntDateDisplayStyle.Day) == 0)
                {
                    // Cuts after the first 年 or 月; if that mark is absent, including in an empty
                    // string, the full text stays.
                    int end = wareki.IndexOf((displayStyle & IntDateDisplayStyle.Month) == 0 ? '年' : '月');
                    wareki = end < 0 ? wareki : wareki.Substring(0, end + 1);
                }
                return wareki;
            }

            string seireki = date.ToAccSeirekiString();
            // Keeps the first 4 characters without the Month flag and 7 with it; the length check
            // keeps an empty date from reaching Substring.
            if ((displayStyle & IntDateDisplayStyle.Day) == 0 && seireki.Length != 0)
            {
                seireki = seireki.Substring(0, (displayStyle & IntDateDisplayStyle.Month) == 0 ? 4 : 7);
            }
            return seireki;
        }

        #endregion
    }
}
