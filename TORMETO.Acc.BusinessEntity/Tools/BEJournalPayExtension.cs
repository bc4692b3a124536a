/*
 * Renumbers journal pay rows 1, 2, 3 and so on in list order, overwriting any existing LineNumber;
 * an empty list is left unchanged.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>仕訳支払の一覧の補助機能です。</summary>
    public static class BEJournalPayExtension
    {
        /// <summary>行番号を並び順に 1 から振り直します。</summary>
        public static void SetLineNumber(this List<BEJournalPay> journalPayList)
        {
            for (int i = 0; i < journalPayList.Count; i++)
            {
                journalPayList[i].LineNumber = i + 1;
            }
        }
    }
}
