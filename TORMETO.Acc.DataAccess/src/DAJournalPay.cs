/*
 * Keeps the JournalPay rows as a whole list. Delete empties the table, Insert writes each line
 * with its debit and credit Kmk, Hojo and tax class references, and Select returns the lines in
 * LineNumber order. The two tax class methods pass the table name and a rate to
 * DAAuto.ReviseTaxClass.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalPay のデータアクセスです。
    /// </summary>
    public class DAJournalPay : DAAccBase
    {
        /// <summary>Delete</summary>
        public void Delete()
        {
            this.ExecuteNonQuery("DELETE FROM \"JournalPay\"");
        }

        /// <summary>Insert</summary>
        public List<BEJournalPay> Insert(List<BEJournalPay> journalPayList)
        {
            foreach (BEJournalPay journalPay in journalPayList)
            {
                // The column list is given inline, and each column marked ? stores a 0 reference
                // as NULL.
                this.InsertEntity("JournalPay", journalPay, "LineNumber", "?DrKmkId", "?DrHojoId", "?DrTaxClassId", "?CrKmkId", "?CrHojoId", "?CrTaxClassId", "KmkLockType");
            }
            return journalPayList;
        }

        /// <summary>Select</summary>
        public List<BEJournalPay> Select(bool forUpdate)
        {
            // forUpdate true locks every row of the table for the current transaction.
            return this.Query<BEJournalPay>("SELECT * FROM \"JournalPay\" ORDER BY \"LineNumber\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // A new DAAuto is created for each call and receives the rate as the decimal 8m.
            new DAAuto().ReviseTaxClass("JournalPay", 8m);
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            new DAAuto().ReviseTaxClass("JournalPay", 5m);
        }
    }
}
