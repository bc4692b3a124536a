/*
 * Holds display settings for one journal extension item: its name, whether it can be customized,
 * its current and standard order numbers, and a visibility value. Visibility is stored as an int
 * rather than a bool, and StandardOrderNumber is a short while OrderNumber is an int.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalExtensionItemSetting です。</summary>
    [Serializable]
    public class BEJournalExtensionItemSetting : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalExtensionItemSetting()
        {
        }

        #endregion

        #region プロパティ

        public bool Customizable { get; set; }
        public string Name { get; set; }
        public int OrderNumber { get; set; }
        public short StandardOrderNumber { get; set; }
        public int Visible { get; set; }

        #endregion
    }
}
