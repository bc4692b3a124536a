/*
 * Method context for the financial deliverables pattern master that loads and caches a header row
 * and its notes for one call. Retrieve keeps the header in the base Source, and RetrieveNotes
 * keeps the notes in a dictionary keyed by Id. Each returns at once when its data is already
 * loaded, so later calls reuse the first read whatever forUpdate they pass.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCMcaFinancialDeliverablesPatternMethodContext : BCMasterMethodContext
    {
        public BCMcaFinancialDeliverablesPatternMethodContext()
        {
            
        }

        public BCMcaFinancialDeliverablesPatternMethodContext(BusinessResult result)
            : base(result)
        { }

        public override string MasterName { get { return "決算届パターン"; } }

        public override string LockName { get { return "McaFinancialDeliverables"; } }

        public BEMcaFinancialDeliverablesPattern TargetPattern{ get;set; }
        
        public List<BEMcaFinancialDeliverablesNotes> NotesTargetList { get; set; }

        public Dictionary<int, BEMcaFinancialDeliverablesNotes> NotesSourceDict { get; set; }

        public override bool Retrieve(int id, bool forUpdate)
        {
            if (base.Source != null) return true;
            
            var temp = DAFactory.Instance.CreateDAMcaFinancialDeliverablesHeader().Select(
                                new BEMcaFinancialDeliverablesHeaderCondition() { Id = id }, forUpdate);
            // Only the first matching row is kept; when none matches, Source stays null and false
            // is returned, so a later call queries again.
            if (0 < temp.Count)
            {
                this.Source = temp[0];
                return true;
            }

            return false;
        }

        public bool RetrieveNotes(int headerId, bool forUpdate)
        {
            if (NotesSourceDict != null) return true;

            var temp = DAFactory.Instance.CreateDAMcaFinancialDeliverablesNotes().Select(
                                new BEMcaFinancialDeliverablesNotesCondition() { HeaderId = headerId }, forUpdate);
            if (0 < temp.Count)
            {
                // ToDictionary throws if two notes share an Id; an empty result leaves the
                // dictionary null and returns false.
                this.NotesSourceDict = temp.ToDictionary(item => item.Id);
                return true;
            }

            return false;
        }
    }
}
