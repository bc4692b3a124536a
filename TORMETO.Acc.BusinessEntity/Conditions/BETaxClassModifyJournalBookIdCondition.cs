/*
 * Builds a journal-book id search condition from a report condition and a company. The
 * parameterized constructor sets FindIdType to JournalBook, takes BuManageMode from the BEComp,
 * and copies the calc dates, journal class and number ranges, manage class type, input filters and
 * Kmk and Tax selections from the BEAccCondition into the inherited properties.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxClassModifyJournalBookIdCondition です。</summary>
    [Serializable]
    public class BETaxClassModifyJournalBookIdCondition : BEJournalBookIdCondition
    {
        #region コンストラクタ

        public BETaxClassModifyJournalBookIdCondition()
        {
        }

        /// <summary>税区分修正の帳票条件と会社情報から、仕訳帳形式の伝票 ID 検索条件を作成します。</summary>
        public BETaxClassModifyJournalBookIdCondition(BEAccCondition accCondition, BEComp comp)
        {
            // This constructor sets JournalBook before copying anything, whatever the inputs hold.
            FindIdType = JournalBookFindIdType.JournalBook;
            // A null comp throws NullReferenceException here, before any property of accCondition
            // is read.
            BuManageMode = comp.BuManageMode;
            CalcDateFrom = accCondition.CalcDateFrom;
            CalcDateTo = accCondition.CalcDateTo;
            JournalClassFrom = accCondition.JournalClassFrom;
            JournalClassTo = accCondition.JournalClassTo;
            // Names differ between the two types: JournalNumFrom and JournalNumTo feed
            // JournalNumberFrom and JournalNumberTo, and later Kmk goes to KmkId and Tax to
            // TaxClassId.
            JournalNumberFrom = accCondition.JournalNumFrom;
            JournalNumberTo = accCondition.JournalNumTo;
            ManageClassType = accCondition.ManageClassType;
            InputUser = accCondition.InputUser;
            InputModule = accCondition.InputModule;
            InputDateFrom = accCondition.InputDateFrom;
            InputDateTo = accCondition.InputDateTo;
            KmkId = accCondition.Kmk;
            TaxClassId = accCondition.Tax;
        }

        #endregion
    }
}
