/*
 * Method context for the financial deliverables settings that caches all stored rows keyed by Id,
 * so the constraints and Modify share one read per call. Targets holds the flattened input list
 * that those constraints iterate over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCMcaFinancialDeliverablesSettingMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEMcaFinancialDeliverablesSetting>
    {
        public BCMcaFinancialDeliverablesSettingMethodContext()
        {
            
        }

        public BCMcaFinancialDeliverablesSettingMethodContext(BusinessResult result)
            : base(result)
        { }

        public override string MasterName { get { return "決算届設定"; } }

        public override string LockName { get { return "McaFinancialDeliverablesSetting"; } }

        public List<BEMcaFinancialDeliverablesSetting> Targets { get; set; }

        public Dictionary<int, BEMcaFinancialDeliverablesSetting> SourceDict { get; set; }

        public bool Retrieve(bool forUpdate)
        {
            // Once loaded, later calls return true without querying, even when they pass a
            // different forUpdate.
            if (this.SourceDict != null) return true;

            // Reads by the Type flag and flattens the result with GetAllList; an empty table
            // leaves SourceDict null and returns false, so the next call queries again, and
            // ToDictionary throws if two rows share an Id.
            var temp = DAFactory.Instance.CreateDAMcaFinancialDeliverablesSetting().Select(
                McaFinancialDeliverablesSettingFlags.Type, forUpdate).GetAllList();
            if (0 < temp.Count)
            {
                this.SourceDict = temp.ToDictionary(item => item.Id);
                return true;
            }
            
            return false;
        }
    }
}
