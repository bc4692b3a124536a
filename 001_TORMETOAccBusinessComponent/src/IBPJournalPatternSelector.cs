/*
 * Public contract for maintaining BEReceivedJournalPattern records and for reading a
 * BEJournalPatternSelector by condition.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    public interface IBPJournalPatternSelector
    {
        BusinessEntityResult<BEReceivedJournalPattern> CreateReceivedJournalPattern(BEReceivedJournalPattern target);
        BusinessEntityResult<BEReceivedJournalPattern> ModifyReceivedJournalPattern(BEReceivedJournalPattern target);
        /// <summary>
        /// Erase returns only a BusinessResult, unlike create and modify, which return the entity.
        /// </summary>
        BusinessResult EraseReceivedJournalPattern(BEReceivedJournalPattern target);
        BusinessEntityResult<BEJournalPatternSelector> Get(BEJournalPatternSelectorCondition condition);
    }
}
