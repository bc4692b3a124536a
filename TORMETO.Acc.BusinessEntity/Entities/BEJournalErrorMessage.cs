/*
 * Describes one journal error message with a code, name, kana, message text and a use flag. It
 * also owns a list of entries, each holding a debit and a credit account ID. The entry list starts
 * empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalErrorMessage です。</summary>
    [Serializable]
    public class BEJournalErrorMessage : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEJournalErrorMessage()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public int Id { get; set; }
        public List<BEJournalErrorMessageEntry> JournalErrorMessageEntryList { get; set; } = new List<BEJournalErrorMessageEntry>();
        public string Kana { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public bool UseMode { get; set; }

        #endregion
    }
}
