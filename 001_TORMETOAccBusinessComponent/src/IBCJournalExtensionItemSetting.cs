/*
 * Declares the journal extension item settings contract. Get reads the settings as one list with a
 * forUpdate flag and no id, and Modify writes a whole list back.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCJournalExtensionItemSetting
    {
        BusinessEntityResult<List<BEJournalExtensionItemSetting>> Modify(List<BEJournalExtensionItemSetting> journalExtensionItemSettingList);

        BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>> Get(bool forUpdate);
    }
}
