/*
 * Joins account masters, and optionally sub-account masters, onto funds calculation journal rows
 * using ID-keyed dictionaries from BEZanCalcExtension. The overload that takes two lists runs the
 * account join first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>資金計算用の仕訳（BEFundsCalcJournal）の一覧にマスターを結び付けます。</summary>
    public static class BEFundsCalcJournalExtension
    {
        #region メソッド

        /// <summary>借方・貸方の科目IDで科目を結び付けます。</summary>
        public static void Join(this List<BEFundsCalcJournal> journalList, IEnumerable<BEKmk> kmkList)
        {
            var kmks = BEZanCalcExtension.ToDictionary(kmkList, kmk => kmk.Id);
            journalList.ForEach(journal =>
            {
                // An unknown ID leaves the property null rather than an Empty object.
                journal.DrKmk = BEZanCalcExtension.Find(kmks, journal.DrKmkId);
                journal.CrKmk = BEZanCalcExtension.Find(kmks, journal.CrKmkId);
            });
        }

        /// <summary>借方・貸方の科目IDと補助IDで科目と補助を結び付けます。</summary>
        public static void Join(this List<BEFundsCalcJournal> journalList, IEnumerable<BEKmk> kmkList, IEnumerable<BEHojoSimple> hojoList)
        {
            // Reuses the account-only join, then adds sub-accounts.
            journalList.Join(kmkList);
            var hojos = BEZanCalcExtension.ToDictionary(hojoList, hojo => hojo.Id);
            journalList.ForEach(journal =>
            {
                journal.DrHojo = BEZanCalcExtension.Find(hojos, journal.DrHojoId);
                journal.CrHojo = BEZanCalcExtension.Find(hojos, journal.CrHojoId);
            });
        }

        #endregion
    }
}
