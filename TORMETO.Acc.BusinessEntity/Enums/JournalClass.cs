/*
 * Defines an int enum of 25 members numbered 0 to 25 in ordinal name order with 22 skipped; NotSet
 * is 16, so the default value is AdjustOfSettlement.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalClass の区分です。</summary>
    public enum JournalClass
    {
        AdjustOfSettlement = 0,
        AdjustmentOpening = 1,
        AskFormEnd = 2,
        BeginningZan = 3,
        BlankSlip = 4,
        CashBook = 5,
        ClosingOfSettlement = 6,
        DENPYOU = 7,
        Exchange = 8,
        IkatsuJogeKaisha = 9,
        JournalEntry = 10,
        KariukeHuridukeSeisann = 11,
        Kisyu = 12,
        MoneyOpening = 13,
        NoAutoTax = 14,
        Normal = 15,
        NotSet = 16,
        Nu = 17,
        Other = 18,
        SlipIncomeExpenses = 19,
        TaitaCancel = 20,
        Tekiyo = 21,
        /// <summary>
        /// Transfer is 23; 22 has no name, so (JournalClass)22 prints as the number 22.
        /// </summary>
        Transfer = 23,
        TryakeKarikataNyuukin = 24,
        UncorrectSettlement = 25,
    }
}
